// Stand-in for the Unity 4 engine (UnityEngine): Resources.Load, reads prefabs from Resources/<name>.json into inert objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		internal static void Reset() { s_Loaded.Clear(); s_Assets.Clear(); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			var o = Load(path);
			return systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		public static Object Load(string path)
		{
			if (s_Loaded.TryGetValue(path, out var loaded)) return loaded;
			// Unity loads serialized assets built from the project's Resources folders; this stub
			// instead builds the object from a JSON file in the program's base folder, read with
			// System.Text.Json.
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			s_Loaded[path] = null;
			if (!File.Exists(file)) return null;
			var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			using (var doc = JsonDocument.Parse(File.ReadAllText(file), options))
			{
				var members = new List<KeyValuePair<object, JsonElement>>();
				var root = Build(doc.RootElement, null, members);
				s_Loaded[path] = root;
				foreach (var m in members) SetMembers(m.Key, m.Value, root);
				return root;
			}
		}

		// Objects and components first; their fields once the whole prefab exists (paths refer inside it).
		static GameObject Build(JsonElement node, Transform parent, List<KeyValuePair<object, JsonElement>> members)
		{
			var go = new GameObject(node.TryGetProperty("name", out var name) ? name.GetString() : "GameObject", false);
			if (parent != null) { go.transform.m_Parent = parent; parent.m_Children.Add(go.transform); }
			if (node.TryGetProperty("layer", out var layer)) go.layer = LayerMask.NameToLayer(layer.GetString());
			if (node.TryGetProperty("active", out var active)) go.m_ActiveSelf = active.GetBoolean();
			var required = new List<Component>(); // added for a [RequireComponent], taken by a later entry of that type
			if (node.TryGetProperty("components", out var components))
				foreach (var entry in components.EnumerateArray())
				{
					var typeName = entry.GetProperty("type").GetString();
					var type = FindType(typeName);
					if (type == null) { Debug.LogWarning("Prefab " + go.name + ": unknown component " + typeName); continue; }
					var c = type == typeof(Transform) ? go.transform : required.Find(r => r.GetType() == type);
					if (c != null) required.Remove(c);
					else
					{
						int before = go.components.Count;
						c = go.AddComponent(type);
						required.AddRange(go.components.Skip(before).Where(x => x != c));
					}
					members.Add(new KeyValuePair<object, JsonElement>(c, entry));
				}
			if (node.TryGetProperty("children", out var children))
				foreach (var child in children.EnumerateArray()) Build(child, go.transform, members);
			return go;
		}

		static Type FindType(string name)
		{
			if (s_Types.TryGetValue(name, out var found)) return found;
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();
			Func<Type, bool> ok = t => t != null && typeof(Component).IsAssignableFrom(t);
			found = assemblies.Select(a => a.GetType(name)).FirstOrDefault(ok)
				?? assemblies.Select(a => a.GetType("UnityEngine." + name)).FirstOrDefault(ok)
				?? assemblies.SelectMany(Types).FirstOrDefault(t => t.Name == name && ok(t));
			return s_Types[name] = found;
		}

		static IEnumerable<Type> Types(Assembly a)
		{
			try { return a.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
		}

		static void SetMembers(object target, JsonElement entry, GameObject root)
		{
			foreach (var p in entry.EnumerateObject())
				if (p.Name != "type") Set(target, p.Name, p.Value, root);
		}

		// A field (public or [SerializeField], base classes included) or a settable property of that name.
		static void Set(object target, string key, JsonElement value, GameObject root)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(key, flags);
				// A public field marked [NonSerialized] is still written here, while Unity's
				// serializer leaves such fields alone.
				if (f != null && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
				{
					f.SetValue(target, Convert(value, f.FieldType, root));
					return;
				}
				// Unlike Unity's serializer, which fills only fields, this stub also writes a
				// public settable property of that name.
				var p = t.GetProperty(key, flags & ~BindingFlags.NonPublic);
				if (p != null && p.CanWrite)
				{
					p.SetValue(target, Convert(value, p.PropertyType, root));
					return;
				}
			}
			// A key that matches no member is logged as a warning, while Unity's deserializer
			// drops unknown fields without a message.
			Debug.LogWarning("Prefab " + root.name + ": no field " + key + " on " + target.GetType().Name);
		}

		static object Convert(JsonElement v, Type t, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.Number ? v.GetDouble() != 0 : v.GetBoolean();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(t)) return Reference(v.GetString(), t, root);
			if (t.IsArray)
			{
				var items = v.EnumerateArray().ToArray();
				var a = Array.CreateInstance(t.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) a.SetValue(Convert(items[i], t.GetElementType(), root), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (var item in v.EnumerateArray()) list.Add(Convert(item, t.GetGenericArguments()[0], root));
				return list;
			}
			if (typeof(IDictionary).IsAssignableFrom(t))
			{
				var d = (IDictionary)Activator.CreateInstance(t);
				var valueType = t.IsGenericType ? t.GetGenericArguments()[1] : typeof(object);
				foreach (var p in v.EnumerateObject()) d[p.Name] = Convert(p.Value, valueType, root);
				return d;
			}
			if (v.ValueKind == JsonValueKind.Array) // Vector2/3, Color, ...: a constructor taking that many floats
			{
				var nums = v.EnumerateArray().Select(x => (object)x.GetSingle()).ToList();
				var ctor = t.GetConstructor(Enumerable.Repeat(typeof(float), nums.Count).ToArray());
				if (ctor == null) { nums.Add(0f); ctor = t.GetConstructor(Enumerable.Repeat(typeof(float), nums.Count).ToArray()); }
				if (ctor != null) return ctor.Invoke(nums.ToArray());
			}
			if (v.ValueKind == JsonValueKind.Object) // [Serializable] classes and structs
			{
				var o = PlayerLoop.New(t);
				SetMembers(o, v, root);
				return o;
			}
			Debug.LogWarning("Prefab " + root.name + ": can't read " + v.GetRawText() + " as " + t.Name);
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}

		// A path inside the prefab ("" the root), else another prefab; assets get a named blank placeholder.
		static Object Reference(string path, Type t, GameObject root)
		{
			if (t == typeof(GameObject) || t == typeof(Object) || typeof(Component).IsAssignableFrom(t))
			{
				var found = path == "" ? root.transform : root.transform.Find(path);
				var go = found != null ? found.gameObject : Load(path) as GameObject;
				if (go == null) { Debug.LogWarning("Prefab " + root.name + ": no object " + path); return null; }
				return typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) : go;
			}
			string key = t.FullName + "/" + path;
			if (!s_Assets.TryGetValue(key, out var asset))
			{
				// Assets other than objects and components, such as textures or sounds, become
				// blank instances named by the path and shared per type and path, while Unity
				// would load the asset's real contents.
				asset = (Object)Activator.CreateInstance(t, true);
				asset.name = path;
				s_Assets[key] = asset;
			}
			return asset;
		}
	}
}
