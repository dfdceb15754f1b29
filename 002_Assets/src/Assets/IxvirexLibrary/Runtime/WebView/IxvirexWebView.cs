/*
 * Gives Unity code a web-view API in which each public call starts a coroutine that waits for the
 * shared NativeWebView field to be non-null and then passes its arguments to the static handler of
 * the same name. NativeWebView starts as a plain object rather than null, so those waits end at
 * once. LoadURL's handler opens the URL in the separate activity started by IxvirexWebActivity.
 * Each nested runnable wraps one Java call on an AndroidJavaObject view, to be run on the UI
 * thread.
 */
using UnityEngine;
using System.Collections;

public class IxvirexWebView : MonoBehaviour
{
    private const string UnityPlayerClassName = "com/unity3d/player/UnityPlayer";
    private const string WebViewClassName = "com/ixvirex/unity/widget/UnityWebLayout";
    private const string LayoutParamsClassName = "android/widget/FrameLayout$LayoutParams";
    
    /// <summary>
    /// Typed object and initialized to a new object, so it is non-null from the start;
    /// CreateWebViewRunnable.Run assigns the native view to it, and being static it is shared by
    /// every instance.
    /// </summary>
    private static object NativeWebView = new System.Object();

    public void LoadURL(string url)
    {
        StartCoroutine(LoadURL_Coroutine(url));
    }

    public void LoadContent(string content)
    {
        StartCoroutine(LoadContent_Coroutine(content));
    }

    public void SetVisibility(bool visible)
    {
        StartCoroutine(SetVisibility_Coroutine(visible));
    }
    
    public void Resize(int left, int top, int right, int bottom)
    {
        StartCoroutine(Resize_Coroutine(left, top, right, bottom));
    }
	
	public void SetCallback(string callback_object, string callback_method)
	{
		StartCoroutine(SetCallback_Coroutine(callback_object, callback_method));
	}

    private IEnumerator LoadURL_Coroutine(string url)
    {
        // The field is non-null from the start, so this loop does not iterate and the handler runs
        // within the same StartCoroutine call, before LoadURL returns.
        while (NativeWebView == null)
        {
            yield return null;
        }
        LoadURL(NativeWebView, url);
    }

    private IEnumerator LoadContent_Coroutine(string content)
    {
        while (NativeWebView == null)
        {
            yield return null;
        }
        LoadContent(NativeWebView, content);
    }

    private IEnumerator SetVisibility_Coroutine(bool visible)
    {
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
    
	private IEnumerator SetCallback_Coroutine(string callback_object, string callback_method)
	{
        while (NativeWebView == null)
        {
            yield return null;
        }
        SetCallback(NativeWebView, callback_object, callback_method);
	}

    /// <summary>
    /// Ignores the view argument and passes the URL to IxvirexWebActivity.Start, so it is shown in
    /// its own activity rather than an embedded view.
    /// </summary>
    private static void LoadURL(object view, string url)
    {
        IxvirexWebActivity.Start(url);
    }

    private static void LoadContent(object view, string content)
    {
    }

    private static void SetVisibility(object view, bool visible)
    {
    }
    
    private static void Resize(object view, int left, int top, int right, int bottom)
    {
    }
	
	private static void SetCallback(object view, string callback_object, string callback_method)
	{
	}
	
    private static void CreateWebView(int left, int top, int right, int bottom)
    {
    }

    /// <summary>
    /// Fetches currentActivity on each call and posts the runnable with Activity.runOnUiThread.
    /// </summary>
    private static void RunOnUiThread(AndroidJavaRunnable runnable)
    {
        new AndroidJavaClass(UnityPlayerClassName).GetStatic<AndroidJavaObject>("currentActivity").Call("runOnUiThread", runnable);
    }
    
    /// <summary>
    /// Computes margins from the rectangle on construction; Run adds a hidden UnityWebLayout to the
    /// activity's mUnityPlayer and stores it in NativeWebView.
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
            this.mRight = Screen.width - right;
            // With Screen.height 1920 and bottom 1800, the bottom margin is 120; the right margin
            // works the same way against Screen.width.
            this.mBottom = Screen.height - bottom;
        }

        public void Run()
        {
            AndroidJavaObject activity = new AndroidJavaClass(UnityPlayerClassName).GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject viewParent = activity.Get<AndroidJavaObject>("mUnityPlayer");
            // MATCH_PARENT both ways (-1, -1) with Gravity.TOP (48), so the margins set the
            // visible bounds.
            AndroidJavaObject layoutParams = new AndroidJavaObject(LayoutParamsClassName, -1, -1, 48);
            layoutParams.Call("setMargins", mLeft, mTop, mRight, mBottom);

            AndroidJavaObject view = new AndroidJavaObject(WebViewClassName, activity);
            view.Call("setLayoutParams", layoutParams);
            // 8 is View.GONE, so the view starts hidden.
            view.Call("setVisibility", 8);
            viewParent.Call("addView", view);

            NativeWebView = view;
        }
    }
    
    /// <summary>
    /// Calls the Java loadUrl on the stored view with the captured URL.
    /// </summary>
    private sealed class LoadUrlRunnable
    {
        private AndroidJavaObject mWebView;
        private string mUrl;
        
        public LoadUrlRunnable(AndroidJavaObject webview, string url)
        {
            this.mWebView = webview;
            this.mUrl = url;
        }

        public void Run()
        {
            mWebView.Call("loadUrl", mUrl);
        }
    }
    
    /// <summary>
    /// Calls the layout's own loadContent method with the captured content string.
    /// </summary>
    private sealed class LoadContentRunnable
    {
        private AndroidJavaObject mWebView;
        private string mContent;
        
        public LoadContentRunnable(AndroidJavaObject webview, string content)
        {
            this.mWebView = webview;
            this.mContent = content;
        }

        public void Run()
        {
            mWebView.Call("loadContent", mContent);
        }
    }
    
    /// <summary>
    /// Takes an Android visibility code, 0 for VISIBLE or 8 for GONE, not a bool.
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
    /// Margins are derived on construction from the screen size at that moment; Run replaces the
    /// view's layout params.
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
            this.mRight = Screen.width - right;
            this.mBottom = Screen.height - bottom;
        }
        
        public void Run()
        {
            AndroidJavaObject layoutParams = new AndroidJavaObject(LayoutParamsClassName, -1, -1, 48);
            layoutParams.Call("setMargins", mLeft, mTop, mRight, mBottom);
            mWebView.Call("setLayoutParams", layoutParams);
        }
    }
    
    /// <summary>
    /// Maps the captured flag to the view's onPause or onResume.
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
	
    /// <summary>
    /// Nulls become empty strings before the Java call, so the Java side never receives null for
    /// either name.
    /// </summary>
    private sealed class SetCallbackRunnable
    {
        private AndroidJavaObject mWebView;
		private string mCallbackObject;
		private string mCallbackMethod;
        
        public SetCallbackRunnable(AndroidJavaObject webview, string callback_object, string callback_method)
        {
			this.mWebView = webview;
			this.mCallbackObject = callback_object ?? string.Empty;
			this.mCallbackMethod = callback_method ?? string.Empty;
        }
        
        public void Run()
        {
			// JNI looks methods up by exact name, so this capitalized SetCallback must match the
			// Java method as spelled.
			mWebView.Call("SetCallback", mCallbackObject, mCallbackMethod);
        }
    }

}
