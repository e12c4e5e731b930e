using UnityEngine;

/// <summary>
/// Blue enemy whose attack leaves a freeze aura where it stands.
/// </summary>
public class EnemyBlueFreezerActor : EnemyActor
{
	public GameObject freezeAuraPrefab;

	protected override void Awake()
	{
		base.Awake();
		_puzzleStateMachine.AddState(PPGirlAIStateNames.ATTACK, new FreezeAttack_Behavior_Puzzle(this));
	}

	/// <summary>
	/// The freeze attack takes no target.
	/// </summary>
	protected override object[] AttackArguments(Transform target)
	{
		return new object[0];
	}

	public void CreateFreezeAura()
	{
		if (freezeAuraPrefab != null)
		{
			GameObject aura = Instantiate(freezeAuraPrefab);
			aura.transform.position = transform.position;
		}
	}
}
