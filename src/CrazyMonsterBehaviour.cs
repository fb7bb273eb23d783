using UnityEngine;

public class CrazyMonsterBehaviour : MonoBehaviour {

	private Vector3 startingLocalPosition;


	// Use this for initialization
	void Start () {
		// The position captured here is where spawn puts the monster back.
		startingLocalPosition = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void spawn() {
		GetComponent<PolygonCollider2D>().enabled = true;

		//will make the monster go down as well
		GetComponent<Rigidbody2D>().isKinematic =false;
		transform.localPosition = startingLocalPosition;
	}

	/// <summary>
	/// Disables the collider and freezes physics, then moves the monster to z -100 to hide it.
	/// </summary>
	public void died() {
		GetComponent<PolygonCollider2D>().enabled = false;

		GetComponent<Rigidbody2D>().isKinematic =true;

		//hide it away
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -100);

	}

	public void despawnTriggered() {
	}


}
