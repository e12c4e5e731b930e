// Stand-in for the audio manager (the sound device): nothing is heard, but it keeps what is playing,
// with its id and group, and each group's volume and mute, so what a person would hear can be read.
using System.Collections.Generic;
using UnityEngine;

public class GFAudioManager : MonoBehaviour
{
	public const string SFX_GROUP = "SFX";
	public const string MUSIC_GROUP = "Music";

	public class Sound
	{
		public string clip;
		public string id;
		public string group;
		public float volume;
		public bool loop;
		internal float endTime;
	}

	private static GFAudioManager _instance;

	/// <summary>Sounds playing now; a sound that does not loop ends after its clip's length.</summary>
	public readonly List<Sound> playing = new List<Sound>();
	private readonly Dictionary<string, float> _volumes = new Dictionary<string, float>();
	private readonly HashSet<string> _muted = new HashSet<string>();

	/// <summary>Made on first use and kept across scenes.</summary>
	public static GFAudioManager instance
	{
		get
		{
			if (!_instance)
			{
				GameObject go = new GameObject("GFAudioManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<GFAudioManager>();
			}
			return _instance;
		}
	}

	/// <summary>A path with no sound asset behind it plays nothing.</summary>
	public void PlayClipFromResources(string path, string group, string id, float volume)
	{
		PlayClip(Resources.Load<AudioClip>(path), id, volume, false, 0f, 0f, group);
	}

	public void PlayClip(AudioClip clip, string id, float volume, bool loop, float fadeIn, float delay, string group)
	{
		if (clip == null)
		{
			return;
		}
		playing.Add(new Sound { clip = clip.name, id = id, group = group, volume = volume, loop = loop, endTime = Time.time + delay + clip.length });
	}

	public void StopById(string id)
	{
		playing.RemoveAll(s => s.id == id);
	}

	public void SetGroupVolume(string group, float volume) { _volumes[group] = volume; }

	public float GetGroupVolume(string group)
	{
		float volume;
		return _volumes.TryGetValue(group, out volume) ? volume : 1f;
	}

	public void MuteGroup(string group, bool mute)
	{
		if (mute)
		{
			_muted.Add(group);
		}
		else
		{
			_muted.Remove(group);
		}
	}

	public bool IsGroupMuted(string group) { return _muted.Contains(group); }

	private void Update()
	{
		playing.RemoveAll(s => !s.loop && Time.time >= s.endTime);
	}
}
