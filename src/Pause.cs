using UnityEngine;
using System;

/// <summary>
/// Sits on the pause button beside its tk2dUIItem: a click pauses the game, and a press and release
/// are passed on so a held pause button does not also skip dialogue typing.
/// </summary>
public class Pause : MonoBehaviour
{
	public event Action<bool> OnPause;
	public event Action OnPauseDown;
	public event Action OnPauseUp;

	private bool paused;
	private tk2dUIItem button;

	private static Pause _instance;

	public static Pause instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = this;
		button = GetComponent<tk2dUIItem>();
	}

	private void OnDestroy()
	{
		if (_instance != null && _instance == this)
		{
			_instance = null;
		}
	}

	private void OnEnable()
	{
		button.OnClick += HandleClick;
		button.OnDown += HandleDown;
		button.OnUp += HandleUp;
	}

	private void OnDisable()
	{
		button.OnClick -= HandleClick;
		button.OnDown -= HandleDown;
		button.OnUp -= HandleUp;
	}

	private void HandleClick()
	{
		// A second pause would make GameUI forget which items to bring back.
		if (paused)
		{
			return;
		}
		paused = true;
		Time.timeScale = 0f;
		GameUI.instance.ShowPauseScreen(true);
		if (OnPause != null)
		{
			OnPause(true);
		}
	}

	private void HandleDown()
	{
		if (OnPauseDown != null)
		{
			OnPauseDown();
		}
	}

	private void HandleUp()
	{
		if (OnPauseUp != null)
		{
			OnPauseUp();
		}
	}

	public void Resume()
	{
		if (!paused)
		{
			return;
		}
		paused = false;
		Time.timeScale = 1f;
		GameUI.instance.ShowPauseScreen(false);
		if (OnPause != null)
		{
			OnPause(false);
		}
	}
}
