/*
 * Follows player1 with SmoothDamp over dampTime seconds, moving only along x and keeping the
 * target ahead of the view centre.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	public Transform player1;

	public float dampTime = 0.15f;
	private Vector3 velocity = Vector3.zero;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
			Transform target = player1;
			
			if(target) {
				Vector3 point = camera.WorldToViewportPoint(target.position);
				
				Vector3 delta = target.position - camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, point.z));
				
				Vector3 destination = transform.position + delta;
				
				// The goal moves 12 units right, so the target sits left of centre. Pinning y to
				// the camera's own height means only x ever changes.
				destination.x += 12f;
				destination.y = transform.position.y;
				
				transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);

			}
	}
}
