/*
 * Forwards each notification call straight to NotificationAndroid: starting registration, reading
 * the registration ID and the stored notification ID, and clearing that stored ID.
 */
using UnityEngine;

public static class Notification
{
	public static void Initialize()
	{
		NotificationAndroid.Initialize();
	}
	
	public static void RemoveNotificationId()
	{
		NotificationAndroid.RemoveNotificationId();
	}
	
	public static string RegistrationId
	{
		get
		{
            return NotificationAndroid.RegistrationId;
		}
	}
	
	public static string NotificationId
	{
		get
		{
			return NotificationAndroid.NotificationId;
		}
	}
}
