// Stand-in for the Unity engine (UnityEngine): the player loop. It wakes objects, sends the message
// methods, runs coroutines, destroys at the end of the frame and loads scenes the host registered.
// Time is simulated: a frame advances by the host's step, never by the wall clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The host's calls: run a frame, register a scene builder, find an object by path, reset.</summary>
	public static class EngineHost
	{
		/// <summary>One frame: Start, Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, destroys, scene loads.</summary>
		public static void RunFrame(float step) { Engine.RunFrame(step); }

		/// <summary>The builder creates the objects the scene holds; Application.LoadLevel runs it.</summary>
		public static void RegisterScene(string name, Action build) { Engine.scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		/// <summary>"Root/child/grandchild": the first live root object of that name, then its descendants.</summary>
		public static GameObject Find(string path)
		{
			string[] parts = path.Split(new[] { '/' }, 2);
			foreach (GameObject go in Engine.objects)
			{
				if (go.transform.parent == null && go.name == parts[0])
				{
					return parts.Length == 1 ? go : go.transform.FindChild(parts[1])?.gameObject;
				}
			}
			return null;
		}

		/// <summary>The app goes to the background (true) or comes back (false): OnApplicationPause(bool) is sent.</summary>
		public static void PauseApplication(bool paused) { Engine.SendToStarted("OnApplicationPause", paused); }

		/// <summary>Destroys every object, DontDestroyOnLoad ones too, and clears time, input, prefs and scenes.</summary>
		public static void Reset() { Engine.Reset(); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal object waitFor;
		internal float resumeTime;
		internal int resumeFrame;
	}

	/// <summary>Done on the frame after it was started.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal int doneFrame = Time.frameCount + 1;
		public bool isDone { get { return Time.frameCount >= doneFrame; } }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Object> pendingDestroys = new List<Object>();
		private static readonly List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>();
		private static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
		private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		private static bool inFrame, inEndOfFrame;

		//=== Player loop

		internal static void RunFrame(float step)
		{
			inFrame = true;
			Time.frameCount++;
			Time.unscaledDeltaTime = step;
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;

			foreach (Component c in components.ToArray())
			{
				if (Runs(c) && !c.started)
				{
					c.started = true;
					Invoke(c, "Start");
				}
			}
			// Unity also sends FixedUpdate at fixed timesteps before Update; this loop never sends
			// it.
			SendToStarted("Update");
			RunCoroutines(false);
			SendToStarted("LateUpdate");
			// Unity may call OnGUI several times a frame, once for each GUI event such as Layout
			// and Repaint; this stub calls it once a frame, with no event.
			SendToStarted("OnGUI");
			inEndOfFrame = true;
			RunCoroutines(true);
			inEndOfFrame = false;
			ProcessDestroys();
			ProcessSceneLoads();
			Input.EndFrame();
			inFrame = false;
		}

		private static bool Runs(Component c)
		{
			return !c.destroyed && c.awoken && c is Behaviour b && b._enabled && c.gameObject.activeInHierarchy;
		}

		internal static void SendToStarted(string message, params object[] args)
		{
			foreach (Component c in components.ToArray())
			{
				if (c.started && Runs(c))
				{
					Invoke(c, message, args);
				}
			}
		}

		//=== Messages

		internal static MethodInfo FindMethod(Type type, string name, params Type[] parameters)
		{
			(Type, string, int) key = (type, name, parameters.Length);
			MethodInfo method;
			if (!methodCache.TryGetValue(key, out method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
				{
					method = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, parameters, null);
				}
				methodCache[key] = method;
			}
			return method;
		}

		/// <summary>Calls a message method if the object declares one; an IEnumerator result runs as a coroutine.</summary>
		internal static bool Invoke(object target, string name, params object[] args)
		{
			MethodInfo method = FindMethod(target.GetType(), name, args.Length == 0 ? Type.EmptyTypes : Array.ConvertAll(args, a => a.GetType()));
			if (method == null)
			{
				return false;
			}
			try
			{
				object result = method.Invoke(target, args);
				// Unity runs a message as a coroutine only for Start and some event messages, and
				// reports an error for an Awake or Update that returns IEnumerator; here any
				// message method that returns IEnumerator starts a coroutine.
				if (result is IEnumerator routine && target is MonoBehaviour mb)
				{
					StartCoroutine(mb, routine, null);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return true;
		}

		//=== Creation, waking and activation

		internal static Component CreateComponent(Type type, GameObject go)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type == typeof(Transform) || type.IsAbstract)
			{
				throw new ArgumentException("Can't add component of type " + type.Name);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			InitSerializedFields(c);
			go.components.Add(c);
			if (!go.isAsset)
			{
				components.Add(c);
			}
			return c;
		}

		/// <summary>As Unity's serializer does, null serializable strings, lists and arrays become empty.</summary>
		internal static void InitSerializedFields(object o)
		{
			// Unity's serializer also fills a null field of a [Serializable] class type with a new
			// instance; this stub fills only strings, arrays and List<T>, so such a field stays
			// null.
			foreach (FieldInfo f in SerializedFields(o.GetType()))
			{
				if (f.GetValue(o) != null)
				{
					continue;
				}
				if (f.FieldType == typeof(string))
				{
					f.SetValue(o, "");
				}
				else if (f.FieldType.IsArray)
				{
					f.SetValue(o, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				}
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
				{
					f.SetValue(o, Activator.CreateInstance(f.FieldType));
				}
			}
		}

		/// <summary>Public or [SerializeField] instance fields, not readonly, not delegates, not [NonSerialized].</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (!fieldCache.TryGetValue(type, out fields))
			{
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						// Unity also skips fields whose type it can't serialize, such as
						// Dictionary; here they are kept, and since MapValue returns such values
						// as they are, a clone made by Instantiate shares the original's object.
						// The same goes for [Serializable] class fields, which Unity deep-copies.
						if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						{
							list.Add(f);
						}
					}
				}
				fields = fieldCache[type] = list.ToArray();
			}
			return fields;
		}

		internal static void Wake(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				Invoke(c, "Awake");
			}
			if (c is Behaviour b && b._enabled && !c.enableDelivered && !c.destroyed && c.gameObject.activeInHierarchy)
			{
				c.enableDelivered = true;
				Invoke(c, "OnEnable");
			}
		}

		internal static void ActiveChanged(GameObject go, bool wasActiveInHierarchy)
		{
			bool now = go.activeInHierarchy;
			if (now && !wasActiveInHierarchy)
			{
				WakeTree(go);
			}
			else if (!now && wasActiveInHierarchy)
			{
				SleepTree(go);
			}
		}

		private static void WakeTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!c.destroyed && go.activeInHierarchy)
				{
					Wake(c);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeInHierarchy)
				{
					WakeTree(child.gameObject);
				}
			}
		}

		private static void SleepTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				Disable(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject._activeSelf)
				{
					SleepTree(child.gameObject);
				}
			}
		}

		private static void Disable(Component c)
		{
			if (c.enableDelivered)
			{
				c.enableDelivered = false;
				Invoke(c, "OnDisable");
			}
			StopCoroutines(c, null);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.awoken || !b.gameObject.activeInHierarchy)
			{
				return;
			}
			if (b._enabled)
			{
				Wake(b);
			}
			else if (b.enableDelivered)
			{
				b.enableDelivered = false;
				Invoke(b, "OnDisable");
			}
		}

		//=== Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(Component owner, string methodName)
		{
			foreach (Coroutine c in coroutines)
			{
				if (c.owner == owner && (methodName == null || c.methodName == methodName))
				{
					c.done = true;
				}
			}
		}

		private static void Step(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				c.done = true;
				foreach (Coroutine waiter in coroutines.ToArray())
				{
					if (waiter.waitFor == c && !waiter.done)
					{
						Step(waiter);
					}
				}
				return;
			}
			c.waitFor = c.routine.Current;
			c.resumeFrame = Time.frameCount + (c.waitFor is WaitForEndOfFrame && !inEndOfFrame && inFrame ? 0 : 1);
			if (c.waitFor is WaitForSeconds w)
			{
				c.resumeTime = Time.time + w.seconds;
			}
		}

		private static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c.waitFor is WaitForEndOfFrame)
			{
				return endOfFrame && Time.frameCount >= c.resumeFrame;
			}
			if (endOfFrame)
			{
				return false;
			}
			if (c.waitFor is Coroutine other)
			{
				return other.done;
			}
			if (c.waitFor is AsyncOperation op)
			{
				return op.isDone;
			}
			return Time.frameCount >= c.resumeFrame && (!(c.waitFor is WaitForSeconds) || Time.time >= c.resumeTime);
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && Ready(c, endOfFrame))
				{
					Step(c);
				}
			}
			coroutines.RemoveAll(c => c.done);
		}

		//=== Destroy

		internal static void Destroy(Object obj)
		{
			if (obj == null || pendingDestroys.Contains(obj))
			{
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted.");
				return;
			}
			pendingDestroys.Add(obj);
			if (obj is GameObject go)
			{
				go.pendingDestroy = true;
			}
		}

		private static void ProcessDestroys()
		{
			while (pendingDestroys.Count > 0)
			{
				Object[] batch = pendingDestroys.ToArray();
				pendingDestroys.Clear();
				foreach (Object o in batch)
				{
					DestroyNow(o);
				}
			}
		}

		private static void DestroyNow(Object o)
		{
			if (o.destroyed)
			{
				return;
			}
			if (o is GameObject go)
			{
				if (go.activeInHierarchy)
				{
					SleepTree(go);
				}
				DestroyTree(go);
				Transform parent = go.transform.parent;
				if (parent != null)
				{
					parent.children.Remove(go.transform);
				}
			}
			else if (o is Component c)
			{
				Disable(c);
				Kill(c);
				c.gameObject.components.Remove(c);
			}
			else
			{
				Invoke(o, "OnDisable");
				Invoke(o, "OnDestroy");
				o.destroyed = true;
			}
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				Kill(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyTree(child.gameObject);
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		private static void Kill(Component c)
		{
			if (c.awoken && !c.destroyed)
			{
				Invoke(c, "OnDestroy");
			}
			c.destroyed = true;
			components.Remove(c);
		}

		internal static void DontDestroyOnLoad(Object obj)
		{
			Transform t = obj is GameObject go ? go.transform : (obj as Component)?.transform;
			while (t != null && t.parent != null)
			{
				t = t.parent;
			}
			if (t != null)
			{
				t.gameObject.dontDestroyOnLoad = true;
			}
		}

		//=== Instantiate: a deep copy whose inner references point at the copies

		internal static T Instantiate<T>(T original) where T : Object
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				Dictionary<Object, Object> none = new Dictionary<Object, Object>();
				CopyFields(original, copy, none);
				copy.name = original.name + "(Clone)";
				Invoke(copy, "OnEnable");
				return (T)copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CopyShape(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			// Unity names a clone as the name followed directly by "(Clone)"; here a GameObject's
			// copy gets a space before it, while the non-GameObject branch above has none.
			root.name = source.name + " (Clone)";
			// Unity gives the clone the original's world position and world rotation; here only
			// the position is taken from world space, while rotation and scale stay the source's
			// local values from CopyShape, so a child with a rotated parent comes out rotated
			// differently.
			root.transform.localPosition = source.transform.position;
			if (root.activeInHierarchy)
			{
				WakeTree(root);
			}
			return (T)map[original];
		}

		private static GameObject CopyShape(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go._activeSelf = source._activeSelf;
			go.layer = source.layer;
			go.tag = source.tag;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.AttachRaw(parent);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (!(c is Transform) && !c.destroyed)
				{
					map[c] = CreateComponent(c.GetType(), go);
				}
			}
			foreach (Transform child in source.transform.children)
			{
				CopyShape(child.gameObject, go.transform, map);
			}
			return go;
		}

		private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
			{
				f.SetValue(target, MapValue(f.GetValue(source), map));
			}
		}

		private static object MapValue(object value, Dictionary<Object, Object> map)
		{
			Object mapped;
			if (value is Object o)
			{
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(MapValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(MapValue(item, map));
				}
				return copy;
			}
			return value;
		}

		//=== Scenes

		internal static void LoadLevel(string name, bool additive)
		{
			if (!scenes.Any(s => s.Key == name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLoads.Add(new KeyValuePair<string, bool>(name, additive));
			if (!inFrame)
			{
				ProcessSceneLoads();
			}
		}

		private static void ProcessSceneLoads()
		{
			while (pendingLoads.Count > 0)
			{
				KeyValuePair<string, bool> load = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				if (!load.Value)
				{
					foreach (GameObject go in objects.ToArray())
					{
						if (go.transform.parent == null && !go.dontDestroyOnLoad)
						{
							DestroyNow(go);
						}
					}
					Application.loadedLevel = scenes.FindIndex(s => s.Key == load.Key);
					Application.loadedLevelName = load.Key;
					Time.timeSinceLevelLoad = 0;
				}
				try
				{
					scenes.Find(s => s.Key == load.Key).Value();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			ProcessDestroys();
			coroutines.Clear();
			pendingLoads.Clear();
			scenes.Clear();
			Application.loadedLevel = -1;
			Application.loadedLevelName = "";
			Time.Reset();
			Input.Reset();
			Screen.orientation = ScreenOrientation.Portrait;
			PlayerPrefs.DeleteAll();
			SocialSystem.Clear();
			AchievementsDatabase.Clear();
		}
	}
}
