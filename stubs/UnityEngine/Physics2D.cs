// Stand-in for the Unity engine's plain 2D physics: rigidbodies that move by their velocity and
// gravity, box colliders, trigger enter and exit messages, and ray and line casts. No contacts
// are solved.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f;
		public bool isKinematic;
		public bool fixedAngle;
		/// <summary>A force over one fixed step, on a mass of 1.</summary>
		public void AddForce(Vector2 force)
		{
			// The velocity changes at once, whereas Unity applies an added force during its next
			// physics step.
			velocity += force * Time.fixedDeltaTime;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D body = t.GetComponent<Rigidbody2D>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}

		internal virtual void Box(out Vector2 min, out Vector2 max)
		{
			min = max = transform.position;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 center;

		public Vector2 offset
		{
			get { return center; }
			set { center = value; }
		}

		internal override void Box(out Vector2 min, out Vector2 max)
		{
			Vector3 scale = transform.lossyScale;
			Vector2 c = transform.TransformPoint(center);
			Vector2 half = new Vector2(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y)) * 0.5f;
			min = c - half;
			max = c + half;
		}
	}

	public class HingeJoint2D : Component
	{
		public Vector2 anchor;
		public Vector2 connectedAnchor;
	}

	public struct RaycastHit2D
	{
		/// <summary>
		/// Only the collider is filled in. Unity's hit also carries the point, normal, distance and
		/// fraction, which this stub never sets.
		/// </summary>
		public Collider2D collider;

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);

		static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

		static Physics2D()
		{
			Host.Resetting += () => touching.Clear();
		}

		internal static List<Collider2D> Colliders()
		{
			return Engine.Live(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.enabled).ToList();
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
		{
			Vector2 dir = direction.normalized;
			RaycastHit2D best = new RaycastHit2D();
			float bestT = float.PositiveInfinity;
			// Every enabled collider is tested, whatever its layer, unlike Unity, whose default
			// ray mask skips the Ignore Raycast layer.
			foreach (Collider2D c in Colliders())
			{
				Vector2 min, max;
				c.Box(out min, out max);
				float t;
				if (Cross(origin, dir, distance, min, max, out t) && t < bestT)
				{
					bestT = t;
					best.collider = c;
				}
			}
			return best;
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end)
		{
			return Raycast(start, end - start, (end - start).magnitude);
		}

		/// <summary>Where the segment from origin along dir for length first meets the box; 0 when the origin is inside.</summary>
		static bool Cross(Vector2 origin, Vector2 dir, float length, Vector2 min, Vector2 max, out float t)
		{
			float enter = 0f;
			float exit = length;
			float[] o = { origin.x, origin.y };
			float[] d = { dir.x, dir.y };
			float[] lo = { min.x, min.y };
			float[] hi = { max.x, max.y };
			t = 0f;
			for (int axis = 0; axis < 2; axis++)
			{
				if (Math.Abs(d[axis]) < 1e-9f)
				{
					if (o[axis] < lo[axis] || o[axis] > hi[axis])
					{
						return false;
					}
					continue;
				}
				float t1 = (lo[axis] - o[axis]) / d[axis];
				float t2 = (hi[axis] - o[axis]) / d[axis];
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			t = enter;
			return enter <= exit;
		}

		internal static bool Overlap(Collider2D a, Collider2D b)
		{
			// Box2D keeps a skin of 0.01 around each polygon, so boxes this close touch.
			const float touch = 0.02f;
			Vector2 amin, amax, bmin, bmax;
			a.Box(out amin, out amax);
			b.Box(out bmin, out bmax);
			return amin.x <= bmax.x + touch && bmin.x <= amax.x + touch && amin.y <= bmax.y + touch && bmin.y <= amax.y + touch;
		}

		/// <summary>One fixed step: bodies move, then trigger pairs that start or stop to overlap are told.</summary>
		internal static void Simulate(float dt)
		{
			foreach (Rigidbody2D body in Engine.Live(typeof(Rigidbody2D)).Cast<Rigidbody2D>().ToList())
			{
				if (!body.isKinematic)
				{
					body.velocity += gravity * body.gravityScale * dt;
				}
				body.transform.position += (Vector3)(body.velocity * dt);
			}
			List<Collider2D> colliders = Colliders();
			HashSet<KeyValuePair<Collider2D, Collider2D>> now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i];
					Collider2D b = colliders[j];
					if (a.gameObject == b.gameObject || (!a.isTrigger && !b.isTrigger))
					{
						continue;
					}
					Rigidbody2D ra = a.attachedRigidbody;
					Rigidbody2D rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || (ra != null && ra == rb) || !Overlap(a, b))
					{
						continue;
					}
					KeyValuePair<Collider2D, Collider2D> pair = new KeyValuePair<Collider2D, Collider2D>(a, b);
					KeyValuePair<Collider2D, Collider2D> reverse = new KeyValuePair<Collider2D, Collider2D>(b, a);
					if (touching.Contains(reverse))
					{
						pair = reverse;
					}
					now.Add(pair);
					// Only enter and exit are sent. Unity also sends OnTriggerStay2D on each step
					// while a pair keeps overlapping.
					if (!touching.Contains(pair))
					{
						Tell(pair.Key, pair.Value, "OnTriggerEnter2D");
						Tell(pair.Value, pair.Key, "OnTriggerEnter2D");
					}
				}
			}
			foreach (KeyValuePair<Collider2D, Collider2D> pair in touching.Where(p => !now.Contains(p)).ToList())
			{
				Tell(pair.Key, pair.Value, "OnTriggerExit2D");
				Tell(pair.Value, pair.Key, "OnTriggerExit2D");
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Tell(Collider2D to, Collider2D other, string message)
		{
			if (!to || !to.gameObject.activeInHierarchy)
			{
				return;
			}
			foreach (MonoBehaviour mb in to.gameObject.Live().OfType<MonoBehaviour>().ToList())
			{
				Engine.Send(mb, message, other);
			}
		}
	}
}
