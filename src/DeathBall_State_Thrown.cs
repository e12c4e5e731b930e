using UnityEngine;

/// <summary>
/// The DeathBall flies tile by tile along a grid direction (args[0], a Point). Past the last
/// cell it loops; a living girl in its way catches it; an enemy in its way takes a hit; anything
/// else it passes over.
/// </summary>
public class DeathBall_State_Thrown : State {

	private DeathBall ball;
	private GameGridObject gridObject;
	private Point direction;
	private Vector3 destination;
	private float moveSpeed = 500f;

	public DeathBall_State_Thrown(DeathBall ball) {
		this.ball = ball;
		gridObject = ball.GetComponent<GameGridObject>();
	}

	public override void Enter(params object[] args) {
		PuzzleModeController.AddNonIdleState(this);
		direction = (Point)args[0];
		// It first settles on its own tile; Update plans each next tile on arrival.
		destination = gridObject.homePosition;
	}

	private void Move() {
		GameGrid grid = GameGrid.instance;
		Point next = gridObject.gridPosition + direction;
		// Padding cells (looping rows, portal runs) are flown through; past them the ball loops.
		GameGridTileData nextTileData = grid.GetDataAtGridPosition(next, true);
		if (nextTileData == null) {
			ChangeState(PPGirlAIStateNames.THROWN_LOOP, direction);
			return;
		}
		GameGridObject top = nextTileData.topObject;
		if (top != null && top.tag.Equals("Player") && !top.GetComponent<PPGirl>().isDead) {
			ChangeState(PPGirlAIStateNames.CAUGHT, top.GetComponent<PPGirl>());
			return;
		}
		EnemyActor enemy = top != null ? top.GetComponent<EnemyActor>() : null;
		if (enemy != null && enemy.GetComponent<ReactToDamage>() != null) {
			enemy.GetComponent<ReactToDamage>().React(new DamageInfo(1, ball.gameObject));
			// An enemy still on the board has survived the hit and is stunned.
			if (enemy.GameGridObject.gameGrid != null) {
				enemy.puzzleStateMachine.ChangeState(PPGirlAIStateNames.DIZZY);
			}
		}
		grid.RemoveFromGrid(gridObject);
		grid.AddToGrid(gridObject, next, false);
		// Tile centre plus the orientation-scaled offset, as DashAttack aims.
		destination = gridObject.homePosition;
	}

	public override void Update() {
		Vector3 position = ball.transform.position;
		float distanceMoved = moveSpeed * Time.deltaTime;
		if (distanceMoved >= Vector3.Distance(position, destination)) {
			ball.transform.position = destination;
			Move();
		} else {
			ball.transform.position = position + (destination - position).normalized * distanceMoved;
		}
	}

	public override void Exit() {
		PuzzleModeController.RemoveNonIdleState(this);
	}

} // end DeathBall_State_Thrown
