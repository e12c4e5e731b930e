// Stand-in for 2D Toolkit's sprite (see tk2dBaseSprite).
public class tk2dSprite : tk2dBaseSprite { }
