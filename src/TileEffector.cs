using UnityEngine;

/// <summary>
/// A board tile object that does something to an actor moving onto it.
/// </summary>
public abstract class TileEffector : MonoBehaviour
{
	public abstract void AffectActor(Actor actor);
}
