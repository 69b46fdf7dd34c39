// Stand-in for the Unity engine (UnityEngine): plain physics (bodies move by velocity; triggers and collisions from box bounds).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1, angularDrag = 0.05f;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		/// <summary>
		/// Changes the velocity at once, scaled by Time.deltaTime, where Unity gathers forces and
		/// applies them in the next physics step.
		/// </summary>
		public void AddForce(Vector3 force) { if (!isKinematic) velocity += force / mass * Time.deltaTime; }
		/// <summary>
		/// Moves the transform at once, where Unity moves the body during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Vector3 center, size = Vector3.one;
		public Rigidbody attachedRigidbody { get { return go.GetComponentInParent<Rigidbody>(); } }
		// World-axis box around the local box (center, size) seen through the transform.
		public Bounds bounds { get { return Bounds.Through(transform.localToWorldMatrix, center, size * 0.5f); } }
	}
	public class BoxCollider : Collider { }
	public class MeshCollider : Collider { }

	public struct ContactPoint
	{
		public Vector3 normal;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

		static (Collider, Collider) Key(Collider a, Collider b) { return a.instanceID < b.instanceID ? (a, b) : (b, a); }
		public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore)
		{
			if (ignore) ignored.Add(Key(a, b)); else ignored.Remove(Key(a, b));
		}

		// Any enabled collider on an active object overlapping the box's world-axis bounds (triggers too).
		public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation)
		{
			Bounds box = Bounds.Through(Matrix4x4.TRS(center, orientation, Vector3.one), Vector3.zero, halfExtents);
			foreach (Collider c in Colliders()) if (c.bounds.Intersects(box)) return true;
			return false;
		}

		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject g in Frame.objects)
				if (g.Live)
					foreach (Component c in g.components)
						if (c is Collider col && col.enabled && !col.destroyed) list.Add(col);
			return list;
		}

		internal static void Reset() { touching.Clear(); ignored.Clear(); }

		internal static void Step(float dt)
		{
			foreach (GameObject g in Frame.objects.ToArray())
			{
				Rigidbody rb = g.Live ? g.GetComponent<Rigidbody>() : null;
				if (rb == null || rb.isKinematic) continue;
				RigidbodyConstraints k = rb.constraints;
				Vector3 v = rb.velocity;
				if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
				if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
				if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
				rb.velocity = v;
				// Bodies only move by their velocity, with no gravity, drag or collision response,
				// unlike Unity's physics.
				if (v != Vector3.zero) g.transform.position += v * dt;
			}
			List<Collider> cols = Colliders();
			List<Rigidbody> bodies = cols.ConvertAll(c => c.attachedRigidbody);
			List<Bounds> boxes = cols.ConvertAll(c => c.bounds);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<Action> messages = new List<Action>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					if ((ra == null && rb == null) || ra == rb || !boxes[i].Intersects(boxes[j])) continue;
					(Collider, Collider) key = Key(a, b);
					if (ignored.Contains(key)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					now.Add(key);
					if (touching.Contains(key)) continue;
					if (trigger)
						messages.Add(() => { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); });
					else
					{
						Collision ca = Hit(a, ra, boxes[i], b, rb, boxes[j]), cb = Hit(b, rb, boxes[j], a, ra, boxes[i]);
						messages.Add(() => { Send(a, "OnCollisionEnter", ca); Send(b, "OnCollisionEnter", cb); });
					}
				}
			// Only trigger pairs get an exit message; Unity also sends OnCollisionExit and the
			// Stay messages, which this stub never sends.
			foreach ((Collider a, Collider b) in touching)
				if (!now.Contains((a, b)) && (a.isTrigger || b.isTrigger) && cols.Contains(a) && cols.Contains(b))
					messages.Add(() => { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); });
			touching = now;
			foreach (Action m in messages) m();
		}

		// What the side of collider `me` learns about `other`.
		static Collision Hit(Collider me, Rigidbody mine, Bounds mb, Collider other, Rigidbody theirs, Bounds ob)
		{
			Vector3 d = mb.center - ob.center, pen = (mb.extents + ob.extents) - new Vector3(Math.Abs(d.x), Math.Abs(d.y), Math.Abs(d.z));
			Vector3 n = pen.x <= pen.y && pen.x <= pen.z ? new Vector3(Math.Sign(d.x), 0, 0) : pen.y <= pen.z ? new Vector3(0, Math.Sign(d.y), 0) : new Vector3(0, 0, Math.Sign(d.z));
			if (n == Vector3.zero) n = Vector3.up;
			Vector3 vm = mine != null ? mine.velocity : Vector3.zero, vo = theirs != null ? theirs.velocity : Vector3.zero;
			return new Collision
			{
				gameObject = theirs != null ? theirs.gameObject : other.gameObject,
				relativeVelocity = vm - vo,
				contacts = new[] { new ContactPoint { normal = n } }
			};
		}

		// To the collider's object and to its body's object; disabled behaviours get it too.
		static void Send(Collider c, string message, object arg)
		{
			if (!c.gameObject.Live) return;
			Rigidbody rb = c.attachedRigidbody;
			c.gameObject.SendMessage(message, arg);
			if (rb != null && rb.gameObject != c.gameObject && rb.gameObject.Live) rb.gameObject.SendMessage(message, arg);
		}
	}
}
