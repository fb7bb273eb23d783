using UnityEngine;

public class GroundSpawner : MonoBehaviour {

	public string poolName = "groundBlock";
	public float distanceAhead = 40f;

	private float startingX;
	private float nextX;
	private BoundsCalculator lastBlock;

	// Use this for initialization
	void Start () {
		startingX = transform.position.x;
		nextX = startingX;
	}
	
	// Update is called once per frame
	void Update () {
		layGround();
	}

	public void retry () {
		nextX = startingX;
		lastBlock = null;
	}

	void layGround () {
		// A new block's width is known once its Start has run, so the next one is laid a frame later.
		if (lastBlock != null) {
			nextX += lastBlock.calculatedWidth;
			lastBlock = null;
		}
		if (nextX < Camera.main.transform.position.x + distanceAhead) {
			lastBlock = SmartPool.Spawn(poolName).GetComponent<BoundsCalculator>();
			lastBlock.transform.position = new Vector3(nextX, transform.position.y, 0);
		}
	}
}
