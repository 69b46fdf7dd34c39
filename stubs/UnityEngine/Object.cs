// Stand-in for the Unity engine (UnityEngine): the object model (Object, GameObject, Component, Transform, behaviours).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		internal readonly int instanceID = ++lastId;
		[NonSerialized] internal bool destroyed;
		string objName = "";
		public virtual string name { get { return objName; } set { objName = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		/// <summary>
		/// Plain reference equality, so a destroyed object never equals null here, unlike Unity,
		/// whose Equals treats a destroyed object as equal to null the way the == operator above
		/// does.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return instanceID; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Takes effect at the end of the current Step (or of the next one, outside a Step).
		public static void Destroy(Object obj) { if (obj) Frame.destroyQueue.Add(obj); }
		public static Object Instantiate(Object original) { return Clone.Copy(original, null, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone.Copy(original, position, rotation); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool asset, on = true;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			Frame.Created(this);
		}
		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return on; } }
		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), activeSelf or activeInHierarchy.")]
		public bool active { get { return activeInHierarchy; } }
		public bool activeInHierarchy { get { Transform p = transform.parent; return on && ((object)p == null || p.gameObject.activeInHierarchy); } }
		internal bool IsAsset { get { Transform p = transform.parent; return asset || ((object)p != null && p.gameObject.IsAsset); } }
		internal bool Live { get { return !destroyed && !IsAsset && activeInHierarchy; } }

		/// <summary>
		/// Turning an object off only clears the flag, while Unity also sends OnDisable to its
		/// enabled behaviours.
		/// </summary>
		public void SetActive(bool value)
		{
			on = value;
			if (value) Frame.AwakeTree(this);
		}

		internal T Attach<T>(T c) where T : Component
		{
			c.go = this;
			components.Add(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = Attach((Component)Activator.CreateInstance(type, true));
			Clone.FillSerializable(c, 0);
			Frame.Added(this);
			if (c is MonoBehaviour mb) Frame.Awake(mb);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		internal T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}
		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject g, List<T> list)
		{
			if (!g.activeInHierarchy) return;
			foreach (Component c in g.components) if (!c.destroyed && c is T t) list.Add(t);
			foreach (Transform ch in g.transform.children.ToArray()) Collect(ch.gameObject, list);
		}

		// Calls the named method on every MonoBehaviour here (disabled ones too), private methods too.
		public void SendMessage(string methodName, object value)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !c.destroyed) Frame.Call(mb, methodName, value);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field, so changing it runs no OnEnable or OnDisable, unlike Unity's enabled
		/// property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		public void Invoke(string methodName, float time) { Frame.invokes.Add(new Frame.Inv { mb = this, name = methodName, at = Time.now + Math.Max(0, time), seq = Frame.seq++ }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Frame.invokes.Add(new Frame.Inv { mb = this, name = methodName, at = Time.now + Math.Max(0, time), rate = repeatRate, seq = Frame.seq++ });
		}
		public bool IsInvoking(string methodName) { return Frame.invokes.Exists(i => i.mb == (object)this && i.name == methodName); }
		public void CancelInvoke(string methodName) { Frame.invokes.RemoveAll(i => i.mb == (object)this && i.name == methodName); }
		// Runs to its first yield at once, like the engine.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this };
			c.stack.Push(routine);
			Frame.coroutines.Add(c);
			c.Advance();
			return c;
		}
		/// <summary>
		/// Writes to standard output, where Unity's print goes through Debug.Log.
		/// </summary>
		public static void print(object message) { Console.WriteLine(message); }
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;
		Transform p;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return p == null ? lp : p.localToWorldMatrix.MultiplyPoint3x4(lp); }
			set { lp = p == null ? value : p.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}
		public Quaternion rotation
		{
			get { return p == null ? lr : p.rotation * lr; }
			set { lr = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return p == null ? ls : Vector3.Scale(p.lossyScale, ls); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Matrix4x4 localToWorldMatrix
		{
			get { Matrix4x4 m = Matrix4x4.TRS(lp, lr, ls); return p == null ? m : p.localToWorldMatrix * m; }
		}
		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Vector3 s = new Vector3(1 / ls.x, 1 / ls.y, 1 / ls.z);
				Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, s) * Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(lr), Vector3.one) * Matrix4x4.TRS(-lp, Quaternion.identity, Vector3.one);
				return p == null ? m : m * p.worldToLocalMatrix;
			}
		}

		// Setting the parent keeps the world pose.
		public Transform parent { get { return p; } set { SetParent(value, true); } }
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 wp = position, s = lossyScale;
			Quaternion wr = rotation;
			if (p != null) p.children.Remove(this);
			p = parent;
			if (p != null) p.children.Add(this);
			if (!worldPositionStays) return;
			position = wp;
			rotation = wr;
			if (p != null) { Vector3 ps = p.lossyScale; s = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z)); }
			ls = s;
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		// Child by name, or a path "a/b" of names.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.Find(c => !c.destroyed && c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		[Obsolete("FindChild has been deprecated. Use Find instead.")]
		public Transform FindChild(string n) { return Find(n); }

		public void Rotate(Vector3 eulers) { lr = lr * Quaternion.Euler(eulers); }
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}
		public Vector3 InverseTransformPoint(Vector3 v) { return worldToLocalMatrix.MultiplyPoint3x4(v); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal double waitUntil;
		internal int yieldStep;
		internal bool done;

		internal bool Ready
		{
			get
			{
				if (yieldStep == Frame.stepCount) return false;
				if (wait is WaitForSeconds) return Time.Due(waitUntil);
				if (wait is WWW www) return www.isDone;
				if (wait is AsyncOperation ao) return ao.isDone;
				if (wait is Coroutine c) return c.done;
				return true;
			}
		}
		// Runs the routine to its next yield.
		internal void Advance()
		{
			while (!done)
			{
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Frame.Log(owner, "coroutine", ex); done = true; return; }
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator inner) { stack.Push(inner); continue; }
				wait = y;
				yieldStep = Frame.stepCount;
				if (y is WaitForSeconds ws) waitUntil = Time.now + ws.seconds;
				return;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
