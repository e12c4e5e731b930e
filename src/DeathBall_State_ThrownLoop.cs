/// <summary>
/// The DeathBall has flown past the last cell (args[0] its direction). While loops are left it
/// re-enters through GameGrid.GetLoopResult and flies on; otherwise it stops on its tile.
/// </summary>
public class DeathBall_State_ThrownLoop : State {

	private DeathBall ball;
	private GameGridObject gridObject;

	public DeathBall_State_ThrownLoop(DeathBall ball) {
		this.ball = ball;
		gridObject = ball.GetComponent<GameGridObject>();
	}

	public override void Enter(params object[] args) {
		Point direction = (Point)args[0];
		GameGrid grid = GameGrid.instance;
		Point position = gridObject.gridPosition;
		// Portals are looked up from their own padding cells, so on the board there is none to take.
		if ((grid.loopMode == GameGridLoopMode.RowColumn || !grid.IsGridPositionInBounds(position)) && PuzzleModeController.UseLoop()) {
			GameGridLoopResult result = grid.GetLoopResult(position, direction);
			if (grid.GetDataAtGridPosition(result.position, true) != null) {
				// Off the grid, one step before the entry cell, so Thrown checks the entry cell too.
				grid.RemoveFromGrid(gridObject);
				gridObject.gridPosition = result.position - result.direction;
				ball.transform.position = gridObject.homePosition;
				ChangeState(PPGirlAIStateNames.THROWN, result.direction);
				return;
			}
		}
		// The flight is over: the next throw starts with every loop again.
		PuzzleModeController.ResetLoopCount();
	}

} // end DeathBall_State_ThrownLoop
