// Stand-in for the InputTouches plug-in: the host raises a touch with TouchDown.
using System;
using UnityEngine;

public class ChargedInfo {}

public static class Gesture {
	public static Action<Vector2> onTouchDownE;
	public static void TouchDown (Vector2 pos) { onTouchDownE?.Invoke(pos); }
}
