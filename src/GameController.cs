using UnityEngine;

/// <summary>
/// The stage scene's root: holds the board and the camera rig, and starts the game settings.
/// </summary>
public class GameController : MonoBehaviour
{
	public GameGrid gameGrid;

	public GameObject cameraHolder;

	/// <summary>
	/// Set by GameUI.ShowGameOverItems.
	/// </summary>
	public bool gameOver;

	private static GameController _instance;

	public static GameController instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = this;
		GameSettings.Init();
	}

	private void OnDestroy()
	{
		if (_instance != null && _instance == this)
		{
			_instance = null;
		}
	}
}
