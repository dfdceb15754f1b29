/*
 * Fixed app version, bundle id and device type, plus the device id, system language name and
 * device model, read from Unity on every access.
 */
using UnityEngine;

public static class Platform
{
	public const string AppVersion = "1.0.0";
	public const string AppBundleID = "com.ixvirex.android.bollywoodtambola";
	public const string DeviceType = "Android";

	public static string DeviceUUID
	{
		get
		{
			return SystemInfo.deviceUniqueIdentifier;
		}
	}

	public static string Language
	{
		get
		{
			return Application.systemLanguage.ToString();
		}
	}

	public static string DeviceModel
	{
		get
		{
			return SystemInfo.deviceModel;
		}
	}
}
