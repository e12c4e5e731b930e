// Stand-in for the Unity engine (UnityEngine): Resources, read from a Resources folder beside the
// running program. "a/b" is Resources/a/b.json (a prefab, or one asset when it has a "type") or
// Resources/a/b.txt (a TextAsset). Loaded assets are kept, so a path always gives the same object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

		public static Object Load(string path)
		{
			Object asset;
			if (!_loaded.TryGetValue(path, out asset))
			{
				asset = Read(path);
				_loaded[path] = asset;
			}
			return asset;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		/// <summary>
		/// The asset is loaded synchronously before the request is returned, while Unity's
		/// LoadAsync loads in the background and sets asset once the request is done.
		/// </summary>
		public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path) }; }

		private static Object Read(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (File.Exists(file + ".txt"))
			{
				return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
			}
			if (!File.Exists(file + ".json"))
			{
				return null;
			}
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file + ".json")))
			{
				JsonElement root = doc.RootElement;
				JsonElement typeName;
				if (root.TryGetProperty("type", out typeName))
				{
					Object asset = (Object)Activator.CreateInstance(FindType(typeName.GetString()), true);
					asset.name = Path.GetFileName(path);
					Engine.InitSerializedFields(asset);
					SetFields(asset, root, null);
					Engine.Invoke(asset, "OnEnable");
					return asset;
				}
				List<KeyValuePair<Component, JsonElement>> pending = new List<KeyValuePair<Component, JsonElement>>();
				GameObject prefab = Build(root, null, pending);
				foreach (KeyValuePair<Component, JsonElement> p in pending)
				{
					SetFields(p.Key, p.Value, prefab);
				}
				return prefab;
			}
		}

		/// <summary>Creates the prefab's objects and components; fields are set once every object exists.</summary>
		private static GameObject Build(JsonElement json, Transform parent, List<KeyValuePair<Component, JsonElement>> pending)
		{
			JsonElement value;
			GameObject go = new GameObject(json.TryGetProperty("name", out value) ? value.GetString() : "GameObject", true);
			go.transform.AttachRaw(parent);
			go._activeSelf = !json.TryGetProperty("active", out value) || value.GetBoolean();
			if (json.TryGetProperty("tag", out value)) go.tag = value.GetString();
			if (json.TryGetProperty("layer", out value)) go.layer = value.GetInt32();
			if (json.TryGetProperty("position", out value)) go.transform.localPosition = (Vector3)Convert(value, typeof(Vector3), null);
			if (json.TryGetProperty("scale", out value)) go.transform.localScale = (Vector3)Convert(value, typeof(Vector3), null);
			if (json.TryGetProperty("components", out value))
			{
				foreach (JsonElement c in value.EnumerateArray())
				{
					Component component = Engine.CreateComponent(FindType(c.GetProperty("type").GetString()), go);
					pending.Add(new KeyValuePair<Component, JsonElement>(component, c));
				}
			}
			if (json.TryGetProperty("children", out value))
			{
				foreach (JsonElement child in value.EnumerateArray())
				{
					Build(child, go.transform, pending);
				}
			}
			return go;
		}

		private static void SetFields(object target, JsonElement json, GameObject prefab)
		{
			JsonElement fields;
			if (json.TryGetProperty("fields", out fields))
			{
				SetMembers(target, fields, prefab);
			}
		}

		private static void SetMembers(object target, JsonElement fields, GameObject prefab)
		{
			foreach (JsonProperty p in fields.EnumerateObject())
			{
				FieldInfo field = Array.Find(Engine.SerializedFields(target.GetType()), f => f.Name == p.Name);
				if (field == null)
				{
					// A stored field that the type does not serialize throws here, whereas Unity's
					// serializer skips stored data that has no matching field.
					throw new InvalidDataException(target.GetType().Name + " has no serialized field " + p.Name);
				}
				field.SetValue(target, Convert(p.Value, field.FieldType, prefab));
			}
		}

		private static object Convert(JsonElement json, Type type, GameObject prefab)
		{
			if (json.ValueKind == JsonValueKind.Null) return null;
			if (type == typeof(string)) return json.GetString();
			if (type == typeof(bool)) return json.GetBoolean();
			if (type == typeof(int)) return json.GetInt32();
			if (type == typeof(float)) return json.GetSingle();
			if (type == typeof(double)) return json.GetDouble();
			if (type.IsEnum) return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt32());
			if (type == typeof(Vector2)) return new Vector2(Number(json, "x"), Number(json, "y"));
			if (type == typeof(Vector3)) return new Vector3(Number(json, "x"), Number(json, "y"), Number(json, "z"));
			if (type == typeof(Color)) return new Color(Number(json, "r"), Number(json, "g"), Number(json, "b"), json.TryGetProperty("a", out _) ? Number(json, "a") : 1f);
			if (type == typeof(Quaternion)) return Quaternion.Euler((Vector3)Convert(json, typeof(Vector3), prefab));
			if (typeof(Object).IsAssignableFrom(type)) return Reference(json, type, prefab);
			if (type.IsArray)
			{
				Array array = Array.CreateInstance(type.GetElementType(), json.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in json.EnumerateArray())
				{
					array.SetValue(Convert(item, type.GetElementType(), prefab), i++);
				}
				return array;
			}
			if (typeof(IList).IsAssignableFrom(type))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in json.EnumerateArray())
				{
					list.Add(Convert(item, type.GetGenericArguments()[0], prefab));
				}
				return list;
			}
			// A [Serializable] class or struct: Unity's serializer fills it without running a constructor
			// that takes arguments.
			object obj = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
			SetMembers(obj, json, prefab);
			return obj;
		}

		private static float Number(JsonElement json, string name)
		{
			JsonElement value;
			return json.TryGetProperty(name, out value) ? value.GetSingle() : 0f;
		}

		/// <summary>{"ref": "child/path", "type": "Component"}: an object inside the same prefab.</summary>
		private static Object Reference(JsonElement json, Type type, GameObject prefab)
		{
			JsonElement value;
			string path = json.GetProperty("ref").GetString();
			Transform t = path == "" ? prefab.transform : prefab.transform.FindChild(path);
			if (t == null)
			{
				throw new InvalidDataException("No object " + path + " in prefab " + prefab.name);
			}
			if (!json.TryGetProperty("type", out value))
			{
				return t.gameObject;
			}
			return t.gameObject.GetComponent(FindType(value.GetString()));
		}

		private static Type FindType(string name)
		{
			Type type;
			if (!_types.TryGetValue(name, out type))
			{
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					type = assembly.GetType(name) ?? assembly.GetType("UnityEngine." + name);
					if (type != null)
					{
						break;
					}
				}
				_types[name] = type ?? throw new InvalidDataException("Unknown type " + name);
			}
			return type;
		}
	}
}
