// Stand-in for Unity's 2D physics, plain: bodies fall by gravity and their forces, boxes report the
// contacts they begin (OnCollisionEnter2D on both objects), and a point query finds the box under it.
// No contact solving and no joints: bodies pass through each other.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1, gravityScale = 1;
		internal Vector2 force;

		// A force acting through the next physics step.
		public void AddForce(Vector2 force) => this.force += force;
	}

	public class Collider2D : Behaviour
	{
		public Bounds bounds => new Bounds(transform.position, Vector3.Scale(((BoxCollider2D)this).size, transform.lossyScale));

		internal bool Overlaps(Collider2D other) =>
			Mathf.Min(bounds.max.x, other.bounds.max.x) > System.MathF.Max(bounds.min.x, other.bounds.min.x) &&
			Mathf.Min(bounds.max.y, other.bounds.max.y) > System.MathF.Max(bounds.min.y, other.bounds.min.y);

		internal bool Holds(Vector2 p) =>
			p.x >= bounds.min.x && p.x <= bounds.max.x && p.y >= bounds.min.y && p.y <= bounds.max.y;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
			new RaycastHit2D { collider = Engine.Live<Collider2D>().FirstOrDefault(c => c.Holds(origin)) };

		internal static void Step(float dt)
		{
			foreach (var body in Engine.Live<Rigidbody2D>())
			{
				body.velocity += (gravity * body.gravityScale + body.force / body.mass) * dt;
				body.force = Vector2.zero;
				body.transform.position += (Vector3)(body.velocity * dt);
			}
			var colliders = Engine.Live<Collider2D>();
			var now = new HashSet<(Collider2D, Collider2D)>();
			foreach (var a in colliders.Where(c => c.GetComponent<Rigidbody2D>() != null))
				foreach (var b in colliders.Where(b => b.gameObject != a.gameObject && a.Overlaps(b)))
				{
					var pair = b.GetComponent<Rigidbody2D>() != null && b.GetHashCode() < a.GetHashCode() ? (b, a) : (a, b);
					if (now.Add(pair) && !touching.Contains(pair))
					{
						Engine.SendTo(pair.Item1.gameObject, "OnCollisionEnter2D", new Collision2D { collider = pair.Item2 });
						Engine.SendTo(pair.Item2.gameObject, "OnCollisionEnter2D", new Collision2D { collider = pair.Item1 });
					}
				}
			touching = now;
		}
	}
}
