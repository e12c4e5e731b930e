using UnityEngine;

/// <summary>
/// The mayor on the results screen: claps, cheers or sulks at the grade, then goes back to idle.
/// </summary>
public class Mayor : MonoBehaviour
{
	public Animator animator;

	private const string IDLE = "Mayor_Idle";
	private const string CLAP = "Mayor_Clap";
	private const string SAD = "Mayor_Sad";
	private const string EXCITED = "Mayor_Excited";

	private void Awake()
	{
		if (animator == null)
		{
			animator = GetComponentInChildren<Animator>();
		}
	}

	public void PlayClap()
	{
		animator.Play(CLAP);
	}

	public void PlaySad()
	{
		animator.Play(SAD);
	}

	public void PlayExcited()
	{
		animator.Play(EXCITED);
	}

	public void DisableClap()
	{
		StopReaction(CLAP);
	}

	public void DisableSad()
	{
		StopReaction(SAD);
	}

	public void DisableExcited()
	{
		StopReaction(EXCITED);
	}

	/// <summary>
	/// Back to idle, but only out of that reaction.
	/// </summary>
	private void StopReaction(string state)
	{
		if (animator.IsName(state))
		{
			animator.Play(IDLE);
		}
	}
}
