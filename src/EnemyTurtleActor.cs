using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turtle enemy: hides when alerted and marks its mortar targets with bullseyes.
/// </summary>
public class EnemyTurtleActor : EnemyActor
{
	public List<GameObject> mortarBullseyes = new List<GameObject>();

	protected override void Awake()
	{
		base.Awake();
		_puzzleStateMachine.AddState(PPGirlAIStateNames.ALERT, new EnemyAlertTurtle_Behavior_Puzzle(this));
	}

	public void DestroyAllMortarBullseye()
	{
		foreach (GameObject bullseye in mortarBullseyes)
		{
			if (bullseye)
			{
				Destroy(bullseye);
			}
		}
		mortarBullseyes.Clear();
	}
}
