using UnityEngine;

/// <summary>
/// While its spikes are up, it stops an actor and deals it one damage.
/// </summary>
public class SpikeTile : TileEffector
{
	public bool SpikesActive = true;

	public override void AffectActor(Actor actor)
	{
		if (SpikesActive && actor.health != null)
		{
			actor.health.TakeDamage(1);
		}
	}
}
