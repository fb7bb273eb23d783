// Stand-in for the AdMob plug-in, an ad service: it shows no ad; it prints and records (Debug.Log) what it would show.
// A requested interstitial is loaded at once.
using System;
using UnityEngine;

public enum AdMobBanner { SMART_BANNER }
public enum AdMobLocation { BOTTOM }

public static class AdMob {
	public static Action interstitialReceivedAdEvent;
	public static bool bannerShown, interstitialReady;

	public static void createBanner (string iosId, string androidId, AdMobBanner banner, AdMobLocation location) {
		bannerShown = true;
		Debug.Log("AdMob: banner " + androidId);
	}

	public static void destroyBanner () {
		bannerShown = false;
		Debug.Log("AdMob: banner removed");
	}

	public static void requestInterstital (string androidId, string iosId) {
		interstitialReady = true;
		Debug.Log("AdMob: interstitial loaded " + androidId);
		interstitialReceivedAdEvent?.Invoke();
	}

	public static bool isInterstitalReady () => interstitialReady;

	public static void displayInterstital () {
		interstitialReady = false;
		Debug.Log("AdMob: interstitial shown");
	}
}
