/*
 * Shows the player's own profile card. Start finds the panel controls and routes both the close
 * area and the back button to Hide. For Facebook users it hides the photo-edit controls; otherwise
 * it wires them to the photo picker. Show sizes the panel to the screen, fills its labels from
 * BaseCamp.Instance through InfosSettings, plays the first tween of MainPanel's dfTweenGroup and
 * re-enables the back button after 0.3 seconds. Hide disables the back button, plays the second
 * tween and, 0.3 seconds later, hides the panel and raises OffInfos. Photo edits go through
 * IxvirexPhotoUpload and record the chosen source and view on the scene's WebViewsUpload.
 */
using UnityEngine;
using System.Collections;
using System;

public class InfosData : MonoBehaviour {
	public event Action OffInfos;
	
	private GameObject infosPanel_go;
	private GameObject mainPanel_go;
	
	
	private dfControl dfInfosPanel;
	private dfControl dfPhotoEdit_btn;
	private dfButton dfBack_btn;
	private dfLabel dfPhotoEdit_txt;
	private dfTweenGroup dfTweenPanel;
	
	private WebViewsUpload webViewsUpload;
	
	
	// Use this for initialization
	void Start ()
	{
		this.infosPanel_go = base.gameObject;
		
		this.mainPanel_go = this.transform.FindChild("MainPanel").gameObject;
		this.dfInfosPanel = this.infosPanel_go.GetComponent<dfControl>();
		
		GameObject closeClickPanel_go = this.transform.FindChild("CloseClickPanel").gameObject;
		// Clicks on the surrounding area close the panel the same way the back button does.
		closeClickPanel_go.GetComponent<dfControl>().Click += this.OffInfosClickHandler;
		
		this.dfBack_btn = mainPanel_go.transform.FindChild("BackButton").GetComponent<dfButton>();
		this.dfPhotoEdit_btn = mainPanel_go.transform.FindChild("EditPhotoPanel").GetComponent<dfControl>();
		this.dfPhotoEdit_txt = mainPanel_go.transform.FindChild("PhotoEditLabel").GetComponent<dfLabel>();
		
		this.dfBack_btn.Click  += this.OffInfosClickHandler;
		
		if(FB.IsLoggedIn) //是Facebook登入，隱藏修改大頭照
		{
			this.dfPhotoEdit_btn.IsVisible = false;
			this.dfPhotoEdit_txt.IsVisible = false;
		}
		else
		{
			this.dfPhotoEdit_btn.Click += vOnPhotoEditClickHandler;
			
			// webViewsUpload is only looked up in this branch, and the photo handlers that use it
			// are only attached here, when not logged in to Facebook.
			this.webViewsUpload = GameObject.Find("LobbyScene").GetComponent<WebViewsUpload>();
		}
		
		this.dfTweenPanel = this.mainPanel_go.GetComponent<dfTweenGroup>();
		Show();
	}
	
	void OnDestroy()
	{
		if(this.infosPanel_go)
		{
			// Uses the same FB.IsLoggedIn test as Start to decide whether there is a photo-edit
			// handler to detach.
			if(FB.IsLoggedIn == false)
			this.dfPhotoEdit_btn.Click -= this.vOnPhotoEditClickHandler;
			
			// Destroys the game object this component sits on.
			DestroyObject(this.infosPanel_go);
		}	
	}
	
	public void Show()
	{	
		this.dfInfosPanel.IsVisible = true;
		this.dfInfosPanel.RelativePosition = new Vector2(0, 0);
		this.dfInfosPanel.Size = this.dfInfosPanel.GetManager().GetScreenSize();
		
		this.InfosSettings();
		
		this.vShowTween();
		// The back button is only re-enabled by this coroutine after 0.3 seconds; Hide disables it
		// again.
		StartCoroutine(this.vWaitASecondDisplay(0.3f));
	}
	
	public void Hide()
	{	
		this.dfBack_btn.IsEnabled = false;
		this.vHideTween();
		StartCoroutine(this.vWaitASecondHide(0.3f));
	}
	
	
	/// <summary>
	/// Looks up the labels by child name and re-reads every value from BaseCamp.Instance on each
	/// call, so each Show refreshes the card.
	/// </summary>
	public void InfosSettings()
	{
		BaseCamp baseCamp = BaseCamp.Instance;
		
		dfLabel nick_txt = mainPanel_go.transform.FindChild("NickDataLabel").GetComponent<dfLabel>();
		dfLabel id_txt = mainPanel_go.transform.FindChild("IDDataLabel").GetComponent<dfLabel>();
		dfLabel level_txt = mainPanel_go.transform.FindChild("LVDataLabel").GetComponent<dfLabel>();
		dfLabel chips_txt = mainPanel_go.transform.FindChild("ChipsDataLabel").GetComponent<dfLabel>();
		dfLabel achievement_txt = mainPanel_go.transform.FindChild("AchievementDataLabel").GetComponent<dfLabel>();
		dfProgressBar expbar_sprite = mainPanel_go.transform.FindChild("EXPbar").GetComponent<dfProgressBar>();
		
		nick_txt.Text = baseCamp.UserNickname;
		id_txt.Text = baseCamp.UserID;
		level_txt.Text = baseCamp.UserLevel.ToString();
		chips_txt.Text = "$" + AdjustmentModel.FormatNumber(baseCamp.GameChips.ToString()) + " Chips";
		achievement_txt.Text = "$" + AdjustmentModel.FormatNumber(baseCamp.GainMaxPot.ToString()) +" Chips";
		expbar_sprite.Value = baseCamp.UserExperience;
		expbar_sprite.MaxValue = baseCamp.UserNextExperience;
		
		// A downloaded photo texture wins over the default sprite. The sprite name is only set
		// when a default name exists and UserPhoto is null; if neither is present, neither image
		// is touched.
		if(baseCamp.UserDefaultPhoto.Length > 0 && baseCamp.UserPhoto == null)
		{	
			dfSprite defaultphoto_sprite = mainPanel_go.transform.FindChild("DefaultGraphPhoto").GetComponent<dfSprite>();
			defaultphoto_sprite.SpriteName = baseCamp.UserDefaultPhoto;
		}
		else if(baseCamp.UserPhoto != null)
		{
			dfWebSprite webphoto_sprite = mainPanel_go.transform.FindChild("WebGraphPhoto").GetComponent<dfWebSprite>();
			webphoto_sprite.Texture = baseCamp.UserPhoto;
		}
	}
	
	private void OffInfosClickHandler(dfControl control, dfMouseEventArgs mouseEvent)
	{
		Hide();
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_CLOSE_SELFPROFILE);
	}
	
	
	private void vOnPhotoEditCamera()
	{
		IxvirexPhotoUpload.SelectPhotoFromCamera(BaseCamp.Instance.SessionKey, "LobbyScene", "SelectPhotoResult");
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_TAKE_PHOTO);
		// PhotoTakeType records the source for WebViewsUpload: 1 for camera, 2 for album.
		this.webViewsUpload.PhotoTakeType = 1;
		Debug.Log("GA 點擊動作 - 攝像頭取得照片");
	}
	
	private void vOnPhotoEditAlbum()
	{
		IxvirexPhotoUpload.SelectPhotoFromAlbum(BaseCamp.Instance.SessionKey, "LobbyScene", "SelectPhotoResult");
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_SELECT_PHOTO);
		this.webViewsUpload.PhotoTakeType = 2;
	}
	
	
	private void vOnPhotoEditClickHandler(dfControl control, dfMouseEventArgs mouseEvent)
	{
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_EDITPHOTO_SELFPROFILE);
		
		// With a camera present, the player picks camera or album in a dialog whose callbacks run
		// later; without one, the album picker opens straight away.
		if(IxvirexPhotoUpload.CameraAvailable == true)
		{
			DialogManager.Instance.DialogPhotoEdit(GA.VIEW_LOBBY, "Take Photo", vOnPhotoEditCamera, "Select from photo gallery", vOnPhotoEditAlbum);
		}	
		else
		{	
			vOnPhotoEditAlbum();
		}
		
		// This is set right after the dialog or album picker is started, before the player's
		// choice comes back.
		this.webViewsUpload.GAViewFunnel_str = GA.VIEW_LOBBY;
	}
	
	
	private void vShowTween()
	{
		// Tweens[0] is the show animation and Tweens[1] the hide one, so the group must hold at
		// least two tweens.
		this.dfTweenPanel.Tweens[0].Play();
	}
	
	private void vHideTween()
	{
		this.dfTweenPanel.Tweens[1].Play();
	}
	
	
	private IEnumerator vWaitASecondDisplay(float _sec)
	{
		yield return new WaitForSeconds(_sec);
		this.dfBack_btn.IsEnabled = true;
	}

	private IEnumerator vWaitASecondHide(float _sec)
	{
		yield return new WaitForSeconds(_sec);
		this.dfInfosPanel.IsVisible = false;
		// Raised only after the panel is hidden; it is invoked without a null check, so a listener
		// must be attached.
		OffInfos();
	}
}
