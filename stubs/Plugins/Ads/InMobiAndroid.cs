// Stand-in for the InMobi Android plug-in: each call is logged.
using UnityEngine;

public static class InMobiAndroid
{
	public static void Initialize(string appId) { Debug.Log("[Ads] InMobi Initialize " + appId); }
}
