using UnityEngine;

public class ParticleSystemKiller : MonoBehaviour {
	private ParticleSystem ps;

	// Use this for initialization
	void Start () {
		ps = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		// Removes the object once no particles remain; it stays if it has no ParticleSystem.
		if(ps && !ps.IsAlive()) {
			GameObject.Destroy(this.gameObject);
		}
	}
}
