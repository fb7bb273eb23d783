// Stand-in for the NGUI plug-in: a label's text, a button's enabled flag and the widget under the touch.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
}

public class UIButton : MonoBehaviour {
	public bool isEnabled = true;
}

public class UICamera : MonoBehaviour {
	public static GameObject hoveredObject;
}
