/*
 * Sends any object that touches it, by 3D or 2D trigger or collision, to one despawn routine:
 * pooled objects go back to SmartPool, and other objects go to collideWithGO.
 */
using UnityEngine;

public class Cleaner : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void OnTriggerEnter(Collider other) {
		handleDespawning(other.gameObject);
	}

	void OnCollisionEnter(Collision collision) {
		handleDespawning(collision.collider.gameObject);
	}

	void OnTriggerEnter2D(Collider2D coll) {
		handleDespawning(coll.gameObject);
	}

	void OnCollisionEnter2D(Collision2D coll) {
		handleDespawning(coll.collider.gameObject);
	}

	void handleDespawning(GameObject go) {

		// After a pooled object is despawned, any CleanEnemies or CleanCrazyMonsters on it get
		// SpawnDeactive, and the return keeps it from also reaching collideWithGO.
		if (SmartPool.GetPoolByItem(go)) {
			SmartPool.Despawn(go);
			CleanEnemies ce = go.GetComponent<CleanEnemies>();
			if (ce != null) {
				ce.SpawnDeactive();
			}

			CleanCrazyMonsters ccm = go.GetComponent<CleanCrazyMonsters>();
			if (ccm != null) {
				ccm.SpawnDeactive();
			}

			return;
		}

		collideWithGO(go);

	}

	void collideWithGO(GameObject go) {
	}


}
