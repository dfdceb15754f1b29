/*
 * Opens a URL in a separate native web activity. Start queues a runnable on the Android UI thread,
 * and its Run builds an explicit Intent for the helper WebViewActivity, attaches the URL as a
 * string extra and starts it from the current activity.
 */
using UnityEngine;
	
public static class IxvirexWebActivity
{
	public static void Start(string url)
	{
        RunOnUiThread(new AndroidJavaRunnable(new StartWebActivityRunnable(url).Run));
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
	
    private sealed class StartWebActivityRunnable
    {
        private string mUrl;
		
		public StartWebActivityRunnable(string url)
        {
			this.mUrl = url;
        }
		
        public void Run()
        {
            AndroidJavaObject activity = IxvirexWebActivity.GetActivity();
            AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", activity, new AndroidJavaClass("com.ixvirex.unity.helpers.WebViewActivity"));
            intent.Call<AndroidJavaObject>("putExtra", "com.ixvirex.unity.helpers.web_activity_url_extra", mUrl);
            activity.Call("startActivity", intent);
		}
    }
    
	/// <summary>
	/// Declared after its users, but the static constructor runs before any static member is used,
	/// so GetActivity always finds it set.
	/// </summary>
	private static readonly AndroidJavaClass UnityPlayerClass;

    static IxvirexWebActivity()
    {
        UnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    }
}
