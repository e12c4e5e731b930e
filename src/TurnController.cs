using UnityEngine;
using System;

/// <summary>
/// Starts the enemies' turn once the player's throw has settled: every listener (each enemy, a dizzy
/// count) hears onEnemyTurn. The player's turn comes back when every enemy has finished.
/// </summary>
public class TurnController : MonoBehaviour
{
	public event Action onEnemyTurn;

	/// <summary>
	/// The player may throw; false from a throw until the enemies have taken their turn.
	/// </summary>
	public bool playerTurn = true;

	private bool _enemyTurn;
	private static TurnController _instance;

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		if (_instance != null && _instance == this)
		{
			_instance = null;
		}
	}

	private void Update()
	{
		if (playerTurn || PuzzleModeController.nonIdleStates.Count > 0)
		{
			return;
		}
		if (!_enemyTurn)
		{
			_enemyTurn = true;
			StartEnemyTurn();
		}
		else if (Array.TrueForAll(FindObjectsOfType<EnemyActor>(), enemy => enemy.HasFinishedAllActions || enemy.puzzleStateMachine.activeStateName == PPGirlAIStateNames.IDLE))
		{
			_enemyTurn = false;
			playerTurn = true;
		}
	}

	public void StartEnemyTurn()
	{
		if (onEnemyTurn != null)
		{
			onEnemyTurn();
		}
	}

	public static TurnController instance
	{
		get { return _instance; }
	}
}
