// Stand-in for the Unity engine's physics (Collider, BoxCollider, SphereCollider, Rigidbody, Collision,
// Physics.Raycast): plain motion under gravity and forces, overlap tests that send OnCollisionEnter,
// and ray casts. No physics engine: bodies pass through each other. Colliders are axis-aligned.
// Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public Vector3 center;

		internal Vector3 WorldCenter { get { return transform.position + transform.rotation * center; } }

		// The distance from a point to this collider, 0 inside it.
		internal virtual float DistanceTo(Vector3 point)
		{
			return 0.0f;
		}

		// The distance along the ray to this collider's surface, or -1 when the ray misses it.
		internal virtual float Cast(Ray ray)
		{
			return -1.0f;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal Vector3 Min { get { return WorldCenter - size * 0.5f; } }
		internal Vector3 Max { get { return WorldCenter + size * 0.5f; } }

		internal override float DistanceTo(Vector3 p)
		{
			Vector3 min = Min;
			Vector3 max = Max;
			Vector3 closest = new Vector3(Math.Clamp(p.x, min.x, max.x), Math.Clamp(p.y, min.y, max.y), Math.Clamp(p.z, min.z, max.z));
			return Vector3.Distance(p, closest);
		}

		internal override float Cast(Ray ray)
		{
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { Min.x, Min.y, Min.z };
			float[] hi = { Max.x, Max.y, Max.z };
			float near = 0.0f;
			float far = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				if (MathF.Abs(d[i]) < 1e-7f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
					{
						return -1.0f;
					}
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i];
				float t2 = (hi[i] - o[i]) / d[i];
				near = MathF.Max(near, MathF.Min(t1, t2));
				far = MathF.Min(far, MathF.Max(t1, t2));
			}
			return near <= far ? near : -1.0f;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override float DistanceTo(Vector3 p)
		{
			return MathF.Max(0.0f, Vector3.Distance(p, WorldCenter) - radius);
		}

		internal override float Cast(Ray ray)
		{
			Vector3 toCenter = WorldCenter - ray.origin;
			float along = toCenter.x * ray.direction.x + toCenter.y * ray.direction.y + toCenter.z * ray.direction.z;
			float squared = radius * radius - (toCenter.magnitude * toCenter.magnitude - along * along);
			if (squared < 0.0f)
			{
				return -1.0f;
			}
			float t = along - MathF.Sqrt(squared);
			return t >= 0.0f ? t : (along + MathF.Sqrt(squared) >= 0.0f ? 0.0f : -1.0f);
		}
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1.0f;
		public Vector3 velocity;
		public RigidbodyConstraints constraints;
		internal Vector3 m_force;
		internal HashSet<GameObject> m_touching = new HashSet<GameObject>();

		public void AddForce(Vector3 force)
		{
			m_force = m_force + force;
		}

		internal override Component Copy(GameObject owner)
		{
			Rigidbody copy = (Rigidbody)base.Copy(owner);
			copy.m_touching = new HashSet<GameObject>();
			return copy;
		}

		// One step: gravity and the forces given since the last step change the velocity, which
		// moves the body; each collider it starts to overlap gets OnCollisionEnter, on both sides.
		internal void Step(float dt, List<Collider> colliders)
		{
			if (useGravity)
			{
				velocity.y -= 9.81f * dt;
			}
			velocity = velocity + m_force / mass * dt;
			m_force = Vector3.zero;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0)
			{
				velocity.z = 0.0f;
			}
			transform.position = transform.position + velocity * dt;

			List<Collider> own = new List<Collider>(gameObject.GetComponentsInChildren<Collider>());
			own.RemoveAll(c => !c.enabled);
			HashSet<GameObject> touching = new HashSet<GameObject>();
			foreach (Collider other in colliders)
			{
				if (!own.Contains(other) && own.Exists(c => Overlap(c, other)))
				{
					touching.Add(other.gameObject);
				}
			}
			foreach (GameObject other in touching)
			{
				if (!m_touching.Contains(other))
				{
					// Both sides get this body's own velocity as relativeVelocity, while Unity
					// gives the difference between the two bodies' velocities.
					Engine.SendAll(gameObject, "OnCollisionEnter", new Collision(other, velocity));
					Engine.SendAll(other, "OnCollisionEnter", new Collision(gameObject, velocity));
				}
			}
			m_touching = touching;
		}

		static bool Overlap(Collider a, Collider b)
		{
			SphereCollider sphere = a as SphereCollider ?? b as SphereCollider;
			if (sphere != null)
			{
				return (sphere == a ? b : a).DistanceTo(sphere.WorldCenter) <= sphere.radius;
			}
			BoxCollider p = (BoxCollider)a;
			BoxCollider q = (BoxCollider)b;
			return p.Min.x <= q.Max.x && q.Min.x <= p.Max.x && p.Min.y <= q.Max.y && q.Min.y <= p.Max.y && p.Min.z <= q.Max.z && q.Min.z <= p.Max.z;
		}
	}

	public class Collision
	{
		public GameObject gameObject;
		public Transform transform;
		public Vector3 relativeVelocity;

		internal Collision(GameObject other, Vector3 velocity)
		{
			gameObject = other;
			transform = other.transform;
			relativeVelocity = velocity;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float nearest = maxDistance;
			bool hit = false;
			// A ray that starts inside a collider hits it at distance 0 here, because each Cast
			// returns 0 for an inside origin, while Unity's Raycast does not report colliders the
			// ray starts inside.
			foreach (Collider c in Engine.Colliders())
			{
				float t = c.Cast(ray);
				if (t >= 0.0f && t <= nearest)
				{
					nearest = t;
					hit = true;
					hitInfo.transform = c.transform;
					hitInfo.point = ray.origin + ray.direction * t;
					hitInfo.distance = t;
				}
			}
			return hit;
		}
	}
}
