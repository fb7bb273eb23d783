using UnityEngine;

public class EnemyDetector : MonoBehaviour {

	
	public CharacterBehaviour character;
	

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	
	}

	void OnTriggerEnter2D(Collider2D collider) {

		// Only objects whose names start with an enemy prefix are forwarded.
		if (collider.name.StartsWith(GlobalStates.EnemyString) || collider.name.StartsWith(GlobalStates.CrazyMonsterString)) {
			character.detectedEnemy(collider.gameObject);
		}
	}
}
