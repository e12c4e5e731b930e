using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide player loop, so tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on a fresh engine with the example's scenes registered, plays frames as the
/// host does, and fails the test on any error or exception the game logs.
/// </summary>
public abstract class PlayTest : IDisposable
{
	protected const float FRAME = 1f / 60f;

	private readonly List<string> _errors = new List<string>();
	private readonly System.Random _noise = new System.Random(7);

	protected PlayTest()
	{
		EngineHost.Reset();
		Application.logMessageReceived += OnLog;
		Scenes.RegisterAll();
	}

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		Assert.Empty(_errors);
	}

	private void OnLog(string message, string stackTrace, LogType type)
	{
		if (type == LogType.Error || type == LogType.Exception)
		{
			_errors.Add(message + "\n" + stackTrace);
		}
	}

	/// <summary>Takes the logged errors that contain the text off the test's failures; returns how many.</summary>
	protected int TakeErrors(string text)
	{
		return _errors.RemoveAll(e => e.Contains(text));
	}

	protected void LoadStage(Stage stage)
	{
		Scenes.LoadStage(stage);
		Run(0.2f);
	}

	/// <summary>Frames for that long, the device held as tilted (a real sensor never repeats a reading).</summary>
	protected void Run(float seconds, Vector3? tilt = null)
	{
		for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / FRAME)); i++)
		{
			if (tilt.HasValue)
			{
				Input.acceleration = tilt.Value + new Vector3(Noise(), Noise(), Noise());
			}
			EngineHost.RunFrame(FRAME);
		}
	}

	protected void Tap(string path)
	{
		Find(path).GetComponent<tk2dUIItem>().Press();
		Run(FRAME);
	}

	/// <summary>A finger pressed on a world point, moved to another and lifted, as the start's swipe does.</summary>
	protected void Swipe(Vector3 from, Vector3 to)
	{
		Camera camera = Find<Camera>("GameController/CameraHolder");
		Input.mousePosition = camera.WorldToScreenPoint(from);
		Input.SetMouseButton(0, true);
		Run(FRAME);
		Input.mousePosition = camera.WorldToScreenPoint(to);
		Run(FRAME);
		Input.SetMouseButton(0, false);
		Run(FRAME);
	}

	protected static GameObject Find(string path)
	{
		GameObject go = EngineHost.Find(path);
		Assert.True(go != null, "no object at " + path);
		return go;
	}

	protected static T Find<T>(string path) where T : class
	{
		return Find(path).GetComponent<T>();
	}

	private float Noise()
	{
		return (float)(_noise.NextDouble() - 0.5) * 0.002f;
	}

	protected static readonly Vector3 PORTRAIT = new Vector3(0, -1, 0);
	protected static readonly Vector3 LANDSCAPE = new Vector3(1, 0, 0);
}
