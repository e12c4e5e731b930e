using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Ticks the managed timers every frame in scaled time. It makes itself on first use and lives
/// across scene loads.
/// </summary>
public class TimerManager : MonoBehaviour
{
	private static TimerManager _instance;

	private List<Timer> _timers = new List<Timer>();

	private void OnDestroy()
	{
		if (_instance != null && _instance == this)
		{
			_instance = null;
		}
	}

	private void Update()
	{
		// A copy, since callbacks start and clear timers; a timer cleared meanwhile does not run.
		foreach (Timer timer in _timers.ToArray())
		{
			if (_timers.Contains(timer) && timer.UpdateTimer(Time.deltaTime))
			{
				_timers.Remove(timer);
			}
		}
	}

	internal static void AddTimer(Timer timer)
	{
		if (_instance == null)
		{
			GameObject holder = new GameObject("TimerManager");
			DontDestroyOnLoad(holder);
			_instance = holder.AddComponent<TimerManager>();
		}
		_instance._timers.Add(timer);
	}

	public static Timer StartTimer(float seconds, Action onDone)
	{
		return new Timer(seconds, onDone, true);
	}

	public static void ClearAllTimers()
	{
		if (_instance != null)
		{
			_instance._timers.Clear();
		}
	}
}

/// <summary>
/// Calls onDone once, when UpdateTimer has counted down its duration. A managed timer is ticked
/// by TimerManager; otherwise its owner calls UpdateTimer.
/// </summary>
public class Timer
{
	private float _timeLeft;
	private Action _onDone;

	public Timer(float duration, Action onDone, bool managed)
	{
		_timeLeft = duration;
		_onDone = onDone;
		if (managed)
		{
			TimerManager.AddTimer(this);
		}
	}

	/// <summary>
	/// Counts dt down; returns true once the timer has gone off.
	/// </summary>
	public bool UpdateTimer(float dt)
	{
		_timeLeft -= dt;
		if (_onDone != null && _timeLeft <= 0)
		{
			Action onDone = _onDone;
			_onDone = null;
			onDone();
		}
		return _onDone == null;
	}

	/// <summary>
	/// The timer goes off without calling onDone; a managed one is dropped on its next tick.
	/// </summary>
	public void Cancel()
	{
		_onDone = null;
	}
}
