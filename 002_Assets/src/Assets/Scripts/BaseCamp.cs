/*
 * Keeps one persistent Unity object that owns the server connection, the signed-in player's cached
 * profile and scene loading. Update takes one queued command per frame from NetworkManager and
 * routes it by key through mSocketDispatcher. Each handler parses the JSON payload, updates cached
 * fields or replies with Send, and raises a matching event for scene scripts. Connection callbacks
 * from SocketCallback are wrapped in SocketTask objects and dispatched through UnityThreadHelper
 * to the static SocketThread_ events. Login runs lobby26connected, connect_info, set_session,
 * session_status, then mRC_nothing or mRC_begin/mRC_ok, each reply sending the request that
 * triggers the next step.
 */
using Ixvirex.Networking;
using JsonFx.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityThreading;

public class BaseCamp : MonoBehaviour
{
    /// <summary>
    /// Signature shared by every command handler: the command key and its raw payload text, which
    /// most handlers deserialize as a JSON array.
    /// </summary>
    private delegate void SocketProc(string key, string value);

    /// <summary>
    /// Set by the Instance getter when it creates the host object, to the MenuButtonManager added
    /// beside BaseCamp.
    /// </summary>
    public static MenuButtonManager MENU_BUTTON;

    /// <summary>
    /// The one BaseCamp that Awake accepts; it is cleared on destroy and on quit.
    /// </summary>
    private static BaseCamp instance;

    // LevelChange Event
    private string currentLevel = string.Empty;
    /// <summary>
    /// Raised after each LoadLevel or LoadLevelAdditive completes, with the previous and the new
    /// level name.
    /// </summary>
    public event Action<string, string> OnLevelWasLoaded;
    /// <summary>
    /// Raised only through LevelChange, which lets other scripts announce a level transition state.
    /// </summary>
    public event Action<LevelChangeState> OnLevelChangeSingle;
    /// <summary>
    /// Raised with true when the connection-broken dialog opens, and with false by GoBackLogin,
    /// GoAppQuit and UserLeaveGame.
    /// </summary>
    public event Action<bool> OnDialogPanelShow;
    /// <summary>
    /// Raised by the GameChips setter; writes straight to the gameChips field, as mRC_nothing does,
    /// do not raise it.
    /// </summary>
    public event Action<int> OnGameChipsChange;
    public event Action<DisconnectReason> OnSocketDisconnect;

    // Socket Event    
    public static readonly string SOCKET_CONNECT_URL = "http://india.server.example/big/mj.php?bundleid=com.ixvirex.android.bollywoodtambola&country=IN";
    public static readonly string TAMBOLA_FB_URL = "https://www.facebook.com/ExampleGamePage?fref=ts";
    /// <summary>
    /// Watchdog flag. StartCheckNetwork sets it and StopCheckNetwork clears it; SocketActiveCheck
    /// only acts if it is still set when its wait ends.
    /// </summary>
    private bool isTimeOut;
    /// <summary>
    /// Once true, the Instance getter stops creating a new host object and returns null. This keeps
    /// scripts torn down after quit from spawning a fresh BaseCamp.
    /// </summary>
    private static bool IS_SHUTTING_DOWN = false;
    /// <summary>
    /// Seconds SocketActiveCheck waits before it treats the connection as timed out.
    /// </summary>
    private static readonly float IS_CHECK_CONNECTSTATUS = 60f;
    /// <summary>
    /// One callback object shared by every SocketConnect call, assigned to NetworkManager before
    /// each Connect.
    /// </summary>
    private static readonly SocketCallback SOCKET_CALLBACK = new SocketCallback();


    /// <summary>
    /// Static, so the callback object, which holds no BaseCamp reference, can reach it. Awake
    /// subscribes the instance handler and OnDestroy removes it.
    /// </summary>
    public static event Action<int, object> SocketThread_OnDisconnect;

    public static event Action<int, object> SocketThread_OnStartReconnect;

    public static event Action<int, object> SocketThread_OnReconnected;

    public event Action<int, object[]> Socket_OnLobby26Connected;

    public event Action<int, object[]> Socket_OnConnectCount;

    public event Action<int, object[]> Socket_OnConnectInfo;

    public event Action<int, object[]> Socket_OnFBLogin;

    public event Action<int, object[]> Socket_OnTrialLogin;

    public event Action<int, object[]> Socket_OnGetUserData;

    public event Action<int, object[]> Socket_OnSetUserData;

    public event Action<int, object[]> Socket_OnCheckADBonus;

    public event Action<int, object[]> Socket_OnGetADBonus;

    public event Action<int, object[]> Socket_OnLobbyBigbanner;

    public event Action<int, object[]> Socket_OnNotify;

    public event Action<int, string> Socket_OnAllowNotification;

    public event Action<int, int> Socket_OnMoneyStatus;

    public event Action<int, object[]> Socket_OnLobbyLogoutAD;

    public event Action<int, object[]> Socket_OnLobbyBanner;

    public event Action<int, object[]> Socket_OnScratchCardNum;

    public event Action<int, object[]> Socket_OnScratchCardStatus;

    public event Action<int, object[]> Socket_OnGetScratchCard;

    public event Action<int, object[]> Socket_OnSetSession;

    public event Action<int, object[]> Socket_OnSessionStatus;

    public event Action<int, object[]> Socket_OnGoLobby;

    public event Action<int, object[]> Socket_OnLobbyOLEH;

    public event Action<int, object[]> Socket_OnJoinAbort;

    public event Action<int, object[]> Socket_OnConditionJoin;

    public event Action<int, object[]> Socket_OnInviteMe;

    public event Action<int, int> Socket_OnInviteEnter;

    public event Action<int, Dictionary<string, object>> Socket_OnGetLotteryRank;

    public event Action<int, object[]> Socket_OnCheckLoginBonus;

    public event Action<int, object[]> Socket_OnGetLoginBonus;

    public event Action<int, object[]> Socket_OnGetFBLikeBonus;

    /// <summary>
    /// Raised from vSocketThread_OnReconnected with the state value of the reconnect task.
    /// </summary>
    public event Action<int> Socket_OnRCOK;

    public event Action<int, object[]> Socket_OnSJS2;

    public event Action<int, object[]> Socket_OnGReady;

    public event Action<int, object[]> Socket_OnInit;

    public event Action<int, object[]> Socket_OnDrawBall;

    public event Action<int, object[]> Socket_OnBrocastMsg;

    public event Action<int, object[]> Socket_OnLottery;

    public event Action<int, object[]> Socket_OnLotteryState;

    public event Action<int, object[]> Socket_OnFinish;

    /// <summary>
    /// Handlers move through these values: GoBackLobby and CancelJoin before a reconnect,
    /// ReConnecting on mRC_begin, Lobby on mRC_nothing, GameEnd on gFinish. mRC_nothing and gReady
    /// branch on the current value.
    /// </summary>
    public enum GameStatus
    {
        None,
        Lobby,
        CancelJoin,
        Playing,
        GameEnd,
        GoBackLobby,
        Broke,
        ReConnecting
    }

    private GameStatus currentGameStatus;

    public GameStatus CurrentGameStatus
    {
        get { return this.currentGameStatus; }
        set { this.currentGameStatus = value; }
    }

    /// <summary>
    /// Where the player is, as the handlers set it: Lobby when returning to the lobby, Game after
    /// gInit, None on logout or leaving a game.
    /// </summary>
    public enum UserLocation
    {
        None,
        Login,
        Lobby,
        Game
    }

    private UserLocation gameLocation;

    public UserLocation GameLocation
    {
        get { return this.gameLocation; }
        set { this.gameLocation = value; }
    }

    public enum LevelChangeState
    {
        None,
        Changing,
        End
    }

    /// <summary>
    /// Empty until trial_login or fb_connect succeeds. connect_info sends set_session only when it
    /// is non-empty, and GoBackLogin empties it again.
    /// </summary>
    private string sessionKey = string.Empty;
    private string userID = string.Empty;
    private string userNickname = string.Empty;
    private string userAccountStatus = string.Empty;
    private string userTitle = string.Empty;
    private string userSnapshot = string.Empty;
    private Texture2D userPhoto;
    private string userDefaultPhoto = string.Empty;
    private int userLevel;
    private int userExperience;
    private int userCurrentExperience;
    private int userNextExperience;
    /// <summary>
    /// Chip count. money_status updates it through the GameChips setter, while mRC_nothing assigns
    /// the field directly and raises no event.
    /// </summary>
    private int gameChips;
    /// <summary>
    /// Taken from the first element of session status index 21 when that element is a string array.
    /// </summary>
    private int gainMaxPot;
    private int allowNotification;


    private string accessToken = string.Empty;
    private string fbUserID = string.Empty;
    private bool fbIsLoggedIn;
    private string fbSessionKey;
    /// <summary>
    /// Count read from the tambola_tickets entry of the virgin map in session status index 27.
    /// </summary>
    private int newbiePlay;

    private bool isDebugMode;
    private string debug_ServerName = "tester2";
    private string debug_ServerLocation = "i";
    private string debug_Url = string.Empty;

    /// <summary>
    /// connect_count fills this and limitConnectCount from the first two elements of its payload
    /// array.
    /// </summary>
    private int currentConnectCount;
    private int limitConnectCount;

    /// <summary>
    /// Maps command keys to handlers. vRegisterSocketCommands fills it in Awake and OnDestroy
    /// clears it. Update silently drops a command whose key has no entry.
    /// </summary>
    private Dictionary<string, SocketProc> mSocketDispatcher = new Dictionary<string, SocketProc>();
    /// <summary>
    /// The raw array from the last session_status reply. vSocket_mRC_nothing reads fixed indices
    /// from it, so session_status must come first.
    /// </summary>
    private object[] sessionStatus;

    public string CurrentLevel
    {
        get { return this.currentLevel; }
    }

    public int CurrentConnectCount
    {
        get { return this.currentConnectCount; }
    }

    public int LimitConnectCount
    {
        get { return this.limitConnectCount; }
    }

    /// <summary>
    /// Holds the last value computed by GetAvailableMemorySize.
    /// </summary>
    private long availableMemorySize;

    public static BaseCamp Instance
    {
        get
        {

            // Creates the host object on first use. Awake runs during AddComponent<BaseCamp> and
            // assigns instance itself, so the assignment below stores the same object. Once
            // IS_SHUTTING_DOWN is set, the getter returns null.
            if (instance == null && !IS_SHUTTING_DOWN)
            {
                GameObject go = new GameObject("SocketBaseCamp");
                MENU_BUTTON = go.AddComponent<MenuButtonManager>();
                instance = go.AddComponent<BaseCamp>();
            }
            return instance;
        }
    }

    void Awake()
    {
        // A second BaseCamp returns here without registering handlers or events, leaving the first
        // one in charge.
        if (instance != null)
        { return; }
        instance = this;
        Debug.Log("BaseCamp Awake!!!!!");
        // The screen never sleeps and the app keeps running in the background, so the socket and
        // the watchdog keep working while focus is lost.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.runInBackground = true;
        // The object survives every LoadLevel, so the connection, cached profile and event
        // subscribers persist across scenes.
        GameObject.DontDestroyOnLoad(gameObject);
        // The dispatcher helper must exist before SocketCallback dispatches any SocketTask.
        UnityThreadHelper.EnsureHelper();
        vRegisterSocketCommands();


        SocketThread_OnDisconnect += vSocketThread_OnDisconnect;

        SocketThread_OnStartReconnect += vSocketThread_OnStartReconnect;

        SocketThread_OnReconnected += vSocketThread_OnReconnected;
    }

    void OnDestroy()
    {
        // Only the accepted instance tears down the shared state; a destroyed duplicate must not
        // clear instance or the static subscriptions.
        if (instance != this)
        { return; }
        // Marks shutdown first, so the Instance getter cannot create a replacement while other
        // objects are being destroyed.
        IS_SHUTTING_DOWN = true;
        instance = null;
        mSocketDispatcher.Clear();

        SocketThread_OnDisconnect -= vSocketThread_OnDisconnect;

        SocketThread_OnStartReconnect -= vSocketThread_OnStartReconnect;

        SocketThread_OnReconnected -= vSocketThread_OnReconnected;
    }

    void OnApplicationQuit()
    {

        // Closes the socket before clearing instance, so the Instance getter will not rebuild the
        // object during quit.
        SocketDisconnect();
        IS_SHUTTING_DOWN = true;
        instance = null;
    }

    void OnApplicationPause(bool isPause)
    {
        // While paused, the frame rate drops to 1, so Update runs at most about once per second.
        // On resume it returns to 30.
        if (isPause)
        {
            Application.targetFrameRate = 1;
        }
        else
        {
            Application.targetFrameRate = 30;
        }
    }

    void Update()
    {
        // Takes at most one command per frame, so a burst of N queued commands needs N frames to
        // be handled in arrival order.
        SocketCommand command = NetworkManager.Instance.DeSocketQueue();
        SocketProc proc;
        if (command != null && mSocketDispatcher.TryGetValue(command.Key, out proc))
        {
            proc(command.Key, command.Value);
        }
    }


    public void LevelChange(LevelChangeState _state)
    {
        if (OnLevelChangeSingle != null)
        {
            OnLevelChangeSingle(_state);
        }
    }

    /// <summary>
    /// Both LoadLevel overloads run LoadLevelAsync as a coroutine on this object, so loading
    /// continues across scene changes.
    /// </summary>
    public void LoadLevel(string level)
    {
        StartCoroutine(LoadLevelAsync(level, null));
    }

    public void LoadLevel(string level, Action<LevelChangeState> callback)
    {
        StartCoroutine(LoadLevelAsync(level, callback));
    }

    public void LoadLevelAdditive(string level)
    {
        StartCoroutine(LoadLevelAdditiveAsync(level, null));
    }

    public void LoadLevelAdditive(string level, Action<LevelChangeState> callback)
    {
        StartCoroutine(LoadLevelAdditiveAsync(level, callback));
    }
    /// <summary>
    /// Holds scene activation until Unity reports progress 0.9, meaning loaded but waiting to
    /// activate. It then reports Changing, activates, and waits for completion. Only after that do
    /// currentLevel, the End callback and OnLevelWasLoaded(previous, level) run, in that order.
    /// </summary>
    IEnumerator LoadLevelAsync(string level, Action<LevelChangeState> callback)
    {
        string previous = currentLevel;

        AsyncOperation op = Application.LoadLevelAsync(level);
        op.allowSceneActivation = false;
        while (op.progress < 0.9f) { yield return null; }
        if (callback != null) { callback(LevelChangeState.Changing); }
        op.allowSceneActivation = true;
        yield return op;

        currentLevel = level;
        if (callback != null) { callback(LevelChangeState.End); }
        if (OnLevelWasLoaded != null) { OnLevelWasLoaded(previous, currentLevel); }
    }

    /// <summary>
    /// Same sequence as LoadLevelAsync, but the new scene is added to the loaded ones, though
    /// currentLevel is still replaced by the added level's name.
    /// </summary>
    IEnumerator LoadLevelAdditiveAsync(string level, Action<LevelChangeState> callback)
    {
        string previous = currentLevel;

        AsyncOperation op = Application.LoadLevelAdditiveAsync(level);
        op.allowSceneActivation = false;
        while (op.progress < 0.9f) { yield return null; }
        if (callback != null) { callback(LevelChangeState.Changing); }
        op.allowSceneActivation = true;
        yield return op;

        currentLevel = level;
        if (callback != null) { callback(LevelChangeState.End); }
        if (OnLevelWasLoaded != null) { OnLevelWasLoaded(previous, currentLevel); }
    }

    /// <summary>
    /// The callback must be set before Connect, so that OnConnected and the disconnect and
    /// reconnect notifications go to SOCKET_CALLBACK.
    /// </summary>
    public void SocketConnect()
    {
        UnityEngine.Debug.Log("======Socket開始連線======");
        NetworkManager.Instance.ClientCallback = SOCKET_CALLBACK;
        NetworkManager.Instance.Connect(SOCKET_CONNECT_URL);
    }

    /// <summary>
    /// Same as the parameterless overload but with the given address. GoBackLobby and CancelJoin
    /// pass Debug_Url here when IsDebugMode is set.
    /// </summary>
    public void SocketConnect(string url)
    {
        UnityEngine.Debug.Log("======Socket開始連線 有開啟密技======");
        NetworkManager.Instance.ClientCallback = SOCKET_CALLBACK;
        NetworkManager.Instance.Connect(url);
    }

    public void SocketDisconnect()
    {
        NetworkManager.Instance.Disconnect();
    }

    /// <summary>
    /// Sets the status first, then reconnects. When the new session reaches mRC_nothing, the
    /// GoBackLobby status makes it load LobbyScene.
    /// </summary>
    public void GoBackLobby()
    {
        Debug.Log("GoBackLobby");
        CurrentGameStatus = GameStatus.GoBackLobby;
        GameLocation = UserLocation.Lobby;
        SocketDisconnect();

        if (this.isDebugMode)
        {
            SocketConnect(this.Debug_Url);
        }
        else
        {
            SocketConnect();
        }

    }

    /// <summary>
    /// Only loads the Login scene; the socket is left as it is.
    /// </summary>
    public void ReConnectGame()
    {
        LoadLevel("Login");

    }

    public void Logout()
    {
        FunnelManager.Instance.GA_ViewTracking(GA.VIEW_ASK_LOGOUT);
        // The two-button dialog calls GoBackLogin as its confirm action.
        MenuButtonManager.Instance.OpenDialogGUI(CommandDialogManager.DialogType.TwoBtn, "Are you sure that you want to logout?", GoBackLogin);
    }

    /// <summary>
    /// Logs out fully: hides dialogs, closes the socket, and clears the session key and all FB
    /// fields. It also logs out of the FB SDK if signed in, shows a full-screen ad after the frame
    /// ends, and loads Login. With sessionKey empty, the next connect_info sends no set_session.
    /// </summary>
    public void GoBackLogin()
    {
        FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOGOUT, GA.ACTION_LOGOUT);
        if (OnDialogPanelShow != null)
        {
            OnDialogPanelShow(false);
        }
        GameLocation = UserLocation.None;
        SocketDisconnect();
        sessionKey = string.Empty;
        Instance.FB_IsLoggedIn = false;
        Instance.FB_SessionKey = string.Empty;
        Instance.FB_UserID = string.Empty;
        Instance.FB_AccessToken = string.Empty;
        if (FB.IsLoggedIn)
        {
            FB.Logout();
        }
        StartCoroutine(vShowFullAd());
        LoadLevel("Login");
    }

    public void GoAppQuit()
    {
        FunnelManager.Instance.GA_EventTracking(GA.EVENT_OTHER, GA.ACTION_LEAVE_APP);
        if (OnDialogPanelShow != null)
        {
            OnDialogPanelShow(false);
        }
        Application.Quit();
    }

    /// <summary>
    /// Runs GoBackLogin first, so the session is cleared before the store page opens.
    /// </summary>
    public void GoUpdateApp()
    {
        GoBackLogin();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.ixvirex.android.bollywoodtambola");
    }

    /// <summary>
    /// Same reconnect path as GoBackLobby; the CancelJoin status also sends mRC_nothing to
    /// LobbyScene.
    /// </summary>
    public void CancelJoin()
    {
        CurrentGameStatus = GameStatus.CancelJoin;
        SocketDisconnect();

        if (this.isDebugMode)
        {
            SocketConnect(this.Debug_Url);
        }
        else
        {
            SocketConnect();
        }
    }

    /// <summary>
    /// The coroutine is started by name so StopCheckNetwork can stop it by the same name. Handlers
    /// call Stop then Start to restart the full 60-second window.
    /// </summary>
    public void StartCheckNetwork()
    {
        isTimeOut = true;
        StartCoroutine("SocketActiveCheck");
    }

    public void StopCheckNetwork()
    {
        isTimeOut = false;
        StopCoroutine("SocketActiveCheck");
    }

    /// <summary>
    /// Sends gFinish with no parameters. The reply handler then sets GameEnd and disconnects.
    /// </summary>
    public void UserLeaveGame()
    {
        FunnelManager.Instance.GA_EventTracking(GA.EVENT_OTHER, GA.ACTION_LEAVE_GAME);
        if (OnDialogPanelShow != null)
        {
            OnDialogPanelShow(false);
        }
        GameLocation = UserLocation.None;
        Send("gFinish");
    }

    /// <summary>
    /// Waits 60 seconds. If no StopCheckNetwork has cleared isTimeOut by then, it closes the socket
    /// and shows a one-button timeout dialog that leads to GoBackLogin.
    /// </summary>
    private IEnumerator SocketActiveCheck()
    {
        yield return new WaitForSeconds(IS_CHECK_CONNECTSTATUS);
        if (isTimeOut)
        {
            SocketDisconnect();
            MenuButtonManager.Instance.OpenDialogGUI(CommandDialogManager.DialogType.OneBtn, "Oops!! Connection Timeout.", GoBackLogin);
        }
    }

    /// <summary>
    /// Runs through the dispatched SocketTask. arg1 is the DisconnectReason cast to int, but this
    /// handler shows the same broken-connection dialog for every reason.
    /// </summary>
    private void vSocketThread_OnDisconnect(int arg1, object arg2)
    {

        FunnelManager.Instance.GA_ViewTracking(GA.VIEW_DISCONNECT);
        FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT, GA.CONNECTACTION_UNCONNECT);
        MenuButtonManager.Instance.OpenDialogGUI(CommandDialogManager.DialogType.OneBtn, "Oops!! Connection Broken.", GoBackLogin);
        if (OnDialogPanelShow != null)
        {
            OnDialogPanelShow(true);
        }
    }

    private void vSocketThread_OnStartReconnect(int arg1, object arg2)
    {

        Debug.Log("BaseCamp.SocketThread_OnStartReconnect=" + SocketThread_OnStartReconnect);
    }

    /// <summary>
    /// Forwards the task's state value, 1 from OnReconnected, to Socket_OnRCOK subscribers.
    /// </summary>
    private void vSocketThread_OnReconnected(int arg1, object arg2)
    {

        Debug.Log("BaseCamp.SocketThread_OnReconnected=" + NetworkManager.Instance.ConnectionStatus);
        if (Socket_OnRCOK != null) { Socket_OnRCOK(arg1); }
    }

    //Getter & Setter
    public string SessionKey
    {
        get { return this.sessionKey; }
    }

    public string UserID
    {
        get { return this.userID; }
    }

    public string UserNickname
    {
        get { return this.userNickname; }
        set { this.userNickname = value; }
    }

    public string UserAccountStatus
    {
        get { return this.userAccountStatus; }
        set { this.userAccountStatus = value; }
    }

    public string UserTitle
    {
        get { return this.userTitle; }
    }

    public string UserSnapshot
    {
        get { return this.userSnapshot; }
    }

    public Texture2D UserPhoto
    {
        get { return this.userPhoto; }
        set { this.userPhoto = value; }
    }

    public string UserDefaultPhoto
    {
        get { return this.userDefaultPhoto; }
        set { this.userDefaultPhoto = value; }
    }

    public int UserLevel
    {
        get { return this.userLevel; }
    }

    public int UserExperience
    {
        get { return this.userExperience; }
    }

    public int UserCurrentExperience
    {
        get { return this.userCurrentExperience; }
    }

    public int UserNextExperience
    {
        get { return this.userNextExperience; }
    }

    /// <summary>
    /// Every assignment raises OnGameChipsChange, even when the value is unchanged.
    /// </summary>
    public int GameChips
    {
        get { return this.gameChips; }
        set
        {
            this.gameChips = value;
            if (OnGameChipsChange != null)
            {
                OnGameChipsChange(this.gameChips);
            }
        }
    }

    public int GainMaxPot
    {
        get { return this.gainMaxPot; }
    }

    public int AllowNotification
    {
        get { return this.allowNotification; }
        set { this.allowNotification = value; }
    }

    /// <summary>
    /// The access token returned by facebook api
    /// </summary>
    public string FB_AccessToken
    {
        get { return accessToken; }
        set { this.accessToken = value; }
    }

    public string FB_UserID
    {
        get { return this.fbUserID; }
        set { this.fbUserID = value; }
    }

    public bool FB_IsLoggedIn
    {
        get { return this.fbIsLoggedIn; }
        set { this.fbIsLoggedIn = value; }
    }

    public string FB_SessionKey
    {
        get { return this.fbSessionKey; }
        set { this.fbSessionKey = value; }
    }

    public int NewbiePlay
    {
        get { return this.newbiePlay; }
        set { this.newbiePlay = value; }
    }

    public bool IsDebugMode
    {
        get { return this.isDebugMode; }
        set { this.isDebugMode = value; }
    }

    public string Debug_ServerName
    {
        get { return this.debug_ServerName; }
        set { this.debug_ServerName = value; }
    }

    public string Debug_ServerLocation
    {
        get { return this.debug_ServerLocation; }
        set { this.debug_ServerLocation = value; }
    }

    public string Debug_Url
    {
        get { return this.debug_Url; }
        set { this.debug_Url = value; }
    }

    /// <summary>
    /// Divides the value from IxvirexMisc by 1,048,576 using integer division, so 536,870,912 gives
    /// 512 and any fraction is dropped. The result is also stored in availableMemorySize.
    /// </summary>
    public long GetAvailableMemorySize
    {
        get
        {
            this.availableMemorySize = IxvirexMisc.AvailableMemorySize / (1024 * 1024);
            return this.availableMemorySize;
        }
    }

    #region "SocketCallback"
    /// <summary>
    /// Carries one static event delegate and its two arguments into UnityThreadHelper's dispatcher,
    /// which runs Do. The delegate is captured when the task is built, so handlers subscribed later
    /// are not called for that task.
    /// </summary>
    private class SocketTask : UnityThreading.Task
    {
        private Action<int, object> mEvent;
        private int mState;
        private object mValue;

        public SocketTask(Action<int, object> _event, int _state, object _content)
        {
            this.mEvent = _event;
            this.mState = _state;
            this.mValue = _content;
        }

        /// <summary>
        /// Invokes the captured event with the stored state and value. Returning null gives the
        /// task no coroutine steps to run.
        /// </summary>
        protected override System.Collections.IEnumerator Do()
        {
            this.mEvent(this.mState, this.mValue);
            return null;
        }

        /// <summary>
        /// Does not block: it only lowers Priority by one and returns the default of TResult.
        /// </summary>
        public override TResult Wait<TResult>()
        {
            this.Priority = this.Priority - 1;
            return default(TResult);
        }

        /// <summary>
        /// Lowers Priority by one, then uses the two-argument overload with the default value. That
        /// overload returns the default of TResult in both the success and the failure branch.
        /// </summary>
        public override TResult WaitForSeconds<TResult>(float seconds)
        {
            this.Priority = this.Priority - 1;
            return this.WaitForSeconds(seconds, default(TResult));
        }

        /// <summary>
        /// Waits through the base task only if the task has not ended. It returns the default on
        /// success, otherwise the supplied fallback.
        /// </summary>
        public override TResult WaitForSeconds<TResult>(float seconds, TResult defaultReturnValue)
        {
            if (!this.HasEnded)
            {
                base.WaitForSeconds(seconds);
            }
            if (this.IsSucceeded)
            {
                return default(TResult);
            }
            return defaultReturnValue;
        }

        /// <summary>
        /// Calls Wait when the task is not ending, which here only lowers Priority. It then returns
        /// null in every case.
        /// </summary>
        public override object RawResult
        {
            get
            {
                if (!this.IsEnding)
                {
                    this.Wait();
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Implements NetworkManager's client callback interface. Disconnect and reconnect notices are
    /// not handled here; they are turned into SocketTask objects so the SocketThread_ handlers run
    /// through UnityThreadHelper's dispatcher.
    /// </summary>
    private class SocketCallback : NetworkManager.IClientCallback
    {
        public void OnConnected()
        {
            // Right after connecting, this sends the delimiter mode, the proxy key from
            // NetworkManager, and, if the manager can reconnect, the command enabling
            // reconnection, in that order.
            NetworkManager.Instance.WriteSocket("!i-delimiter");
            NetworkManager.Instance.WriteSocket("!proxy " + NetworkManager.Instance.ProxyKey);
            if (NetworkManager.Instance.CanReconnect)
            {
                NetworkManager.Instance.WriteSocket("!enableRC");
            }
        }

        public void OnDisconnect(DisconnectReason reason)
        {
            // The DisconnectReason is passed as its int value, the task's state argument.
            UnityThreadHelper.Dispatcher.Dispatch(new SocketTask(SocketThread_OnDisconnect, (int)reason, null));
        }

        public void OnStartReconnect()
        {
            UnityThreadHelper.Dispatcher.Dispatch(new SocketTask(SocketThread_OnStartReconnect, 1, null));
        }

        public void OnReconnected()
        {
            UnityThreadHelper.Dispatcher.Dispatch(new SocketTask(SocketThread_OnReconnected, 1, null));
        }
    }
    #endregion

    #region "Socket 程式"

    /// <summary>
    /// With parameters, they are serialized as one JSON array after a space: Send("gReady", "1")
    /// writes gReady followed by ["1"]. With no parameters only the command name is written, as in
    /// Send("gFinish").
    /// </summary>
    public void Send(string _cmd, params string[] _params)
    {
        if (_params.Length > 0)
        {
            List<object> list = new List<object>();
            for (int i = 0; i < _params.Length; i++)
            {
                list.Add(_params[i]);
            }
            string _content = JsonWriter.Serialize(list);
            NetworkManager.Instance.WriteSocket(_cmd + " " + _content);
        }
        else
        {
            NetworkManager.Instance.WriteSocket(_cmd);
        }
    }

    /// <summary>
    /// Registers a handler for each server command key. Keys are case-sensitive, and assigning an
    /// existing key replaces its handler.
    /// </summary>
    private void vRegisterSocketCommands()
    {
        mSocketDispatcher["lobby26connected"] = vSocket_lobby26connected;
        mSocketDispatcher["connect_count"] = vSocket_connect_count;
        mSocketDispatcher["connect_info"] = vSocket_connect_info;
        mSocketDispatcher["fb_connect"] = vSocket_fb_connect;
        mSocketDispatcher["lobby_loading_ad"] = vSocket_lobby_loading_ad;
        mSocketDispatcher["lobby_logout_ad"] = vSocket_lobby_logout_ad;
        mSocketDispatcher["lobby_banner"] = vSocket_lobby_banner;
        mSocketDispatcher["get_user_data"] = vSocket_get_user_data;
        mSocketDispatcher["set_user_data"] = vSocket_set_user_data;
        mSocketDispatcher["allow_notification"] = vSocket_allow_notification;
        mSocketDispatcher["checkADBonus"] = vSocket_checkADBonus;
        mSocketDispatcher["getADBonus"] = vSocket_getADBonus;
        mSocketDispatcher["lobby_bigbanner"] = vSocket_lobby_bigbanner;
        mSocketDispatcher["notify"] = vSocket_notify;
        mSocketDispatcher["money_status"] = vSocket_money_status;
        mSocketDispatcher["scratchCardNum"] = vSocket_scratchCardNum;
        mSocketDispatcher["scratchCardStatus"] = vSocket_scratchCardStatus;
        mSocketDispatcher["getScratchCard"] = vSocket_getScratchCard;
        mSocketDispatcher["mRC_nothing"] = vSocket_mRC_nothing;
        mSocketDispatcher["mRC_begin"] = vSocket_mRC_begin;
        mSocketDispatcher["mRC_ok"] = vSocket_mRC_ok;
        mSocketDispatcher["logout"] = vSocket_logout;
        mSocketDispatcher["trial_login"] = vSocket_trial_login;
        mSocketDispatcher["set_session"] = vSocket_set_session;
        mSocketDispatcher["session_status"] = vSocket_session_status;
        mSocketDispatcher["go_lobby"] = vSocket_go_lobby;
        mSocketDispatcher["lobbyOLEH"] = vSocket_lobbyOLEH;
        mSocketDispatcher["joinAbort"] = vSocket_joinAbort;
        mSocketDispatcher["conditionJoin"] = vSocket_conditionJoin;
        mSocketDispatcher["invite_me"] = vSocket_invite_me;
        mSocketDispatcher["invite_enter"] = vSocket_invite_enter;
        mSocketDispatcher["getLotteryRank"] = vSocket_getLotteryRank;
        mSocketDispatcher["checkLoginBonus"] = vSocket_checkLoginBonus;
        mSocketDispatcher["getLoginBonus"] = vSocket_getLoginBonus;
        mSocketDispatcher["getFBLikeBonus"] = vSocket_getFBLikeBonus;
        mSocketDispatcher["sJS2"] = vSocket_sJS2;
        mSocketDispatcher["gReady"] = vSocket_gReady;
        mSocketDispatcher["gInit"] = vSocket_gInit;
        mSocketDispatcher["gDrawBall"] = vSocket_gDrawBall;
        mSocketDispatcher["gBrocastMsg"] = vSocket_gBrocastMsg;
        mSocketDispatcher["gLottery"] = vSocket_gLottery;
        mSocketDispatcher["gLotteryState"] = vSocket_gLotteryState;
        mSocketDispatcher["gFinish"] = vSocket_gFinish;
    }

    /// <summary>
    /// Passed to LoadLevel by mRC_ok; it confirms readiness only once the scene is fully loaded,
    /// never at the Changing step.
    /// </summary>
    private void vReGameSceneDone(LevelChangeState _state)
    {
        if (_state == LevelChangeState.End)
        {
            this.Send("gReady", "1");
            FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT, GA.CONNECTACTION_MRC_GREADY);
        }
    }

    #region Socket重要流程----------------------------------------------------
    /// <summary>
    /// First step of the login chain. Ping-pong is started first, then the extra request, the
    /// device info for connect_info, and the loading-ad request. Subscribers always receive state
    /// 1.
    /// </summary>
    private void vSocket_lobby26connected(string _key, string value)
    {
        NetworkManager.Instance.StartPingPong();

        this.Send("!EXTRA");
        this.Send("connect_info", Platform.DeviceUUID, Platform.AppVersion, Platform.AppBundleID, Platform.DeviceType, Notification.RegistrationId, IxvirexMisc.Enc, Platform.Language, Platform.DeviceModel, Notification.NotificationId);
        this.Send("lobby_loading_ad");

        if (Socket_OnLobby26Connected != null)
        {
            Socket_OnLobby26Connected(1, null);
        }
        FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT, GA.CONNECTACTION_LOBBY26CONNECT_SUCCESS);
        FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT, GA.CONNECTACTION_CONNECTINFO_START);
    }

    /// <summary>
    /// Handles the reply to mRC_try when there is no game to resume. It copies fields by fixed
    /// index from sessionStatus: 0 user id, 1 nickname, 3 chips, 6 experience, 7 level, 8 title, 11
    /// snapshot, 12 and 13 current and next experience. A null entry keeps the old value.
    /// </summary>
    private void vSocket_mRC_nothing(string _key, string value)
    {
        List<object> sessionStatList = new List<object>(this.sessionStatus);
        if (sessionStatList[0] != null)
        {
            this.userID = sessionStatList[0].ToString();
        }

        if (sessionStatList[1] != null)
        {
            this.userNickname = sessionStatList[1].ToString();
        }


        if (sessionStatList[3] != null)
        {
            this.gameChips = int.Parse(sessionStatList[3].ToString());
        }


        if (sessionStatList[6] != null)
        {
            this.userExperience = int.Parse(sessionStatList[6].ToString());
        }


        if (sessionStatList[7] != null)
        {
            this.userLevel = int.Parse(sessionStatList[7].ToString());
        }


        if (sessionStatList[8] != null)
        {
            this.userTitle = sessionStatList[8].ToString();
        }


        if (sessionStatList[11] != null)
        {
            this.userSnapshot = sessionStatList[11].ToString();
        }


        if (sessionStatList[12] != null)
        {
            this.userCurrentExperience = int.Parse(sessionStatList[12].ToString());
        }


        if (sessionStatList[13] != null)
        {
            this.userNextExperience = int.Parse(sessionStatList[13].ToString());
        }


        // The as-cast yields null unless index 21 really is a string array, and the field is then
        // left unchanged.
        string[] potParameter = sessionStatList[21] as string[];   //最大獎金
        if (potParameter != null && potParameter[0] != null)
        {
            this.gainMaxPot = int.Parse(potParameter[0].ToString());
        }

        // After CancelJoin or GoBackLobby, the reconnect ends here. Status and location become
        // Lobby, LobbyScene loads, and a full-screen ad is queued. From any other status the scene
        // is left as it is.
        if (this.CurrentGameStatus == GameStatus.CancelJoin || this.CurrentGameStatus == GameStatus.GoBackLobby)
        {
            this.CurrentGameStatus = GameStatus.Lobby;
            this.GameLocation = UserLocation.Lobby;
            this.LoadLevel("LobbyScene");
            StartCoroutine(vShowFullAd());
        }


        if (sessionStatList[27] != null)
        {

            // Index 27 must be a map with a virgin entry that is itself a map. newbiePlay is set
            // only if that map is non-empty and its tambola_tickets value is not null.
            Dictionary<string, object> newbieList = sessionStatList[27] as Dictionary<string, object>;
            Dictionary<string, object> virginList = newbieList["virgin"] as Dictionary<string, object>;
            if (virginList.Count != 0 && virginList["tambola_tickets"] != null)
            {
                newbiePlay = int.Parse(virginList["tambola_tickets"].ToString());
            }
        }

        if (Socket_OnSessionStatus != null)
        {
            Socket_OnSessionStatus(1, this.sessionStatus);
        }
    }

    /// <summary>
    /// Waits for the end of the current frame before showing the full-screen ad, so callers can
    /// start it in the same frame as a scene load.
    /// </summary>
    private IEnumerator vShowFullAd()
    {
        yield return new WaitForEndOfFrame();
        AdManager.Instance.ShowFullAd();
    }


    /// <summary>
    /// The server has a game to resume. The watchdog restarts with a fresh 60 seconds, and
    /// ReConnecting stops vSocket_gReady from sending its own gReady.
    /// </summary>
    private void vSocket_mRC_begin(string _key, string value)
    {
        FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT, GA.CONNECTACTION_HAVEMRC);
        BaseCamp.Instance.StopCheckNetwork();
        BaseCamp.Instance.StartCheckNetwork();
        currentGameStatus = GameStatus.ReConnecting;
    }

    /// <summary>
    /// Restarts the watchdog, then loads GameScene; vReGameSceneDone sends gReady 1 once loading
    /// ends.
    /// </summary>
    private void vSocket_mRC_ok(string _key, string value)
    {
        FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT, GA.CONNECTACTION_MRCOK);
        BaseCamp.Instance.StopCheckNetwork();
        BaseCamp.Instance.StartCheckNetwork();
        BaseCamp.Instance.LoadLevel("GameScene", vReGameSceneDone);
    }
    #endregion

    #region Socket程式---------------------------------------------------
    /// <summary>
    /// Expects a payload like [current, limit]. Subscribers are notified with state 1 even when the
    /// payload is not an array.
    /// </summary>
    private void vSocket_connect_count(string _key, string _value)
    {
        object[] countArray = JsonReader.Deserialize(_value) as object[];
        if (countArray != null)
        {
            this.currentConnectCount = int.Parse(countArray[0].ToString());
            this.limitConnectCount = int.Parse(countArray[1].ToString());
        }
        if (Socket_OnConnectCount != null)
        {
            Socket_OnConnectCount(1, null);
        }
    }

    /// <summary>
    /// Only when the first element is the string 1 is the second element handed to LoginADLoader as
    /// the ad address.
    /// </summary>
    private void vSocket_lobby_loading_ad(string _key, string _value)
    {

        object[] adArray = JsonReader.Deserialize(_value) as object[];

        if (adArray[0] != null)
        {
            string adSwitch = adArray[0].ToString();
            if (adSwitch == "1")
            {
                LoginADLoader.Instance.SetADURL(adArray[1].ToString());
            }
        }
    }

    private void vSocket_lobby_logout_ad(string _key, string _value)
    {

        object[] adArray = JsonReader.Deserialize(_value) as object[];

        if (adArray[0] != null)
        {
            if (Socket_OnLobbyLogoutAD != null)
            {
                Socket_OnLobbyLogoutAD(1, adArray);
            }
        }
    }

    private void vSocket_lobby_banner(string key, string value)
    {

        object[] adArray = (JsonReader.Deserialize(value) as object[]);
        if (adArray != null)
        {
            if (Socket_OnLobbyBanner != null)
            {
                Socket_OnLobbyBanner(1, adArray);
            }
        }
    }

    /// <summary>
    /// The first element is the state passed to subscribers, so ["1", ...] gives state 1. When a
    /// session key exists from an earlier login, set_session is sent first to resume that session.
    /// </summary>
    private void vSocket_connect_info(string _key, string _value)
    {

        try
        {
            object[] connectArray = JsonReader.Deserialize(_value) as object[];

            if (connectArray != null)
            {
                string state = connectArray[0].ToString();
                if (this.sessionKey != string.Empty)
                {
                    this.Send("set_session", this.sessionKey);
                }
                if (Socket_OnConnectInfo != null)
                {
                    Socket_OnConnectInfo(System.Int32.Parse(state), connectArray);
                }
            }
        }
        catch (Exception)
        {
            throw;
        }

    }

    /// <summary>
    /// The user data handlers, like most below, only forward the parsed array with state 1. A
    /// payload that is not a JSON array arrives as null.
    /// </summary>
    private void vSocket_get_user_data(string _key, string _value)
    {

        object[] userArray = JsonReader.Deserialize(_value) as object[];
        if (Socket_OnGetUserData != null)
        {
            Socket_OnGetUserData(1, userArray);
        }
    }

    private void vSocket_set_user_data(string _key, string _value)
    {

        object[] userArray = JsonReader.Deserialize(_value) as object[];
        if (Socket_OnSetUserData != null)
        {
            Socket_OnSetUserData(1, userArray);
        }
    }

    private void vSocket_checkADBonus(string _key, string _value)
    {
        object[] bonusArray = JsonReader.Deserialize(_value) as object[];

        if (Socket_OnCheckADBonus != null)
        {
            Socket_OnCheckADBonus(1, bonusArray);
        }
    }

    private void vSocket_getADBonus(string _key, string _value)
    {
        object[] bonusArray = JsonReader.Deserialize(_value) as object[];

        if (Socket_OnGetADBonus != null)
        {
            Socket_OnGetADBonus(1, bonusArray);
        }
    }

    private void vSocket_lobby_bigbanner(string _key, string _value)
    {
        object[] bigbannerArray = JsonReader.Deserialize(_value) as object[];

        if (Socket_OnLobbyBigbanner != null)
        {
            Socket_OnLobbyBigbanner(1, bigbannerArray);
        }
    }

    private void vSocket_notify(string _key, string _value)
    {
        object[] notifyArray = JsonReader.Deserialize(_value) as object[];
        if (Socket_OnNotify != null)
        {
            Socket_OnNotify(1, notifyArray);
        }
    }

    /// <summary>
    /// Takes the first element as the chip count and assigns it through GameChips, so
    /// OnGameChipsChange fires before Socket_OnMoneyStatus.
    /// </summary>
    private void vSocket_money_status(string _key, string _value)
    {
        object[] statusArray = JsonReader.Deserialize(_value) as object[];

        if (statusArray != null)
        {
            int chips = int.Parse(statusArray[0].ToString());
            this.GameChips = chips;
            if (Socket_OnMoneyStatus != null)
            {
                Socket_OnMoneyStatus(1, chips);
            }
        }
    }

    /// <summary>
    /// The whole payload must equal [1] exactly; any other text, including spaced variants, gives
    /// 0.
    /// </summary>
    private void vSocket_allow_notification(string _key, string _value)
    {
        //0：顯示， 1：不顯示  _value格式:[1]or[0]
        if (_value == "[1]")
        {
            this.AllowNotification = 1;
        }
        else
        {
            this.AllowNotification = 0;
        }

        if (Socket_OnAllowNotification != null)
        {
            Socket_OnAllowNotification(1, _value);
        }
    }

    private void vSocket_logout(string _key, string _value)
    {
    }

    /// <summary>
    /// State "1" stores the session key (index 1) and user id (index 2) and saves the id to
    /// PlayerPrefs under UserID. State "2" offers the update dialog that leads to GoUpdateApp. Any
    /// other state shows a failure dialog that leads to GoBackLogin.
    /// </summary>
    private void vSocket_trial_login(string _key, string _value)
    {
        object[] loginArray = JsonReader.Deserialize(_value) as object[];

        if (loginArray != null)
        {
            string state = loginArray[0].ToString();
            if (state == "1")
            {
                sessionKey = loginArray[1].ToString();
                userID = loginArray[2].ToString();
                PlayerPrefs.SetString("UserID", Instance.UserID);

                if (Socket_OnTrialLogin != null)
                {
                    Socket_OnTrialLogin(1, loginArray);
                }
            }
            else if (state == "2")
            {
                MenuButtonManager.Instance.OpenDialogGUI(CommandDialogManager.DialogType.OneBtn, "New version could be update!!", GoUpdateApp);
            }
            else
            {
                MenuButtonManager.Instance.OpenDialogGUI(CommandDialogManager.DialogType.OneBtn, "Sorry! Login Fail", GoBackLogin);
            }
        }
    }

    /// <summary>
    /// Same state scheme as trial_login. On success index 1 becomes the session key and index 2 the
    /// FB session key, saved to PlayerPrefs as FBOldSessionKey.
    /// </summary>
    private void vSocket_fb_connect(string _key, string _value)
    {
        try
        {
            object[] fBLoginArray = JsonReader.Deserialize(_value) as object[];

            if (fBLoginArray != null)
            {
                string state = fBLoginArray[0].ToString();
                if (state == "1")
                {
                    sessionKey = fBLoginArray[1].ToString();
                    this.fbSessionKey = fBLoginArray[2].ToString();
                    PlayerPrefs.SetString("FBOldSessionKey", fbSessionKey);
                    if (Socket_OnFBLogin != null)
                    {
                        Socket_OnFBLogin(System.Int32.Parse(state), fBLoginArray);
                    }
                }
                else if (state == "2")
                {
                    MenuButtonManager.Instance.OpenDialogGUI(CommandDialogManager.DialogType.OneBtn, "New version could be update!!", GoUpdateApp);
                }
                else
                {
                    MenuButtonManager.Instance.OpenDialogGUI(CommandDialogManager.DialogType.OneBtn, "Sorry! FBLogin Fail", GoBackLogin);
                }

            }
        }
        catch (Exception) { throw; }
    }

    /// <summary>
    /// Any reply other than exactly [0] counts as accepted. The handler then requests
    /// session_status with parameter 1 before notifying subscribers.
    /// </summary>
    private void vSocket_set_session(string _key, string _value)
    {
        object[] sessionArray = JsonReader.Deserialize(_value) as object[];

        if (_value != "[0]")
        {
            this.Send("session_status", "1");
            if (Socket_OnSetSession != null)
            {
                Socket_OnSetSession(1, sessionArray);
            }
        }
    }

    /// <summary>
    /// Stores the array for vSocket_mRC_nothing, then sends mRC_try. The server answers with
    /// mRC_nothing or mRC_begin, which decides between lobby and resume. It also ends the
    /// SocketConnect_Time timer.
    /// </summary>
    private void vSocket_session_status(string _key, string _value)
    {
        object[] sessionArray = JsonReader.Deserialize(_value) as object[];

        if (sessionArray != null)
        {
            Notification.RemoveNotificationId();
            this.sessionStatus = sessionArray;
            this.Send("mRC_try");
            FunnelManager.Instance.TimerActivity(false, "SocketConnect_Time", "Login", string.Empty);
            FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT, GA.CONNECTACTION_CHECKMRC);
        }

    }

    private void vSocket_joinAbort(string _key, string _value)
    {
        object[] abortArray = JsonReader.Deserialize(_value) as object[];
        if (Socket_OnJoinAbort != null)
        {
            Socket_OnJoinAbort(1, abortArray);
        }
    }

    private void vSocket_conditionJoin(string _key, string _value)
    {
        object[] conJoinArray = JsonReader.Deserialize(_value) as object[];

        if (Socket_OnConditionJoin != null)
        {
            Socket_OnConditionJoin(1, conJoinArray);
        }
    }

    private void vSocket_invite_me(string _key, string _value)
    {
        object[] inviteMeArray = JsonReader.Deserialize(_value) as object[];

        if (Socket_OnInviteMe != null)
        {
            Socket_OnInviteMe(1, inviteMeArray);
        }
    }

    /// <summary>
    /// Maps the payload to 1 only when it is exactly [1], otherwise 0, and passes that as the
    /// second argument.
    /// </summary>
    private void vSocket_invite_enter(string _key, string _value)
    {
        int enterState = 0;
        if (_value == "[1]") // 1 成功, 0  失敗
        {
            enterState = 1;
        }
        else
        {
            enterState = 0;
        }

        if (Socket_OnInviteEnter != null)
        {
            Socket_OnInviteEnter(1, enterState);
        }
    }

    private void vSocket_scratchCardNum(string _key, string _value)
    {
        object[] scratchCardArray = JsonReader.Deserialize(_value) as object[];


        if (Socket_OnScratchCardNum != null)
        {
            Socket_OnScratchCardNum(1, scratchCardArray);
        }
    }

    private void vSocket_scratchCardStatus(string _key, string _value)
    {
        object[] scStatusArray = JsonReader.Deserialize(_value) as object[];


        if (Socket_OnScratchCardStatus != null)
        {
            Socket_OnScratchCardStatus(1, scStatusArray);
        }
    }

    private void vSocket_getScratchCard(string _key, string _value)
    {

        object[] getScCardArray = JsonReader.Deserialize(_value) as object[];

        if (Socket_OnGetScratchCard != null)
        {
            Socket_OnGetScratchCard(1, getScCardArray);
        }
    }


    /// <summary>
    /// Unlike the other handlers, this one expects a JSON object and forwards a string-keyed
    /// dictionary, or null.
    /// </summary>
    private void vSocket_getLotteryRank(string _key, string _value)
    {
        Dictionary<string, object> lotteryRankArray = JsonReader.Deserialize(_value) as Dictionary<string, object>;

        if (Socket_OnGetLotteryRank != null)
        {
            Socket_OnGetLotteryRank(1, lotteryRankArray);
        }
    }

    private void vSocket_checkLoginBonus(string _key, string _value)
    {
        object[] bonusArray = JsonReader.Deserialize(_value) as object[];

        if (Socket_OnCheckLoginBonus != null)
        {
            Socket_OnCheckLoginBonus(1, bonusArray);
        }
    }

    private void vSocket_getLoginBonus(string _key, string _value)
    {
        object[] bonusArray = JsonReader.Deserialize(_value) as object[];

        if (Socket_OnGetLoginBonus != null)
        {
            Socket_OnGetLoginBonus(1, bonusArray);
        }
    }

    private void vSocket_getFBLikeBonus(string _key, string _value)
    {
        object[] bonusArray = JsonReader.Deserialize(_value) as object[];

        if (Socket_OnGetFBLikeBonus != null)
        {
            Socket_OnGetFBLikeBonus(1, bonusArray);
        }
    }

    /// <summary>
    /// The payload is parsed only when someone is subscribed, a pattern shared by the game handlers
    /// below.
    /// </summary>
    private void vSocket_go_lobby(string _key, string _value)
    {

        if (Socket_OnGoLobby != null)
        {
            object[] goLobbyArray = JsonReader.Deserialize(_value) as object[];
            Socket_OnGoLobby(1, goLobbyArray);
        }
    }

    private void vSocket_lobbyOLEH(string _key, string _value)
    {

        if (Socket_OnLobbyOLEH != null)
        {
            Socket_OnLobbyOLEH(1, null);
        }
    }
    #endregion

    #region Socket_Game
    private void vSocket_sJS2(string _key, string _value)
    {
        object[] sjs2Array = JsonReader.Deserialize(_value) as object[];
        if (Socket_OnSJS2 != null)
        {
            Socket_OnSJS2(1, sjs2Array);
        }
    }

    /// <summary>
    /// In a normal join, the watchdog restarts and gReady 1 is sent right away. During
    /// ReConnecting, vReGameSceneDone sends it after GameScene loads. Subscribers are notified in
    /// both cases.
    /// </summary>
    private void vSocket_gReady(string _key, string _value)
    {
        if (currentGameStatus != GameStatus.ReConnecting)
        {
            BaseCamp.Instance.StopCheckNetwork();
            BaseCamp.Instance.StartCheckNetwork();
            this.Send("gReady", "1");//1:第一次跟伺服器確認已經準備, 2:re-ready, 3.refund->ready
            FunnelManager.Instance.GA_EventTracking(GA.EVENT_CONNECT, GA.CONNECTACTION_NORMAL_GREADY);
        }
        if (Socket_OnGReady != null)
        {
            Socket_OnGReady(1, null);
        }
    }

    /// <summary>
    /// Does nothing without a subscriber. Otherwise it stops the watchdog, since the game has
    /// started, and passes state 1 with the array, or state 0 with null when the payload is not an
    /// array. It then marks the location as Game.
    /// </summary>
    private void vSocket_gInit(string _key, string _value)
    {
        if (Socket_OnInit != null)
        {
            try
            {
                BaseCamp.Instance.StopCheckNetwork();
                object[] initArray = JsonReader.Deserialize(_value) as object[];
                if (initArray != null)
                {
                    Socket_OnInit(1, initArray);
                }
                else
                {
                    Socket_OnInit(0, null);
                }
                GameLocation = UserLocation.Game;
            }
            catch (System.Exception)
            {
                throw;
            }
        }
    }

    private void vSocket_gDrawBall(string _key, string _value)
    {
        if (Socket_OnDrawBall != null)
        {
            object[] drawBallArray = JsonReader.Deserialize(_value) as object[];
            Socket_OnDrawBall(1, drawBallArray);
        }
    }

    private void vSocket_gBrocastMsg(string _key, string _value)
    {
        if (Socket_OnBrocastMsg != null)
        {
            object[] brocastMsgArray = JsonReader.Deserialize(_value) as object[];
            Socket_OnBrocastMsg(1, brocastMsgArray);
        }
    }

    private void vSocket_gLottery(string _key, string _value)
    {
        if (Socket_OnLottery != null)
        {
            object[] lotteryArray = JsonReader.Deserialize(_value) as object[];
            Socket_OnLottery(1, lotteryArray);
        }
    }

    private void vSocket_gLotteryState(string _key, string _value)
    {
        if (Socket_OnLotteryState != null)
        {
            object[] lotteryStateArray = JsonReader.Deserialize(_value) as object[];
            Socket_OnLotteryState(1, lotteryStateArray);
        }
    }

    /// <summary>
    /// Status becomes GameEnd before subscribers run, and the socket is closed after them whether
    /// or not anyone is subscribed.
    /// </summary>
    private void vSocket_gFinish(string _key, string _value)
    {
        currentGameStatus = GameStatus.GameEnd;

        if (Socket_OnFinish != null)
        {
            object[] finishArray = JsonReader.Deserialize(_value) as object[];
            Socket_OnFinish(1, finishArray);
        }
        SocketDisconnect();
    }

    #endregion
    #endregion

    #region "廣告相關參數"
    /// <summary>
    /// 儲存來自socket Event:getADBonus的 reward
    /// </summary>
    private string rewardCount = string.Empty;

    /// <summary>
    /// 儲存來自socket Event:getADBonus的 getMoney
    /// </summary>
    private string rewardMoney = string.Empty;

    /// <summary>
    /// 儲存來自socket Event:getADBonus的 rLimit
    /// </summary>
    private string rewardLimit = string.Empty;
    #endregion

    #region "廣告相關變數存取"
    /// <summary>
    /// These three properties only store and return the strings described above; no code shown here
    /// writes them.
    /// </summary>
    public string ADRewardCount
    {
        get { return this.rewardCount; }
        set { this.rewardCount = value; }
    }
    public string ADRewardMoney
    {
        get { return this.rewardMoney; }
        set { this.rewardMoney = value; }
    }
    public string ADRewardLimit
    {
        get { return this.rewardLimit; }
        set { this.rewardLimit = value; }
    }
    #endregion
}
