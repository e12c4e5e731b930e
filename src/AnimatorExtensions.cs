using UnityEngine;

/// <summary>
/// Shortcuts for layer 0's current state.
/// </summary>
public static class AnimatorExtensions
{
	public static bool IsName(this Animator animator, string stateName)
	{
		return animator.GetCurrentAnimatorStateInfo(0).IsName(stateName);
	}

	public static float NormalizedTime(this Animator animator)
	{
		return animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
	}
}
