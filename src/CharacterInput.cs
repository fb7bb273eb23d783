using UnityEngine;

public class CharacterInput : MonoBehaviour {
	public CharacterHandler ch;

	private float centerOfCameraPX;

	// Use this for initialization
	void Start () {
		// Half the screen width in pixels splits the screen into attack and jump halves.
		centerOfCameraPX = Camera.main.pixelWidth / 2;
	}

	void OnEnable () {
		Gesture.onTouchDownE	+= onTouchDown;
	}


	public void chargeStart(ChargedInfo ci) {
		// A touch over an NGUI widget is left to the UI, not the hero.
		if(UICamera.hoveredObject != null)	//stops player moving when pressing UI Button
			return;
		ch.leftTap();
	}

	void OnDisable () {
		Gesture.onTouchDownE	-= onTouchDown;
	}


	public void onTouchDown (Vector2 pos) {
		handleTouchOrMouse(pos);

	}
	
	public void onMouse1Down (Vector2 pos) {
		handleTouchOrMouse(pos);

	}
	
	void handleTouchOrMouse(Vector2 pos){



		if (UICamera.hoveredObject == null) {	//stops player moving when pressing UI Button
			// Left half attacks, right half jumps.
			if (pos.x < centerOfCameraPX) {
				ch.leftTap ();
			} else {
				ch.rightTap ();
			}
		}
	}
}
