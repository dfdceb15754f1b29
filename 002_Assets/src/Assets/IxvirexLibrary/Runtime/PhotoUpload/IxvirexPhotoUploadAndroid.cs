/*
 * Launches a native photo-selection activity from Unity. Each Select call builds a
 * PhotoUploadRunnable, and its constructor queues Run on the Android UI thread. Run builds an
 * explicit Intent for the helper proxy activity and adds four extras: callback object, callback
 * method, source type (1 camera, 0 album) and session, then starts the activity. CameraAvailable
 * checks three PackageManager camera features.
 */
using UnityEngine;

public static class IxvirexPhotoUploadAndroid
{
    private static readonly AndroidJavaClass UnityPlayerClass;

    static IxvirexPhotoUploadAndroid()
    {
        // The UnityPlayer class handle is created once here and reused on every currentActivity
        // read.
        UnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    }
    
    public static void SelectPhotoFromCamera(string session, string callback_object, string callback_method)
    {
        // The instance is not kept: constructing it is enough, because the constructor schedules
        // Run on the UI thread.
        new PhotoUploadRunnable(session, callback_object, callback_method, 1);
    }
    
    public static void SelectPhotoFromAlbum(string session, string callback_object, string callback_method)
    {
        new PhotoUploadRunnable(session, callback_object, callback_method, 0);
    }
    
    public static bool CameraAvailable
    {
        get
        {
            AndroidJavaObject pm = GetPackageManager();
            // Stops at the first feature present: camera.any covers any camera, camera the rear
            // one, camera.front the front one.
            return pm.Call<bool>("hasSystemFeature", "android.hardware.camera.any")
                || pm.Call<bool>("hasSystemFeature", "android.hardware.camera")
                || pm.Call<bool>("hasSystemFeature", "android.hardware.camera.front");
        }
    }

    private static AndroidJavaObject GetActivity()
    {
        return UnityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
    }
    
    /// <summary>
    /// A null activity means the current one is looked up.
    /// </summary>
    private static AndroidJavaObject GetPackageManager(AndroidJavaObject activity = null)
    {
        if (activity == null)
        {
            activity = GetActivity();
        }
        return activity.Call<AndroidJavaObject>("getPackageManager");
    }

    private static void RunOnUiThread(AndroidJavaRunnable runnable, AndroidJavaObject activity = null)
    {
        if (activity == null)
        {
            activity = GetActivity();
        }
        activity.Call("runOnUiThread", runnable);
    }
    
    private sealed class PhotoUploadRunnable
    {
        private string mSession;
        private string mCallbackObject;
        private string mCallbackMethod;
        private int mType;
        public PhotoUploadRunnable(string session, string callback_object, string callback_method, int type)
        {
            // Nulls become empty strings, so every callback and session extra carries a string
            // value.
            this.mSession = session ?? string.Empty;
            this.mCallbackObject = callback_object ?? string.Empty;
            this.mCallbackMethod = callback_method ?? string.Empty;
            this.mType = type;
            IxvirexPhotoUploadAndroid.RunOnUiThread(new AndroidJavaRunnable(Run), null);
        }
        private void Run()
        {
            AndroidJavaObject activity = IxvirexPhotoUploadAndroid.GetActivity();
            AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", activity, new AndroidJavaClass("com.ixvirex.unity.helpers.PhotoSelectProxyActivity"));
            intent.Call<AndroidJavaObject>("putExtra", "com.ixvirex.unity.photoupload.callback.object", mCallbackObject);
            intent.Call<AndroidJavaObject>("putExtra", "com.ixvirex.unity.photoupload.callback.method", mCallbackMethod);
            // The source type goes in as an int extra, unlike the three string extras.
            intent.Call<AndroidJavaObject>("putExtra", "com.ixvirex.photoupload.source", mType);
            intent.Call<AndroidJavaObject>("putExtra", "com.ixvirex.photoupload.session", mSession);
            activity.Call("startActivity", intent);
        }
    }
}
