using UnityEngine;

public class CleanEnemies : MonoBehaviour {

	// Brings every enemy of the cleaned group back alive, inactive ones too.
	public void SpawnDeactive () {
		foreach (EnemyBehaviour enemy in GetComponentsInChildren<EnemyBehaviour>(true)) {
			enemy.spawn();
		}
	}
}
