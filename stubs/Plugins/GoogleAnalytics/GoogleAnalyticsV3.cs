// Stand-in for Google Analytics V3: nothing is sent; each hit is logged as one line.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	/// <summary>
	/// Never read here; the real plug-in builds its tracker from these.
	/// </summary>
	public string androidTrackingCode;
	public string IOSTrackingCode;
	public string otherTrackingCode;
	public string productName;
	public string bundleIdentifier;
	public string bundleVersion;

	public void LogScreen(string title)
	{
		Debug.Log("[GA] screen " + title);
	}

	public void LogEvent(EventHitBuilder builder)
	{
		Debug.Log("[GA] event " + builder.Category + "/" + builder.Action + "/" + builder.Label + "/" + builder.Value);
	}

	public void LogTiming(TimingHitBuilder builder)
	{
		Debug.Log("[GA] timing " + builder.Category + "/" + builder.Name + "/" + builder.Label + " " + builder.Interval + " ms");
	}

	public void LogException(ExceptionHitBuilder builder)
	{
		Debug.Log("[GA] exception " + (builder.Fatal ? "fatal " : "") + builder.Description);
	}
}
