// Stand-in for the Unity engine (UnityEngine): objects, components, transforms and behaviours.
// Lifecycle rules live in Engine.cs; this file holds the public surface the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		public static T Instantiate<T>(T original) where T : Object { return Engine.Instantiate(original); }
		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DontDestroyOnLoad(Object obj) { Engine.DontDestroyOnLoad(obj); }

		/// <summary>The live components of that type on active objects.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			// Only the components Engine tracks are searched, so other Object types such as
			// ScriptableObject assets are never found, while Unity's FindObjectsOfType returns any
			// loaded Object of the type.
			return Engine.components.OfType<T>().Where(c => (c as Component).gameObject.activeInHierarchy).ToArray();
		}

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool _activeSelf = true;
		/// <summary>A prefab returned by Resources: it never wakes, only its Instantiate copies do.</summary>
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal bool dontDestroyOnLoad;
		[NonSerialized] internal bool pendingDestroy;
		private readonly Transform _transform;

		public int layer;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		internal GameObject(string name, bool asset)
		{
			_name = name;
			isAsset = asset;
			_transform = new Transform();
			_transform.gameObject = this;
			components.Add(_transform);
			if (!asset)
			{
				Engine.objects.Add(this);
			}
		}

		public Transform transform { get { return _transform; } }
		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get { return _activeSelf && !isAsset && !destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == _activeSelf)
			{
				return;
			}
			bool was = activeInHierarchy;
			_activeSelf = value;
			Engine.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = Engine.CreateComponent(type, this);
			if (activeInHierarchy)
			{
				Engine.Wake(c);
			}
			return c;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		/// <summary>Depth first through this object and its children, skipping inactive objects.</summary>
		public T GetComponentInChildren<T>() where T : class
		{
			if (!_activeSelf)
			{
				return null;
			}
			T found = GetComponent<T>();
			if (found != null)
			{
				return found;
			}
			foreach (Transform child in _transform.children)
			{
				found = child.gameObject.GetComponentInChildren<T>();
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>Calls the named method on every component of this object that declares it.</summary>
		public void SendMessage(string methodName)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				received |= Engine.Invoke(c, methodName);
			}
			if (!received)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject _gameObject;
		[NonSerialized] internal bool awoken, started, enableDelivered;

		public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
		public Transform transform { get { return _gameObject.transform; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }

		public T GetComponent<T>() where T : class { return _gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class { return _gameObject.GetComponentInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (value == _enabled)
				{
					return;
				}
				_enabled = value;
				Engine.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return _enabled && _gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		/// <summary>Starts the IEnumerator method of that name on this behaviour, whatever its access.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			IEnumerator routine = Engine.FindMethod(GetType(), methodName)?.Invoke(this, null) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.done = true;
			}
		}

	}

	/// <summary>Position, scale and hierarchy. Rotation is kept but does not enter position maths.</summary>
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		[NonSerialized] private Transform _parent;

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value); }
		}

		public void SetParent(Transform newParent)
		{
			if (newParent == _parent)
			{
				return;
			}
			Vector3 worldPosition = position;
			Vector3 worldScale = lossyScale;
			bool was = gameObject.activeInHierarchy;
			if (_parent != null)
			{
				_parent.children.Remove(this);
			}
			_parent = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}
			// World position and scale are kept, but localRotation stays as it was, so the world
			// rotation can change, whereas Unity's SetParent keeps the world rotation as well.
			position = worldPosition;
			localScale = Divide(worldScale, _parent == null ? Vector3.one : _parent.lossyScale);
			Engine.ActiveChanged(gameObject, was);
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
			set { localPosition = _parent == null ? value : Divide(value - _parent.position, _parent.lossyScale); }
		}

		public Vector3 lossyScale
		{
			get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		/// <summary>Finds a descendant by a path of names such as "a/b/c"; null when any step is missing.</summary>
		public Transform FindChild(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				current = current.children.Find(t => t.name == part);
				if (current == null)
				{
					return null;
				}
			}
			return current;
		}


		/// <summary>Links into a parent keeping the local values as they are (used while building copies).</summary>
		internal void AttachRaw(Transform newParent)
		{
			_parent = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		private static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
	}
}
