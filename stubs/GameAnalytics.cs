// Stand-in for the GameAnalytics plug-in: an event is printed and recorded (Debug.Log), not sent.
using UnityEngine;

public static class GA {
	public static class API {
		public static class Design {
			public static void NewEvent (string eventName, float value) { Debug.Log("GA: " + eventName + " " + value); }
		}
	}
}
