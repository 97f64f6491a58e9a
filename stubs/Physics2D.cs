// Stand-in for Unity's engine: plain 2D physics (rigidbody motion, collider bounds, trigger messages). No collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Moves simulated rigidbodies on each fixed step and sends OnTriggerEnter2D for trigger pairs
	/// that start to overlap, using axis-aligned boxes and circles.
	/// </summary>
	public enum ForceMode2D { Force, Impulse }

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		internal static HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();

		// one fixed step: rigidbody motion, then OnTriggerEnter2D for pairs that start to overlap,
		// as in Unity only where one of the two is a trigger and one has a rigidbody
		internal static void Step(float dt)
		{
			var colliders = new List<Collider2D>();
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components)
				{
					if (c is Rigidbody2D rb && rb.simulated)
					{
						rb.velocity += gravity * rb.gravityScale * dt;
						Transform t = rb.transform;
						t.position += (Vector3)(rb.velocity * dt);
						if (rb.angularVelocity != 0f) t.rotation = Quaternion.Euler(0f, 0f, rb.angularVelocity * dt) * t.rotation;
					}
					else if (c is Collider2D col && col.enabled) colliders.Add(col);
				}
			}
			var now = new HashSet<(Collider2D, Collider2D)>();
			var enters = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				Collider2D a = colliders[i];
				Rigidbody2D ra = a.attachedRigidbody;
				if (ra != null && !ra.simulated) continue;
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D b = colliders[j];
					Rigidbody2D rb = b.attachedRigidbody;
					if (a.go == b.go || (rb != null && (!rb.simulated || rb == ra))) continue;
					if (!(a.isTrigger || b.isTrigger) || (ra == null && rb == null) || !Overlap(a, b)) continue;
					now.Add((a, b));
					if (!overlaps.Contains((a, b))) enters.Add((a, b));
				}
			}
			// Pairs that stop overlapping are only dropped here, while Unity also sends
			// OnTriggerStay2D and OnTriggerExit2D.
			overlaps = now;
			foreach (var (a, b) in enters)
			{
				Trigger(a, b);
				Trigger(b, a);
			}
		}

		// the message goes to the collider's GameObject and, if elsewhere, to its rigidbody's
		static void Trigger(Collider2D self, Collider2D other)
		{
			if (self.destroyed || other.destroyed) return;
			Engine.SendAll(self.go, "OnTriggerEnter2D", other);
			Rigidbody2D rb = self.attachedRigidbody;
			if (rb != null && rb.go != self.go) Engine.SendAll(rb.go, "OnTriggerEnter2D", other);
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			if (a is CircleCollider2D ca && b is CircleCollider2D cb)
			{
				float r = ca.WorldRadius + cb.WorldRadius;
				return ((Vector2)(ca.bounds.center - cb.bounds.center)).sqrMagnitude < r * r;
			}
			if (a is CircleCollider2D c1) return CircleBox(c1, b.bounds);
			if (b is CircleCollider2D c2) return CircleBox(c2, a.bounds);
			Bounds x = a.bounds, y = b.bounds;
			return x.min.x < y.max.x && y.min.x < x.max.x && x.min.y < y.max.y && y.min.y < x.max.y;
		}

		static bool CircleBox(CircleCollider2D c, Bounds box)
		{
			Vector3 p = c.bounds.center;
			float dx = p.x - Mathf.Clamp(p.x, box.min.x, box.max.x), dy = p.y - Mathf.Clamp(p.y, box.min.y, box.max.y);
			return dx * dx + dy * dy < c.WorldRadius * c.WorldRadius;
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float gravityScale = 1f;
		public bool simulated = true;

		/// <summary>Mass 1: an impulse changes the velocity by the force, a force by force times the fixed step.</summary>
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			velocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;
		}
		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
		{
			angularVelocity += torque * Mathf.Rad2Deg * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
		}
		public void MovePosition(Vector2 position)
		{
			// The transform moves at once here, while Unity's MovePosition moves the body during
			// the next physics step.
			transform.position = new Vector3(position.x, position.y, transform.position.z);
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		internal Rigidbody2D attachedRigidbody { get { return go.GetComponentInParent<Rigidbody2D>(); } }
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector2 size = Size;
				// Rotation is left out, so a rotated collider keeps its unrotated box, while
				// Unity's bounds enclose the rotated shape.
				return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f));
			}
		}
		internal virtual Vector2 Size { get { return Vector2.zero; } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
		internal override Vector2 Size { get { return size; } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
		internal override Vector2 Size { get { return new Vector2(radius * 2f, radius * 2f); } }
	}

	/// <summary>Stand-in: a box of its own size (no merging of child shapes); GenerateGeometry does nothing.</summary>
	public class CompositeCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
		internal override Vector2 Size { get { return size; } }
		public void GenerateGeometry() { }
	}
}
