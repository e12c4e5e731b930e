using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A board enemy. It is chosen to act on each enemy turn: from idle it is alerted, alerted it attacks
/// the nearest living girl. It reports when its actions are done.
/// </summary>
public class EnemyActor : Actor
{
	public PPGirl PPGThrownBy;

	private GameGridObject _gameGridObject;
	private bool _chosenToAct;

	protected override void Awake()
	{
		base.Awake();
		_gameGridObject = GetComponent<GameGridObject>();
		HasFinishedAllActions = true;
		// Subclasses call this first, then re-register ALERT or ATTACK with their own states.
		_puzzleStateMachine.AddState(PPGirlAIStateNames.IDLE, new EnemyIdle_Behavior_Puzzle(this));
		_puzzleStateMachine.AddState(PPGirlAIStateNames.DIZZY, new Dizzy_Behavior_Puzzle(this));
		_puzzleStateMachine.AddState(PPGirlAIStateNames.ALERT, new EnemyAlert_Behavior_Puzzle(this));
		_puzzleStateMachine.AddState(PPGirlAIStateNames.ATTACK, new LatchAttack_Behavior_Puzzle(this));
	}

	protected override void Start()
	{
		base.Start();
		if (TurnController.instance != null)
		{
			TurnController.instance.onEnemyTurn += HandleEnemyTurn;
		}
	}

	private void OnDestroy()
	{
		if (TurnController.instance != null)
		{
			TurnController.instance.onEnemyTurn -= HandleEnemyTurn;
		}
	}

	private void HandleEnemyTurn()
	{
		// A dizzy enemy, or one that has left the board, sits its turns out.
		if (_puzzleStateMachine.activeStateName == PPGirlAIStateNames.DIZZY || _gameGridObject.gameGrid == null)
		{
			return;
		}
		_chosenToAct = true;
		HasFinishedAllActions = false;
		if (_puzzleStateMachine.activeStateName == PPGirlAIStateNames.IDLE)
		{
			_puzzleStateMachine.ChangeState(PPGirlAIStateNames.ALERT, AlertArguments());
		}
		else if (_puzzleStateMachine.activeStateName == PPGirlAIStateNames.ALERT)
		{
			Transform target = EnemyAIManager.instance.FindNearestPPGTo(transform);
			if (target == null)
			{
				CancelChosenToAct();
			}
			else
			{
				_puzzleStateMachine.ChangeState(PPGirlAIStateNames.ATTACK, AttackArguments(target));
			}
		}
	}

	/// <summary>
	/// What this enemy's ALERT state reads: the plain alert takes none.
	/// </summary>
	protected virtual object[] AlertArguments()
	{
		return new object[0];
	}

	/// <summary>
	/// What this enemy's ATTACK state reads: the latch takes the girl's transform.
	/// </summary>
	protected virtual object[] AttackArguments(Transform target)
	{
		return new object[] { target };
	}

	public void CancelChosenToAct()
	{
		if (_chosenToAct)
		{
			_chosenToAct = false;
			HasFinishedAllActions = true;
		}
	}

	public void FinishedAllActions()
	{
		_chosenToAct = false;
		HasFinishedAllActions = true;
	}

	/// <summary>
	/// Marks the board tiles around this enemy as dangerous, or clears them.
	/// </summary>
	public void SetDangerTiles(bool dangerous)
	{
		GameGrid grid = GameGrid.instance;
		if (grid == null)
		{
			return;
		}
		grid.RemoveTilesAsDangerous(this);
		if (!dangerous)
		{
			return;
		}
		List<GameGridTileData> tiles = new List<GameGridTileData>();
		for (int y = -1; y <= 1; y++)
		{
			for (int x = -1; x <= 1; x++)
			{
				GameGridTileData data = grid.GetDataAtGridPosition(_gameGridObject.gridPosition + new Point(x, y));
				if ((x != 0 || y != 0) && data != null)
				{
					tiles.Add(data);
				}
			}
		}
		grid.SetTilesDangerous(this, tiles);
	}

	/// <summary>
	/// Leaves the grid and the current state, then is destroyed, after the Death clip unless instant.
	/// </summary>
	public void Die(bool instant)
	{
		// This object is taken off its tile, not whatever lies on top of it.
		if (_gameGridObject != null && _gameGridObject.gameGrid != null)
		{
			_gameGridObject.gameGrid.RemoveFromGrid(_gameGridObject);
		}
		// Exiting the active state (a dash, an alert) releases what it holds.
		_puzzleStateMachine.ChangeState(PPGirlAIStateNames.IDLE);
		if (SpawnerManager.instance != null)
		{
			SpawnerManager.instance.EnemyDied();
		}
		AEClip clip = instant || animationController == null ? null : animationController.GetClipByName("Death");
		if (clip != null)
		{
			animationController.Play("Death", true);
			TimerManager.StartTimer(clip.animation.duration, () =>
			{
				if (this)
				{
					Destroy(gameObject);
				}
			});
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public bool HasFinishedAllActions { get; set; }

	public GameGridObject GameGridObject
	{
		get { return _gameGridObject; }
	}
}
