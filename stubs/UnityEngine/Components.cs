// Stand-in for the Unity engine, not Unity itself: renderer, camera, animator, sound and particles.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Renderer : Component {
		public Vector3 size = new Vector3(1, 1, 0);
		public Bounds bounds => new Bounds(transform.position, size);
	}

	// An orthographic camera looking along z.
	public class Camera : Behaviour {
		public int pixelWidth = 800, pixelHeight = 480;
		public float orthographicSize = 5;

		public static Camera main => GameObject.all.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		float halfWidth => orthographicSize * pixelWidth / pixelHeight;

		public Vector3 WorldToViewportPoint (Vector3 p) {
			Vector3 d = p - transform.position;
			return new Vector3(d.x / halfWidth / 2 + 0.5f, d.y / orthographicSize / 2 + 0.5f, d.z);
		}

		public Vector3 ViewportToWorldPoint (Vector3 v) => transform.position + new Vector3((v.x - 0.5f) * 2 * halfWidth, (v.y - 0.5f) * 2 * orthographicSize, v.z);
	}

	// Keeps the parameters it is given; a trigger reads back as a true bool. The host may name a message that a
	// trigger's clip sends when it ends (an animation event).
	public class Animator : Behaviour {
		Dictionary<string, float> values;
		public Dictionary<string, string> clipEndEvents = new Dictionary<string, string>();
		public float clipLength = 0.5f;

		public void SetTrigger (string name) {
			SetFloat(name, 1);
			if (clipEndEvents.TryGetValue(name, out string message)) Host.Later(clipLength, () => gameObject.SendMessage(message));
		}

		public void SetBool (string name, bool value) => SetFloat(name, value ? 1 : 0);
		public void SetFloat (string name, float value) => (values ??= new Dictionary<string, float>())[name] = value;
		public bool GetBool (string name) => GetFloat(name) != 0;
		public float GetFloat (string name) => values != null && values.TryGetValue(name, out float v) ? v : 0;
		public static int StringToHash (string name) => name.GetHashCode();
	}

	public class AudioClip : Object {}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;
		public void Play () { isPlaying = true; }
	}

	// Alive for duration seconds from the first time it is asked.
	public class ParticleSystem : Component {
		public float duration = 1;
		float? startTime;

		public bool IsAlive () {
			startTime ??= Time.time;
			return Time.time - startTime < duration;
		}
	}
}
