/*
 * Exposes ad setup, showing, hiding, pausing, resuming, destroying and test-device registration as
 * static calls, each forwarding its arguments unchanged to AdMediationAndroid.
 */
using UnityEngine;

public class AdMediation {
	/// <summary>
	/// Size codes for the size argument of SetupAdView.
	/// </summary>
	public const int ADSIZE_BANNER            = 1;
	public const int ADSIZE_IAB_BANNER        = 2;
	public const int ADSIZE_IAB_LEADERBOARD   = 3;
	public const int ADSIZE_IAB_MRECT         = 4;
	public const int ADSIZE_SMART_BANNER      = 5;

	/// <summary>
	/// Position codes for SetupAdView, each named by horizontal then vertical placement.
	/// </summary>
	public const int AD_POSITION_LEFT_BOTTOM    = 1;
	public const int AD_POSITION_HCENTER_BOTTOM = 2;
	public const int AD_POSITION_RIGHT_BOTTOM   = 3;
	public const int AD_POSITION_LEFT_VCENTER   = 4;
	public const int AD_POSITION_HCENTER_VCENTER= 5;
	public const int AD_POSITION_RIGHT_VCENTER  = 6;
	public const int AD_POSITION_LEFT_TOP       = 7;
	public const int AD_POSITION_HCENTER_TOP    = 8;
	public const int AD_POSITION_RIGHT_TOP      = 9;
	
	/// <summary>
	/// Every argument, including the callback object and method names, is passed on as given.
	/// </summary>
	public static void SetupAdView(int size, string unitId, bool isInterstitial, int position,
			string callback_object, string callback_method ) {
		AdMediationAndroid.SetupAdView(size, unitId, isInterstitial, position,
			callback_object, callback_method);
	}	
	
	/// <summary>
	/// The handle is forwarded as is; its meaning is set by AdMediationAndroid.
	/// </summary>
	public static void ShowAd( int handle ) {
        AdMediationAndroid.ShowAd(handle);
	}
	
	public static void HideAd( int handle ) {
        AdMediationAndroid.HideAd(handle);
	}

	public static void PauseAd() {
        AdMediationAndroid.PauseAd();
    }

	public static void ResumeAd() {
        AdMediationAndroid.ResumeAd();
    }
	
	public static void DestroyAd( ) {
        AdMediationAndroid.DestroyAd();
    }
	
	public static void AddTestDevice( string deviceId ) {
        AdMediationAndroid.AddTestDevice(deviceId);
    }

}
