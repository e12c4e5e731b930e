// Stand-in for the Unity engine (UnityEngine): time, device input and screen (set by the host),
// application and scene loading, logging and player prefs (kept in memory).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = timeSinceLevelLoad = 0;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
	}

	public enum DeviceOrientation
	{
		Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6
	}

	public enum ScreenOrientation
	{
		Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4
	}

	/// <summary>Device input. The host sets the sensor values and presses keys for one frame.</summary>
	public static class Input
	{
		private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
		private static readonly bool[] _mouseButtons = new bool[3];
		private static readonly bool[] _mouseButtonsLastFrame = new bool[3];

		public static Vector3 acceleration { get; set; }
		public static DeviceOrientation deviceOrientation { get; set; }
		/// <summary>The touch's screen point in pixels, (0, 0) at the lower left; the host sets it.</summary>
		public static Vector3 mousePosition { get; set; }

		public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }
		public static bool GetMouseButton(int button) { return _mouseButtons[button]; }
		public static bool GetMouseButtonDown(int button) { return _mouseButtons[button] && !_mouseButtonsLastFrame[button]; }
		public static bool GetMouseButtonUp(int button) { return !_mouseButtons[button] && _mouseButtonsLastFrame[button]; }

		/// <summary>Host: the key reads as pressed during the next frame only.</summary>
		public static void PressKey(KeyCode key) { _keysDown.Add(key); }

		/// <summary>Host: holds or releases a mouse button (or a touch) until changed.</summary>
		public static void SetMouseButton(int button, bool held) { _mouseButtons[button] = held; }

		internal static void EndFrame()
		{
			_keysDown.Clear();
			Array.Copy(_mouseButtons, _mouseButtonsLastFrame, _mouseButtons.Length);
		}

		internal static void Reset()
		{
			_keysDown.Clear();
			Array.Clear(_mouseButtons, 0, _mouseButtons.Length);
			Array.Clear(_mouseButtonsLastFrame, 0, _mouseButtonsLastFrame.Length);
			mousePosition = Vector3.zero;
			acceleration = Vector3.zero;
			deviceOrientation = DeviceOrientation.Unknown;
		}
	}

	public static class Screen
	{
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		/// <summary>A portrait tablet screen, in pixels.</summary>
		public static int width { get { return 768; } }
		public static int height { get { return 1024; } }
	}

	public enum LogType { Error, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		/// <summary>Raised for every Debug line, as Unity does; tests listen for errors here.</summary>
		public static event LogCallback logMessageReceived;

		/// <summary>The host runs the game only in play mode.</summary>
		public static bool isPlaying { get { return true; } }

		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>Destroys the scene's objects but DontDestroyOnLoad ones, then runs the scene's builder
		/// at the end of the frame (at once when called between frames).</summary>
		public static void LoadLevel(string name) { Engine.LoadLevel(name, false); }

		public static void LoadLevel(int index)
		{
			Engine.LoadLevel(index >= 0 && index < Engine.scenes.Count ? Engine.scenes[index].Key : index.ToString(), false);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.LoadLevel(name, true);
			return op;
		}

		internal static void Log(string message, string stackTrace, LogType type)
		{
			Console.WriteLine(message);
			if (logMessageReceived != null)
			{
				logMessageReceived(message, stackTrace, type);
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Application.Log(message + "", "", LogType.Log); }
		public static void LogWarning(object message) { Application.Log("Warning: " + message, "", LogType.Warning); }
		public static void LogError(object message) { Application.Log("Error: " + message, "", LogType.Error); }

		public static void LogException(Exception exception)
		{
			Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
		}
	}

	/// <summary>Kept in memory for the life of the process.</summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return _ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) { _ints[key] = value; }

		/// <summary>Nothing to write: the values live in memory only.</summary>
		public static void Save() { }

		public static void DeleteAll() { _ints.Clear(); }
	}
}
