// Stands in for Unity's player loop: scenes, frame order, lifecycle messages, coroutines, invokes, destroys, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal sealed class Inv { public MonoBehaviour mb; public string name; public float at, rate; }
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<(Object o, float at)> destroys = new List<(Object, float)>();
		internal static readonly List<Inv> invokes = new List<Inv>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<(Type, string), MethodInfo> plain = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
		static string pendingLevel;
		static bool pendingAdditive, building;
		static double fixedTime;
		const float Eps = 1e-4f;

		public static bool IsQuitting { get; private set; }
		internal static IEnumerable<GameObject> LiveObjects { get { return scene.ToArray(); } }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void LoadLevel(string name, bool additive) { pendingLevel = name; pendingAdditive = additive; }
		public static GameObject MakePrefab(GameObject go) { MarkPrefab(go); return go; }
		// The host's prefabs are built as a scene is: their Awake waits (and a prefab's never comes).
		public static void Build(Action build) { building = true; try { build(); } finally { building = false; } }

		public static void Frame()
		{
			Flush();
			if (pendingLevel != null) PerformLoad();
			Input.BeginFrame();
			StartAll();
			// Each frame adds 0.02 × timeScale of fixed time and steps by a constant 0.02, not by
			// Time.fixedDeltaTime as Unity does; at timeScale 1 this gives one FixedUpdate a
			// frame, and at 0.5 one every other frame.
			if (Time.timeScale > 0f)
				for (fixedTime += 0.02 * Time.timeScale; fixedTime >= 0.02 - 1e-6; fixedTime -= 0.02)
				{
					Each("FixedUpdate");
					Physics.Step(0.02f);
					RunRoutines(1);
				}
			StartAll();
			Each("Update");
			RunRoutines(0);
			RunInvokes();
			Each("LateUpdate");
			GUI.BeginFrame();
			// OnGUI runs once a frame here, where Unity calls it once per GUI event, layout and
			// repaint included, so usually several times a frame.
			Each("OnGUI");
			GUI.EndFrame();
			RunRoutines(2);
			RunDestroys();
			// The frame's time advances by 0.02 × timeScale whatever time really passed, where
			// Unity measures the time that actually elapsed.
			Time.Advance(0.02f * Time.timeScale);
		}

		public static void Quit()
		{
			if (IsQuitting) return;
			foreach (var mb in Behaviours()) if (mb.awoken) Call(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
			IsQuitting = true;
		}

		public static void Reset()
		{
			foreach (var g in scene)
			{
				g.destroyed = true;
				foreach (var c in g.components) c.destroyed = true;
			}
			scene.Clear(); destroys.Clear(); invokes.Clear(); routines.Clear(); pendingAwake.Clear();
			pendingLevel = null; IsQuitting = false; fixedTime = 0;
			Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f;
			GUI.Reset(); Input.Reset(); Physics.Reset();
		}

		static void PerformLoad()
		{
			var name = pendingLevel;
			pendingLevel = null;
			if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			if (!pendingAdditive)
			{
				foreach (var g in scene.ToArray()) if (g.transform.p is null && !g.keep) DestroyNow(g);
				destroys.RemoveAll(d => d.o.destroyed);
			}
			building = true;
			try { build(); }
			catch (Exception e) { LogException(e); }
			finally { building = false; }
			Flush();
		}

		internal static void MarkPrefab(GameObject g)
		{
			g.prefab = true;
			scene.Remove(g);
			foreach (var t in g.transform.children) MarkPrefab(t.go);
		}

		static List<MonoBehaviour> Behaviours()
		{
			var l = new List<MonoBehaviour>();
			foreach (var g in scene) foreach (var c in g.components) if (c is MonoBehaviour mb) l.Add(mb);
			return l;
		}

		static void Each(string message)
		{
			foreach (var mb in Behaviours())
				if (mb.started && mb.on && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, message);
		}

		static void StartAll()
		{
			bool again = true;
			for (int n = 0; n < 10 && again; n++)
			{
				again = false;
				foreach (var mb in Behaviours())
					if (mb.awoken && !mb.started && mb.on && !mb.destroyed && mb.go.activeInHierarchy)
					{
						mb.started = again = true;
						Call(mb, "Start");
					}
			}
		}

		internal static Component Add(GameObject g, Type type)
		{
			foreach (var a in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				var need = ((RequireComponent)a).m_Type0;
				if (need != null && g.GetComponent(need) is null) Add(g, need);
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = g;
			g.components.Add(c);
			if (c is MonoBehaviour mb) Wake(mb);
			return c;
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!building) Awake(mb);
			else pendingAwake.Add(mb);
		}

		static void Flush()
		{
			while (pendingAwake.Count > 0)
			{
				var l = pendingAwake.ToArray();
				pendingAwake.Clear();
				foreach (var mb in l) Awake(mb);
			}
		}

		static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed || mb.go.prefab || !mb.go.activeInHierarchy) return;
			mb.awoken = true;
			Call(mb, "Awake");
			if (!mb.destroyed) Call(mb, "Main");
			Refresh(mb);
		}

		internal static void Refresh(MonoBehaviour mb)
		{
			bool live = mb.awoken && mb.on && !mb.destroyed && mb.go.activeInHierarchy;
			if (live == mb.live) return;
			mb.live = live;
			Call(mb, live ? "OnEnable" : "OnDisable");
		}

		internal static void ActiveChanged(GameObject g)
		{
			bool act = g.activeInHierarchy;
			foreach (var c in g.components.ToArray())
				if (c is MonoBehaviour mb)
				{
					if (act && !mb.awoken) Wake(mb);
					Refresh(mb);
					if (!act) StopRoutines(mb);
				}
			foreach (var t in g.transform.children.ToArray()) ActiveChanged(t.go);
		}

		internal static List<Object> FindAll(Type type)
		{
			var l = new List<Object>();
			foreach (var g in scene)
				if (g.activeInHierarchy)
				{
					if (type.IsInstanceOfType(g)) l.Add(g);
					foreach (var c in g.components) if (type.IsInstanceOfType(c)) l.Add(c);
				}
			return l;
		}

		// Messages
		static MethodInfo[] Methods(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var found)) return found;
			var l = new List<MethodInfo>();
			for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) l.Add(m);
			return methods[(type, name)] = l.ToArray();
		}

		static void Call(Component c, string name)
		{
			if (!plain.TryGetValue((c.GetType(), name), out var m))
				plain[(c.GetType(), name)] = m = Array.Find(Methods(c.GetType(), name), x => x.GetParameters().Length == 0);
			if (m != null) Run(c, m, null);
		}

		internal static bool Send(GameObject g, string name, object value)
		{
			if (g is null || g.destroyed || !g.activeInHierarchy) return false;
			bool got = false;
			foreach (var c in g.components.ToArray())
			{
				MethodInfo best = null;
				int score = -1;
				foreach (var m in Methods(c.GetType(), name))
				{
					var ps = m.GetParameters();
					int s = ps.Length == 0 ? 1 : value == null ? 0 : ps[0].ParameterType.IsInstanceOfType(value) ? 3 : value is IConvertible ? 2 : -1;
					if (s > score) { best = m; score = s; }
				}
				if (best == null) continue;
				got = true;
				var p = best.GetParameters();
				try { Run(c, best, p.Length == 0 ? null : new[] { Convert(value, p[0].ParameterType) }); }
				catch (Exception e) { LogException(e); }
			}
			return got;
		}

		static object Convert(object v, Type type)
		{
			if (v == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(v)) return v;
			if (type.IsEnum) return Enum.ToObject(type, v);
			return System.Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
		}

		static void Run(Component c, MethodInfo m, object[] args)
		{
			try
			{
				if (m.Invoke(c, args) is IEnumerator e && c is MonoBehaviour mb) StartRoutine(mb, e);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
		}

		static void LogException(Exception e)
		{
			var at = e.StackTrace?.Split('\n')[0].Trim();
			Debug.LogError(e.GetType().Name + ": " + e.Message + (at == null ? "" : " " + at));
		}

		// Coroutines
		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!mb.go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!"); return null; }
			var c = new Coroutine { owner = mb, routine = routine };
			routines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.frame = Time.frameCount;
			object y;
			try
			{
				if (!c.routine.MoveNext()) { Finish(c); return; }
				y = c.routine.Current;
			}
			catch (Exception e) { LogException(e); Finish(c); return; }
			if (y is IEnumerator nested) y = StartRoutine(c.owner, nested);
			if (y is Coroutine child && !child.done) child.waiter = c;
			if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
			c.wait = y;
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			routines.Remove(c);
			var w = c.waiter;
			if (w != null && !w.done && w.wait == c) Step(w);
		}

		static void StopRoutines(MonoBehaviour mb)
		{
			foreach (var c in routines) if (c.owner == (object)mb) c.done = true;
			routines.RemoveAll(c => c.done);
		}

		static void RunRoutines(int phase)
		{
			foreach (var c in routines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { StopRoutines(c.owner); continue; }
				bool ready;
				switch (c.wait)
				{
					case WaitForFixedUpdate _: ready = phase == 1; break;
					case WaitForEndOfFrame _: ready = phase == 2; break;
					case WaitForSeconds _: ready = phase == 0 && c.frame != Time.frameCount && Time.time >= c.until - Eps; break;
					case Coroutine child: ready = phase == 0 && c.frame != Time.frameCount && child.done; break;
					case WWW www: ready = phase == 0 && c.frame != Time.frameCount && www.isDone; break;
					default: ready = phase == 0 && c.frame != Time.frameCount; break;
				}
				if (ready) Step(c);
			}
		}

		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (i.mb.destroyed) { invokes.Remove(i); continue; }
				if (Time.time < i.at - Eps || !invokes.Contains(i)) continue;
				if (i.rate < 0f) invokes.Remove(i);
				else i.at += i.rate;
				if (Array.Exists(Methods(i.mb.GetType(), i.name), x => x.GetParameters().Length == 0)) Call(i.mb, i.name);
				else Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.name + " couldn't be called.");
			}
		}

		// Destroys
		static void RunDestroys()
		{
			for (int n = 0; n < 10; n++)
			{
				var due = destroys.FindAll(d => Time.time >= d.at - Eps);
				if (due.Count == 0) return;
				destroys.RemoveAll(d => Time.time >= d.at - Eps);
				foreach (var d in due) DestroyNow(d.o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed) return;
			if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (o is GameObject g) Kill(g);
			else if (o is Component c) { KillComponent(c); c.go.components.Remove(c); }
			else o.destroyed = true;
		}

		static void Kill(GameObject g)
		{
			foreach (var c in g.components.ToArray()) KillComponent(c);
			foreach (var t in g.transform.children.ToArray()) Kill(t.go);
			g.destroyed = true;
			scene.Remove(g);
			g.transform.p?.children.Remove(g.transform);
		}

		static void KillComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
				if (mb.awoken) Call(mb, "OnDestroy");
				StopRoutines(mb);
				invokes.RemoveAll(i => i.mb == (object)mb);
			}
			c.destroyed = true;
		}

		// Instantiate
		internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.go;
			if (src is null) { var copy = original.Copy(); copy.destroyed = false; copy.name = original.name + "(Clone)"; return copy; }
			var map = new Dictionary<Object, Object>();
			var made = new List<(Component s, Component d)>();
			var root = Make(src, map, made);
			foreach (var (s, d) in made) CopyFields(s, d, map);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = position ?? src.transform.position;
			root.transform.localRotation = position.HasValue ? rotation : src.transform.rotation;
			foreach (var (_, d) in made) if (d is MonoBehaviour mb) Wake(mb);
			return map[original];
		}

		static GameObject Make(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> made)
		{
			var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, isStatic = s.isStatic, self = s.self };
			map[s] = g;
			map[s.transform] = g.transform;
			g.transform.localPosition = s.transform.localPosition;
			g.transform.localRotation = s.transform.localRotation;
			g.transform.localScale = s.transform.localScale;
			foreach (var c in s.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.components.Add(n);
				map[c] = n;
				made.Add((c, n));
			}
			foreach (var t in s.transform.children)
			{
				var ch = Make(t.go, map, made).transform;
				ch.p = g.transform;
				g.transform.children.Add(ch);
			}
			return g;
		}

		static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
		{
			if (s is Behaviour b) ((Behaviour)d).on = b.on;
			if (!fields.TryGetValue(s.GetType(), out var fs))
			{
				var l = new List<FieldInfo>();
				for (var t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					l.AddRange(Array.FindAll(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
						f => t.Assembly == typeof(EngineLoop).Assembly || f.IsPublic && !f.IsNotSerialized)); // scripts: their serialized fields only
				fields[s.GetType()] = fs = l.ToArray();
			}
			foreach (var f in fs) f.SetValue(d, Remap(f.GetValue(s), map));
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v is Array a)
			{
				var b = (Array)a.Clone();
				if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++) b.SetValue(Remap(a.GetValue(i), map), i);
				return b;
			}
			if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (var x in list) n.Add(Remap(x, map));
				return n;
			}
			// An object of a plain class, such as a [Serializable] settings class, is handed over
			// as the same reference, so clone and original share it, where Unity's serialization
			// gives the clone its own copy.
			return v;
		}
	}
}
