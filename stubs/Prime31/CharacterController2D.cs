// Stand-in for Prime31's CharacterController2D: moves its object's BoxCollider2D by a delta and
// stops it at the solid colliders of platformMask, landing on oneWayPlatformMask platforms only
// from above; like its rays, it finds a solid top that the box has sunk into.
using System;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	[RequireComponent(typeof(BoxCollider2D))]
	[RequireComponent(typeof(Rigidbody2D))]
	public class CharacterController2D : MonoBehaviour
	{
		public float skinWidth = 0.02f;
		public LayerMask platformMask = 0;
		public LayerMask oneWayPlatformMask = 0;
		public int totalHorizontalRays = 8;

		[NonSerialized]
		public bool ignoreOneWayPlatformsThisFrame;

		[NonSerialized]
		public Vector3 velocity;

		public bool isGrounded { get; private set; }

		public void recalculateDistanceBetweenRays()
		{
		}

		public void move(Vector3 deltaMovement)
		{
			BoxCollider2D box = GetComponent<BoxCollider2D>();
			Vector2 min, max;
			box.Box(out min, out max);
			const float contact = 1e-4f;
			var all = Physics2D.Colliders().Where(c => c.gameObject != gameObject && !c.isTrigger
				&& ((platformMask | oneWayPlatformMask) & (1 << c.gameObject.layer)) != 0)
				.Select(c =>
				{
					Vector2 cmin, cmax;
					c.Box(out cmin, out cmax);
					return new { oneWay = (oneWayPlatformMask & (1 << c.gameObject.layer)) != 0, min = cmin, max = cmax };
				})
				.ToList();
			// The rays start inside the box, so a downward or zero move ends on a solid top that the
			// box's lower half has sunk into.
			float lift = all.Where(s => deltaMovement.y <= 0f && !s.oneWay && s.min.x < max.x - contact && s.max.x > min.x + contact
				&& s.max.y > min.y + contact && s.max.y <= (min.y + max.y) / 2f).Select(s => s.max.y - min.y).DefaultIfEmpty(0f).Max();
			min.y += lift;
			max.y += lift;
			var solids = all
				.Where(s => !(s.min.x < max.x - contact && s.max.x > min.x + contact && s.min.y < max.y - contact && s.max.y > min.y + contact))
				.ToList();
			if (deltaMovement.x != 0f)
			{
				foreach (var s in solids.Where(s => !s.oneWay && s.min.y < max.y - contact && s.max.y > min.y + contact))
				{
					if (deltaMovement.x > 0f && s.min.x >= max.x - contact && s.min.x < max.x + deltaMovement.x)
					{
						deltaMovement.x = Math.Max(0f, s.min.x - max.x);
					}
					else if (deltaMovement.x < 0f && s.max.x <= min.x + contact && s.max.x > min.x + deltaMovement.x)
					{
						deltaMovement.x = Math.Min(0f, s.max.x - min.x);
					}
				}
				min.x += deltaMovement.x;
				max.x += deltaMovement.x;
			}
			bool grounded = false;
			foreach (var s in solids.Where(s => s.min.x < max.x - contact && s.max.x > min.x + contact))
			{
				if (deltaMovement.y <= 0f && s.max.y <= min.y + contact && s.max.y >= min.y + deltaMovement.y - contact
					&& !(s.oneWay && ignoreOneWayPlatformsThisFrame))
				{
					deltaMovement.y = Math.Min(0f, s.max.y - min.y);
					grounded = true;
				}
				else if (deltaMovement.y > 0f && !s.oneWay && s.min.y >= max.y - contact && s.min.y < max.y + deltaMovement.y)
				{
					deltaMovement.y = Math.Max(0f, s.min.y - max.y);
				}
			}
			deltaMovement.y += lift;
			isGrounded = grounded;
			transform.position += deltaMovement;
			if (Time.deltaTime > 0f)
			{
				velocity = deltaMovement / Time.deltaTime;
			}
			ignoreOneWayPlatformsThisFrame = false;
		}
	}
}
