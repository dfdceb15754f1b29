/*
 * Wraps a Google Analytics component behind a lazily created singleton that persists across
 * scenes, and offers screen, event, timing and exception logging. The first read of Instance
 * builds a "FunnelObject" holding this component and a GoogleAnalyticsV3, calls
 * Notification.Initialize, and keeps the object across scene loads. Every tracking method uses the
 * static googleAnalytics set there, so Instance must be read first. FunnelSet copies the tracking
 * codes, product name and bundle data into that component. TimerActivity measures a span with a
 * Stopwatch that OnApplicationPause halts while the app is paused.
 */
using UnityEngine;

public class FunnelManager : MonoBehaviour
{
	private static FunnelManager instance;

	private static GoogleAnalyticsV3 googleAnalytics;

	private static string APPID = "YOUR_APP_ID";

	// tambola-android
	private static string ANDROID_TRACKING_CODE = "UA-XXXXXXXX-X";
	// tambola-ios
	private static string IOS_TRACKING_CODE = "UA-XXXXXXXX-X";
	// tambola-device
	private static string OTHER_TRACKING_CODE = "UA-XXXXXXXX-X";

	private static string PRODUCT_NAME = "Tambola – Bollywood Bingo FREE";
	/// <summary>
	/// These static initializers read Platform once, when this class is first used.
	/// </summary>
	private static string BUNDLE_ID = Platform.AppBundleID;
	private static string BUNDLE_VERSION = Platform.AppVersion;
	
	// TimerActivity chapter
	private System.Diagnostics.Stopwatch mActivityStopwatch;
	private string _timeTrackingLabel;

	public static FunnelManager Instance
	{
		get
		{
			if ( instance == null )
			{
				GameObject obj = new GameObject("FunnelObject");
				instance = obj.AddComponent<FunnelManager>();
				googleAnalytics = obj.AddComponent<GoogleAnalyticsV3>();
				Notification.Initialize();

				DontDestroyOnLoad(obj);
			}

			return instance;
		}
	}
	
	public void FunnelSet()
	{		
		string deviceName = SystemInfo.operatingSystem;
		string[] deviceNameArray = deviceName.Split('/');
		string[] buildVersion = deviceNameArray[0].Split(' ');

		googleAnalytics.androidTrackingCode = ANDROID_TRACKING_CODE;
		googleAnalytics.IOSTrackingCode = IOS_TRACKING_CODE;
		googleAnalytics.otherTrackingCode = OTHER_TRACKING_CODE;
		googleAnalytics.productName = PRODUCT_NAME;
		googleAnalytics.bundleIdentifier = BUNDLE_ID;
		googleAnalytics.bundleVersion = BUNDLE_VERSION;
	}
	
	void Awake () 
	{
	}

	void OnEnable () 
	{
	}

	void OnDisable () 
	{
	}

	/// <summary>
	/// Raises the application pause event.
	/// </summary>
	/// <param name="isPause">If set to <c>true</c> is pause.</param>
	private void OnApplicationPause( bool isPause )
	{
		Debug.Log( "OnApplicationPause  " + isPause );
		// Pausing stops the stopwatch and resuming restarts it. Because Stopwatch.Start keeps the
		// elapsed total, background time is left out of a running span.
		if( isPause )
		{
			if( mActivityStopwatch != null )
			{
				mActivityStopwatch.Stop();
			}
		}
		else
		{
			if( mActivityStopwatch != null )
			{
				mActivityStopwatch.Start();
			}
		}
	}


	// activity(app), intro ,lobby, table ( type: screenview )
	public void GA_ViewTracking( string _view )  
	{
		googleAnalytics.LogScreen( _view );		
	}
	
	// category = ui, action = click
	public void GA_EventTracking( string _eventCategory, string _eventAction )
	{
		googleAnalytics.LogEvent( (new EventHitBuilder()).SetEventCategory( _eventCategory ).SetEventAction( _eventAction ));
	}

	// category = ui, action = click, label = start, value = 6
	public void GA_ParamTracking( string _eventCategory, string _eventAction, string _eventLabel, long _eventValue )  
	{
		// The category, action, label and value all go into a single event hit.
		googleAnalytics.LogEvent( (new EventHitBuilder()).SetEventCategory( _eventCategory ).SetEventAction( _eventAction ).SetEventLabel( _eventLabel ).SetEventValue( _eventValue ));
	}

	// connect, game socket ping, 1, ()
	public void GA_PingTracking( string _eventCategory, string _eventAction, string _eventLabel, long _pingValue )  
	{
		// Has the same event shape as GA_ParamTracking, with the ping measurement placed in the
		// event value.
		googleAnalytics.LogEvent( (new EventHitBuilder()).SetEventCategory( _eventCategory ).SetEventAction( _eventAction ).SetEventLabel( _eventLabel ).SetEventValue( _pingValue ));
	}

	// active: true - start, false - end
	// user timing ( category = 'appload', name = 'campapp')
	public void TimerActivity( bool _activity, string _timeCategory, string _timeName, string _timeLabel )
	{
		if( _activity )
		{
			_timeTrackingLabel = _timeLabel;
		}

		// A start call replaces the stopwatch with a new, running one, so a second start discards
		// the span already in progress.
		if( _activity )
		{
			mActivityStopwatch = new System.Diagnostics.Stopwatch();
			mActivityStopwatch.Start();
		}
		else if( !_activity )
		{
			mActivityStopwatch.Stop();
			GA_TimeTracking( _timeCategory, mActivityStopwatch.ElapsedMilliseconds, _timeName, _timeTrackingLabel );
		}
	}

	public void GA_TimeTracking( string _timeCategory, float _time, string _timeName, string _timeLabel )
	{
		// The long cast drops the fraction, so a _time of 12.9 is sent as 12.
		googleAnalytics.LogTiming( (new TimingHitBuilder()).SetTimingCategory( _timeCategory ).SetTimingInterval( (long)_time ).SetTimingName( _timeName ).SetTimingLabel( _timeLabel ) );
	}



	public void GA_ErrorTracking( string _errorMsg )
	{
		// Every error is reported as a fatal exception that carries only its message.
		googleAnalytics.LogException( (new ExceptionHitBuilder()).SetExceptionDescription( _errorMsg ).SetFatal( true )); 
	}
}
