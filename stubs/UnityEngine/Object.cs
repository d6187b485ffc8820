// Stand-in for the Unity 4 engine (UnityEngine): Object, the base of assets and scene objects (fake null, Destroy, Instantiate, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			if (IsNull(x) || IsNull(y)) return IsNull(x) && IsNull(y);
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj, float t = 0f) { if (obj) PlayerLoop.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) { if (obj) PlayerLoop.Kill(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.m_Keep = true;
		}

		public static Object Instantiate(Object original) { return Clone(original, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in PlayerLoop.objects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (var c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			var arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		// Instantiate: a clone of a hierarchy (fields copied, inside references remapped), or a shallow copy of an asset.
		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if ((object)srcGo == null)
			{
				// Assets get a shallow MemberwiseClone here, so reference-type fields such as
				// arrays stay shared with the original, while Unity copies the asset's serialized
				// data.
				var copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var made = new List<GameObject>();
			var root = CloneTree(srcGo, null, map, made);
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyComponent(c, (Component)pair.Value, map);
			root.name = srcGo.name + "(Clone)";
			root.transform.localPosition = place ? position : srcGo.transform.position;
			root.transform.localRotation = place ? rotation : srcGo.transform.rotation;
			PlayerLoop.Register(made);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			var go = new GameObject(src.name, false);
			made.Add(go);
			go.layer = src.layer;
			go.tag = src.tag;
			go.m_ActiveSelf = src.activeSelf;
			var t = go.transform;
			t.m_Parent = parent;
			if (parent != null) parent.m_Children.Add(t);
			t.m_LocalPosition = src.transform.m_LocalPosition;
			t.m_LocalRotation = src.transform.m_LocalRotation;
			t.m_LocalScale = src.transform.m_LocalScale;
			map[src] = go;
			map[src.transform] = t;
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform) CloneTree(child.gameObject, t, map, made);
			return go;
		}

		const System.Reflection.BindingFlags Fields = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
			| System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;

		static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
		{
			CopyFields(src, dst, src is MonoBehaviour, map);
			if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
		}

		// MonoBehaviours (and [Serializable] classes): serialized fields only; engine types: all fields below the core's own.
		static void CopyFields(object src, object dst, bool serializedOnly, Dictionary<Object, Object> map)
		{
			for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
				 && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (serializedOnly && !((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsArray) return IsSerializable(t.GetElementType());
			// Nested collections such as int[][] or List<List<int>> pass this test and are copied,
			// while Unity's serializer skips such fields.
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
			if (t == typeof(object) || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface) return false;
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v is Delegate) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsValueType) return v;
			if (v is Array a)
			{
				var r = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
				return r;
			}
			if (v is System.Collections.IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var r = (System.Collections.IList)Activator.CreateInstance(t);
				foreach (var x in list) r.Add(CopyValue(x, map));
				return r;
			}
			if (v is System.Collections.IDictionary d)
			{
				var r = (System.Collections.IDictionary)Activator.CreateInstance(t);
				foreach (System.Collections.DictionaryEntry e in d) r[e.Key] = CopyValue(e.Value, map);
				return r;
			}
			if (t.Namespace == "UnityEngine" || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType))
			{
				var r = PlayerLoop.New(t);
				CopyFields(v, r, t.Namespace != "UnityEngine", map);
				return r;
			}
			return v;
		}
	}
}
