using UnityEngine;

/// <summary>
/// The stage's swipe input object: a swipe that starts on the DeathBall throws it. The results
/// screen switches it off.
/// </summary>
public class SwipeManager : MonoBehaviour
{
	private static SwipeManager _instance;
	private Vector3 _swipeStart;

	public static SwipeManager instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// A touch is button 0 pressed at one screen point and released at another.
	/// </summary>
	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			_swipeStart = ScreenToWorld(Input.mousePosition);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			ThrowDeathBall(_swipeStart, ScreenToWorld(Input.mousePosition));
		}
	}

	private static Vector3 ScreenToWorld(Vector3 screenPoint)
	{
		return GameController.instance.cameraHolder.GetComponentInChildren<Camera>().ScreenToWorldPoint(screenPoint);
	}

	/// <summary>
	/// In Puzzle mode, on the player's turn, a swipe from the DeathBall's tile throws it along the swipe.
	/// </summary>
	private void ThrowDeathBall(Vector3 from, Vector3 to)
	{
		Grid2D grid = GameGrid.instance.grid;
		DeathBall ball = GameGrid.instance.GetObjectAtGridPosition<DeathBall>(grid.WorldToGridPosition(from));
		Point direction = grid.WorldToGridDirection(to - from);
		if (ball != null && direction != Point.zero && GameModeManager.instance.gameMode == GameMode.Puzzle && TurnController.instance.playerTurn)
		{
			TurnController.instance.playerTurn = false;
			ball.puzzleStateMachine.ChangeState(PPGirlAIStateNames.THROWN, direction);
		}
	}

	private void OnDestroy()
	{
		if (_instance != null && _instance == this)
		{
			_instance = null;
		}
	}
}
