// Stand-in for the Unity engine, not Unity itself: the host's part. It runs frames of 0.02 s with one fixed
// step each, presses keys for the next frame and empties the world (for the tests).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Host {
		static List<(float at, Action action)> invokes = new List<(float, Action)>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		public static void Press (KeyCode key) { Input.pressed.Add(key); }

		public static void Frame () {
			Time.time += Time.deltaTime;
			Sync();
			foreach (MonoBehaviour mb in Behaviours()) if (mb.on && !mb.started) { mb.started = true; mb.Call("Start"); }
			foreach (MonoBehaviour mb in Behaviours()) if (mb.on && mb.started) mb.Call("FixedUpdate");
			Step();
			foreach (MonoBehaviour mb in Behaviours()) if (mb.on && mb.started) mb.Call("Update");
			foreach (var due in invokes.Where(i => i.at <= Time.time).ToList()) {
				invokes.Remove(due);
				due.action();
			}
			Input.pressed.Clear();
		}

		public static void Reset () {
			GameObject.all.Clear();
			invokes.Clear();
			touching.Clear();
			Input.pressed.Clear();
			Debug.logged.Clear();
			Time.time = 0;
			Random.seed = 0;
			PlayerPrefs.file = null;
			Application.platform = RuntimePlatform.LinuxPlayer;
			UICamera.hoveredObject = null;
			Gesture.onTouchDownE = null;
			AdMob.interstitialReceivedAdEvent = null;
			AdMob.bannerShown = AdMob.interstitialReady = false;
			GPGManager.authenticationSucceededEvent = GPGManager.authenticationFailedEvent = null;
			PlayGameServices.hasAccount = PlayGameServices.signedIn = false;
		}

		internal static void Later (float delay, Action action) { invokes.Add((Time.time + delay, action)); }

		static List<MonoBehaviour> Behaviours () => GameObject.all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

		internal static List<Collider2D> Colliders () => GameObject.all.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.live).ToList();

		// Awake and OnEnable for behaviours that have become active and enabled, OnDisable for those that stopped.
		internal static void Sync () {
			foreach (MonoBehaviour mb in Behaviours()) {
				bool on = mb.enabled && mb.gameObject.activeInHierarchy;
				if (on == mb.on) continue;
				mb.on = on;
				if (on && !mb.awoken) { mb.awoken = true; mb.Call("Awake"); }
				mb.Call(on ? "OnEnable" : "OnDisable");
			}
		}

		static void Step () {
			float dt = Time.fixedDeltaTime;
			foreach (Rigidbody2D b in GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>()).Where(b => !b.isKinematic)) {
				b.velocity = b.velocity + Physics2D.gravity * (b.gravityScale * dt);
				b.transform.position += (Vector3)(b.velocity * dt);
			}
			List<Collider2D> colliders = Colliders();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders[i], c = colliders[j];
					Rigidbody2D ra = a.body, rc = c.body;
					if (ra == rc || !a.Touches(c)) continue;
					now.Add((a, c));
					if (!a.isTrigger && !c.isTrigger) {
						PushOut(a, ra, c, rc);
						PushOut(c, rc, a, ra);
					}
				}
			List<(Collider2D, Collider2D)> entered = now.Where(p => !touching.Contains(p)).ToList();
			touching = now;
			foreach (var (a, c) in entered)
				if (a.live && c.live) {
					Enter(a, c);
					Enter(c, a);
				}
		}

		static void Enter (Collider2D self, Collider2D other) {
			if (self.isTrigger || other.isTrigger) self.gameObject.SendMessage("OnTriggerEnter2D", other);
			else self.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = other, gameObject = other.gameObject });
		}

		// A moving body is pushed out of a collider with no body or a kinematic one, along the axis of least overlap.
		static void PushOut (Collider2D a, Rigidbody2D body, Collider2D c, Rigidbody2D other) {
			if (body == null || body.isKinematic || (other != null && !other.isKinematic)) return;
			Vector3 d = a.center - c.center;
			float ox = a.half.x + c.half.x - Math.Abs(d.x), oy = a.half.y + c.half.y - Math.Abs(d.y);
			if (ox <= 0 || oy <= 0) return;
			Vector2 v = body.velocity;
			if (ox < oy) {
				body.transform.position += new Vector3(Math.Sign(d.x) * ox, 0, 0);
				if (v.x * d.x < 0) v.x = 0;
			} else {
				body.transform.position += new Vector3(0, Math.Sign(d.y) * oy, 0);
				if (v.y * d.y < 0) v.y = 0;
			}
			body.velocity = v;
		}
	}
}
