// Stand-in for the Unity 4 engine (UnityEngine): the player loop, it wakes objects and calls the scripts' messages each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class PlayerLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();          // the scene, in creation order
		internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();           // woken, in wake order
		static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<GameObject> pending = new List<GameObject>();                   // made by a builder, to wake
		static List<Action> deferred = new List<Action>();
		static int building, busy;
		static object pendingLevel;
		static double fixedTime;

		// Runs the action in the next frame's Update phase.
		internal static void Defer(Action action) { deferred.Add(action); }

		internal static void Reset()
		{
			foreach (var go in objects)
			{
				go.m_Destroyed = true;
				foreach (var c in go.components) c.m_Destroyed = true;
			}
			objects.Clear(); destroys.Clear(); scenes.Clear(); behaviours.Clear(); toStart.Clear();
			coroutines.Clear(); pending.Clear(); deferred.Clear();
			building = busy = 0;
			pendingLevel = null;
			fixedTime = 0;
		}

		internal static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
		}

		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Console.Error.WriteLine(e);
			Host.Errors.Add(e.ToString());
		}

		// ---- waking, enabling, destroying ----

		internal static void Register(List<GameObject> made)
		{
			objects.AddRange(made);
			if (building > 0)
			{
				foreach (var go in made) go.m_State = 1;
				pending.AddRange(made);
				return;
			}
			foreach (var go in made) go.m_State = 2;
			foreach (var go in made) WakeObject(go);
		}

		static void WakeObject(GameObject go)
		{
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb) Wake(mb);
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (mb.m_Awoken || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
			mb.m_Awoken = true;
			behaviours.Add(mb);
			Call(mb, "Awake");
			Refresh(mb);
		}

		// OnEnable/OnDisable when the behaviour's enabled-and-active state changed.
		internal static void Refresh(MonoBehaviour mb)
		{
			var go = mb.m_GameObject;
			bool live = mb.m_Awoken && !mb.m_Destroyed && mb.m_Enabled && go.m_State == 2 && go.activeInHierarchy;
			if (live == mb.m_Live) return;
			mb.m_Live = live;
			if (live)
			{
				if (!mb.m_Started && !toStart.Contains(mb)) toStart.Add(mb);
				Call(mb, "OnEnable");
			}
			else Call(mb, "OnDisable");
		}

		internal static void RefreshTree(GameObject go)
		{
			if (go.m_Destroyed || go.m_State != 2) return;
			bool active = go.activeInHierarchy;
			foreach (var c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb)) continue;
				if (!active) StopCoroutines(mb, null);
				if (mb.m_Awoken) Refresh(mb); else Wake(mb);
			}
			foreach (Transform child in go.transform) RefreshTree(child.gameObject);
		}

		internal static void Kill(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				var tree = go.Tree(false).ToList();
				var scripts = tree.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
				foreach (var mb in scripts)
				{
					StopCoroutines(mb, null);
					if (mb.m_Live) { mb.m_Live = false; Call(mb, "OnDisable"); }
				}
				foreach (var mb in scripts) if (mb.m_Awoken) Call(mb, "OnDestroy");
				foreach (var g in tree)
				{
					g.m_Destroyed = true;
					foreach (var c in g.components) c.m_Destroyed = true;
					objects.Remove(g);
				}
				var p = go.transform.m_Parent;
				if ((object)p != null) p.m_Children.Remove(go.transform);
				behaviours.RemoveAll(b => b.m_Destroyed);
			}
			else if (obj is Component c)
			{
				if (c is Transform) return;
				if (c is MonoBehaviour mb)
				{
					StopCoroutines(mb, null);
					if (mb.m_Live) { mb.m_Live = false; Call(mb, "OnDisable"); }
					if (mb.m_Awoken) Call(mb, "OnDestroy");
					behaviours.Remove(mb);
				}
				c.m_Destroyed = true;
				c.m_GameObject.components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}

		// ---- builders and scene loads ----

		internal static void RunBuilder(Action build)
		{
			building++;
			busy++;
			try
			{
				try { build?.Invoke(); }
				finally { building--; }
				if (building == 0)
				{
					var made = pending.Where(g => !g.m_Destroyed).ToList();
					pending.Clear();
					foreach (var go in made) go.m_State = 2;
					foreach (var go in made) if (!go.m_Destroyed) WakeObject(go);
				}
			}
			finally { busy--; }
			RunPendingLevel();
		}

		// During a frame, a build or a load: at its end; otherwise at once.
		internal static void LoadLevel(object level) { pendingLevel = level; RunPendingLevel(); }

		static void RunPendingLevel()
		{
			while (busy == 0 && pendingLevel != null)
			{
				var level = pendingLevel;
				pendingLevel = null;
				int index = -1;
				string name = "";
				if (level is int i) { index = i; if (i >= 0 && i < scenes.Count) name = scenes[i].Key; }
				else { name = (string)level; index = scenes.FindIndex(s => s.Key == name); }
				busy++;
				try
				{
					foreach (var go in objects.ToArray())
						if (!go.m_Destroyed && (object)go.transform.m_Parent == null && !go.m_Keep) Kill(go);
				}
				finally { busy--; }
				Application.loadedLevel = index;
				Application.loadedLevelName = name;
				Time.timeSinceLevelLoad = 0;
				// Unity 4 then sends OnLevelWasLoaded to scripts, but this stub does not.
				RunBuilder(index >= 0 && index < scenes.Count ? scenes[index].Value : null);
			}
		}

		// ---- one frame ----

		internal static void Step(float dt)
		{
			busy++;
			try
			{
				Input.BeginFrame();
				Time.BeginFrame(dt);
				var deferredNow = deferred;
				deferred = new List<Action>();
				RunStarts();
				fixedTime += Time.deltaTime;
				while (fixedTime >= Time.fixedDeltaTime - 1e-6)
				{
					fixedTime -= Time.fixedDeltaTime;
					Time.inFixedStep = true;
					ForEach("FixedUpdate");
					try { Physics2D.Simulate(Time.fixedDeltaTime); } catch (Exception e) { LogException(e); }
					RunCoroutines(2);
					Time.inFixedStep = false;
				}
				RunStarts();
				ForEach("Update");
				RunCoroutines(0);
				foreach (var action in deferredNow)
					try { action(); } catch (Exception e) { LogException(e); }
				ForEach("LateUpdate");
				var cameras = Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
				foreach (var go in objects.ToArray())
					foreach (var r in go.components.OfType<Renderer>().ToArray())
					{
						bool seen = !go.m_Destroyed && go.activeInHierarchy && r.enabled && cameras.Any(r.SeenBy);
						if (seen == r.m_Visible) continue;
						r.m_Visible = seen;
						Send(new[] { go }, seen ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
					}
				// Only OnPostRender is sent to scripts on active, enabled cameras. OnPreCull and
				// OnPreRender, which Unity also sends there, never are.
				foreach (var go in objects.ToArray())
				{
					if (go.m_Destroyed || !go.activeInHierarchy) continue;
					var cam = go.GetComponent(typeof(Camera));
					if (cam == null || (cam is Behaviour b && !b.enabled)) continue;
					foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
						if (mb.m_Live) Call(mb, "OnPostRender");
				}
				// OnGUI runs once per frame here, while Unity calls it at least twice, for the
				// layout and the repaint event, and again for each input event.
				ForEach("OnGUI");
				RunCoroutines(3);
				// Due destroys take effect only here, after the rendering messages and OnGUI,
				// while Unity finishes them before rendering.
				RunDestroys();
			}
			finally { busy--; Time.inFixedStep = false; }
			RunPendingLevel();
		}

		static void RunStarts()
		{
			var list = toStart.ToArray();
			toStart.Clear();
			foreach (var mb in list)
				if (mb.m_Live && !mb.m_Started && !Dying(mb)) { mb.m_Started = true; Call(mb, "Start"); }
		}

		static void ForEach(string message)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.m_Live && mb.m_Started && !mb.m_Destroyed && !Dying(mb)) Call(mb, message);
		}

		// Destroy was called on it, its object or a parent, and is due by the end of this frame.
		static bool Dying(MonoBehaviour mb)
		{
			return destroys.Exists(d => d.Value <= Time.time && (d.Key is GameObject go ? go.Tree(false).Contains(mb.m_GameObject) : (object)d.Key == mb));
		}

		static void RunDestroys()
		{
			for (int round = 0; round < 100; round++)
			{
				var due = destroys.FindAll(d => d.Value <= Time.time);
				if (due.Count == 0) return;
				destroys.RemoveAll(d => d.Value <= Time.time);
				foreach (var d in due) Kill(d.Key);
			}
		}

		// ---- messages by reflection ----

		static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();

		// The most derived method of that name, private ones and base classes included.
		internal static MethodInfo FindMethod(Type type, string name, bool oneArgument)
		{
			var key = (type, name, oneArgument);
			if (methodCache.TryGetValue(key, out var found)) return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name
					&& (m.GetParameters().Length == 0 || (oneArgument && m.GetParameters().Length == 1)));
			return methodCache[key] = found;
		}

		static void Call(MonoBehaviour mb, string message)
		{
			var m = FindMethod(mb.GetType(), message, false);
			if (m != null) Invoke(mb, m, null);
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				if (m.Invoke(mb, args) is IEnumerator routine) StartCoroutine(mb, routine, null);
			}
			catch (Exception e) { LogException(e); }
		}

		internal static void Send(GameObject[] targets, string message, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var go in targets)
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (var c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
					var m = FindMethod(mb.GetType(), message, true);
					if (m == null) continue;
					received = true;
					Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + message + " has no receiver!");
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null || mb.m_Destroyed) return null;
			if (!mb.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb, routine = routine, methodName = methodName };
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb, string methodName)
		{
			foreach (var c in coroutines)
				if (c.owner == mb && (methodName == null || c.methodName == methodName)) c.done = true;
		}

		static void Resume(Coroutine c)
		{
			bool more = false;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { LogException(e); }
			if (!more || c.done) { c.done = true; return; }
			var y = c.routine.Current;
			c.frame = Time.frameCount;
			// Any other yielded value, including a Coroutine from StartCoroutine, counts as null
			// and resumes next frame, while Unity waits for a yielded coroutine to finish.
			c.wait = y is WaitForSeconds ? 1 : y is WaitForFixedUpdate ? 2 : y is WaitForEndOfFrame ? 3 : 0;
			if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
		}

		// kind 0: null and WaitForSeconds (after Update); 2: after a fixed step; 3: end of frame.
		static void RunCoroutines(int kind)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				bool ready = kind == 0
					? c.wait <= 1 && c.frame < Time.frameCount && (c.wait == 0 || Time.time >= c.until)
					: c.wait == kind;
				if (ready) Resume(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
