using UnityEngine;

public class BoundsCalculator : MonoBehaviour {

	public float calculatedWidth;
	// Use this for initialization
	void Start () {
		// Averages renderer centres, then grows a zero-size box around each child's bounds to get
		// the total width.
		Vector3 centerOfBounds = new Vector3(0, 0, 0);
		int renderers = 0;
		
		foreach (Transform child in transform) {
			if (child.gameObject.renderer != null) {
				centerOfBounds += child.gameObject.renderer.bounds.center;
				renderers++;
			}
		}
		
		// A parent with no renderer children divides by zero.
		centerOfBounds /= renderers; // center of the bounds is the average of the positions of all chidren with a renderer
		
		
		// Now we have the center, calculate the bounds by encapsulating each child's bounds
		Bounds totalBounds = new Bounds(centerOfBounds, Vector3.zero);
		foreach (Transform child in transform) {
			if (child.gameObject.renderer != null) {
				totalBounds.Encapsulate(child.gameObject.renderer.bounds);
			}
		}
		// Width in world units along x only.
		calculatedWidth = totalBounds.size.x;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
