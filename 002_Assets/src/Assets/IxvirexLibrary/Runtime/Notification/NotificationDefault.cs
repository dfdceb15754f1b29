/*
 * Same members as NotificationAndroid with no native calls: initialization and removal do nothing
 * and both IDs read as empty strings.
 */
using UnityEngine;
	
internal static class NotificationDefault
{
	internal static void Initialize()
	{
	}
	
	internal static string RegistrationId
	{
		get
		{
			return string.Empty;
		}
	}
	
	internal static string NotificationId
	{
		get
		{
			return string.Empty;
		}
	}
	
	internal static void RemoveNotificationId()
	{
	}
}
