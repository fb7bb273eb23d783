using UnityEngine;

public class ParallaxScroller : MonoBehaviour {

	public Rigidbody2D scrollWithRespectTo;
	public float scrollFactor = 0.5f;

	// Update is called once per frame
	void Update () {
		transform.position += new Vector3(scrollWithRespectTo.velocity.x * scrollFactor * Time.deltaTime, 0, 0);
	}
}
