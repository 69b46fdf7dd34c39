// Stand-in for the Unity engine (UnityEngine): the player loop (Frame), messages by name, Instantiate's copy, Time.
#pragma warning disable SYSLIB0050 // the serialisation flags stand for the engine's own
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// The player loop of the stand-in, driven by the host and the tests.
	public static class Frame
	{
		internal class Inv { public MonoBehaviour mb; public string name; public double at; public float rate; public long seq; }
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Inv> invokes = new List<Inv>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static long seq;
		internal static int stepCount;
		static List<GameObject> loading;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// Runs build; objects made in it get Awake only once it returns, as when the engine loads a scene.
		public static void Load(Action build)
		{
			if (loading != null) { build(); return; }
			List<GameObject> made = loading = new List<GameObject>();
			try { build(); }
			finally { loading = null; }
			HashSet<GameObject> set = new HashSet<GameObject>(made);
			foreach (GameObject g in made)
			{
				GameObject top = g;
				while (top.transform.parent != null && set.Contains(top.transform.parent.gameObject)) top = top.transform.parent.gameObject;
				AwakeTree(top);
			}
		}

		// One frame of dt seconds.
		public static void Step(float dt)
		{
			stepCount++;
			// Game time runs at Time.timeScale; at 0 (a pause) it stands still and, as in the engine, no fixed step runs.
			Time.deltaTime = dt * Time.timeScale;
			Time.now += Time.deltaTime;
			Input.BeginStep();
			for (int n = 0; n < 10; n++)
			{
				List<MonoBehaviour> fresh = Behaviours(false);
				if (fresh.Count == 0) break;
				foreach (MonoBehaviour mb in fresh)
				{
					if (mb.started || !Runs(mb)) continue;
					mb.started = true;
					if (Call(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
				}
			}
			if (Time.timeScale > 0)
			{
				// FixedUpdate runs exactly once a step here, with the step's deltaTime; Unity runs
				// it zero or more times a frame, at Time.fixedDeltaTime.
				Broadcast("FixedUpdate");
				Physics.Step(Time.deltaTime);
			}
			Broadcast("Update");
			RunInvokes();
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.done = true;
				else if (c.Ready) c.Advance();
			}
			coroutines.RemoveAll(c => c.done);
			Broadcast("LateUpdate");
			// OnGUI gets one call a step here; Unity calls it several times a frame, once for each
			// GUI event.
			Broadcast("OnGUI");
			FlushDestroys();
			Input.EndStep();
		}

		// Destroys every scene object at once and resets the engine's state (PlayerPrefs are kept).
		public static void Clear()
		{
			foreach (GameObject g in objects) Kill(g);
			objects.Clear();
			destroyQueue.Clear();
			invokes.Clear();
			coroutines.Clear();
			Resources.registry.Clear();
			Physics.Reset();
			Time.now = 0;
			Time.timeScale = 1;
			Time.deltaTime = 0.02f;
			Input.Reset();
			GUI.matrix = Matrix4x4.identity;
		}

		internal static void Created(GameObject g) { objects.Add(g); Added(g); }
		internal static void Added(GameObject g) { if (loading != null) loading.Add(g); }

		internal static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed || loading != null || !mb.gameObject.Live) return;
			mb.awoken = true;
			Call(mb, "Awake");
		}
		// Awake on the not yet awoken behaviours of g, then of its children, depth first.
		internal static void AwakeTree(GameObject g)
		{
			if (loading != null || !g.Live) return;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour mb) Awake(mb);
			foreach (Transform t in g.transform.children.ToArray()) AwakeTree(t.gameObject);
		}

		static bool Runs(MonoBehaviour mb) { return mb.enabled && mb.awoken && !mb.destroyed && mb.gameObject.Live; }
		static List<MonoBehaviour> Behaviours(bool started)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in objects.ToArray())
				if (g.Live)
					foreach (Component c in g.components)
						if (c is MonoBehaviour mb && mb.started == started && Runs(mb)) list.Add(mb);
			return list;
		}
		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in Behaviours(true))
				if (Runs(mb)) Call(mb, message);
		}

		// Calls a method by name on a behaviour, any access level, the most derived one first.
		internal static object Call(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException ex) { Log(mb, name, ex.InnerException); }
			return null;
		}
		static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
			return methods[(type, name)] = found;
		}
		// As the engine does, an exception in a script is logged (each distinct one once) and the frame goes on.
		static readonly HashSet<string> logged = new HashSet<string>();
		internal static void Log(Object where, string what, Exception ex)
		{
			string at = (ex.StackTrace ?? "").Split('\n')[0].Trim();
			string line = "Exception in " + (where ? where.GetType().Name + "." : "") + what + ": " + ex.GetType().Name + ": " + ex.Message + " " + at;
			// A line already written is not written again; Unity's console receives every
			// occurrence.
			if (logged.Add(line)) Console.Error.WriteLine(line);
		}

		static void RunInvokes()
		{
			List<Inv> due = invokes.FindAll(i => Time.Due(i.at));
			due.Sort((a, b) => a.at != b.at ? a.at.CompareTo(b.at) : a.seq.CompareTo(b.seq));
			foreach (Inv i in due)
			{
				if (!invokes.Contains(i)) continue;
				if (i.rate > 0) i.at += i.rate; else invokes.Remove(i);
				if (!i.mb) invokes.Remove(i);
				else if (i.mb.gameObject.activeInHierarchy) Call(i.mb, i.name);
			}
		}

		static void FlushDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in batch)
				{
					if (o.destroyed || o is Transform) continue;
					if (o is GameObject g)
					{
						if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
						Kill(g);
					}
					else if (o is Component c) { c.destroyed = true; c.go.components.Remove(c); }
					else o.destroyed = true;
				}
			}
			objects.RemoveAll(g => g.destroyed);
			invokes.RemoveAll(i => !i.mb);
			coroutines.RemoveAll(c => !c.owner);
		}
		static void Kill(GameObject g)
		{
			// Kill only sets the destroyed flags; it sends no OnDestroy, which Unity calls on each
			// destroyed script.
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			foreach (Transform t in g.transform.children) Kill(t.gameObject);
		}
	}

	// Instantiate's deep copy of a GameObject hierarchy.
	static class Clone
	{
		const BindingFlags All = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static Object Copy(Object original, Vector3? position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) throw new NotSupportedException("Instantiate copies GameObjects and components only");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> pairs = new List<Component>();
			GameObject root = Make(src, null, map, pairs);
			root.name = src.name + "(Clone)";
			Transform t = root.transform;
			t.localPosition = position ?? src.transform.position;
			t.localRotation = position.HasValue ? rotation : src.transform.rotation;
			foreach (Component c in pairs) CopyFields(c, (Component)map[c], map);
			Frame.AwakeTree(root);
			return (Object)map[original];
		}
		static GameObject Make(GameObject src, GameObject parent, Dictionary<object, object> map, List<Component> pairs)
		{
			GameObject g = new GameObject(src.name);
			map[src] = g;
			map[src.transform] = g.transform;
			g.tag = src.tag;
			g.on = src.on;
			if (parent != null) g.transform.SetParent(parent.transform, false);
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
				pairs.Add(c);
			}
			foreach (Transform ch in src.transform.children.ToArray())
				if (!ch.destroyed) Make(ch.gameObject, g, map, pairs);
			return g;
		}
		// Engine components copy their whole state; scripts copy their public fields.
		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(All))
				{
					if (f.IsNotSerialized || f.IsInitOnly || (!engine && !Serialized(f))) continue;
					if (TryCopy(f.GetValue(src), f.FieldType, map, 0, out object v)) f.SetValue(dst, v);
				}
			}
		}
		/// <summary>
		/// Only public fields count as a script's serialised fields here; Unity's Instantiate also
		/// copies private fields marked [SerializeField].
		/// </summary>
		static bool Serialized(FieldInfo f) { return !f.IsNotSerialized && !f.IsInitOnly && f.IsPublic; }
		static bool PlainClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Attributes & TypeAttributes.Serializable) != 0 && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}
		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		static bool TryCopy(object v, Type type, Dictionary<object, object> map, int depth, out object result)
		{
			result = v;
			if (typeof(Object).IsAssignableFrom(type)) { if (v != null && map.TryGetValue(v, out object m)) result = m; return true; }
			if (type.IsValueType || type == typeof(string)) return true;
			if (depth > 7) return false;
			if (type.IsArray || IsList(type))
			{
				Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				if (v == null) return true;
				IList src = (IList)v;
				IList dst = type.IsArray ? Array.CreateInstance(et, src.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < src.Count; i++)
				{
					if (!TryCopy(src[i], et, map, depth + 1, out object e)) return false;
					if (type.IsArray) dst[i] = e; else dst.Add(e);
				}
				result = dst;
				return true;
			}
			if (!PlainClass(type)) return false;
			object r = New(type);
			if (r == null) return false;
			if (v == null) FillSerializable(r, depth + 1);
			else
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(All))
						if (Serialized(f) && TryCopy(f.GetValue(v), f.FieldType, map, depth + 1, out object fv)) f.SetValue(r, fv);
			result = r;
			return true;
		}
		static object New(Type t) { try { return Activator.CreateInstance(t, true); } catch (MissingMethodException) { return null; } }

		// A script's [System.Serializable] class fields are never null, as after the engine's deserialisation.
		internal static void FillSerializable(object o, int depth)
		{
			if (depth > 7) return;
			for (Type t = o.GetType(); t != null && t.Namespace != "UnityEngine" && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All))
					if (Serialized(f) && PlainClass(f.FieldType) && f.GetValue(o) == null)
					{
						object v = New(f.FieldType);
						if (v == null) continue;
						FillSerializable(v, depth + 1);
						f.SetValue(o, v);
					}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; } = 0.02f;
		public static float timeScale { get; set; } = 1;
		// Kept in double; a due time within 1e-4 s counts as reached, so float steps add up as expected.
		internal static double now;
		public static float time { get { return (float)now; } }
		internal static bool Due(double at) { return at <= now + 1e-4; }
	}
}
