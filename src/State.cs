/// <summary>
/// One state of an actor's StateMachine. Update, LateUpdate and Exit do nothing unless overridden.
/// </summary>
public abstract class State
{
	public StateMachine machine;

	public abstract void Enter(params object[] args);

	public virtual void Update() { }

	public virtual void LateUpdate() { }

	public virtual void Exit() { }

	public void ChangeState(string stateName, params object[] args)
	{
		machine.ChangeState(stateName, args);
	}
}

/// <summary>
/// The names actors register their states under.
/// </summary>
public static class PPGirlAIStateNames
{
	public const string IDLE = "Idle";
	public const string SPAWN = "Spawn";
	public const string THROWN = "Thrown";
	public const string THROWN_LOOP = "ThrownLoop";
	public const string CAUGHT = "Caught";
	public const string DIZZY = "Dizzy";
	public const string ALERT = "Alert";
	public const string ATTACK = "Attack";
}
