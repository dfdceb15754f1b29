/*
 * Runs the lobby's top bar with its invite-code, fan-page and settings buttons. The invite-code
 * and settings popups are built from prefabs under PopPanel_go the first time they are needed,
 * then hidden and reshown. Their events are wired back into this class and passed on to the server
 * or to OnSendInviteCode. EnableButtonEventHandler is raised with false when a popup opens and
 * with true when it closes, so a listener can lock the lobby meanwhile. Init must run before
 * BuildingButtonHandler.
 */
using UnityEngine;
using System.Collections;

public class TopPanel : MonoBehaviour {
	public GameObject TopPanel_go;
	public GameObject PopPanel_go;

	public GameObject InviteCodeButton_go;
	public GameObject FanPageButton_go;
	public GameObject GameSettingButton_go;

	// Dfcontrol
	private dfControl dfInviteCode_btn;
	private dfButton dfFanPage_btn;
	private dfButton dfGameSetting_btn;

	// Path
	private InviteCode inviteCodePanel;
	private GameSettings gameSettingsPanel;

	// Vector
	private Vector2 inviteBtnOriginalSize = Vector2.zero;
	private Vector2 fanPageBtnOriginalSize = Vector2.zero;

	// Events
	public event System.Action<bool> EnableButtonEventHandler;
	public event System.Action<string> OnSendInviteCode;

	// String
	private static readonly string FAN_PAGE_URL = "https://www.facebook.com/ExampleFanPage";

	public void Init () {
		dfInviteCode_btn = InviteCodeButton_go.GetComponent <dfButton> ();
		dfFanPage_btn = FanPageButton_go.GetComponent <dfButton> ();
		dfGameSetting_btn = GameSettingButton_go.GetComponent <dfButton> ();
		// These sizes are what the matching mouse-up handlers restore after the 10% press growth.
		inviteBtnOriginalSize = new Vector2 (dfInviteCode_btn.Width, dfInviteCode_btn.Height);
		fanPageBtnOriginalSize = new Vector2 (dfFanPage_btn.Width, dfFanPage_btn.Height);
	}

	/* ========== *
	 *  Handlers  *
	 * ========== */
	public void BuildingButtonHandler () {
		// The mouse handlers are anonymous delegates with no stored reference, so
		// RemoveButtonHandler can detach only the settings Click.
		dfInviteCode_btn.MouseDown += vOnMouseDownHandler ();
		dfInviteCode_btn.MouseUp += vOnInviteCodeMouseUpHandler ();
		dfFanPage_btn.MouseDown += vOnMouseDownHandler ();
		dfFanPage_btn.MouseUp += vOnFanPageMouseUpHandler ();
		dfGameSetting_btn.Click += vOnGameSettingsClickHandler;
	}

	public void EnableButtonHandler (bool _active) {
		dfInviteCode_btn.IsEnabled = _active;
		dfFanPage_btn.IsEnabled = _active;
		dfGameSetting_btn.IsEnabled = _active;
	}

	public void RemoveButtonHandler () {
		dfGameSetting_btn.Click -= vOnGameSettingsClickHandler;
	}

	private MouseEventHandler vOnMouseDownHandler () {
		return delegate (dfControl _control, dfMouseEventArgs _args) {
			_control.Width *= 1.1f;
			_control.Height *= 1.1f;
			
			EnableButtonEventHandler (false);
		};
	}

	private MouseEventHandler vOnInviteCodeMouseUpHandler () {
		return delegate (dfControl _control, dfMouseEventArgs _args) {
			// Restoring Size undoes the 10% growth from vOnMouseDownHandler.
			_control.Size = inviteBtnOriginalSize;

			vOnInviteCodePanel ();

			FunnelManager.Instance.GA_EventTracking (GA.EVENT_LOBBY, GA.LOBBYACTION_INVITE_GETCHIP);
		};
	}

	private MouseEventHandler vOnFanPageMouseUpHandler () {
		return delegate (dfControl _control, dfMouseEventArgs _args) {
			_control.Size = fanPageBtnOriginalSize;

			vOnFanPage ();

			FunnelManager.Instance.GA_EventTracking (GA.EVENT_LOBBY, GA.LOBBYACTION_OPEN_FANSPAGE);
		};
	}

	private void vOnGameSettingsClickHandler (dfControl control, dfMouseEventArgs mouseEvent) {
		vOnGameSettings ();

		FunnelManager.Instance.GA_EventTracking (GA.EVENT_LOBBY, GA.LOBBYACTION_OPEN_LOBBYSETTING);
	}

	/// <summary>
	/// Drops the popup subscriptions so the popups don't call back into this object after it is
	/// destroyed.
	/// </summary>
	private void OnDestroy () {
		if (inviteCodePanel != null) {
			inviteCodePanel.OffInviteCode -= vOffInviteCodePanel;
			inviteCodePanel.OnSendInviteCode -= vOnSendInviteCode;
		}
		inviteCodePanel = null;

		if (gameSettingsPanel != null) {
			gameSettingsPanel.OffGameSettings -= vOffGameSettings;
			gameSettingsPanel.OnEditNick -= vOnEditNickName;
			gameSettingsPanel.OnNotificationSetting -= vOnNotificationSetting;
			gameSettingsPanel.OnVibrationSetting -= vOnVibrationSettings;
		}
		gameSettingsPanel = null;
	}

	/* ========== *
	 *  Methods!  *
	 * ========== */
	private GameObject vAddPrefabPanel (string _prefabStr) {
		GameObject prefabObj = Instantiate (Resources.Load ("Prefab/LobbyPrefab/" + _prefabStr + "Panel")) as GameObject;
		prefabObj.transform.parent = PopPanel_go.transform;
		
		return prefabObj;
	}

	/* ======================== *
	 *  Invite and Follow FB!!  *
	 * ======================== */
	private void vOnInviteCodePanel () {
		// The first call creates and wires the panel; later calls only show the hidden instance,
		// so the handlers are never added twice.
		if (inviteCodePanel == null) {
			inviteCodePanel = vAddPrefabPanel ("InviteCode").AddComponent <InviteCode> ();
			inviteCodePanel.OffInviteCode += vOffInviteCodePanel;
			inviteCodePanel.OnSendInviteCode += vOnSendInviteCode;
		} else {
			inviteCodePanel.Show ();
		}

		EnableButtonEventHandler (false);
	}

	private void vOffInviteCodePanel () {
		inviteCodePanel.Hide ();
		EnableButtonEventHandler (true);
	}

	private void vOnSendInviteCode (string _inviteCode) {
		OnSendInviteCode (_inviteCode);
	}

	/// <summary>
	/// No popup stays open here, so the buttons disabled on mouse-down are enabled again at once.
	/// </summary>
	private void vOnFanPage () {
		BaseCamp.Instance.Send ("getFBLikeBonus");
		IxvirexInvite.ShowFacebookPage ("FACEBOOK_PAGE_ID", FAN_PAGE_URL);
		EnableButtonEventHandler (true);
	}

	/* ====================== *
	 *  Settings and Rating!  *
	 * ====================== */

	/// <summary>
	/// Opens the settings.
	/// 0 -> Info Setting
	/// 1 -> SFX Setting
	/// </summary>
	/// <param name="_index">Index.</param>
	public void OpenSettings (int _index) {
		// vOnGameSettings runs first so that gameSettingsPanel exists before GotoPage starts on
		// it; the coroutine runs on this component.
		vOnGameSettings ();
		StartCoroutine (gameSettingsPanel.GotoPage (_index));
	}

	private void vOnGameSettings () {
		if (gameSettingsPanel == null) {

			gameSettingsPanel = vAddPrefabPanel ("GameSettings").AddComponent <GameSettings> ();
			gameSettingsPanel.OffGameSettings += vOffGameSettings;
			gameSettingsPanel.OnEditNick += vOnEditNickName;
			gameSettingsPanel.OnNotificationSetting += vOnNotificationSetting;
			gameSettingsPanel.OnVibrationSetting += vOnVibrationSettings;
			gameSettingsPanel.PopPanel_go = PopPanel_go;

			// On first creation the lobby tween waits 0.3 seconds through vDFTweenMoveIn; a reshow
			// tweens immediately.
			StartCoroutine (vDFTweenMoveIn ());
		} else {
			gameSettingsPanel.Show ();

			LobbyTweenEffect.Instance.DFTweenMoveIn ();
		}

		EnableButtonEventHandler (false);
	}

	private IEnumerator vDFTweenMoveIn () {
		yield return new WaitForSeconds (0.3f);

		LobbyTweenEffect.Instance.DFTweenMoveIn ();
	}

	private void vOffGameSettings () {
		gameSettingsPanel.Hide ();
		
		LobbyTweenEffect.Instance.DFTweenMoveOut ();
		EnableButtonEventHandler (true);
	}

	/// <summary>
	/// The checks run in order: same as the current nickname, longer than 10 characters, then
	/// empty. Only the two length failures refresh the info page with InfosSettings. A valid name
	/// is sent as the third of seven fields, all others null. The local nickname changes at once,
	/// without waiting for a server reply.
	/// </summary>
	private void vOnEditNickName (string _newNick) {
		if (BaseCamp.Instance.UserNickname == _newNick) {
			DialogManager.Instance.SimpleMessage ("Duplicate data is not allowed", 2.2f);
		} else if (_newNick.Length > 10) {
			DialogManager.Instance.SimpleMessage ("Nickname must be 10 char or less", 2.2f);
			gameSettingsPanel.InfosSettings ();
		} else if (_newNick.Length == 0) {
			DialogManager.Instance.SimpleMessage ("Nickname is required", 2.2f);
			gameSettingsPanel.InfosSettings ();
		} else {
			// Sent new nick to server.
			DialogManager.Instance.SimpleMessage ("Loading...", 2.2f);
			BaseCamp.Instance.Send ("set_user_data", new string[] { null, null, _newNick, null, null, null, null });
			BaseCamp.Instance.UserNickname = _newNick;
		}
	}

	private void vOnNotificationSetting (int _status) {
		BaseCamp.Instance.Send ("allow_notification", _status.ToString ());
	}

	private void vOnVibrationSettings (int _status) {
	}

	/// <summary>
	/// Reads inviteCodePanel without a null check, so the invite-code popup must have been opened
	/// first; the InviteMe_info setter has the same rule.
	/// </summary>
	public void InviteEnter_success () {
		inviteCodePanel.InviteEnter_success = false;
	}

	public void InfosSettings () {
		if (gameSettingsPanel != null) {
			gameSettingsPanel.InfosSettings ();
		}
	}

	public object [] InviteMe_info {
		set {
			inviteCodePanel.InviteMe_info = value;
		}
	}
}
