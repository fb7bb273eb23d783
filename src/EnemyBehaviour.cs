/*
 * Drives a walking enemy through spawn, death and mocking. spawn restores colliders, physics, the
 * run animation and, unless isSoloPrefab is set, the local position saved in Start. died and
 * killedPlayer stop the walk and set animation triggers.
 */
using UnityEngine;

public class EnemyBehaviour : MonoBehaviour {

	public float speedX = -5f;
	public float pushBackForce = 15000f;

	private bool walkForward = true;

	private Animator anim;

	public bool isDead;
	private Vector3 startPositionLocal;

	public bool isSoloPrefab;






	// Use this for initialization
	void Start () {

		anim = GetComponent<Animator>();
		if( !isSoloPrefab ) {
			//solo objects like crazy monster dont need this
			startPositionLocal = transform.localPosition;
		}

	}
	

	// Update is called once per frame
	void Update () {
		// Only the horizontal velocity is overwritten each frame, so vertical motion such as
		// gravity still acts.
		if(walkForward) {
			rigidbody2D.velocity = new Vector2(speedX, rigidbody2D.velocity.y);
		}
	
	}

	public void enableStuff() {
		GetComponent<CircleCollider2D>().enabled = true;
		GetComponent<BoxCollider2D>().enabled = true;
		GetComponent<Rigidbody2D>().isKinematic = true;
	}

	public void died() {
		anim.SetTrigger("death");
		// The sign of the x scale gives the facing. With scale x of -1 and a force of 15000, the
		// push is +15000 on x, away from the facing.
		int flippedValue = transform.localScale.x >= 0 ? 1 : -1;
		rigidbody2D.AddForce(new Vector2(pushBackForce * -1 * flippedValue, 0));
		walkForward = false;


		isDead = true;

		GetComponent<CircleCollider2D>().enabled = false;
		GetComponent<BoxCollider2D>().enabled = false;
		GetComponent<Rigidbody2D>().isKinematic = true;

	}

	public void killedPlayer() {
		anim.SetTrigger("mock");
		walkForward = false;
	}

	public void spawn() {
		if(anim != null) {
			anim.SetTrigger("run");
		}
		
		walkForward = true;
		isDead = false;



		GetComponent<CircleCollider2D>().enabled = true;
		GetComponent<BoxCollider2D>().enabled = true;
		GetComponent<Rigidbody2D>().isKinematic = false;

		if( !isSoloPrefab ) {
			transform.localPosition =startPositionLocal;
		}
	}

}
