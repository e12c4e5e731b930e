// Stand-in for the frame-animation player behind actor.animationController: named clips of frames
// played at the clip's rate, with a queue of clips that follow when the current one ends.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AEAnimationData
{
	public int frameCount = 1;
	public float frameRate = 30f;

	public float duration { get { return frameCount / frameRate; } }
}

[Serializable]
public class AEClip
{
	public string name = "";
	public bool loop;
	public AEAnimationData animation = new AEAnimationData();
}

/// <summary>Steps through the frames of one clip; EnterFrame is raised for every frame entered.</summary>
public class AEAnimator
{
	private AEClip _clip;
	private float _frameTime;
	private bool _ended;

	public int currentFrame { get; private set; }

	public event Action<int> EnterFrame;

	internal void Start(AEClip clip, int frame)
	{
		_clip = clip;
		_frameTime = 0;
		_ended = false;
		SetFrame(Mathf.Clamp(frame, 0, clip.animation.frameCount - 1));
	}

	/// <summary>True on the step where a clip that does not loop reaches its end.</summary>
	internal bool Advance(float dt)
	{
		if (_clip == null || _ended)
		{
			return false;
		}
		float frameLength = 1f / _clip.animation.frameRate;
		for (_frameTime += dt; _frameTime >= frameLength; _frameTime -= frameLength)
		{
			if (currentFrame + 1 < _clip.animation.frameCount)
			{
				SetFrame(currentFrame + 1);
			}
			else if (_clip.loop)
			{
				SetFrame(0);
			}
			else
			{
				_ended = true;
				return true;
			}
		}
		return false;
	}

	private void SetFrame(int frame)
	{
		currentFrame = frame;
		if (EnterFrame != null)
		{
			EnterFrame(frame);
		}
	}
}

public class AEAnimationController : MonoBehaviour
{
	public List<AEClip> clips = new List<AEClip>();

	private readonly AEAnimator _animator = new AEAnimator();
	private readonly Queue<string> _queue = new Queue<string>();

	public AEAnimator animator { get { return _animator; } }
	public AEClip currentClip { get; private set; }

	public AEClip GetClipByName(string clipName)
	{
		return clips.Find(c => c.name == clipName);
	}

	/// <summary>Without restart, asking for the clip already playing leaves it running. A missing clip plays nothing.</summary>
	public void Play(string clipName, bool restart = false)
	{
		PlayFromFrame(clipName, 0, restart);
	}

	public void PlayFromFrame(string clipName, int frame, bool restart = false)
	{
		_queue.Clear();
		if (!restart && currentClip != null && currentClip.name == clipName)
		{
			return;
		}
		AEClip clip = GetClipByName(clipName);
		if (clip != null)
		{
			currentClip = clip;
			_animator.Start(clip, frame);
		}
	}

	/// <summary>Plays after the current clip ends, or now when nothing plays.</summary>
	public void AddToQueue(string clipName)
	{
		if (currentClip == null)
		{
			Play(clipName);
		}
		else
		{
			_queue.Enqueue(clipName);
		}
	}

	private void Update()
	{
		if (_animator.Advance(Time.deltaTime) && _queue.Count > 0)
		{
			string next = _queue.Dequeue();
			AEClip clip = GetClipByName(next);
			if (clip != null)
			{
				currentClip = clip;
				_animator.Start(clip, 0);
			}
		}
	}
}
