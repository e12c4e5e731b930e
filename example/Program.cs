// The start: plays the engine's part for the game's scripts and no more. It registers the scene
// builders, loads the stage named on the command line (default ID_01_01) and runs frames of 1/60 s,
// reading one host input a line from standard input:
//   wait SECONDS   run frames
//   tilt X Y Z     the accelerometer reading (a tiny noise is added each frame, as on a real sensor)
//   key N          number key N pressed for one frame
//   tap PATH       press the button (tk2dUIItem) at that object path, e.g. GameUI/PauseMenu/Resume
//   swipe PATH DIRECTION  a finger down on the object at that path, moved one tile up, down, left
//                  or right over a few frames, then lifted
//   show PATH      print what that object would draw, and an actor's state, clip and grid position
// The engine's log lines, scene loads and changes to what would be heard are printed as they come.
using System;
using System.Globalization;
using TMPro;
using UnityEngine;

public static class Program
{
	private const float FRAME = 1f / 60f;
	private const int SWIPE_FRAMES = 6;

	private static Vector3 _tilt = new Vector3(0, -1, 0);
	private static readonly System.Random _noise = new System.Random();
	private static string _scene, _audio;

	public static int Main(string[] args)
	{
		Stage stage = Stage.ID_01_01;
		if (args.Length > 0 && !Enum.TryParse(args[0], out stage))
		{
			Console.WriteLine("Unknown stage " + args[0] + "; stages are named like ID_01_03.");
			return 1;
		}
		Scenes.RegisterAll();
		Scenes.LoadStage(stage);
		Report();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Run(line.Trim());
		}
		return 0;
	}

	private static void Run(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (words.Length > 0 ? words[0] : "")
		{
			case "":
				break;
			case "wait":
				for (int frames = Math.Max(1, (int)Math.Round(Number(rest) / FRAME)); frames > 0; frames--)
				{
					Frame();
				}
				break;
			case "tilt":
				string[] axes = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				_tilt = new Vector3(Number(axes[0]), Number(axes[1]), Number(axes[2]));
				break;
			case "key":
				Input.PressKey(KeyCode.Alpha0 + int.Parse(rest));
				Frame();
				break;
			case "tap":
				tk2dUIItem button = Find(rest)?.GetComponent<tk2dUIItem>();
				if (button == null)
				{
					Console.WriteLine("tap: no button at " + rest);
					break;
				}
				button.Press();
				Frame();
				break;
			case "swipe":
				Swipe(rest);
				break;
			case "show":
				Show(rest);
				break;
			default:
				Console.WriteLine("Unknown input: " + line);
				break;
		}
	}

	private static void Frame()
	{
		Input.acceleration = _tilt + new Vector3(Noise(), Noise(), Noise());
		EngineHost.RunFrame(FRAME);
		Report();
	}

	/// <summary>Prints a scene load or a change to the audio groups when there is one.</summary>
	private static void Report()
	{
		if (_scene != Application.loadedLevelName)
		{
			_scene = Application.loadedLevelName;
			Console.WriteLine("scene: " + _scene);
		}
		GFAudioManager audio = GFAudioManager.instance;
		string heard = string.Format(CultureInfo.InvariantCulture, "music {0} at {1:0.##}, sfx {2} at {3:0.##}",
			audio.IsGroupMuted(GFAudioManager.MUSIC_GROUP) ? "muted" : "on", audio.GetGroupVolume(GFAudioManager.MUSIC_GROUP),
			audio.IsGroupMuted(GFAudioManager.SFX_GROUP) ? "muted" : "on", audio.GetGroupVolume(GFAudioManager.SFX_GROUP));
		foreach (GFAudioManager.Sound sound in audio.playing)
		{
			heard += "; playing " + sound.clip + " (" + sound.group + ")";
		}
		if (heard != _audio)
		{
			_audio = heard;
			Console.WriteLine("audio: " + heard);
		}
	}

	/// <summary>Button 0 pressed at the object's screen point, moved one tile over a few frames, released.</summary>
	private static void Swipe(string rest)
	{
		int cut = rest.LastIndexOf(' ');
		int index = Array.IndexOf(new[] { "up", "down", "left", "right" }, rest.Substring(cut + 1));
		GameObject target = cut > 0 ? Find(rest.Substring(0, cut)) : null;
		if (target == null || index < 0)
		{
			Console.WriteLine("swipe: give an object path and up, down, left or right");
			return;
		}
		Camera camera = Find("GameController/CameraHolder").GetComponent<Camera>();
		Vector3 start = camera.WorldToScreenPoint(target.transform.position);
		Vector3 end = camera.WorldToScreenPoint(target.transform.position + new[] { new Vector3(0, 1, 0), new Vector3(0, -1, 0), new Vector3(-1, 0, 0), new Vector3(1, 0, 0) }[index] * Scenes.TILE_SIZE);
		Input.mousePosition = start;
		Input.SetMouseButton(0, true);
		for (int frame = 1; frame <= SWIPE_FRAMES; frame++)
		{
			Frame();
			Input.mousePosition = Vector3.Lerp(start, end, (float)frame / SWIPE_FRAMES);
		}
		Input.SetMouseButton(0, false);
		Frame();
	}

	private static void Show(string path)
	{
		GameObject go = Find(path);
		if (go == null)
		{
			Console.WriteLine(path + ": not found");
			return;
		}
		string shown = path + ": " + (go.activeInHierarchy ? "active" : "inactive");
		TextMeshPro text = go.GetComponent<TextMeshPro>();
		if (text != null)
		{
			shown += ", text \"" + text.text + "\", colour " + text.color;
		}
		tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
		if (sprite != null)
		{
			shown += ", sprite \"" + sprite.spriteName + "\", colour " + sprite.color + ", scale " + go.transform.localScale;
		}
		GameGrid grid = go.GetComponent<GameGrid>();
		for (int i = 0; grid != null && i < grid.rows * grid.columns; i++)
		{
			GameGridTileData data = grid.GetDataAtGridPosition(new Point(i % grid.columns, i / grid.columns));
			shown += data != null && data.tile.isDangerous ? (shown.Contains("dangerous") ? " " : ", dangerous tiles ") + "(" + data.gridPosition.x + ", " + data.gridPosition.y + ")" : "";
		}
		Actor actor = go.GetComponent<Actor>();
		if (actor != null)
		{
			GameGridObject piece = go.GetComponent<GameGridObject>();
			shown += ", state " + actor.puzzleStateMachine.activeStateName + ", clip " + actor.animationController.currentClip?.name + ", " +
				(piece.gameGrid != null ? "grid (" + piece.gridPosition.x + ", " + piece.gridPosition.y + ")" : "off the board");
		}
		Console.WriteLine(shown);
	}

	private static GameObject Find(string path)
	{
		return EngineHost.Find(path);
	}

	private static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	private static float Noise()
	{
		return (float)(_noise.NextDouble() - 0.5) * 0.002f;
	}
}
