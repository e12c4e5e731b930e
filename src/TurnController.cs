using UnityEngine;
using System;

/// <summary>
/// Starts the enemies' turn: every listener (each enemy, a dizzy count) hears onEnemyTurn.
/// </summary>
public class TurnController : MonoBehaviour
{
	public event Action onEnemyTurn;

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
