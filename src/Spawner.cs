using UnityEngine;

public class Spawner : MonoBehaviour {

	public string[] poolNames;
	public float minGap = 15f;
	public float maxGap = 30f;
	public float distanceAhead = 40f;

	private float startingX;
	private float nextX;

	// Use this for initialization
	void Start () {
		startingX = transform.position.x;
		nextX = startingX;
	}
	
	// Update is called once per frame
	void Update () {
		while (Settings.SPAWN_ITEMS && nextX < Camera.main.transform.position.x + distanceAhead) {
			GameObject item = SmartPool.Spawn(poolNames[Random.Range(0, poolNames.Length)]);
			item.transform.position = new Vector3(nextX, transform.position.y, 0);
			nextX += Random.Range(minGap, maxGap);
		}
	}

	public void retry () {
		nextX = startingX;
	}
}
