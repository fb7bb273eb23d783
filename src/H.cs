using UnityEngine;

public class H {

	public static void print (object sender, string message) {
		Debug.Log(sender + ": " + message);
	}

	public static void print (string message) {
		Debug.Log(message);
	}
}
