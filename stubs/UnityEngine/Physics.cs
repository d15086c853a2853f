// Stand-in for UnityEngine's Physics, RaycastHit, Collider, SphereCollider and Rigidbody: ray tests against the scene's spheres, no simulation.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform
		{
			get { return collider is null ? null : collider.transform; }
		}
	}

	public abstract class Collider : Component
	{
		private bool myEnabled = true;

		public bool enabled
		{
			get { return myEnabled; }
			set { myEnabled = value; }
		}

		/// <summary>
		/// The distance along a unit direction to where the ray enters this collider, or a
		/// negative value when it misses or starts inside.
		/// </summary>
		internal abstract float raycast(Vector3 origin, Vector3 direction, out Vector3 normal);
	}

	/// <summary>
	/// center is local to the transform; the world radius is radius times the largest absolute
	/// axis of lossyScale.
	/// </summary>
	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override float raycast(Vector3 origin, Vector3 direction, out Vector3 normal)
		{
			normal = Vector3.zero;
			Vector3 scale = transform.lossyScale;
			float worldRadius = radius * Mathf.Max(System.Math.Abs(scale.x), System.Math.Abs(scale.y), System.Math.Abs(scale.z));
			Vector3 worldCenter = transform.transformPoint(center);
			Vector3 m = origin - worldCenter;
			float b = Vector3.Dot(m, direction);
			float c = m.sqrMagnitude - worldRadius * worldRadius;
			if (c <= 0f)
			{
				return -1f;
			}
			float discriminant = b * b - c;
			if (b > 0f || discriminant < 0f)
			{
				return -1f;
			}
			float t = -b - (float)System.Math.Sqrt(discriminant);
			normal = (origin + direction * t - worldCenter).normalized;
			return t;
		}
	}

	public static class Physics
	{
		/// <summary>
		/// The nearest hit within maxDistance among enabled colliders on active objects. A ray
		/// starting inside a collider does not hit it, as in Unity.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
		{
			hitInfo = default(RaycastHit);
			Vector3 unit = direction.normalized;
			if (unit.sqrMagnitude == 0f)
			{
				return false;
			}
			bool found = false;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if (!collider.enabled)
				{
					continue;
				}
				Vector3 normal;
				float distance = collider.raycast(origin, unit, out normal);
				if (distance < 0f || distance > maxDistance || (found && distance >= hitInfo.distance))
				{
					continue;
				}
				found = true;
				hitInfo.point = origin + unit * distance;
				hitInfo.normal = normal;
				hitInfo.distance = distance;
				hitInfo.collider = collider;
			}
			return found;
		}
	}

	/// <summary>
	/// Plain values: position is the transform's world position, AddTorque changes angularVelocity
	/// by torque / mass over Time.deltaTime. Nothing moves the body.
	/// </summary>
	public class Rigidbody : Component
	{
		public float mass = 1f;
		public Vector3 velocity = Vector3.zero;
		public Vector3 angularVelocity = Vector3.zero;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void AddTorque(Vector3 torque)
		{
			angularVelocity += torque * (Time.deltaTime / mass);
		}
	}
}
