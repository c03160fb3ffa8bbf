// Stand-in for the Unity engine (UnityEngine): rigidbodies, colliders and physics queries; values are held, nothing is simulated.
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
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;

		public Vector3 size = Vector3.one;

		public Bounds bounds
		{
			get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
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

		// Nothing is simulated, so no collider is ever found.
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return new Collider[0];
		}
	}
}
