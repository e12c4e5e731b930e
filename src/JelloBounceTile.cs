using UnityEngine;

/// <summary>
/// Sends an actor moving over it on in MoveDirection, and wobbles.
/// </summary>
public class JelloBounceTile : TileEffector
{
	public Point MoveDirection;

	public override void AffectActor(Actor actor)
	{
		AEAnimationController anim = GetComponentInChildren<AEAnimationController>();
		if (anim != null)
		{
			anim.Play("Bounce", true);
		}
	}
}
