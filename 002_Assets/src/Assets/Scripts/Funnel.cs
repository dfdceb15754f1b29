/*
 * Holds the integer funnel step codes and string labels for funnel reporting, along with three
 * static entry points that take an app id, or a step code with submitted data.
 */
using UnityEngine;

public static class Funnel
{
	/// <summary>
	/// Has no initializer, so it stays 0 until something assigns it.
	/// </summary>
	public static int FUNNEL_ANDROIDVERSION;

	/// <summary>
	/// By their names, steps 1 to 4 cover login through reaching the lobby, and 5 to 15 are lobby
	/// destinations and actions.
	/// </summary>
	public static int FUNNEL_LOGIN						= 1;
	public static int FUNNEL_USERINFO					= 2;
	public static int FUNNEL_COUNTRY					= 3;
	public static int FUNNEL_SUCCESS_TO_LOBBY			= 4;

	public static int FUNNEL_TO_STORE					= 5; 
	public static int FUNNEL_TO_BILL					= 6;
	public static int FUNNEL_TO_EVENT					= 7;
	public static int FUNNEL_LOBBYAD					= 8; 

	public static int FUNNEL_PURCHASE_SUCCESS			= 9;
	public static int FUNNEL_FBLIKE						= 10;
	public static int FUNNEL_SHARE						= 11;
	public static int FUNNEL_LOBBY_FREECHIPS			= 12;
	public static int FUNNEL_SPONSORPAY					= 13;
	public static int FUNNEL_TAPJOY						= 14;
	public static int FUNNEL_LOBBY_PLAY					= 15;

    /// <summary>
    /// Table and in-game codes start at 50, which leaves a gap after the lobby codes; 53 to 55
    /// count the 2nd to 4th rounds played.
    /// </summary>
    public static int FUNNEL_SEETABLE					= 50;

	public static int FUNNEL_GAME_START					= 51;
	public static int FUNNEL_GAME_SUCCESS				= 52;

	public static int FUNNEL_GAME_PLAY2ROUND			= 53;
	public static int FUNNEL_GAME_PLAY3ROUND			= 54;
	public static int FUNNEL_GAME_PLAY4ROUND			= 55;

	public static int FUNNEL_GAME_RULE					= 56;
	public static int FUNNEL_GAME_FAILURE				= 57;

	/// <summary>
	/// String labels grouped by login method, question, tickets, sharing and game outcome. Some
	/// values differ from their field names: LOST_ALL_CARD is "failuresuccess".
	/// </summary>
	public static string REGISTER 						= "Register";
	public static string IXVIREX						= "Ixvirex";
	public static string FACEBOOK						= "FB";
	public static string YAHOO							= "Yahoo";
	public static string GUEST							= "Guest";

	public static string QUESTION						= "Question";

	public static string TICKET1						= "ticket1";
	public static string TICKET2						= "ticket2";
	public static string TICKET3						= "ticket3";

	public static string WHATAPP						= "Whatsapp";
	public static string SMALL_FB						= "smallFB";
	public static string INVITE_FB						= "invitefriendFB";

	public static string LOST_ALL_CARD					= "failuresuccess";
	public static string NORMAL_SUCCESS					= "normalsuccess";

	public static void FunnelStart( string _appId )
	{	
	}

	public static void FunnelEnd()
	{
	}

	/// <summary>
	/// Takes one of the integer step codes above together with a free-form string.
	/// </summary>
	public static void FunnelSend( int _funnelPoint, string _submitData )
	{
	}
}
