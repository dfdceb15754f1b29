/*
 * Android helpers for social links. ShowFacebookPage opens a Facebook page from the UI thread: in
 * the Facebook app when it is installed, otherwise at the given web URL. ShowFacebookInvite passes
 * a message to FB.AppRequest. Java calls go through the UnityPlayer class, whose currentActivity
 * field supplies the Activity.
 */
using UnityEngine;

public static class IxvirexInvite
{
    private const string ACTION_VIEW = "android.intent.action.VIEW";
    private const string FACEBOOK_PACKAGE = "com.facebook.katana";

    public static void ShowFacebookPage(string page_id, string page_url)
    {
        // The Java calls happen later, inside FacebookPageRunnable.Run, posted through the
        // Activity's runOnUiThread.
        RunOnUiThread(new AndroidJavaRunnable(new FacebookPageRunnable(page_id, page_url).Run));
    }

    public static void ShowFacebookInvite(string message)
    {
        FB.AppRequest(message);
    }

    private static AndroidJavaObject GetActivity()
    {
        return UnityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
    }

    private static void RunOnUiThread(AndroidJavaRunnable runnable, AndroidJavaObject activity = null)
    {
        if (activity == null)
        {
            activity = GetActivity();
        }
        activity.Call("runOnUiThread", runnable);
    }

    private sealed class FacebookPageRunnable
    {
        private string mPageId;
        private string mPageUrl;

        public FacebookPageRunnable(string page_id, string page_url)
        {
            // Null arguments become empty strings, so the URI built in Run never concatenates a
            // null.
            this.mPageId = page_id ?? string.Empty;
            this.mPageUrl = page_url ?? string.Empty;
        }

        public void Run()
        {
            AndroidJavaObject activity = IxvirexInvite.GetActivity();
            AndroidJavaObject pm = activity.Call<AndroidJavaObject>("getPackageManager");
            AndroidJavaObject launch = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage", FACEBOOK_PACKAGE);
            string uri = launch != null ? "fb://page/" + mPageId : mPageUrl;
            AndroidJavaObject data = new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("parse", uri);
            AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", ACTION_VIEW, data);
            activity.Call("startActivity", intent);
        }
    }

    private static readonly AndroidJavaClass UnityPlayerClass;

    /// <summary>
    /// The static constructor runs once before first use and builds the UnityPlayer class reference
    /// that GetActivity reads.
    /// </summary>
    static IxvirexInvite()
    {
        UnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    }
}
