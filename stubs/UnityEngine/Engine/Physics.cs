// Stand-in for the Unity engine (UnityEngine): rigidbodies, colliders and physics queries; values are held, nothing is simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;

		public Vector3 velocity;

		public Vector3 angularVelocity;

		public float maxAngularVelocity = 7f;

		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
		}
	}

	public sealed class PhysicMaterial : Object
	{
	}

	public class Collider : Component
	{
		public bool enabled = true;

		public PhysicMaterial material;

		// Only boxes have a shape here; other colliders are a point at their object.
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public struct RaycastHit
	{
		public Collider collider;

		public float distance;

		public Transform transform
		{
			get { return collider ? collider.transform : null; }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;

		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			// A box of a mirrored object (negative scale) is as big as it is unmirrored.
			get { Vector3 s = Vector3.Scale(size, transform.lossyScale); return new Bounds(transform.TransformPoint(center), Vector3.Max(s, -s)); }
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		public bool convex;

		public bool inflateMesh;
	}

	public class CharacterController : Collider
	{
		public Vector3 velocity;

		// Moves at the given speed for this frame; nothing collides.
		public bool SimpleMove(Vector3 speed)
		{
			velocity = speed;
			transform.position += speed * Time.deltaTime;
			return true;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// The nearest collider whose bounds the ray enters within maxDistance; as in the engine, colliders
		// the ray starts in and those on the Ignore Raycast layer (2) are not hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			foreach (Collider collider in Live())
			{
				float distance;
				if (collider.gameObject.layer != 2 && collider.bounds.IntersectRay(ray, out distance) && distance >= 0f && distance <= maxDistance && (!hitInfo.collider || distance < hitInfo.distance))
				{
					hitInfo.collider = collider;
					hitInfo.distance = distance;
				}
			}
			return hitInfo.collider;
		}

		// The colliders whose bounds meet the sphere.
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Live().Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}

		// The enabled colliders of active objects: those the engine's physics scene holds.
		private static IEnumerable<Collider> Live()
		{
			return Object.FindObjectsOfType<Collider>().Where(c => c.enabled);
		}
	}
}
