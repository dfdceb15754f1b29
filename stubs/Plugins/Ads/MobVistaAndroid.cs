// Stand-in for the MobVista Android plug-in: each call is logged.
using UnityEngine;

public static class MobVistaAndroid
{
	public static void ConversionTrack(string appId) { Debug.Log("[Ads] MobVista ConversionTrack " + appId); }
}
