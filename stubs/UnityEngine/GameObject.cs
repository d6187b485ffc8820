// Stand-in for the Unity 4 engine (UnityEngine): GameObject, a named holder of components in the scene hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool m_ActiveSelf = true, m_Keep;
		internal int m_State; // 0 inert (prefab asset, clone being made), 1 made by a builder and not woken yet, 2 live

		/// <summary>
		/// Any int is kept here; Unity takes only layers 0 to 31 and reports an error for others.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is kept here; Unity throws when the tag is not defined.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool register)
		{
			this.name = name;
			Attach(new Transform());
			if (register) PlayerLoop.Register(new List<GameObject> { this });
		}

		internal void Attach(Component c) { c.m_GameObject = this; components.Add(c); }

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { var p = transform.m_Parent; return m_ActiveSelf && ((object)p == null || p.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			if (m_State == 2) PlayerLoop.RefreshTree(this);
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (m_State == 2 && c is MonoBehaviour mb) PlayerLoop.Wake(mb);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		// Depth first over this object and its children, active objects only (Unity 4).
		internal IEnumerable<GameObject> Tree(bool activeOnly)
		{
			if (activeOnly && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in transform)
				foreach (var go in child.gameObject.Tree(activeOnly)) yield return go;
		}
		public Component GetComponentInChildren(Type type)
		{
			return Tree(true).Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null);
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public T[] GetComponentsInChildren<T>() { return Tree(true).SelectMany(go => go.components.OfType<T>()).ToArray(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			PlayerLoop.Send(new[] { this }, methodName, value, options);
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			PlayerLoop.Send(Tree(true).ToArray(), methodName, value, options);
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// By name, or by path: "A/B" (B under an A anywhere), "/A/B" (A a root).
		public static GameObject Find(string name)
		{
			var parts = name.Split('/');
			bool fromRoot = name.StartsWith("/");
			foreach (var go in PlayerLoop.objects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				var t = go.transform;
				int i = parts.Length - 2;
				for (; i >= (fromRoot ? 1 : 0); i--)
				{
					t = t.m_Parent;
					if ((object)t == null || t.name != parts[i]) break;
				}
				if (i < (fromRoot ? 1 : 0) && (!fromRoot || (object)t.m_Parent == null)) return go;
			}
			return null;
		}
	}
}
