using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the current stage's spawn data and paths, and plays the stage-end sequence and the results
/// once the last enemy on the board has died.
/// </summary>
public class SpawnerManager : MonoBehaviour
{
	/// <summary>
	/// The stage being played; set before its scene loads.
	/// </summary>
	public static Stage stageID = Stage.ID_01_01;

	public Spawner spawner;

	public List<StagePath> stagePaths = new List<StagePath>();

	public ResultScreen resultScreen;

	[Tooltip("Seconds the stage end waits after hiding the board")]
	public float stageEndDelay = 1f;

	private bool _stageWon;
	private static SpawnerManager _instance;

	public static SpawnerManager instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = this;
		// Spawn data handed over by the previous scene is used once; otherwise the stage's own.
		spawner = Loading.spawnerAsset != null ? Loading.spawnerAsset : StageData.GetSpawnerDataForStageID(stageID);
		Loading.spawnerAsset = null;
	}

	private void Start()
	{
		GameGrid.instance.SetupPathNodes();
	}

	/// <summary>
	/// Called by each enemy as it dies, once it has left the board: when none is left on it, the
	/// stage is won.
	/// </summary>
	public void EnemyDied()
	{
		if (!_stageWon && !System.Array.Exists(FindObjectsOfType<EnemyActor>(), enemy => enemy.GameGridObject.gameGrid != null))
		{
			_stageWon = true;
			ResultScreen.instance = resultScreen;
			ResultScreen.instance.Play();
		}
	}

	private void OnDestroy()
	{
		if (_instance != null && _instance == this)
		{
			_instance = null;
		}
	}

	public void AddToStagePaths(StagePath path)
	{
		if (!stagePaths.Contains(path))
		{
			stagePaths.Add(path);
		}
	}

	/// <summary>
	/// Shows the game-over items, fades the board's tiles out and waits for them.
	/// </summary>
	public IEnumerator StartStageEnd()
	{
		GameUI.instance.ShowGameOverItems(true);
		GameGrid.instance.HideAllGridTiles();
		yield return new WaitForSeconds(stageEndDelay);
	}
}
