// Stand-in for the MobileAppTracking (MAT) plug-in: each call is logged.
using UnityEngine;

public static class MATBinding
{
	public static void Init(string advertiserId, string conversionKey) { Debug.Log("[Ads] MAT Init " + advertiserId); }
	public static void MeasureSession() { Debug.Log("[Ads] MAT MeasureSession"); }
}
