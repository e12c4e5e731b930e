using UnityEngine;

/// <summary>
/// Green enemy: charges up, then dashes in a straight line until something stops it.
/// </summary>
public class EnemyGreenActor : EnemyActor
{
	public bool destroyedBySuicide;

	protected override void Awake()
	{
		base.Awake();
		_puzzleStateMachine.AddState(PPGirlAIStateNames.ALERT, new EnemyAlertGreen_Behavior_Puzzle(this));
		_puzzleStateMachine.AddState(PPGirlAIStateNames.ATTACK, new DashAttack_Behavior_Puzzle(this, new DamageInfo(1, gameObject)));
	}

	/// <summary>
	/// A null target: the alert aims one step toward the nearest girl.
	/// </summary>
	protected override object[] AlertArguments()
	{
		return new object[] { null };
	}

	/// <summary>
	/// The dash takes its one-step grid direction toward the girl.
	/// </summary>
	protected override object[] AttackArguments(Transform target)
	{
		return new object[] { GetMovePositionTowardTarget_Puzzle(target) - GameGridObject.gridPosition };
	}

	/// <summary>
	/// The grid point one step from this enemy toward the target (its own point without a target).
	/// </summary>
	public Point GetMovePositionTowardTarget_Puzzle(Transform target)
	{
		Point position = GameGridObject.gridPosition;
		if (target == null)
		{
			return position;
		}
		return position + GameGrid.instance.grid.WorldToGridDirection(target.position - transform.position);
	}
}
