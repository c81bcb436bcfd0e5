// The host's part of Unity's 2D physics for this scene (the stand-in has no collision detection): each
// physics step it finds the box colliders under the given roots that overlap a simulated body's box,
// on layers that collide per the project's layer collision matrix, and sends OnCollisionEnter2D /
// OnCollisionExit2D (OnTriggerEnter2D / OnTriggerExit2D for triggers) to both sides when a contact
// starts or ends. A body that comes down onto a solid collider is held on its top; bodies that collide
// with one another are kept apart along the belt.
using System.Collections.Generic;
using UnityEngine;

public class Contacts : MonoBehaviour
{
	// The project's layers (Unity: Tags and Layers) and which pairs collide (Physics 2D settings).
	public const int Belt = 8;       // belt surfaces (the code checks 8)
	public const int ItemIn = 9;     // items made by the material machine, pests, buffs
	public const int ItemOut = 10;   // pieces made by the grinder
	public const int Machine = 11;   // grinders and the pest check
	static readonly int[,] matrix = { { ItemIn, Belt }, { ItemIn, Machine }, { ItemOut, Belt }, { ItemIn, ItemIn } };

	public Transform[] roots;

	readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
	// Each body's box bottom at the last step, to tell a body coming down onto a top from one below it.
	Dictionary<Collider2D, float> bottoms = new Dictionary<Collider2D, float>();

	static bool Collide(int a, int b)
	{
		for (int i = 0; i < matrix.GetLength(0); i++)
		{
			if ((matrix[i, 0] == a && matrix[i, 1] == b) || (matrix[i, 0] == b && matrix[i, 1] == a))
				return true;
		}
		return false;
	}

	struct Bounds2
	{
		public float xMin, yMin, xMax, yMax;
	}

	static Bounds2 Box(BoxCollider2D c)
	{
		Vector3 s = c.transform.lossyScale;
		Vector3 p = c.transform.position;
		float x = p.x + c.offset.x * s.x, y = p.y + c.offset.y * s.y;
		float hw = Mathf.Abs(c.size.x * s.x) / 2, hh = Mathf.Abs(c.size.y * s.y) / 2;
		return new Bounds2 { xMin = x - hw, yMin = y - hh, xMax = x + hw, yMax = y + hh };
	}

	static bool Overlap(Bounds2 a, Bounds2 b)
	{
		return a.xMin <= b.xMax && b.xMin <= a.xMax && a.yMin <= b.yMax && b.yMin <= a.yMax;
	}

	void FixedUpdate()
	{
		List<BoxCollider2D> bodies = new List<BoxCollider2D>();
		List<BoxCollider2D> solids = new List<BoxCollider2D>();
		List<BoxCollider2D> onBelt = new List<BoxCollider2D>();
		foreach (Transform root in roots)
		{
			foreach (BoxCollider2D c in root.GetComponentsInChildren<BoxCollider2D>())
			{
				if (!c.enabled)
					continue;
				Rigidbody2D[] rb = c.GetComponents<Rigidbody2D>();
				if (rb.Length == 0)
					solids.Add(c);
				else if (rb[0].simulated)
					bodies.Add(c);
			}
		}

		HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
		Dictionary<Collider2D, float> nextBottoms = new Dictionary<Collider2D, float>();
		foreach (BoxCollider2D b in bodies)
		{
			float lastBottom;
			bool known = bottoms.TryGetValue(b, out lastBottom);
			foreach (BoxCollider2D s in solids)
			{
				if (!Collide(b.gameObject.layer, s.gameObject.layer))
					continue;
				Bounds2 bb = Box(b), sb = Box(s);
				if (!Overlap(bb, sb))
					continue;
				now.Add((b, s));
				if (!touching.Contains((b, s)))
					Send(b, s, "Enter");
				if (s.gameObject.layer == Belt && !onBelt.Contains(b))
					onBelt.Add(b);
				// Coming down onto a solid (from above it at the last step; a new body: its centre above the
				// top) it rests on the top.
				if (!s.isTrigger && (known ? lastBottom >= sb.yMax - 0.001f : b.transform.position.y >= sb.yMax))
				{
					Rigidbody2D rb = b.GetComponent<Rigidbody2D>();
					if (rb.simulated && Overlap(Box(b), sb))
					{
						b.transform.position += new Vector3(0, sb.yMax - Box(b).yMin, 0);
						if (rb.velocity.y < 0)
							rb.velocity = new Vector2(rb.velocity.x, 0);
					}
				}
			}
			nextBottoms[b] = Box(b).yMin;
		}
		bottoms = nextBottoms;
		BodyContacts(onBelt, now);
		foreach ((Collider2D, Collider2D) pair in touching)
		{
			if (!now.Contains(pair))
				Send(pair.Item1, pair.Item2, "Exit");
		}
		touching.Clear();
		touching.UnionWith(now);
	}

	// Bodies on the belts that collide with one another (items on the in-belt, carried towards +x): of
	// two overlapping boxes the one further along (at the same x, the slower) is pushed out ahead of the
	// other and takes its speed along the belt if that is faster. Bodies in the air pass as before.
	void BodyContacts(List<BoxCollider2D> onBelt, HashSet<(Collider2D, Collider2D)> now)
	{
		onBelt.Sort((a, b) => a.transform.position.x != b.transform.position.x ? a.transform.position.x.CompareTo(b.transform.position.x)
			: b.GetComponent<Rigidbody2D>().velocity.x.CompareTo(a.GetComponent<Rigidbody2D>().velocity.x));
		float[] startMin = onBelt.ConvertAll(c => Box(c).xMin).ToArray();
		for (int i = 0; i < onBelt.Count; i++)
		{
			BoxCollider2D behind = onBelt[i];
			for (int j = i + 1; j < onBelt.Count && startMin[j] <= Box(behind).xMax; j++)
			{
				BoxCollider2D ahead = onBelt[j];
				if (!Collide(behind.gameObject.layer, ahead.gameObject.layer) || !Overlap(Box(behind), Box(ahead)))
					continue;
				(Collider2D, Collider2D) pair = behind.GetInstanceID() < ahead.GetInstanceID() ? (behind, ahead) : (ahead, behind);
				now.Add(pair);
				if (!touching.Contains(pair))
					Send(pair.Item1, pair.Item2, "Enter");
				ahead.transform.position += new Vector3(Box(behind).xMax - Box(ahead).xMin, 0, 0);
				Rigidbody2D pusher = behind.GetComponent<Rigidbody2D>(), pushed = ahead.GetComponent<Rigidbody2D>();
				if (pusher.velocity.x > pushed.velocity.x)
					pushed.velocity = new Vector2(pusher.velocity.x, pushed.velocity.y);
			}
		}
	}

	static void Send(Collider2D body, Collider2D solid, string phase)
	{
		if (solid.isTrigger)
		{
			solid.gameObject.SendMessage("OnTrigger" + phase + "2D", body, SendMessageOptions.DontRequireReceiver);
			body.gameObject.SendMessage("OnTrigger" + phase + "2D", solid, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			body.gameObject.SendMessage("OnCollision" + phase + "2D", new Collision2D(solid), SendMessageOptions.DontRequireReceiver);
			solid.gameObject.SendMessage("OnCollision" + phase + "2D", new Collision2D(body), SendMessageOptions.DontRequireReceiver);
		}
	}
}
