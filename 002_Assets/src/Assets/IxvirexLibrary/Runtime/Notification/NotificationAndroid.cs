/*
 * Android side of notifications over JNI. Initialize posts a call to a Java helper's start method
 * onto the UI thread, and RegistrationId asks GCMRegistrar for the current registration. The
 * notification ID lives in the app's private shared preferences under its own key; NotificationId
 * reads it and RemoveNotificationId blanks it.
 */
using UnityEngine;
	
internal static class NotificationAndroid
{
    private const string NOTIFICATION_ID_KEY = "GCM_NOTIFY_ID";
	
	internal static void Initialize()
	{
        GetActivity().Call("runOnUiThread", new AndroidJavaRunnable(StartGCMRunnable));
	}
	
	internal static string RegistrationId
	{
		get
		{
            return new AndroidJavaClass("com.google.android.gcm.GCMRegistrar").CallStatic<string>("getRegistrationId", GetActivity());
		}
	}
	
	internal static string NotificationId
	{
		get
		{
            return GetActivity().Call<AndroidJavaObject>("getSharedPreferences", Platform.AppBundleID, 0).Call<string>("getString", NOTIFICATION_ID_KEY, string.Empty);
		}
	}
	
	internal static void RemoveNotificationId()
	{
        AndroidJavaObject prefs = GetActivity().Call<AndroidJavaObject>("getSharedPreferences", Platform.AppBundleID, 0);
        AndroidJavaObject editor = prefs.Call<AndroidJavaObject>("edit");
		// Writes an empty string rather than removing the key, so NotificationId then returns
		// empty, just as it would for a missing key; commit writes synchronously and its result is
		// discarded.
		editor.Call<AndroidJavaObject>("putString", NOTIFICATION_ID_KEY, string.Empty);
		editor.Call<bool>("commit");
	}
	
	private static void StartGCMRunnable()
	{
        new AndroidJavaClass("com.ixvirex.unity.helpers.GSGCMHelper").CallStatic<bool>("start", GetActivity());
	}
	
    private static AndroidJavaObject GetActivity()
    {
        return new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
    }
}
