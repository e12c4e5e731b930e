/// <summary>
/// The Mojo mech boss.
/// </summary>
public class MojoMechActor : EnemyActor
{
	/// <summary>
	/// Set by GameUI when a mech stage (1-10, 3-10) is retried; any other load clears it.
	/// </summary>
	public static bool retryDirty;
}
