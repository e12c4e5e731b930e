// Stand-in for the Unity engine (UnityEngine): the built-in components and assets the game uses.
// Nothing is drawn or heard; each keeps the state a renderer or mixer would read.
using System;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		private readonly string _name;

		internal AnimatorStateInfo(string name, float normalizedTime)
		{
			_name = name;
			this.normalizedTime = normalizedTime;
		}

		/// <summary>Grows by one per second of game time in the state (every state lasts one second).</summary>
		public float normalizedTime { get; }

		public bool IsName(string name) { return _name == name; }
	}

	/// <summary>Plays named states; a state's normalized time grows one per second of game time.</summary>
	public class Animator : Behaviour
	{
		[SerializeField] private string _state = "";
		private float _stateTime;

		/// <summary>Enters the state at its start; playing the current state again leaves its time alone.</summary>
		public void Play(string stateName)
		{
			if (stateName != _state)
			{
				Play(stateName, 0, 0f);
			}
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			_state = stateName;
			_stateTime = normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(_state, _stateTime);
		}

		private void Update()
		{
			_stateTime += Time.deltaTime;
		}
	}

	/// <summary>Legacy animation: a played clip counts as playing for one second of game time.</summary>
	public class Animation : Behaviour
	{
		private string _clip;
		private float _playedAt = float.NegativeInfinity;

		public bool Play(string animation)
		{
			_clip = animation;
			_playedAt = Time.time;
			return true;
		}

		public bool isPlaying { get { return _clip != null && enabled && Time.time - _playedAt < 1f; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer { }

	/// <summary>A pixel-perfect orthographic camera: one world unit a screen pixel, the screen's centre on
	/// the camera's position. Nothing is drawn.</summary>
	public class Camera : Behaviour
	{
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position - transform.position + new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		}
	}

	public class AudioClip : Object
	{
		/// <summary>Seconds.</summary>
		public float length;
	}

	public class TextAsset : Object
	{
		public string text = "";
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		/// <summary>As Unity does, empties null serializable fields and runs OnEnable.</summary>
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.InitSerializedFields(so);
			Engine.Invoke(so, "OnEnable");
			return so;
		}
	}

	/// <summary>Immediate-mode GUI. Only the colour state is kept; labels are not drawn here.</summary>
	public static class GUI
	{
		public static Color color = Color.white;

		public static void Label(Rect position, string text)
		{
			// No screen: a label has nowhere to go.
		}
	}
}
