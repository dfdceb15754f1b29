/*
 * Android side of the misc helpers, reached over JNI through UnityEngine's AndroidJavaObject
 * wrappers. Enc reads a string from the app's private shared preferences under the
 * install-referral key, and AvailableMemorySize asks ActivityManager for free memory. PreGetAdId
 * gathers device values on the calling thread, then starts a Java thread that looks up the
 * advertising ID and sends it with those values in an HTTP GET. Each member looks up UnityPlayer's
 * current activity again on each call instead of caching it.
 */
using System;
using UnityEngine;

internal static class IxvirexMiscAndroid
{
    private const string REFERRAL_KEY = "InstallReferral";
    private const string PREGET_ADID_URL = "http://www.ixvirex.example/main/preget_adID.php?uuid={0}&bundleID={1}&client_ver={2}&os=Android&device={3}&enc={4}&androidID={5}&AD_ID={6}&rand={7}";
	
	internal static string Enc
	{
		get
		{
            // The preferences file is named after the bundle ID, and mode 0 is private; a missing
            // key gives the empty-string default.
            AndroidJavaObject prefs = GetActivity().Call<AndroidJavaObject>(
                "getSharedPreferences",
                Platform.AppBundleID,
                0
            );

			return prefs.Call<string>(
                "getString",
                REFERRAL_KEY,
                string.Empty
            );
		}
	}
	
	internal static void PreGetAdId()
	{
        // The constructor runs on the calling thread, so Enc, the application context and the
        // Android ID are read before the thread starts; only Run executes on the new
        // java.lang.Thread, which keeps the blocking lookup and request off the caller.
        new AndroidJavaObject("java.lang.Thread", new AndroidJavaRunnable(new PreGetAdIdRunnable(
            GetActivity(),
            Platform.DeviceUUID,
            Platform.DeviceModel,
            IxvirexMiscAndroid.Enc,
            Platform.AppBundleID,
            Platform.AppVersion
        ).Run)).Call("start");
	}
	
    internal static long AvailableMemorySize
    {
        get
        {
            // getMemoryInfo fills this MemoryInfo in place, so availMem (in bytes) is read only
            // after that call.
            AndroidJavaObject info = new AndroidJavaObject("android/app/ActivityManager$MemoryInfo");
            AndroidJavaObject activity = GetActivity();
            AndroidJavaObject activityManager = activity.Call<AndroidJavaObject>("getSystemService", "activity");
            activityManager.Call("getMemoryInfo", info);
            return info.Get<long>("availMem");                                 
        }
    }

    /// <summary>
    /// Reads UnityPlayer.currentActivity afresh on each call.
    /// </summary>
    private static AndroidJavaObject GetActivity()
    {
        return new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
    }

    /// <summary>
    /// Holds every value the request needs, captured up front, so Run reads only its own fields
    /// plus the advertising ID.
    /// </summary>
    private sealed class PreGetAdIdRunnable
    {
        private AndroidJavaObject mAppContext;
        private string mUUId;
        private string mDeviceDetail;
        private string mEnc;
        private string mPackageName;
        private string mVersionName;
        private string mAndroidId;

        internal PreGetAdIdRunnable(AndroidJavaObject context, string uuid, string device_detail, string enc, string package_name, string version_name)
        {
            // Keeps the application context, not the activity, for the content-resolver and
            // advertising-ID calls.
            this.mAppContext = context.Call<AndroidJavaObject>("getApplicationContext");
            this.mUUId = uuid;
            this.mDeviceDetail = device_detail;
            this.mEnc = enc;
            this.mPackageName = package_name;
            this.mVersionName = version_name;
            // Settings.Secure's android_id is read once here, on the caller's thread.
            this.mAndroidId = new AndroidJavaClass("android.provider.Settings$Secure").CallStatic<string>(
                "getString", 
                this.mAppContext.Call<AndroidJavaObject>("getContentResolver"), 
                "android_id"
            );
        }

        internal void Run()
        {
            try
            {
                // getAdvertisingIdInfo blocks, so it runs on the worker thread; any Java exception
                // it raises surfaces as a C# exception and ends Run in the empty catch below.
                AndroidJavaObject ad_info = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient").CallStatic<AndroidJavaObject> ("getAdvertisingIdInfo", mAppContext);
                string ad_id = ad_info.Call<string>("getId");
                
                // A null or empty ID sends nothing.
                if (string.IsNullOrEmpty(ad_id))
                {
                    return;
                }
                
                // Eight placeholders are filled in order: uuid, bundle, version, device, enc,
                // Android ID, advertising ID, then a random 0 to 9999 from System.Random, which,
                // unlike UnityEngine.Random, can be used off Unity's main thread.
                string strUrl = string.Format(
                    PREGET_ADID_URL,
                    this.mUUId,
                    this.mPackageName,
                    this.mVersionName,
                    this.mDeviceDetail,
                    this.mEnc,
                    this.mAndroidId,
                    ad_id,
                    new System.Random().Next(0, 10000)
                );
                
                // A plain URLConnection with 10 000 ms connect and read timeouts; the response
                // body is never read.
                AndroidJavaObject conn = new AndroidJavaObject("java.net.URL", strUrl).Call<AndroidJavaObject>("openConnection");
                conn.Call("setDoInput", true);
                conn.Call("setDoOutput", true);
                conn.Call("setConnectTimeout", 10 * 1000);
                conn.Call("setReadTimeout", 10 * 1000);
                conn.Call("setRequestMethod", "GET");
                conn.Call("setUseCaches", false);
                conn.Call("connect");
                
                // A 200 status only logs; any other status is ignored, and the connection is
                // disconnected either way unless an exception occurred first.
                if (conn.Call<int>("getResponseCode") == 200)
                {
                    Debug.Log("Send Preget adid ok");
                }
                
                conn.Call("disconnect");
            }
            catch (Exception){}
        }
    }
}
