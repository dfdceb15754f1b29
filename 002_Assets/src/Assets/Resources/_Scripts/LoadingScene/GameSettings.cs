/*
 * Builds and drives a three-tab settings screen: a profile page, a game-options page and a report
 * page backed by a web view. Start finds children by fixed names, shows the panel, fills both
 * scroll pages from prefabs and composes the report address, then hooks the tab strip. The delayed
 * display coroutine relies on the tab strip being assigned later in that same Start call. Back,
 * nickname, notification and vibration choices are passed out through events, with vibration also
 * saved to PlayerPrefs. Each built row is hidden, stacked by the shared dfZOrder counter and shown
 * again after 0.3 seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameSettings : MonoBehaviour
{

	public event Action OffGameSettings;
	public event Action<string> OnEditNick;
	public event Action<int> OnNotificationSetting;
	public event Action<int> OnVibrationSetting;
	
	private GameObject gameSettingPanel_go;
	private GameObject mainPanel_go;
	
	private GameObject profilePage_go;
	private GameObject gamePage_go;
	
	private GameObject popPanel_go;	
	
	private dfControl dfGameSettingsPanel;
	private dfButton dfBack_btn;
	
	private dfTabstrip dfTabstrip;
	
	// Profile
	private dfScrollPanel dfProfile;
	
	private dfButton dfNickEdit_btn;
	private dfTextbox dfNickInput_txt;
	private dfWebSprite dfProfilePhoto;
	
	// Game
    private dfProgressBar dfMusic_bar;
    private dfProgressBar dfSoundEffects_bar;
	private dfProgressBar dfVoice_bar;
    private dfCheckbox dfNotification_cb;
	private dfCheckbox dfVibration_cb;
	
	private dfScrollPanel dfGameSettings;		

    /// <summary>
    /// Holds the width of the most recently built sound bar. vBarSliding uses it for all three
    /// bars, which come from the same "SoundOptionFields" prefab.
    /// </summary>
    float controlRange;
	
	IxvirexWebView webView;
	WebViewsUpload webViewsUpload;
	
    /// <summary>
    /// Keyed by a bar's name plus "_bar" or "_dot". vSoundFields fills it and vBarSliding reads it.
    /// </summary>
    Dictionary<string, dfControl> uiDictionary = new Dictionary<string, dfControl>();
	Dictionary<string, SoundTypeEnum> soundControlDictionary = new Dictionary<string, SoundTypeEnum>();
	
	/// <summary>
	/// Reset to zero at the start of each page build, so rows on each page stack from zero in
	/// creation order.
	/// </summary>
	int dfZOrder = 0;
	
	// Report
	private dfButton reportBtn;
	private string report_url = "http://www.ixvirex.example/mobile";
	
	void Start ()
	{
		gameSettingPanel_go = this.gameObject;
		mainPanel_go = this.transform.FindChild("MainPanel").gameObject;
		
		dfGameSettingsPanel = gameSettingPanel_go.GetComponent<dfControl>();
		
		dfBack_btn = mainPanel_go.transform.FindChild("BackButton").GetComponent<dfButton>();
		dfBack_btn.Click += vOffGameSettingsClickHandler;

		Transform tab_trans = mainPanel_go.transform.FindChild("TabContainer");
		profilePage_go = tab_trans.FindChild("ProfilePage").FindChild("ScrollPanel").gameObject;
		gamePage_go = tab_trans.FindChild("GamePage").FindChild("ScrollPanel").gameObject;
		webView = tab_trans.FindChild("ReportPage/WebViewPanel").GetComponent<IxvirexWebView>();
		// The web view stays off until the report tab is chosen.
		webView.enabled = false;

		// Show needs dfGameSettingsPanel and webView found first. Its coroutine reads dfTabstrip
		// only after a wait, by which time the lines below have set it.
		Show();
		
		vProfileSettings();
        vGameSettings();
		vReportSettings();
		
		dfTabstrip = mainPanel_go.transform.FindChild("Tabstrip").GetComponent<dfTabstrip>();
		// Set before the handler is attached, so this initial selection triggers no tracking.
		dfTabstrip.SelectedIndex = 0;
		dfTabstrip.SelectedIndexChanged += vWebViewDisplay;
		
		reportBtn = mainPanel_go.transform.FindChild("ReportTab").gameObject.GetComponent<dfButton>();
		reportBtn.MouseDown += vReportBtn_MouseDown;
	}
	
	/// <summary>
	/// Run through StartCoroutine. The tab change is deferred to the end of the frame, and the
	/// resulting SelectedIndexChanged reaches vWebViewDisplay with tracking.
	/// </summary>
	public IEnumerator GotoPage(int _index)
	{
		
		yield return new WaitForEndOfFrame() ;
	
		dfTabstrip.SelectedIndex = _index;
	}
	
	private void vReportBtn_MouseDown(dfControl control, dfMouseEventArgs mouseEvent)
	{
		// Opens the report page as soon as the button is pressed, through the same path the tab
		// strip uses for index 2.
		vWebViewDisplay(2);
	}

	void OnDestroy()
	{
		// gameSettingPanel_go is set only in Start, so unsubscribing is skipped when Start never
		// ran. The nickname and checkbox handlers were attached by the page builders that Start
		// calls.
		if(gameSettingPanel_go)
		{
			dfBack_btn.Click -= vOffGameSettingsClickHandler;
			dfNickEdit_btn.Click -= vOnEditNickClickHandler;
			
			dfNotification_cb.Click -= vOnNotificationSetting;
			dfVibration_cb.Click -= vOnVibrationSetting;
			
			Destroy(gameSettingPanel_go);
		}
		
		if(reportBtn != null)
		{
			reportBtn.MouseDown -= vReportBtn_MouseDown;	
		}

	}
	
	// == Game Settings Section ==
	
	public void Show()
	{	
		dfGameSettingsPanel.IsVisible = true;
		dfGameSettingsPanel.RelativePosition = new Vector2(0, 0);
		// Places the panel at the origin and sizes it to fill the screen.
		dfGameSettingsPanel.Size = dfGameSettingsPanel.GetManager().GetScreenSize();
		
		// The back button is enabled, and the web view set for the current tab, only when this
		// coroutine resumes.
		StartCoroutine(vWaitASecondDisplay(0.6f));
	}

	public void Hide()
	{
		// Disabled at once so the button cannot fire again during the 0.3-second hide. The
		// coroutine started by Show enables it again.
		dfBack_btn.IsEnabled = false;	
		StartCoroutine(vWaitASecondHide(0.3f));
	}
	
	public void InfosSettings()
	{
		// dfNickInput_txt and dfProfilePhoto exist only after vProfileSettings has built the rows.
		dfNickInput_txt.Text = BaseCamp.Instance.UserNickname;
		dfProfilePhoto.Texture = BaseCamp.Instance.UserPhoto;
	}
	
	private void vOffGameSettingsClickHandler(dfControl control, dfMouseEventArgs mouseEvent)
	{
		// Tracking happens only when a listener handles the event.
		if (OffGameSettings != null)
		{
			OffGameSettings();
			
			FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_SETTING_BACK_LOBBY);
		}
	}
	
	private void vOnEditNickClickHandler(dfControl control, dfMouseEventArgs mouseEvent)
	{
		if(OnEditNick != null)
		{
			OnEditNick(dfNickInput_txt.Text);
			
			FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_EDIT_NICKNAME);
		}
	}
	
	private GameObject vAddPrefabPanel(string _prefabStr)
	{
	    // Loads "Prefab/CommonPrefabs/<name>Panel" and parents it under popPanel_go, which must be
	    // given through PopPanel_go first.
	    GameObject go = Instantiate(Resources.Load("Prefab/CommonPrefabs/"+_prefabStr +"Panel")) as GameObject;
	    go.transform.parent = popPanel_go.transform;
	    return go;
	}
	
	private void vOnPhotoEditClickHandler(dfControl control, dfMouseEventArgs mouseEvent)
	{

		FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_EDITPHOTO_SETTING);
		
		// Without a camera, the album picker opens directly.
		if(IxvirexPhotoUpload.CameraAvailable)
		{		
			DialogManager.Instance.DialogPhotoEdit(GA.VIEW_LOBBY_PROFILE_SETTING, "Take Photo", vOnPhotoEditCamera, "Select from photo gallery", vOnPhotoEditAlbum);	
		}
		else
		{
			vOnPhotoEditAlbum();
		}

		// webViewsUpload is looked up in vUserPhotoFields only in the branch that attaches this
		// handler, so it is set whenever this handler runs.
		webViewsUpload.GAViewFunnel_str = GA.VIEW_LOBBY_PROFILE_SETTING;
	}
	
	private void vOnPhotoEditCamera()
	{
		IxvirexPhotoUpload.SelectPhotoFromCamera(BaseCamp.Instance.SessionKey, "LobbyScene", "SelectPhotoResult");
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_TAKE_PHOTO);
		// PhotoTakeType records the source: 1 for camera, 2 for album.
		webViewsUpload.PhotoTakeType = 1;
	}
	
	private void vOnPhotoEditAlbum()
	{
		IxvirexPhotoUpload.SelectPhotoFromAlbum(BaseCamp.Instance.SessionKey, "LobbyScene", "SelectPhotoResult");	
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_SELECT_PHOTO);
		webViewsUpload.PhotoTakeType = 2;
	}
	
	private void vBarSliding(dfControl _dfControl, float _value)
	{
		// These lookups rely on vSoundFields having renamed the bar to "<type>ControlBar" and
		// registered it under these suffixes.
		dfControl barControl = uiDictionary[_dfControl.name+"_bar"];
        dfControl ballControl = uiDictionary[_dfControl.name+"_dot"];
		
		// Centres the dot on the value's point along the bar. With controlRange 200, dot width 20
		// and value 0.5, x = 200*0.5 - 10 = 90.
		ballControl.RelativePosition = new Vector3(controlRange*_value - ballControl.Size.x*0.5f,ballControl.RelativePosition.y,0);
		
        // At value 0, x is -10, so the dot takes the "colorball_06" sprite and volume is set to 0.
        // At value 1, x is 190, which meets 200 - 10, so volume is set to 1. Values in between
        // only change the sprite here.
        if(ballControl.RelativePosition.x <= 0)
        {
            ballControl.GetComponent<dfSprite>().SpriteName = "colorball_06";
            SoundManager.Instance.SetSoundVolume(soundControlDictionary[_dfControl.name+"_type"], 0);
        }
		else if(ballControl.RelativePosition.x >= barControl.Size.x - ballControl.Size.x*0.5f)
		{
			ballControl.GetComponent<dfSprite>().SpriteName = "colorball_02";
            SoundManager.Instance.SetSoundVolume(soundControlDictionary[_dfControl.name+"_type"], 1);
		}
        else
        {
            ballControl.GetComponent<dfSprite>().SpriteName = "colorball_02";
        }
	}
	
	private void vOnNotificationSetting(dfControl control, dfMouseEventArgs mouseEvent)
	{
        if(OnNotificationSetting != null)
		{	
			// Sends the inverse of IsChecked as read when the handler runs: checked gives 0,
			// unchecked gives 1.
			int status = dfNotification_cb.IsChecked ? 0 : 1;
			OnNotificationSetting(status);
		}
	}
	private void vOnVibrationSetting(dfControl control, dfMouseEventArgs mouseEvent)
	{
		if(OnVibrationSetting != null)
		{
			int status = dfVibration_cb.IsChecked ? 0 : 1;
			
			OnVibrationSetting(status);
			
			// vGameSettings reads this value back and shows the box checked when it is 1.
			PlayerPrefs.DeleteKey("Vibration");
			PlayerPrefs.SetInt("Vibration", status);
		}
	}
	
	private IEnumerator vWaitASecondDisplay(float _sec)
	{
		yield return new WaitForSeconds(_sec);
		
		dfBack_btn.IsEnabled = true;
		
		int count = 0;
		
		// Waits while the panel sits one screen width to the left, polling every 0.1 seconds up to
		// ten times, so at most about one extra second.
		while(dfGameSettingsPanel.RelativePosition.x == -dfGameSettingsPanel.GetManager().GetScreenSize().x && count < 10)
		{
			yield return new WaitForSeconds(0.1f);
			count ++;
		}
		// Applies the web view state for whichever tab is selected once the panel has appeared.
		vWebViewDisplay( dfTabstrip.SelectedIndex );
	}
	
	private IEnumerator vWaitASecondHide(float _sec)
	{
		// The web view is hidden before the wait, the panel itself only after it.
		webView.SetVisibility(false);
		webView.enabled = false;
		yield return new WaitForSeconds(_sec);
		dfGameSettingsPanel.IsVisible = false;	
	}
	
	
	// == Profile Settings ==
		
	private void vProfileSettings()
	{
		dfZOrder = 0;
		dfProfile = profilePage_go.GetComponent<dfScrollPanel>();
		dfProfile.WheelScrollDirection = dfControlOrientation.Vertical;

        BaseCamp baseCamp = BaseCamp.Instance;

        // The four rows get z-orders 0 to 3 in this order. The empty button text makes
        // vProfileFields hide and disable the Status row's button.
        vProfileFields(vAddPrefabProfileFields("DataFields"), "User ID", baseCamp.UserID, "Logout");
        vProfileInputFields(vAddPrefabProfileFields("DataInputFields"), "Nickname", baseCamp.UserNickname, "Edit");
        vProfileFields(vAddPrefabProfileFields("DataFields"), "Status", baseCamp.UserAccountStatus, string.Empty);
		vUserPhotoFields(vAddPrefabProfileFields("DataPhotoFields"), "Photo", baseCamp.UserPhoto, "Edit");
		
	}
	
	private GameObject vAddPrefabProfileFields(string _prefabStr)
	{
	    GameObject go = Instantiate(Resources.Load("Prefab/LobbyPrefab/SettingsProfile/"+_prefabStr)) as GameObject;
	    go.transform.parent = profilePage_go.transform;
	    return go;
	}
	
	private void vProfileFields(GameObject _go, string _title, string _content, string _btnStr)
	{
		_go.name = _title+"Fields";
		
        dfPanel dfDataFields_panel = _go.GetComponent<dfPanel>();
        // Each row starts at the panel's centre and takes the profile scroll panel's width.
        dfDataFields_panel.RelativePosition = dfGameSettingsPanel.GetCenter();
		dfDataFields_panel.Width = dfProfile.Width;

        dfLabel dfDataFields_title_txt = _go.transform.FindChild("TitleLabel").gameObject.GetComponent<dfLabel>();
		dfLabel dfDataFields_content_txt = _go.transform.FindChild("ContentLabel").gameObject.GetComponent<dfLabel>();
		
		dfButton dfDataFields_btn = _go.transform.FindChild("FieldsButton").gameObject.GetComponent<dfButton>();
        
		dfDataFields_title_txt.Text = _title;
		dfDataFields_content_txt.Text = _content;
		
		if(_btnStr.Length > 0)
		{
			dfDataFields_btn.Text = _btnStr;
		}
		else
		{
			dfDataFields_btn.IsEnabled = false;
			dfDataFields_btn.IsVisible = false;
		}
		
		// Attached for every row built here, including one whose button was hidden and disabled
		// above.
		dfDataFields_btn.Click += vOnLogoutClickEventHandler;
		
		// Hidden now and shown 0.3 seconds later by reShow.
		dfDataFields_panel.IsVisible = false;	
		StartCoroutine( reShow(dfDataFields_panel) );
		dfDataFields_panel.ZOrder = dfZOrder;
		dfZOrder++;
	}
	
	private IEnumerator reShow(dfPanel _dfPanel)
	{
		yield return new WaitForSeconds(0.3f);

		_dfPanel.IsVisible = true;	
	}
	
	private void vOnLogoutClickEventHandler(dfControl control, dfMouseEventArgs mouseEvent)
	{
		BaseCamp.Instance.Logout();
		
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_PROFILE_LOGOUT);
	}
	
	private void vProfileInputFields(GameObject _go, string _title, string _content, string _btnStr)
	{
		_go.name = _title+"Fields";
		
        dfPanel dfDataFields_panel = _go.GetComponent<dfPanel>();
        dfDataFields_panel.RelativePosition = dfGameSettingsPanel.GetCenter();
		dfDataFields_panel.Width = dfProfile.Width;

        dfLabel dfDataFields_title_txt = _go.transform.FindChild("TitleLabel").gameObject.GetComponent<dfLabel>();
		// Stored in fields so InfosSettings, the edit handler and OnDestroy can reach them. A
		// second row built through this method would replace these references.
		dfNickInput_txt = _go.transform.FindChild("ContentLabel").gameObject.GetComponent<dfTextbox>();
		dfNickEdit_btn = _go.transform.FindChild("FieldsButton").gameObject.GetComponent<dfButton>();
		dfNickEdit_btn.Click += vOnEditNickClickHandler;
        
		dfDataFields_title_txt.Text = _title;
		dfNickInput_txt.Text = _content;
		
		if(_btnStr.Length > 0)
		{
			dfNickEdit_btn.Text = _btnStr;
		}
		else
		{
			dfNickEdit_btn.IsEnabled = false;
			dfNickEdit_btn.IsVisible = false;
		}
		
		dfDataFields_panel.IsVisible = false;	
		StartCoroutine( reShow(dfDataFields_panel) );
		dfDataFields_panel.ZOrder = dfZOrder;
		
		dfZOrder++;
	}
	
	private void vUserPhotoFields(GameObject _go, string _title, Texture2D _graphTexture, string _btnStr)
	{
		_go.name = "PhotoFields";
		
        dfPanel dfDataFields_panel = _go.GetComponent<dfPanel>();
        dfDataFields_panel.RelativePosition = dfGameSettingsPanel.GetCenter();
		dfDataFields_panel.Width = dfProfile.Width;

        dfLabel dfDataFields_title_txt = _go.transform.FindChild("TitleLabel").gameObject.GetComponent<dfLabel>();
        dfButton dfDataFields_btn = _go.transform.FindChild("FieldsButton").gameObject.GetComponent<dfButton>();
        
		dfDataFields_title_txt.Text = _title;

        // With a default photo name, the DefaultPhoto sprite shows it, and the web sprite is found
        // but left without a new texture.
        if (BaseCamp.Instance.UserDefaultPhoto.Length > 0)
        {
            dfSprite dfPhotoInfo_spr = _go.transform.FindChild("DefaultPhoto").gameObject.GetComponent<dfSprite>();
            dfProfilePhoto = _go.transform.FindChild("WebPhoto").gameObject.GetComponent<dfWebSprite>();
            dfPhotoInfo_spr.SpriteName = BaseCamp.Instance.UserDefaultPhoto;
        }
        else
        {
		    dfProfilePhoto = _go.transform.FindChild("WebPhoto").gameObject.GetComponent<dfWebSprite>();
		    dfProfilePhoto.Texture = _graphTexture;
        }
		
		// When FB.IsLoggedIn is true, the edit button is hidden and neither the click handler nor
		// the webViewsUpload lookup is set up.
		if(FB.IsLoggedIn)
		{
			dfDataFields_btn.IsVisible = false;
		}
		else
		{
			webViewsUpload = GameObject.Find("LobbyScene").GetComponent<WebViewsUpload> ();
			
			dfDataFields_btn.Text = _btnStr;
			dfDataFields_btn.Click += vOnPhotoEditClickHandler;
		}
		
		dfDataFields_panel.IsVisible = false;	
		StartCoroutine( reShow(dfDataFields_panel) );
		dfDataFields_panel.ZOrder = dfZOrder;
		dfZOrder++;
	}
	
	public GameObject PopPanel_go
	{
		// Must be set before vAddPrefabPanel runs, since that method parents new panels under this
		// object.
		set
		{	
			popPanel_go = value;
		}
	}
	
	
	// == Game Settings ==
	
	private void vGameSettings()
	{
		dfZOrder = 0;
        dfGameSettings = gamePage_go.GetComponent<dfScrollPanel>();
		dfGameSettings.WheelScrollDirection = dfControlOrientation.Vertical;

		dfMusic_bar = vSoundFields(vAddPrefabGameOption("SoundOptionFields"), "Music", SoundTypeEnum.Music);
        dfVoice_bar = vSoundFields(vAddPrefabGameOption("SoundOptionFields"), "Voice", SoundTypeEnum.Voice);
        dfSoundEffects_bar = vSoundFields(vAddPrefabGameOption("SoundOptionFields"), "Sound Effects", SoundTypeEnum.Effect);		
		// Both checkboxes start checked here. The PlayerPrefs reads at the end of this method set
		// their actual state.
		dfVibration_cb = vGameFields(vAddPrefabGameOption("GameOptionFields"), "Vibration", true, true);
        dfNotification_cb = vGameFields(vAddPrefabGameOption("GameOptionFields"), "Notifications", true, true);
		// The version row is display-only: full width, no check background and not interactive.
		vGameFields(vAddPrefabGameOption("GameOptionFields"), "Version " + Platform.AppVersion, false, false);
		
		dfMusic_bar.ValueChanged += vBarSliding;
        dfVoice_bar.ValueChanged += vBarSliding;
        dfSoundEffects_bar.ValueChanged += vBarSliding;
        dfNotification_cb.Click += vOnNotificationSetting;
		dfVibration_cb.Click += vOnVibrationSetting;

		// Overwrites the stored notification value with the session's value each time this page is
		// built.
		PlayerPrefs.DeleteKey("Notification");
		PlayerPrefs.SetInt("Notification", BaseCamp.Instance.AllowNotification);
		
		// PlayerPrefs.GetInt returns 0 for a missing key, so vibration shows unchecked until a
		// value has been saved.
		dfVibration_cb.IsChecked = PlayerPrefs.GetInt("Vibration") == 1 ? true:false;
		dfNotification_cb.IsChecked = PlayerPrefs.GetInt("Notification") == 1 ? true:false;
	}
	
	private GameObject vAddPrefabGameOption(string _prefabStr)
	{
	    GameObject go = Instantiate(Resources.Load("Prefab/LobbyPrefab/SettingsGame/"+_prefabStr)) as GameObject;
	    go.transform.parent = gamePage_go.transform;
	    return go;
	}
	
	private dfCheckbox vGameFields(GameObject _go, string _title, bool _isCheck, bool _isOption = true)
	{
		_go.name = _title+"Option";
		
        dfPanel dfGameFields_panel = _go.GetComponent<dfPanel>();
        dfGameFields_panel.RelativePosition = dfGameSettingsPanel.GetCenter();
        
		dfCheckbox dfGameFields_cb = _go.transform.FindChild("Checkbox").GetComponent<dfCheckbox>();
        dfGameFields_cb.Text = _title;
        dfGameFields_cb.IsChecked = _isCheck;
		
		if(!_isOption)
		{
			dfGameFields_cb.transform.FindChild("CheckBG").GetComponent<dfSprite>().IsVisible = false;
			dfGameFields_cb.IsInteractive = false;		
			
	        dfGameFields_panel.Width = dfGameSettings.Width;
		}
		else
		{
	        // Option checkboxes take half the page width less 10 units.
	        dfGameFields_panel.Width = dfGameSettings.Width * 0.5f - 10.0f;			
		}
		
		dfGameFields_panel.IsVisible = false;
		StartCoroutine( reShow(dfGameFields_panel) );
		dfGameFields_panel.ZOrder = dfZOrder;
		dfZOrder++;
		
		return dfGameFields_cb;
	}
	
    private dfProgressBar vSoundFields(GameObject _go, string _title, SoundTypeEnum _soundType)
    {
        _go.name = _title + "Option";

        dfPanel dfGameFields_panel = _go.GetComponent<dfPanel>();
        dfGameFields_panel.RelativePosition = dfGameSettingsPanel.GetCenter();
        dfGameFields_panel.Width = dfGameSettings.Width;

        dfProgressBar dfSoundFields_bar = _go.transform.FindChild("SoundControlBar").GetComponent<dfProgressBar>();
        dfSprite dfSoundFields_bal = dfSoundFields_bar.transform.FindChild("ControlBallSprite").GetComponent<dfSprite>();
        dfLabel dfSoundFields_txt = _go.transform.FindChild("TitleLabel").GetComponent<dfLabel>();

        // Renaming the bar after its sound type makes the dictionary keys unique per type, for
        // example "MusicControlBar_bar".
        dfSoundFields_bar.name = _soundType + "ControlBar";
        dfSoundFields_txt.Text = _title;

        uiDictionary[dfSoundFields_bar.name + "_bar"] = dfSoundFields_bar;
        uiDictionary[dfSoundFields_bar.name + "_dot"] = dfSoundFields_bal;
        soundControlDictionary[dfSoundFields_bar.name + "_type"] = _soundType;
        // Overwritten by each call, so it ends as the width of the last bar built.
        controlRange = dfSoundFields_bar.Size.x;

        dfSoundFields_bar.GetComponent<VolumeControl>().soundsTypeEnum = _soundType;
        dfGameFields_panel.IsVisible = false;
        StartCoroutine(reShow(dfGameFields_panel));
        dfGameFields_panel.ZOrder = dfZOrder;

        dfZOrder++;

        return dfSoundFields_bar;
    }
	
	private void vReportSettings()
	{
		string _prefix_str = "https://india.ixvirex.example/mobile/report_new.php";
		// Combines fixed parameters with session values. The final rand value scales
		// Random.Range(0, 1) to 0..100000 and rounds it, so 0.123456 gives 12346.
		report_url     = string.Format("{0}?game={1}&client_ver={2}&os={3}&dev={4}&PSKEY={5}&appid={6}&device={7}&lang={8}&rand={9}", _prefix_str, "41", Platform.AppVersion, "Android", Ixvirex.Networking.NetworkManager.Instance.NeedDrt, BaseCamp.Instance.SessionKey, Platform.AppBundleID, Platform.DeviceUUID, "en_US", Convert.ToInt32(UnityEngine.Random.Range(0f, 1f) * 100000));
	}
	
	/// <summary>
	/// Handles SelectedIndexChanged by applying the page's web view state, then records a
	/// tab-specific event.
	/// </summary>
	private void vWebViewDisplay(dfControl control, int index)
	{
		vWebViewDisplay(index);
		
        switch (index)
        {
		case 0:
	        FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_PROFILE_SETTING);
			break;
		case 1:
	        FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_GAME_SETTING);
			break;
		// No event is added for the report tab, because vWebViewDisplay(int) already records one
		// for index 2.
		case 2:
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Profile and game tabs hide and disable the web view. The report tab enables it, shows it and
	/// loads the report_url built in vReportSettings. Any other index changes nothing.
	/// </summary>
	private void vWebViewDisplay(int _index)
	{
		switch(_index)
		{
		case 0:
			FunnelManager.Instance.GA_ViewTracking(GA.VIEW_LOBBY_PROFILE_SETTING);
			webView.SetVisibility(false);
			webView.enabled = false;
			break;
		case 1:
			FunnelManager.Instance.GA_ViewTracking(GA.VIEW_LOBBY_GAME_SETTING);
			webView.SetVisibility(false);
			webView.enabled = false;
			break;
		case 2:
			FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_REPORT);
			webView.enabled = true;
			webView.SetVisibility(true);
			webView.LoadURL(report_url);
			break;
		default:
			break;
		}
	}
	
}
