using UnityEngine;

/// <summary>
/// Plays the puzzle music in portrait and the action music in landscape.
/// </summary>
public class MusicOrientationReactor : OrientationReactor
{
	private const string PUZZLE_MUSIC_ID = "puzzle_music";
	private const string ACTION_MUSIC_ID = "action_music";
	private const float FADE_IN = 0.75f;

	public AudioClip puzzleMusic, actionMusic;
	public bool preventOrientationChanges;

	private string _playingId;

	private static MusicOrientationReactor _instance;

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

	protected override void HandleOrientationChanged(DeviceOrientation orientation, bool animate = true)
	{
		bool landscape = orientation == DeviceOrientation.LandscapeLeft || orientation == DeviceOrientation.LandscapeRight;
		string id = landscape ? ACTION_MUSIC_ID : PUZZLE_MUSIC_ID;
		// Turning within the same aspect keeps the music going.
		if (preventOrientationChanges || id == _playingId)
		{
			return;
		}
		// Both are stopped, so music left playing by a reloaded scene's reactor is not doubled.
		FadeOutAll();
		GFAudioManager.instance.PlayClip(landscape ? actionMusic : puzzleMusic, id, 1f, true, animate ? FADE_IN : 0f, 0, GFAudioManager.MUSIC_GROUP);
		_playingId = id;
	}

	public void FadeOutAll()
	{
		GFAudioManager.instance.StopById(PUZZLE_MUSIC_ID);
		GFAudioManager.instance.StopById(ACTION_MUSIC_ID);
		_playingId = null;
	}

	public static MusicOrientationReactor instance
	{
		get { return _instance; }
	}
}
