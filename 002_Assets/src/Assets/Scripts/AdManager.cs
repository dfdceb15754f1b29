/*
 * Lazily created single instance for ad calls. PreSetAdData sets up an interstitial with
 * AdMediation, and ShowFullAd shows handle 0. SetRewardAd stores a user id, which the Tapjoy and
 * SponsorPay methods only write to the log with the placement.
 */
using UnityEngine;

public class AdManager
{
	private const string FULL_AD_UNIT_ID = "YOUR_ADMOB_INTERSTITIAL_ID";
	private const int FULL_AD_HANDLE = 0;

	private static AdManager mInstance;
	private string mRewardUserID = string.Empty;

	public static AdManager Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new AdManager();
			}
			return mInstance;
		}
	}

	public void PreSetAdData()
	{
		AdMediation.SetupAdView(AdMediation.ADSIZE_SMART_BANNER, FULL_AD_UNIT_ID, true, AdMediation.AD_POSITION_HCENTER_VCENTER, string.Empty, string.Empty);
	}

	public void ShowFullAd()
	{
		AdMediation.ShowAd(FULL_AD_HANDLE);
	}

	public void SetRewardAd(string userID)
	{
		mRewardUserID = userID;
	}

	public void ShowTapjoyAd(string placement)
	{
		Debug.Log("AdManager: Tapjoy offers for user " + mRewardUserID + " " + placement);
	}

	public void ShowSponsorPayAd(string placement)
	{
		Debug.Log("AdManager: SponsorPay offers for user " + mRewardUserID + " " + placement);
	}
}
