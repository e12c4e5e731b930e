/*
 * Switches between Puzzle and Action modes as the device turns: portrait gives Puzzle and
 * landscape gives Action. GameModeChanged is raised only on a real change, and a locked manager
 * ignores orientation entirely. The most recently awakened instance is exposed as a static
 * singleton.
 */
using UnityEngine;
using System;

public class GameModeManager : OrientationReactor
{
	public event Action<GameMode> GameModeChanged;

	private GameMode _gameMode = GameMode.Puzzle;
	private bool _isLocked = false;

	private static GameModeManager _instance;

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		// Clears the singleton only if it still points at this component.
		if (_instance != null && _instance == this)
		{
			_instance = null;
		}
	}

	protected override void HandleOrientationChanged(DeviceOrientation orientation, bool animate = true)
	{
		if (_isLocked)
		{
			return;
		}
		// Face-up, face-down and unknown orientations match no case, so the current mode is kept.
		GameMode newGameMode = _gameMode;
		switch (orientation)
		{
			case DeviceOrientation.LandscapeLeft:
			case DeviceOrientation.LandscapeRight:
				newGameMode = GameMode.Action;
				break;
			case DeviceOrientation.Portrait:
			case DeviceOrientation.PortraitUpsideDown:
				newGameMode = GameMode.Puzzle;
				break;
		}
		if (newGameMode != _gameMode)
		{
			_gameMode = newGameMode;
			OnGameModeChanged();
		}
	}

	protected void OnGameModeChanged()
	{
		if (GameModeChanged != null)
		{
			GameModeChanged(_gameMode);
		}
	}

	public GameMode gameMode
	{
		get { return _gameMode; }
	}

	public bool isLocked
	{
		get { return _isLocked; }
	}

	public static GameModeManager instance
	{
		get { return _instance; }
	}
}
