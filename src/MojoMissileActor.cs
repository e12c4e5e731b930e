/// <summary>
/// Boss-fight enemy that moves freely, so idle does not snap it back to a tile.
/// </summary>
public class MojoMissileActor : EnemyActor
{
}
