using UnityEngine;

/// <summary>
/// Base for everything on the board that runs a puzzle StateMachine.
/// </summary>
public class Actor : MonoBehaviour
{
	public AEAnimationController animationController;
	public Health health;

	protected StateMachine _puzzleStateMachine;

	protected virtual void Awake()
	{
		_puzzleStateMachine = new StateMachine();
		animationController = GetComponentInChildren<AEAnimationController>();
		health = GetComponent<Health>();
	}

	protected virtual void Start()
	{
		// Actors begin idle unless something has already given them a state.
		if (_puzzleStateMachine.activeStateName.Length == 0)
		{
			_puzzleStateMachine.ChangeState(PPGirlAIStateNames.IDLE);
		}
	}

	protected void Update()
	{
		_puzzleStateMachine.Update();
	}

	protected void LateUpdate()
	{
		_puzzleStateMachine.LateUpdate();
	}

	/// <summary>
	/// Faces right (positive x scale) or left toward the point; a point straight above or below
	/// keeps the facing.
	/// </summary>
	public void FacePosition(Vector3 position)
	{
		float dx = position.x - transform.position.x;
		if (dx != 0)
		{
			Vector3 scale = transform.localScale;
			scale.x = Mathf.Abs(scale.x) * Mathf.Sign(dx);
			transform.localScale = scale;
		}
	}

	public void ResetAnimationControllerRotation()
	{
		animationController.transform.localRotation = Quaternion.identity;
	}

	public StateMachine puzzleStateMachine
	{
		get { return _puzzleStateMachine; }
	}
}

/// <summary>
/// A direction as seen on screen.
/// </summary>
public enum Direction
{
	Up,
	Down,
	Left,
	Right,
	UpLeft,
	UpRight,
	DownLeft,
	DownRight
}
