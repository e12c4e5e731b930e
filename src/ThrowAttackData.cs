/*
 * Stores tunable throw-attack values as a ScriptableObject asset: damage from throw impacts and
 * how long both colliding enemies pause movement.
 */
using UnityEngine;

public class ThrowAttackData : ScriptableObject {
	[Tooltip("Damage dealth to enemy upon finishing being thrown and upon being hit by a thrown enemy")]
	public float damageOnThrow = 5;

	[Tooltip("When an enemy is thrown, this is how long movement is paused when they collide with another enemy. Both enemies in the collision are paused. 1 frame is approximately 0.016 seconds.")]
	public float thrownActionPauseDuration = 0.01875f;

}
