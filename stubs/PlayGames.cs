// Stand-in for the Play Games plug-in, a sign-in service: no server. Signing in fails unless a test's own call has
// given the player an account; the other calls print and record (Debug.Log).
using System;
using UnityEngine;

public enum GPGLeaderboardTimeScope { AllTime }

public static class GPGManager {
	public static Action<string> authenticationSucceededEvent, authenticationFailedEvent;
}

public static class PlayGameServices {
	public static bool hasAccount;
	internal static bool signedIn;

	public static void attemptSilentAuthentication () { SignIn("silent sign-in"); }
	public static void authenticate () { SignIn("sign-in"); }

	static void SignIn (string how) {
		signedIn = hasAccount;
		Debug.Log("PlayGames: " + how + (signedIn ? " succeeded" : " failed"));
		if (signedIn) GPGManager.authenticationSucceededEvent?.Invoke("player");
		else GPGManager.authenticationFailedEvent?.Invoke("no account");
	}

	public static bool isSignedIn () => signedIn;
	public static void showAchievements () { Debug.Log("PlayGames: achievements"); }
	public static void showLeaderboard (string id, GPGLeaderboardTimeScope scope) { Debug.Log("PlayGames: leaderboard " + id); }
	public static void unlockAchievement (string id, bool showsCompletionNotification) { Debug.Log("PlayGames: unlocked " + id); }
	public static void submitScore (string id, long score) { Debug.Log("PlayGames: score " + score + " to " + id); }
}
