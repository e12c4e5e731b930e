/// <summary>
/// A girl (args[0]) has caught the DeathBall: it stops on its home position, faces her and plays
/// its catch clip.
/// </summary>
public class DeathBall_State_Caught : State {

	private DeathBall ball;
	private GameGridObject gridObject;

	public DeathBall_State_Caught(DeathBall ball) {
		this.ball = ball;
		gridObject = ball.GetComponent<GameGridObject>();
	}

	public override void Enter(params object[] args) {
		PuzzleModeController.ResetLoopCount();
		ball.transform.position = gridObject.homePosition;
		ball.FacePosition(((PPGirl)args[0]).transform.position);
		if (ball.animationController != null) {
			ball.animationController.Play("Catch", true);
		}
	}

} // end DeathBall_State_Caught
