/// <summary>
/// Class for the DeathBall for "Death Ball" levels.
/// </summary>
public class DeathBall : Actor {

	#region Unity methods

	/// <summary>
	/// Unity's Awake method.
	/// </summary>
	protected override void Awake() {
		// base.Awake runs before any state is added, so whatever the Actor base prepares in Awake
		// is in place first. Only the thrown, thrown-loop and caught states are registered, keyed
		// by the PPGirl state names.
		base.Awake();
		
		// Add states
		_puzzleStateMachine.AddState(PPGirlAIStateNames.THROWN, new DeathBall_State_Thrown(this));
		_puzzleStateMachine.AddState(PPGirlAIStateNames.THROWN_LOOP, new DeathBall_State_ThrownLoop(this));
		_puzzleStateMachine.AddState(PPGirlAIStateNames.CAUGHT, new DeathBall_State_Caught(this));
	} // end Awake()

	#endregion
  
} // end DeathBall
