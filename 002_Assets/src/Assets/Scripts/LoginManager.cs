/*
 * Drives the login screen. Start shows the login sprite, subscribes to BaseCamp socket events and
 * wires the guest and Facebook buttons, and both buttons end in vStartConnect, which swaps to the
 * loading sprite and opens the socket. Each server reply then triggers the next step: connect info
 * sends fb_connect or trial_login, the login reply sends session_status, and the session status
 * reply loads LobbyScene. Every step restarts the network check and advances LoadingManager's
 * progress. ServerSelector events only copy debug choices into BaseCamp, and vStartConnect reads
 * them when it connects.
 */
using UnityEngine;
using System.Collections;
using Facebook;
using JsonFx.Json;

public class LoginManager : MonoBehaviour
{
	#region SerializeField
	[SerializeField]
	private dfSprite LoadingSprite;

	[SerializeField]
	private dfSprite LoginSprite;

	[SerializeField]
	private dfButton GuestLogin;

	[SerializeField]
	private dfLabel GuestID;

	[SerializeField]
	private dfButton FBLogin;

	[SerializeField]
	private LoadingManager LoadingManager;

	[SerializeField]
	private dfLabel copyRight;

	[SerializeField]
	private dfTweenVector3 tweenVet3;

	[SerializeField]
	private ServerSelector mServerSelector;
	#endregion

	#region Private Variableure
	/// <summary>
	/// Counts WaitingTime ticks. Because InvokeRepeating fires once a second, the count is roughly
	/// how many seconds a first-time user has waited without choosing a login.
	/// </summary>
	private float mNewUserWaitingTime = 0;
	#endregion

	/// <summary>
	/// Each login button sets this before doing anything else, so a repeated tap cannot start a
	/// second connect. In this class only vFBLoginFail, the failure dialog's callback, clears it
	/// again.
	/// </summary>
	private bool mIsLoggingIn = false;

	/// <summary>
	/// The FB state is copied into BaseCamp before branching because vSocket_OnConnectInfo later
	/// reads BaseCamp.Instance.FB_IsLoggedIn to choose between fb_connect and trial_login.
	/// </summary>
	private void Facebook_OnLoginResult (FBResult result)
	{
		BaseCamp.Instance.FB_AccessToken = FB.AccessToken;
		BaseCamp.Instance.FB_UserID = FB.UserId;
		BaseCamp.Instance.FB_IsLoggedIn = FB.IsLoggedIn;
		
		if(FB.IsLoggedIn)
		{
			FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT,GA.CONNECTACTION_LOBBY26CONNECT_START_FB);
			
			BaseCamp.Instance.UserAccountStatus = "Normal";
			
			vStartConnect();
		}
		else
		{
			FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT,GA.CONNECTACTION_LOBBY26CONNECT_FAIL_FB);
			MenuButtonManager.Instance.OpenDialogGUI(CommandDialogManager.DialogType.OneBtn
			                                         ,"Sorry!! Facebook Login Error",
			                                         vFBLoginFail,
			                                         null);		
		}
	}

	void vFBLoginFail ()
	{
		mIsLoggingIn = false;
	}


	void Start () 
	{
		FunnelManager.Instance.GA_ViewTracking(GA.VIEW_LOGIN);
		
		LoginSprite.IsVisible = true;
		LoadingSprite.IsVisible = false;
		
		// The socket handlers are registered before any button can call vStartConnect, so no reply
		// can arrive before its handler exists; OnDestroy removes them again.
		BaseCamp.Instance.Socket_OnLobby26Connected += vSocket_OnLobby26Connected;
		BaseCamp.Instance.Socket_OnConnectInfo += vSocket_OnConnectInfo;
		BaseCamp.Instance.Socket_OnFBLogin += vSocket_OnFBLogin;
		BaseCamp.Instance.Socket_OnTrialLogin += vSocket_OnTrialLogin;
		BaseCamp.Instance.Socket_OnSessionStatus += vSocket_OnSessionStatus;
		BaseCamp.Instance.OnLevelChangeSingle += vOnLevelChangeSingle;
		vSetBtnControl();
		vSetLightTween();
		
		copyRight.Text = "  Maintenance:Mon. 5:00-8:00 v"+Platform.AppVersion;
		
		BaseCamp.Instance.UserPhoto = null;
		BaseCamp.Instance.UserDefaultPhoto = string.Empty;
		BaseCamp.Instance.GameLocation = BaseCamp.UserLocation.Login;
		SoundManager.Instance.StopAllSound();
		
		// Ends any FB session still active when the screen opens, so the Facebook button always
		// runs the full FB.Init then FB.Login sequence.
		if(FB.IsLoggedIn)
		{
			FB.Logout();
		}

        FunnelManager.Instance.TimerActivity(false,"SceneSwitch_Time","LauncherToLogin",string.Empty);
		// A missing key or a 0 means no login button has been pressed yet. The key only becomes 1
		// inside a button handler, so a user who quits without logging in counts as new again on
		// the next launch and the wait timer restarts.
		if(PlayerPrefs.HasKey("FirstTimeLogin") == false || PlayerPrefs.GetInt("FirstTimeLogin")==0)
		{
			PlayerPrefs.SetInt("FirstTimeLogin",0);
			FunnelManager.Instance.GA_ParamTracking(GA.EVENT_OTHER,GA.ACTION_NEW_USER,string.Empty,(long)(Time.fixedTime));
			// Starts after one second and repeats every second until WaitingTime reaches 30 ticks
			// or a login button cancels it.
			InvokeRepeating("WaitingTime",1,1);
		}
		
		if(PlayerPrefs.HasKey("UserID")==true)
		{
			GuestID.Text = "ID:"+PlayerPrefs.GetString("UserID");
		}
		else
		{
			GuestID.Text = string.Empty;	
		}

        mServerSelector.ServerSelectorWakeUp += OnServerSelectorWakeUp;
        mServerSelector.SelectServer += OnSelectServer;
        mServerSelector.SelectLocation += OnSelectLocation;
	}

    private void OnServerSelectorWakeUp(bool obj)
    {
        BaseCamp.Instance.IsDebugMode = obj;
    }

    private void OnSelectServer(string obj)
    {
        BaseCamp.Instance.Debug_ServerName = obj;
    }

    private void OnSelectLocation(string obj)
    {
        BaseCamp.Instance.Debug_ServerLocation = obj;
    }

	void OnDestroy()
	{
		
		tweenVet3.TweenCompleted -= tweenVet3_TweenCompleted;
		if(BaseCamp.Instance != null)
		{
			BaseCamp.Instance.Socket_OnLobby26Connected -= vSocket_OnLobby26Connected;
			BaseCamp.Instance.Socket_OnConnectInfo -= vSocket_OnConnectInfo;
			BaseCamp.Instance.Socket_OnFBLogin -= vSocket_OnFBLogin;
			BaseCamp.Instance.Socket_OnTrialLogin -= vSocket_OnTrialLogin;
			BaseCamp.Instance.Socket_OnSessionStatus -= vSocket_OnSessionStatus;
			BaseCamp.Instance.OnLevelChangeSingle -= vOnLevelChangeSingle;
		}
	}

	/// <summary>
	/// Final step of the chain. The lobby load passes BaseCamp.Instance.LevelChange, and
	/// vOnLevelChangeSingle finishes the progress bar once the change state reports Changing.
	/// </summary>
	void vSocket_OnSessionStatus(int _arg1, object[] _arg2)
	{
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT,GA.CONNECTACTION_SESSIONSTATE_SUCCESS);
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT,GA.CONNECTACTION_READY_TO_LOADLOBBY);

		// Every reply handler stops and then starts the network check, so the check restarts at
		// each step of the login sequence.
		BaseCamp.Instance.StopCheckNetwork();
		BaseCamp.Instance.StartCheckNetwork();
		LoadingManager.StartProgress(global::LoadingManager.ProgressState.session_state);
		BaseCamp.Instance.LoadLevel("LobbyScene",BaseCamp.Instance.LevelChange);
		BaseCamp.Instance.GameLocation = BaseCamp.UserLocation.Lobby;
	}

	void vSocket_OnLobby26Connected(int _arg1, object[] _arg2)
	{
		BaseCamp.Instance.StopCheckNetwork();
		BaseCamp.Instance.StartCheckNetwork();
		LoadingManager.StartProgress(global::LoadingManager.ProgressState.lobby26Connect);
		
	}

	/// <summary>
	/// A status of 1 moves on to the login request, a status of 2 is ignored, and any other value
	/// is only counted as a failure. For example, status 3 sends the fail event, and the screen
	/// stays on the loading sprite.
	/// </summary>
	void vSocket_OnConnectInfo(int _arg1, object[] _arg2)
	{
		if(_arg1 == 1)
		{
			if(BaseCamp.Instance.FB_IsLoggedIn)
			{
				FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT,GA.CONNECTACTION_CONNECTINFO_SUCCESS_FB);
				// When no FBOldSessionKey is stored, the third argument of fb_connect is null.
				// Otherwise the stored key is sent so the server can receive the earlier session.
				if(PlayerPrefs.GetString("FBOldSessionKey")==string.Empty)
				{
					FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT,GA.CONNECTACTION_LOGINSTART_FB);
					BaseCamp.Instance.Send("fb_connect", new string[]{BaseCamp.Instance.FB_AccessToken
						,Platform.DeviceType,null});
				}
				else
				{
					FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT,GA.CONNECTACTION_LOGINSTART_FB_OLDSESSION);
					BaseCamp.Instance.Send("fb_connect", new string[]{BaseCamp.Instance.FB_AccessToken
						,Platform.DeviceType,PlayerPrefs.GetString("FBOldSessionKey")});
				}
			}
			else
			{
				FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT,GA.CONNECTACTION_CONNECTINFO_SUCCESS_TRAIL);
				FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT,GA.CONNECTACTION_LOGINSTART_TRAIL);
				BaseCamp.Instance.Send("trial_login", new string[]{Platform.DeviceType});		
			}

			BaseCamp.Instance.StopCheckNetwork();
			BaseCamp.Instance.StartCheckNetwork();
			LoadingManager.StartProgress(global::LoadingManager.ProgressState.connect_info);
		}
		else if(_arg1 != 2)
		{
			FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT,GA.CONNECTACTION_CONNECTINFO_FAIL);
		}
	}
	
	/// <summary>
	/// Same as vSocket_OnFBLogin except for the first tracking event. Both send session_status with
	/// "1", which leads to vSocket_OnSessionStatus.
	/// </summary>
	void vSocket_OnTrialLogin(int _arg1, object[] _arg2)
	{
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT,GA.CONNECTACTION_LOGINSUCCESS_TRAIL);
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT,GA.CONNECTACTION_SESSIONSTATE_START);
		
		BaseCamp.Instance.StopCheckNetwork();
		BaseCamp.Instance.StartCheckNetwork();
		BaseCamp.Instance.Send("session_status",new string[]{"1"});
		LoadingManager.StartProgress(global::LoadingManager.ProgressState.login);
	}

	void vSocket_OnFBLogin(int arg1, object[] arg2)
	{
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT,GA.CONNECTACTION_LOGINSUCCESS_FB);
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT,GA.CONNECTACTION_SESSIONSTATE_START);
		
		BaseCamp.Instance.StopCheckNetwork();
		BaseCamp.Instance.StartCheckNetwork();
		BaseCamp.Instance.Send("session_status",new string[]{"1"});
		LoadingManager.StartProgress(global::LoadingManager.ProgressState.login);
	}



	void vOnLevelChangeSingle (BaseCamp.LevelChangeState obj)
	{
		// Other change states are ignored. On Changing, the network check is stopped without a
		// restart because this screen is being left.
		if(obj == BaseCamp.LevelChangeState.Changing)
		{
			BaseCamp.Instance.StopCheckNetwork();
			LoadingManager.StartProgress(global::LoadingManager.ProgressState.done);
		}
	}

	void vSetBtnControl()
	{
		GuestLogin.MouseDown += (dfControl c, dfMouseEventArgs e) =>
		{
			if(mIsLoggingIn) return;
			mIsLoggingIn = true;

			
			FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOGIN,GA.ACTION_TRAIL_LOGIN);
			FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT,GA.CONNECTACTION_LOBBY26CONNECT_START_TRIAL);
			Funnel.FunnelSend(Funnel.FUNNEL_LOGIN, Funnel.GUEST);
			
			// The first login choice marks the user as no longer new and stops the wait timer, so
			// WaitingTime reports nothing after this point.
			if(PlayerPrefs.GetInt("FirstTimeLogin")==0)
			{
				FunnelManager.Instance.GA_ParamTracking(GA.EVENT_OTHER,GA.ACTION_NEW_USER_TRAILLOGIN,string.Empty,(long)(Time.fixedTime));
				CancelInvoke("WaitingTime");
				PlayerPrefs.SetInt("FirstTimeLogin",1);
			}
			
			BaseCamp.Instance.UserAccountStatus = "Normal";
			
			FunnelManager.Instance.TimerActivity(true,"SocketConnect_Time","Login","TrailLogin");
			vStartConnect();
			
		};
		
		FBLogin.MouseDown += (dfControl c, dfMouseEventArgs e) =>
		{
			if(mIsLoggingIn) return;
			mIsLoggingIn = true;

			FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOGIN,GA.ACTION_FB_LOGIN);
			FunnelManager.Instance.TimerActivity(true,"SocketConnect_Time","Login","FBLogin");
			Funnel.FunnelSend(Funnel.FUNNEL_LOGIN, Funnel.FACEBOOK);
			
			if(PlayerPrefs.GetInt("FirstTimeLogin")==0)
			{
				FunnelManager.Instance.GA_ParamTracking(GA.EVENT_OTHER,GA.ACTION_NEW_USER_FBLOGIN,string.Empty,(long)(Time.fixedTime));
				CancelInvoke("WaitingTime");
				PlayerPrefs.SetInt("FirstTimeLogin",1);
			}

			// No socket connect happens yet. Facebook_OnInit is passed to FB.Init and calls
			// FB.Login, and that result reaches Facebook_OnLoginResult, which calls vStartConnect
			// only when FB.IsLoggedIn is true.
			FB.Init(Facebook_OnInit, null, null);
			
		};
	}

	void Facebook_OnInit ()
	{
		FB.Login(string.Empty, Facebook_OnLoginResult);
	}

	void vStartConnect ()
	{
		FunnelManager.Instance.GA_ViewTracking(GA.VIEW_LOGIN_CONNECTING);
		LoginSprite.IsVisible = false;
		LoadingSprite.IsVisible = true;

        // Outside debug mode the default socket URL is used. In debug mode, the default server
        // name also uses it and records BaseCamp.SOCKET_CONNECT_URL as Debug_Url. Any other name
        // builds a host from the server and location, so server "alpha" with location "i" starts
        // the host with "alpha.i".
        if (!BaseCamp.Instance.IsDebugMode)
        {
            BaseCamp.Instance.SocketConnect();
        }
        else
        {
            string debug_url;

            if (BaseCamp.Instance.Debug_ServerName == "ixvirex")
            {
                BaseCamp.Instance.SocketConnect();
                debug_url = BaseCamp.SOCKET_CONNECT_URL;
                BaseCamp.Instance.Debug_Url = debug_url;
            }
            else
            {
                debug_url = "http://" + BaseCamp.Instance.Debug_ServerName + "." 
                + BaseCamp.Instance.Debug_ServerLocation 
                + ".servers.example/big/mj.php?bundleid=com.ixvirex.android.bollywoodtambola&test=1&country=IN";
                BaseCamp.Instance.Debug_Url = debug_url;
                BaseCamp.Instance.SocketConnect(debug_url);
            }
        }

		// Progress and the network check start only after the connect call has been issued on all
		// three branches.
		LoadingManager.StartProgress(global::LoadingManager.ProgressState.startConnect);
		BaseCamp.Instance.StartCheckNetwork();
	}

	void vSetLightTween()
	{
		tweenVet3.TweenCompleted += tweenVet3_TweenCompleted;
		tweenVet3.Play();
		
	}

	/// <summary>
	/// Together with vTrickLightTween this forms a loop: each completion waits three seconds and
	/// then replays the tween. OnDestroy removes this handler, which ends the loop.
	/// </summary>
	void tweenVet3_TweenCompleted (dfTweenPlayableBase sender)
	{
		StartCoroutine("vTrickLightTween");
	}

	IEnumerator vTrickLightTween ()
	{
		yield return new WaitForSeconds(3);
		tweenVet3.Play();
	}


	/// <summary>
	/// Reports once each at ticks 5, 10, 15, 20 and 25, then reports 30 and stops the timer. For
	/// example, a new user who taps a login button at tick 12 produces only the 5 and 10 reports.
	/// </summary>
	void WaitingTime()
	{
		mNewUserWaitingTime++;
		
		if(mNewUserWaitingTime==5)
		{
			FunnelManager.Instance.GA_ParamTracking(GA.EVENT_OTHER,GA.ACTION_NEW_USER_WAIT,string.Empty,5);
		}
		
		if(mNewUserWaitingTime==10)
		{
			FunnelManager.Instance.GA_ParamTracking(GA.EVENT_OTHER,GA.ACTION_NEW_USER_WAIT,string.Empty,10);			
		}

		if(mNewUserWaitingTime==15)
		{
			FunnelManager.Instance.GA_ParamTracking(GA.EVENT_OTHER,GA.ACTION_NEW_USER_WAIT,string.Empty,15);
		}
		
		if(mNewUserWaitingTime==20)
		{
			FunnelManager.Instance.GA_ParamTracking(GA.EVENT_OTHER,GA.ACTION_NEW_USER_WAIT,string.Empty,20);
		}

		if(mNewUserWaitingTime==25)
		{
			FunnelManager.Instance.GA_ParamTracking(GA.EVENT_OTHER,GA.ACTION_NEW_USER_WAIT,string.Empty,25);
		}

		if(mNewUserWaitingTime>=30)
		{
			FunnelManager.Instance.GA_ParamTracking(GA.EVENT_OTHER,GA.ACTION_NEW_USER_WAIT,string.Empty,30);
			CancelInvoke("WaitingTime");
		}
	}
}
