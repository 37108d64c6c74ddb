// Stand-in for Unity's physics and rendering components: not Unity. They hold their data and no
// simulation runs; a host or a test delivers collisions as OnCollisionEnter/OnCollisionExit messages.
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		internal Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;

		/// <summary>A force over one physics step (0.02 s) changes the velocity of a unit-mass body that isn't kinematic.</summary>
		public void AddForce(Vector3 force)
		{
			if (!isKinematic) velocity = velocity + force * 0.02f;
		}

		public void AddTorque(Vector3 torque)
		{
			if (!isKinematic) angularVelocity = angularVelocity + torque * 0.02f;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public class SpringJoint : Component
	{
		public Rigidbody connectedBody;
		public float maxDistance;
		public float breakForce = float.PositiveInfinity;
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	/// <summary>What a host or a test hands to OnCollisionEnter and OnCollisionExit.</summary>
	public class Collision
	{
		public Collision(Collider collider, Vector3 point)
		{
			this.collider = collider;
			contacts = new[] { new ContactPoint { point = point } };
		}

		public Collider collider { get; }
		public Transform transform { get { return collider.transform; } }
		public ContactPoint[] contacts { get; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class LineRenderer : Renderer
	{
		[SerializeField] private Vector3[] positions = new Vector3[3];

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public Vector3 GetPosition(int index) { return positions[index]; }
	}

	public class Animator : Behaviour { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
	}

	public class TextMesh : Component
	{
		public string text;
	}
}
