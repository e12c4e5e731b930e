// Stand-in for 2D Toolkit's nine-sliced sprite (see tk2dBaseSprite).
public class tk2dSlicedSprite : tk2dBaseSprite { }
