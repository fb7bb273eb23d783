/*
 * Wraps the AdMob plugin for a smart banner at the bottom of the screen and one interstitial,
 * using the per-platform unit IDs in the fields below. Start subscribes the interstitial handler
 * and OnDestroy removes it, so the handler never outlives the object.
 */
using UnityEngine;

public class AdManager : MonoBehaviour {

	string iosAdUnitID = "YOUR_IOS_BANNER_AD_UNIT_ID";
	string androidAdUnitID = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
	string iosInterUnitID = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
	string androidInterUnitID = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";

	// Use this for initialization
	void Start () {
		AdMob.interstitialReceivedAdEvent += interstitialReceivedAdEvent;
	}

	void OnDestroy () {
		AdMob.interstitialReceivedAdEvent -= interstitialReceivedAdEvent;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void showAd(){

		AdMob.createBanner(iosAdUnitID, androidAdUnitID, AdMobBanner.SMART_BANNER, AdMobLocation.BOTTOM);
	}

	public void destroyBanner(){
		AdMob.destroyBanner ();
	}

	public void requestInterstitialAd(){
		if (!AdMob.isInterstitalReady ()) {
			AdMob.requestInterstital(androidInterUnitID, iosInterUnitID);
		}
	}

	void interstitialReceivedAdEvent ()
	{
	}

	/// <summary>
	/// Returns whether an ad was shown. When no ad is ready it queues a request and returns false,
	/// so the caller can try again later.
	/// </summary>
	public bool showInterstitialAd(){
		if (AdMob.isInterstitalReady ()) {
			AdMob.displayInterstital ();
			return true;
		} else {
		requestInterstitialAd();
		return false;
		}
	}
}
