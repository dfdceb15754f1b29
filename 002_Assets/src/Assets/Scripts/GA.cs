/*
 * Static string names for analytics reporting. EVENT_ values are event categories; ACTION_,
 * CONNECTACTION_ and LOBBYACTION_ values are actions; PING_GAME is a ping label; and VIEW_ values
 * are screen names. These groups line up with the category, action, label and view parameters of
 * FunnelManager's GA_ methods. The fields are public static but neither readonly nor const, so any
 * code can reassign them at run time. The string value, not the field name, is what gets reported,
 * so renaming a field leaves reports unchanged while editing a value changes what is recorded.
 */
using UnityEngine;

public static class GA
{
    /// <summary>
    /// Nine category names, each ending in "Event"; for example, EVENT_LOBBY is "LobbyEvent".
    /// </summary>
    public static string  EVENT_LOGIN				        = "LoginEvent";
    public static string  EVENT_CONNECT			            = "ConnectEvent";
    public static string  EVENT_SOCKET			            = "SocketEvent";
    public static string  EVENT_LOBBY				        = "LobbyEvent";
    public static string  EVENT_GAME				        = "GameEvent";
    public static string  EVENT_LOGOUT				        = "LogoutEvent";
    public static string  EVENT_AD                          = "ADEvent";
    public static string  EVENT_OTHER                       = "OtherEvent";
    public static string  EVENT_PING                        = "PingEvent";


    /// <summary>
    /// Actions for leaving the app or a game, logging out, and opening a full-screen ad.
    /// </summary>
    public static string  ACTION_LEAVE_APP				    = "Leave_APP";	
    public static string  ACTION_LOGOUT 			        = "Logout";
    public static string  ACTION_LEAVE_GAME 		        = "Leave_Game";
    public static string  ACTION_OPEN_FULLAD	            = "Open_FullAD";

    /// <summary>
    /// New-user steps starting from the login view; the value of ACTION_NEW_USER_WAIT ends in a
    /// space that is part of the string.
    /// </summary>
    public static string  ACTION_NEW_USER	                = "NewUser_In_LoginView";
    public static string  ACTION_NEW_USER_TRAILLOGIN	    = "NewUser_Start_TrailLogin"; 
    public static string  ACTION_NEW_USER_FBLOGIN	        = "NewUser_Start_FBLogin";
    public static string  ACTION_NEW_USER_WAIT	            = "NewUser_Wait_Something ";

    /// <summary>
    /// One login action for each login method.
    /// </summary>
    public static string  ACTION_FB_LOGIN			        = "Login_Facebook";
    public static string  ACTION_TRAIL_LOGIN			    = "Login_Trail";

    /// <summary>
    /// Connect_Fail, followed by Lobby26 connection actions split by login path and by start, fail
    /// and success.
    /// </summary>
    public static string  CONNECTACTION_UNCONNECT           = "Connect_Fail";
    public static string  CONNECTACTION_LOBBY26CONNECT_START_TRIAL     = "StartConnect26_Trail";
    public static string  CONNECTACTION_LOBBY26CONNECT_START_FB   = "StartConnect26_Facebook";
    public static string  CONNECTACTION_LOBBY26CONNECT_FAIL_FB   = "FailConnect26_Facebook";
    public static string  CONNECTACTION_LOBBY26CONNECT_SUCCESS = "Lobby26Connect_Success";

    /// <summary>
    /// Connect-info stage; the fail value is the only one in this class that ends in " :".
    /// </summary>
    public static string  CONNECTACTION_CONNECTINFO_START = "ConnectInfo_Start";
    public static string  CONNECTACTION_CONNECTINFO_SUCCESS_TRAIL = "ConnectInfo_Success_Trail";
    public static string  CONNECTACTION_CONNECTINFO_SUCCESS_FB = "ConnectInfo_Success_FB";
    public static string  CONNECTACTION_CONNECTINFO_FAIL = "ConnectInfo_FAIL :";

    /// <summary>
    /// Login starts and successes per path. The old-session start and the normal start are separate
    /// values.
    /// </summary>
    public static string  CONNECTACTION_LOGINSTART_TRAIL = "StartLogin_Trail";
    public static string  CONNECTACTION_LOGINSTART_FB_OLDSESSION = "StartLogin_FB_By_OldSecssion";
    public static string  CONNECTACTION_LOGINSTART_FB   = "StartLogin_FB_By_Normal";
    public static string  CONNECTACTION_LOGINSUCCESS_TRAIL = "SuccessLogin_Trail";
    public static string  CONNECTACTION_LOGINSUCCESS_FB  = "SuccessLogin_FB";

    /// <summary>
    /// Session-state start and success; no fail value is defined.
    /// </summary>
    public static string  CONNECTACTION_SESSIONSTATE_START  = "Start_SessionState";
    public static string  CONNECTACTION_SESSIONSTATE_SUCCESS  = "SessionState_Success";

    public static string  CONNECTACTION_READY_TO_LOADLOBBY = "Ready_To_Load_Lobby";

    /// <summary>
    /// Check, have and done steps for mrc, followed by two gReady variants, one tied to mrc and one
    /// normal.
    /// </summary>
    public static string  CONNECTACTION_CHECKMRC   = "Check_mrc";
    public static string  CONNECTACTION_HAVEMRC    = "Have_mrc";
    public static string  CONNECTACTION_MRCOK      = "Done_mrc";

    public static string  CONNECTACTION_MRC_GREADY     = "mrc_gReady";
    public static string  CONNECTACTION_NORMAL_GREADY  = "normal_gReady";

    /// <summary>
    /// Lobby actions. The first is the only LOBBYACTION_ value that begins with a lowercase letter.
    /// </summary>
    public static string LOBBYACTION_NEWBIE_AUTO_TOGAME = "guide_newbie_intoGame";
    public static string  LOBBYACTION_INVITE_GETCHIP    = "Invite_to_GetChip";
    public static string  LOBBYACTION_INVITE_FRIEND    = "Invite_Friend";
    public static string  LOBBYACTION_OPEN_FANSPAGE    = "Open_FansPage";
    public static string  LOBBYACTION_OPEN_LOBBYSETTING    = "Open_Lobby_Setting";

    /// <summary>
    /// Actions inside the profile setting screen: open it, log out, edit the nickname.
    /// </summary>
    public static string  LOBBYACTION_PROFILE_SETTING    = "Setting_Profile";
    public static string  LOBBYACTION_PROFILE_LOGOUT    = "Logout_in_Setting";
    public static string  LOBBYACTION_EDIT_NICKNAME    = "Edit_Nickname";

    /// <summary>
    /// Photo edit started from settings; LOBBYACTION_EDITPHOTO_SELFPROFILE covers the same action
    /// from the self profile.
    /// </summary>
    public static string  LOBBYACTION_EDITPHOTO_SETTING    = "Edit_Photo_OnSetting";

    /// <summary>
    /// Game setting, report, and return to the lobby from settings.
    /// </summary>
    public static string  LOBBYACTION_GAME_SETTING    = "Setting_Game";
    public static string  LOBBYACTION_REPORT    = "Report";
    public static string  LOBBYACTION_SETTING_BACK_LOBBY    = "Setting_Back_Lobby";

    /// <summary>
    /// Photo choice actions: camera, gallery, or cancel.
    /// </summary>
    public static string  LOBBYACTION_TAKE_PHOTO    = "Take_Photo";
    public static string  LOBBYACTION_SELECT_PHOTO    = "Select_Photo";
    public static string  LOBBYACTION_CANCEL_PHOTOEDIT    = "Cancel_Photo_Edit";

    /// <summary>
    /// Upload outcomes for a camera snapshot. Each has a gallery twin below that ends in byGallery,
    /// so start, success, cancelled and fail are tracked per source.
    /// </summary>
    public static string  LOBBYACTION_TAKE_PHOTO_UPLOAD_START    = "Start_Upload_Photo_bySnapshot";
    public static string  LOBBYACTION_TAKE_PHOTO_UPLOAD_SUCCESS    = "Success_Upload_Photo_bySnapshot";
    public static string  LOBBYACTION_TAKE_PHOTO_UPLOAD_CANCELLED    = "Cancelled_Upload_Photo_bySnapshot";
    public static string  LOBBYACTION_TAKE_PHOTO_UPLOAD_ERROR    = "Fail_Upload_Photo_bySnapshot";

    public static string  LOBBYACTION_SELECT_PHOTO_UPLOAD_START    = "Start_Upload_Photo_byGallery";
    public static string  LOBBYACTION_SELECT_PHOTO_UPLOAD_SUCCESS    = "Success_Upload_Photo_byGallery";
    public static string  LOBBYACTION_SELECT_PHOTO_UPLOAD_CANCELLED    = "Cancelled_Upload_Photo_byGallery";
    public static string  LOBBYACTION_SELECT_PHOTO_UPLOAD_ERROR    = "Fail_Upload_Photo_byGallery";

    /// <summary>
    /// Opening, closing and editing the photo of the player's own profile.
    /// </summary>
    public static string  LOBBYACTION_OPEN_SELFPROFILE    = "Open_SelfProfile";
    public static string  LOBBYACTION_CLOSE_SELFPROFILE    = "Close_SelfProfile";
    public static string  LOBBYACTION_EDITPHOTO_SELFPROFILE    = "Edit_Photo_OnSelfProfile";

    /// <summary>
    /// Play with one, two or three tickets, whether ticket choice was reachable, and going back
    /// from waiting.
    /// </summary>
    public static string  LOBBYACTION_PLAY_ONETICKET    = "Play_OneTicket";
    public static string  LOBBYACTION_PLAY_TWOTICKET    = "Play_TwoTicket";
    public static string  LOBBYACTION_PLAY_THREETICKET    = "Play_ThreeTicket";
    public static string  LOBBYACTION_ACCESS_TICKET    = "Access_Ticket_Choose";
    public static string  LOBBYACTION_UNACCESS_TICKET    = "Unaccess_Ticket_Choose";
    public static string  LOBBYACTION_WAITING_BACK_LOBBY    = "Waiting_Back_Lobby";

    /// <summary>
    /// The get-chip screen, one action for each chip source, and the return to the lobby.
    /// </summary>
    public static string  LOBBYACTION_GETCHIP    = "Open_GetChip";
    public static string  LOBBYACTION_GETTAPJOY_CHIP    = "Get_Tapjoy_Chip";
    public static string  LOBBYACTION_GETSPONSORPAY_CHIP    = "Get_SponsorPay_Chip";
    public static string  LOBBYACTION_GETPURCHASE_CHIP    = "Get_Purchase_Chip";
    public static string  LOBBYACTION_GETCHIP_BACK_LOBBY    = "GetChip_Back_Lobby";

    /// <summary>
    /// The rank screen, one action per rank category (six in all), and the return to the lobby.
    /// </summary>
    public static string  LOBBYACTION_RANK    = "Open_Rank";
    public static string  LOBBYACTION_RANK_EARLYFIVE    = "Open_Rank_EarlyFive";
    public static string  LOBBYACTION_RANK_FOURCORNERS    = "Open_Rank_FourCorners";
    public static string  LOBBYACTION_RANK_TOPLINE    = "Open_Rank_TopLine";
    public static string  LOBBYACTION_RANK_MIDDLELINE    = "Open_Rank_MiddleLine";
    public static string  LOBBYACTION_RANK_BOTTOMLINE    = "Open_Rank_BottomLine";
    public static string  LOBBYACTION_RANK_FullHouse    = "Open_Rank_FullHouse";
    public static string  LOBBYACTION_RANK_BACK_LOBBY    = "RANK_Back_Lobby";

    /// <summary>
    /// Fetching game info.
    /// </summary>
    public static string  ACTION_GET_GINIT = "Get_GameInfo";

    /// <summary>
    /// In-game actions. The SWITCH_ and SWIFT_ pairs for tickets, number view and ball view are
    /// distinct strings, so each is counted separately.
    /// </summary>
    public static string  ACTION_SWITCH_TICKET = "Switch_Ticket";
    public static string  ACTION_SWIFT_TICKET = "Swift_Ticket";
    public static string  ACTION_DELETE_TICKET = "Delete_Ticket";
    public static string  ACTION_GIVEUP = "GiveUp";
    public static string  ACTION_SWITCH_NUMBERVIEW = "Switch_NumberView";
    public static string  ACTION_SWITCH_BALLVIEW = "Switch_BallVIEW";
    public static string  ACTION_SWIFT_NUMBERVIEW = "Swift_NumberView";
    public static string  ACTION_SWIFT_BALLVIEW = "Swift_BallView";
    public static string  ACTION_OPEN_HELP = "Open_Help";
    public static string  ACTION_OPEN_GAMESETTING = "Open_Game_Setting";
    public static string  ACTION_OPEN_CLAIM = "Open_Claim";
    /// <summary>
    /// One claim action for each of the six patterns that have rank actions above.
    /// </summary>
    public static string  ACTION_EARLYFIVE_CLAIM = "Claim_EarlyFive";
    public static string  ACTION_TOPLINE_CLAIM = "Claim_TopLine";
    public static string  ACTION_MIDDLELINE_CLAIM = "Claim_MiddleLine";
    public static string  ACTION_BOTTOMLINE_CLAIM = "Claim_BottomLine";
    public static string  ACTION_FOURCORNERS_CLAIM = "Claim_FourConers";
    public static string  ACTION_FULLHOUSELINE_CLAIM = "Claim_FullHouse";
    public static string  ACTION_BACK_TO_LOBBY = "BackToLobby"; 

    /// <summary>
    /// Returning to the lobby on timeout, kept apart from the ordinary BackToLobby.
    /// </summary>
    public static string  ACTION_TIMEOUT_TO_LOBBY = "TimeOutToLobby"; 

    /// <summary>
    /// Checking one's own entry or another player's.
    /// </summary>
    public static string  ACTION_CHECK_SELF = "Check_Self";
    public static string  ACTION_CHECK_OTHER = "Check_Other";


    /// <summary>
    /// Fits the label slot of FunnelManager.GA_PingTracking alongside the EVENT_PING category.
    /// </summary>
    public static string PING_GAME = "Game_Ping";

    /// <summary>
    /// Every screen value ends in "_View" except the two loading screens, which end in
    /// "_View_Loading".
    /// </summary>
    public static string  VIEW_LAUNCHER				    = "Launcher_View";
    public static string  VIEW_ASK_LOGOUT				= "Ask_Logout_View";
    public static string  VIEW_ASK_LEAVEAPP				= "Ask_LeaveApp_View";
    public static string  VIEW_ASK_LEAVEGAME			= "Ask_LeaveGame_View";

    /// <summary>
    /// Disconnect screen.
    /// </summary>
    public static string  VIEW_DISCONNECT				= "Disconnect_View";

    /// <summary>
    /// The login screen and its connecting state.
    /// </summary>
    public static string  VIEW_LOGIN				    = "Login_View";
    public static string  VIEW_LOGIN_CONNECTING			= "Login_Connecting_View";

    /// <summary>
    /// Lobby root screen.
    /// </summary>
    public static string  VIEW_LOBBY 			        = "Lobby_View";

    /// <summary>
    /// Invite and rank screens each have a loading value and a loaded value.
    /// </summary>
    public static string  VIEW_LOBBY_INVITELOADING 		= "Lobby_Invite_View_Loading";
    public static string  VIEW_LOBBY_INVITE 			= "Lobby_Invite_View";

    public static string  VIEW_LOBBY_RANKLOADING 		= "Lobby_Rank_View_Loading";
    public static string  VIEW_LOBBY_RANK 			    = "Lobby_Rank_View";

    /// <summary>
    /// Screens for getting chips, profile settings and game settings.
    /// </summary>
    public static string  VIEW_LOBBY_GETCHIP 			= "Lobby_GetChip_View";

    public static string  VIEW_LOBBY_PROFILE_SETTING	= "Lobby_ProfileSetting_View";

    public static string  VIEW_LOBBY_GAME_SETTING 		= "Lobby_GameSetting_View";

    /// <summary>
    /// Lobby screens involved in entering a game: photo choice, check, connecting, auto or normal
    /// waiting, and back.
    /// </summary>
    public static string  VIEW_LOBBY_PHOTO_CHOOSE 		= "Lobby_PhotoChoose_View";
    public static string  VIEW_LOBBY_TOGAME_CHECK 		= "Lobby_GameCheck_View";
    public static string  VIEW_LOBBY_TOGAME_CONNECTING 	= "Lobby_GameConnecting_View";
    public static string  VIEW_LOBBY_AUTOTOGAME_WAITING = "Lobby_AutoToGameWaitting_View";
    public static string  VIEW_LOBBY_TOGAME_WAITING 	= "Lobby_GameWaiting_View";
    public static string  VIEW_LOBBY_TOGAME_BACK 		= "Lobby_GameBack_View";

    /// <summary>
    /// Game screens, from play through finish, calculation and result.
    /// </summary>
    public static string  VIEW_GAME 			        = "Game_View";
    public static string  VIEW_GAME_FINISH 			    = "Game_Finish_View";
    public static string  VIEW_GAME_CALCULATING 		= "Game_Calculating_View";
    public static string  VIEW_GAME_RESULT              = "Game_Result_View";

    /// <summary>
    /// Distinct from VIEW_LOBBY_TOGAME_BACK, whose value is "Lobby_GameBack_View".
    /// </summary>
    public static string VIEW_BACK_LOBBY                = "Back_Lobby_View";
}
