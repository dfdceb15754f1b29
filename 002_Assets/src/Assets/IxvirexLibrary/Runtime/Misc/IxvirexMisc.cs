/*
 * Gives game code one entry point for device helpers by forwarding to IxvirexMiscAndroid, which
 * reads Enc and free memory natively; the two coroutines send device details to a remote endpoint,
 * one through a WWW request and one through a native thread.
 */
using UnityEngine;
using System.Collections;	

public static class IxvirexMisc
{
	private const string PREGET_URL = "http://india.ixvirex.example/main/pregetdevice.php?uuid={0}&bundleID={1}&client_ver={2}&os=Android&device={3}&enc={4}&rand={5}";
	
	public static string Enc
	{
		get
		{
			return IxvirexMiscAndroid.Enc;
		}
	}
	
	public static IEnumerator PreGetDevice()
	{
		yield return new WWW(
			string.Format(
				IxvirexMisc.PREGET_URL,
				Platform.DeviceUUID,
				Platform.AppBundleID,
				Platform.AppVersion,
				Platform.DeviceModel,
				IxvirexMisc.Enc,
				UnityEngine.Random.Range(0, 10000)
			)
		);
	}
	
	public static IEnumerator PreGetAdId()
	{
		IxvirexMiscAndroid.PreGetAdId();
		yield return null;
	}
	
    public static long AvailableMemorySize
    {
        get
        {
            return IxvirexMiscAndroid.AvailableMemorySize;
        }
    }
}
