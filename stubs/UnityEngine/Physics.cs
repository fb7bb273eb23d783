// Stand-in for the Unity engine, not Unity itself: 2D bodies and box colliders (the step is in Host.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public bool isKinematic;
		public float mass = 1, gravityScale = 1;
		public void AddForce (Vector2 force) { velocity = velocity + force * (Time.fixedDeltaTime / mass); }
	}

	// Every 2D collider is an axis-aligned box of size, centred at offset from its transform.
	public class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 size = new Vector2(1, 1), offset;

		internal Vector3 center => transform.position + (Vector3)offset;
		internal Vector3 half => (Vector3)size / 2;
		internal bool live => enabled && gameObject.activeInHierarchy;

		internal Rigidbody2D body {
			get {
				for (Transform t = transform; t != null; t = t.parent) if (t.GetComponent<Rigidbody2D>() is Rigidbody2D b) return b;
				return null;
			}
		}

		internal bool Touches (Collider2D c) => Math.Abs(center.x - c.center.x) <= half.x + c.half.x && Math.Abs(center.y - c.center.y) <= half.y + c.half.y;

		internal bool Crosses (Vector2 a, Vector2 b) {
			float t0 = 0, t1 = 1;
			float[] from = { a.x, a.y }, delta = { b.x - a.x, b.y - a.y }, lo = { center.x - half.x, center.y - half.y }, hi = { center.x + half.x, center.y + half.y };
			for (int i = 0; i < 2; i++) {
				if (delta[i] == 0) {
					if (from[i] < lo[i] || from[i] > hi[i]) return false;
					continue;
				}
				float u = (lo[i] - from[i]) / delta[i], v = (hi[i] - from[i]) / delta[i];
				t0 = Math.Max(t0, Math.Min(u, v));
				t1 = Math.Min(t1, Math.Max(u, v));
			}
			return t0 <= t1;
		}
	}

	public class BoxCollider2D : Collider2D {}
	public class CircleCollider2D : Collider2D {}
	public class PolygonCollider2D : Collider2D {}

	public class Collision2D {
		public Collider2D collider;
		public GameObject gameObject;
	}

	public class Collider : Component {}

	public class Collision {
		public Collider collider;
	}

	public struct RaycastHit2D {
		public Collider2D collider;
		public static implicit operator bool (RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D {
		public static Vector2 gravity = new Vector2(0, -9.81f);

		/// <summary>
		/// Returns the first crossing collider in the order Host.Colliders lists them, whereas
		/// Unity returns the one nearest start, and the hit carries only its collider, without
		/// Unity's point, normal or distance.
		/// </summary>
		public static RaycastHit2D Linecast (Vector2 start, Vector2 end, int layerMask) {
			foreach (Collider2D c in Host.Colliders())
				if ((layerMask & 1 << c.gameObject.layer) != 0 && c.Crosses(start, end)) return new RaycastHit2D { collider = c };
			return new RaycastHit2D();
		}
	}

	public struct LayerMask {
		static Dictionary<string, int> layers = new Dictionary<string, int> { ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5 };

		// A name Unity doesn't build in gets a fresh number, the same on every call.
		public static int NameToLayer (string layerName) {
			if (!layers.TryGetValue(layerName, out int layer)) layers[layerName] = layer = layers.Count + 3;
			return layer;
		}
	}
}
