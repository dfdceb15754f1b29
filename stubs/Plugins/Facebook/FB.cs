// Stand-in for the Facebook SDK: a local sign-in that always succeeds with a generated token; each call is logged.
using System;
using Facebook;
using UnityEngine;

namespace Facebook
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isGameShown);

	public delegate void FacebookDelegate(FBResult result);
}

// The game reads nothing from a result: every answer is an empty success.
public class FBResult
{
}

public static class FB
{
	private static readonly System.Random sRandom = new System.Random();
	private static string sUserId = "";

	public static bool IsLoggedIn { get; private set; }
	public static string AccessToken { get; private set; } = "";

	public static string UserId
	{
		get { return IsLoggedIn ? sUserId : ""; }
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse = null)
	{
		Debug.Log("[FB] Init");
		if (onInitComplete != null) onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		if (sUserId == "") sUserId = "1000" + sRandom.Next(10000000, 99999999);
		AccessToken = Guid.NewGuid().ToString("N");
		IsLoggedIn = true;
		Debug.Log("[FB] Login -> user " + sUserId);
		if (callback != null) callback(new FBResult());
	}

	public static void AppRequest(string message)
	{
		Debug.Log("[FB] AppRequest \"" + message + "\"");
	}

	public static void Logout()
	{
		Debug.Log("[FB] Logout");
		IsLoggedIn = false;
		AccessToken = "";
	}
}
