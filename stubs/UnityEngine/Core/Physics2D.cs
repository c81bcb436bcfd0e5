// Stand-in for the Unity engine's 2D physics (UnityEngine.Rigidbody2D, Collider2D, BoxCollider2D, Collision2D, Physics2D, RaycastHit2D, Ray): velocity and gravity moves, point raycasts, no collision detection.
namespace UnityEngine
{
	public enum RigidbodyType2D
	{
		Dynamic,
		Kinematic,
		Static
	}

	public class Rigidbody2D : Component
	{
		Vector2 m_Velocity;
		Vector2 m_Force;

		public Vector2 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		public float gravityScale { get; set; } = 1f;

		public bool simulated { get; set; } = true;

		public RigidbodyType2D bodyType { get; set; }

		// Force mode: applied over the next physics step (mass 1).
		public void AddForce(Vector2 force)
		{
			m_Force += force;
		}

		internal void Simulate(float dt)
		{
			if (!simulated || bodyType == RigidbodyType2D.Static)
				return;
			if (bodyType == RigidbodyType2D.Dynamic)
			{
				m_Velocity += m_Force * dt;
				// Gravity is fixed at -9.81 on y, whereas Unity reads Physics2D.gravity, which
				// defaults to that value.
				m_Velocity.y += -9.81f * gravityScale * dt;
			}
			m_Force = Vector2.zero;
			Transform t = transform;
			t.position = t.position + new Vector3(m_Velocity.x * dt, m_Velocity.y * dt, 0f);
		}

		internal override void EngineEnable()
		{
			World.AddListed(World.s_Bodies, this);
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }

		public bool isTrigger { get; set; }

		internal abstract bool Contains(Vector2 point);

		internal override void EngineEnable()
		{
			World.AddListed(World.s_Colliders, this);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		internal override bool Contains(Vector2 point)
		{
			// The box is axis-aligned and ignores the object's rotation, unlike Unity's
			// BoxCollider2D.
			Vector3 scale = transform.lossyScale;
			Vector3 center = transform.position + new Vector3(offset.x * scale.x, offset.y * scale.y, 0f);
			float hx = System.Math.Abs(size.x * scale.x) * 0.5f;
			float hy = System.Math.Abs(size.y * scale.y) * 0.5f;
			return point.x >= center.x - hx && point.x <= center.x + hx && point.y >= center.y - hy && point.y <= center.y + hy;
		}
	}

	// Made by the host (a test) to send OnCollisionEnter2D / OnCollisionExit2D: the other collider.
	public class Collision2D
	{
		readonly Collider2D m_Collider;

		public Collision2D(Collider2D collider)
		{
			m_Collider = collider;
		}

		public GameObject gameObject { get { return m_Collider.gameObject; } }
		public Transform transform { get { return m_Collider.transform; } }
	}

	public struct RaycastHit2D
	{
		internal Collider2D m_Collider;
		internal Vector2 m_Point;

		public Collider2D collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		// Hits the first active, enabled collider whose box contains the origin point.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			// Direction and distance are ignored, unlike Unity, which casts along the direction up
			// to the distance and returns the closest hit.
			foreach (Collider2D c in World.s_Colliders)
			{
				if (!c.m_EnabledActive || c.m_Destroyed || ((1 << c.gameObject.layer) & layerMask) == 0)
					continue;
				if (c.Contains(origin))
					return new RaycastHit2D { m_Collider = c, m_Point = origin };
			}
			return new RaycastHit2D();
		}
	}
}
