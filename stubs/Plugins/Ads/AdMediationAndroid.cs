// Stand-in for the ad mediation plug-in's Android side: no ads are shown; each call is logged.
using UnityEngine;

public static class AdMediationAndroid
{
	public static void SetupAdView(int size, string unitId, bool isInterstitial, int position, string callbackObject, string callbackMethod)
	{
		Debug.Log("[Ads] AdMediation SetupAdView size " + size + " unit " + unitId + " interstitial " + isInterstitial + " position " + position);
	}

	public static void ShowAd(int handle) { Debug.Log("[Ads] AdMediation ShowAd " + handle); }
	public static void HideAd(int handle) { Debug.Log("[Ads] AdMediation HideAd " + handle); }
	public static void PauseAd() { Debug.Log("[Ads] AdMediation PauseAd"); }
	public static void ResumeAd() { Debug.Log("[Ads] AdMediation ResumeAd"); }
	public static void DestroyAd() { Debug.Log("[Ads] AdMediation DestroyAd"); }
	public static void AddTestDevice(string deviceId) { Debug.Log("[Ads] AdMediation AddTestDevice " + deviceId); }
}
