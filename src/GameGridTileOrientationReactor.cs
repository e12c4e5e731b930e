/// <summary>
/// The orientation reactor of a grid tile, found by GameGridTile.
/// </summary>
public class GameGridTileOrientationReactor : TransformOrientationReactor
{
}
