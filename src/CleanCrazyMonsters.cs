using UnityEngine;

public class CleanCrazyMonsters : MonoBehaviour {

	// Brings every crazy monster of the cleaned group back, inactive ones too.
	public void SpawnDeactive () {
		foreach (CrazyMonsterBehaviour monster in GetComponentsInChildren<CrazyMonsterBehaviour>(true)) {
			monster.spawn();
		}
	}
}
