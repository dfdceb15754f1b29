/*
 * MonoBehaviour that overlays a native purchase view on the screen rectangle of a dfControl on the
 * same GameObject and keeps it in step with that control. The view lives in one static field
 * shared by every instance; it is created on the Android UI thread the first time an instance is
 * enabled and is then reused, resized, shown or hidden. Requests become coroutines that wait frame
 * by frame until the view exists, then post a runnable to the UI thread, since Android views are
 * changed on that thread. OnDisable and OnDestroy hide the view rather than removing it.
 */
using UnityEngine;
using System.Collections;

public sealed class IxvirexPurchase : MonoBehaviour {

    private const string UnityPlayerClass = "com/unity3d/player/UnityPlayer";
    private const string PurchaseWebViewClass = "com/ixvirex/unity/widget/PurchaseLayout";
    private const string LayoutParamsClass = "android/widget/FrameLayout$LayoutParams";

    /// <summary>
    /// Static, so the native view outlives instances and is shared by them; null until
    /// CreateWebViewRunnable.Run assigns it on the UI thread, which the waiting coroutines poll
    /// for.
    /// </summary>
    private static AndroidJavaObject NativeWebView = null;

    private dfControl mControl;

    private void Awake()
    {
        // Without a dfControl there is no rectangle to follow, so the component disables itself
        // and OnEnable's guard skips all setup.
        mControl = GetComponent<dfControl>();
        if (mControl == null)
        {
            enabled = false;
        }
    }
    
    private void OnEnable()
    {
        if (mControl != null)
        {
            // The rectangle's edges are truncated to ints and later turned into margins from each
            // screen edge.
            Rect r = mControl.GetScreenRect();
            // The first enable creates the view; later enables, from this or any other instance,
            // resize the existing one.
            if (NativeWebView == null)
            {
                CreateWebView((int)r.xMin, (int)r.yMin, (int)r.xMax, (int)r.yMax);
            }
            else
            {
                Resize((int)r.xMin, (int)r.yMin, (int)r.xMax, (int)r.yMax);
            }
            // Handlers are added on each enable and removed in OnDisable, so they are not attached
            // twice.
            mControl.SizeChanged += WebView_OnSizeChanged;
            // Visibility changes only through this event; enabling alone leaves a newly created
            // view GONE.
            mControl.IsVisibleChanged += WebView_OnVisibleChanged;
        }
    }
    
    private void OnDisable()
    {
        if (mControl != null)
        {
            mControl.SizeChanged -= WebView_OnSizeChanged; 
            mControl.IsVisibleChanged -= WebView_OnVisibleChanged;
        }
        if (NativeWebView != null)
        {
            // Posts GONE straight to the UI thread, not through a waiting coroutine, so nothing is
            // queued if the view does not exist yet.
            SetVisibility(NativeWebView, false);
        }
    }
    
    private void WebView_OnSizeChanged( dfControl control, Vector2 size )
    {
        // Reads the rectangle again from mControl, since the size argument carries no position.
        Rect r = mControl.GetScreenRect();
        Resize((int)r.xMin, (int)r.yMin, (int)r.xMax, (int)r.yMax);
    }
    
    private void WebView_OnVisibleChanged( dfControl control, bool visible )
    {
        SetVisibility(visible);
    }

    private void OnApplicationPause(bool isPause)
    {
        if (NativeWebView != null)
        {
            // Relays Unity's pause and resume to the view's onPause and onResume on the UI thread.
            RunOnUiThread(new AndroidJavaRunnable(new PauseResumeRunnable(NativeWebView, isPause).Run));
        }
    }

    void OnDestroy()
    {
        if (NativeWebView != null)
        {
            // Only hides; the shared view stays attached to the player layout for the next
            // instance.
            SetVisibility(NativeWebView, false);
        }
    }

    /// <summary>
    /// Queues the call until the view exists; all ten arguments go to the Java startPurchase in the
    /// same order, and the view's visibility is not changed here.
    /// </summary>
    public void StartPurchase(string base_url, string base_callback, string session, string uuid, int need_drt, 
        int game,
        int payment_version,
        int payment_bits,
        string callback_object, string callback_method)
    {
        StartCoroutine(StartPurchase_Coroutine(base_url, base_callback, session, uuid, need_drt, 
            game, 
            payment_version, 
            payment_bits,
            callback_object, callback_method));
    }
    
    private void SetVisibility(bool visible)
    {
        StartCoroutine(SetVisibility_Coroutine(visible));
    }
    
    private void Resize(int left, int top, int right, int bottom)
    {
        StartCoroutine(Resize_Coroutine(left, top, right, bottom));
    }

    private IEnumerator SetVisibility_Coroutine(bool visible)
    {
        // Checks once per frame until the UI thread has stored the view.
        while (NativeWebView == null)
        {
            yield return null;
        }
        SetVisibility(NativeWebView, visible);
    }
    
    private IEnumerator Resize_Coroutine(int left, int top, int right, int bottom)
    {
        while (NativeWebView == null)
        {
            yield return null;
        }
        Resize(NativeWebView, left, top, right, bottom);
    }
    
    private IEnumerator StartPurchase_Coroutine(string base_url, string base_callback, string session, string uuid, int need_drt, 
        int game,
        int payment_version,
        int payment_bits,
        string callback_object, string callback_method)
    {
        while (NativeWebView == null) {
            yield return null;
        }
        NativeWebView.Call("startPurchase", 
            base_url, 
            base_callback,
            session,
            uuid,
            need_drt,
            game,
            payment_version,
            payment_bits,
            callback_object, 
            callback_method
        );
    }
    
    private static void SetVisibility(AndroidJavaObject view, bool visible)
    {
        // Android View constants: 0 is VISIBLE, 8 is GONE.
        RunOnUiThread(new AndroidJavaRunnable(new SetVisibilityRunnable(view, visible ? 0 : 8).Run));
    }
    
    private static void Resize(AndroidJavaObject view, int left, int top, int right, int bottom)
    {
        RunOnUiThread(new AndroidJavaRunnable(new ResizeRunnable(view, left, top, right, bottom).Run));
    }

    private static void CreateWebView(int left, int top, int right, int bottom)
    {
        RunOnUiThread(new AndroidJavaRunnable(new CreateWebViewRunnable(left, top, right, bottom).Run));
    }
    
    /// <summary>
    /// Looks up currentActivity on each call and queues the runnable with Activity.runOnUiThread.
    /// </summary>
    private static void RunOnUiThread(AndroidJavaRunnable runnable)
    {
        new AndroidJavaClass(UnityPlayerClass).GetStatic<AndroidJavaObject>("currentActivity").Call("runOnUiThread", runnable);
    }
    
    /// <summary>
    /// Turns the rectangle into FrameLayout margins on construction, on Unity's thread, then builds
    /// and attaches the view when Run executes on the UI thread.
    /// </summary>
    private sealed class CreateWebViewRunnable
    {
        private int mLeft;
        private int mTop;
        private int mRight;
        private int mBottom;

        public CreateWebViewRunnable(int left, int top, int right, int bottom)
        {
            this.mLeft = left;
            this.mTop = top;
            // Right and bottom become distances from the screen edges: with Screen.width 1080 and
            // xMax 980, the right margin is 100.
            this.mRight = Screen.width - right;
            this.mBottom = Screen.height - bottom;
        }

        public void Run()
        {
            AndroidJavaObject activity = new AndroidJavaClass(UnityPlayerClass).GetStatic<AndroidJavaObject>("currentActivity");
            // The activity's mUnityPlayer field serves as the parent the view is added to.
            AndroidJavaObject viewParent = activity.Get<AndroidJavaObject>("mUnityPlayer");
            // -1, -1 is MATCH_PARENT for width and height and 48 is Gravity.TOP, so the margins
            // alone set the view's bounds.
            AndroidJavaObject layoutParams = new AndroidJavaObject(LayoutParamsClass, -1, -1, 48);
            layoutParams.Call("setMargins", mLeft, mTop, mRight, mBottom);

            AndroidJavaObject view = new AndroidJavaObject(PurchaseWebViewClass, activity);
            view.Call("setLayoutParams", layoutParams);
            // Added GONE, so it appears only once visibility is set later.
            view.Call("setVisibility", 8);
            viewParent.Call("addView", view);

            // Assigned after addView, so waiting coroutines proceed only once the view is in the
            // layout.
            NativeWebView = view;
        }
    }
    

    
    /// <summary>
    /// Applies an Android visibility code to the view on the UI thread.
    /// </summary>
    private sealed class SetVisibilityRunnable
    {
        private AndroidJavaObject mWebView;
        private int mVisibility;
        
        public SetVisibilityRunnable(AndroidJavaObject webview, int visibility)
        {
            this.mWebView = webview;
            this.mVisibility = visibility;
        }

        public void Run()
        {
            mWebView.Call("setVisibility", mVisibility);
        }
    }
    
    /// <summary>
    /// Resizing replaces the view's layout params with fresh ones built the same way as at
    /// creation.
    /// </summary>
    private sealed class ResizeRunnable
    {
        private AndroidJavaObject mWebView;
        private int mLeft;
        private int mTop;
        private int mRight;
        private int mBottom;
        
        public ResizeRunnable(AndroidJavaObject webview, int left, int top, int right, int bottom)
        {
            this.mWebView = webview;
            this.mLeft = left;
            this.mTop = top;
            // Screen size is read when the runnable is built on Unity's thread, not when Run
            // executes.
            this.mRight = Screen.width - right;
            this.mBottom = Screen.height - bottom;
        }
        
        public void Run()
        {
            AndroidJavaObject layoutParams = new AndroidJavaObject(LayoutParamsClass, -1, -1, 48);
            layoutParams.Call("setMargins", mLeft, mTop, mRight, mBottom);
            mWebView.Call("setLayoutParams", layoutParams);
        }
    }
    
    /// <summary>
    /// Pauses or resumes the view according to the flag captured when Unity's pause event fired.
    /// </summary>
    private sealed class PauseResumeRunnable
    {
        private AndroidJavaObject mWebView;
        private bool mIsPaused;
        
        public PauseResumeRunnable(AndroidJavaObject webview, bool isPaused)
        {
            this.mWebView = webview;
            this.mIsPaused = isPaused;
        }
        
        public void Run()
        {
            if (mIsPaused)
            {
                mWebView.Call("onPause");
            }
            else
            {
                mWebView.Call("onResume");
            }		
        }
    }
}
