/*
 * Loads the sticker database and pickle level from Resources on wake and shares them through a
 * static instance held by the most recently woken DataManager.
 */
using UnityEngine;

/// <summary>
/// Loads the game's data assets once for everyone.
/// </summary>
public class DataManager : MonoBehaviour
{
	public const string STICKER_DATABASE_PATH = "Data/StickerDatabase";
	public const string PICKLE_LEVEL_PATH = "Data/PickleLevel";

	public StickerDatabase stickerDatabase;
	public PickleLevel pickleLevel;

	private static DataManager _instance;

	public static DataManager instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = this;
		stickerDatabase = Resources.Load<StickerDatabase>(STICKER_DATABASE_PATH);
		pickleLevel = Resources.Load<PickleLevel>(PICKLE_LEVEL_PATH);
	}

	private void OnDestroy()
	{
		// Clears the static only while it still refers to this object, so a newer manager stays
		// reachable.
		if (_instance != null && _instance == this)
		{
			_instance = null;
		}
	}
}
