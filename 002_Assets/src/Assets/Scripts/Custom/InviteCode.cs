/*
 * Drives the invite-code panel. Start finds the buttons, textbox and label under MainPanel by
 * name, hooks the clicks and shows the panel full screen. Show asks the server with "invite_me";
 * the answer comes back through InviteMe_info, which shows the user's code and opens or locks
 * entry of a friend's code. Back raises OffInviteCode, and Send raises OnSendInviteCode with the
 * trimmed code. Hide waits 0.3 seconds before hiding the panel.
 */
using UnityEngine;
using System.Collections;

public class InviteCode : MonoBehaviour {
	private GameObject inviteCodePanel_go;
	private GameObject mainPanel_go;

	private dfControl dfInviteCodePanel;
	private dfButton dfBack_btn;
	private dfButton dfSend_btn;
	private dfTextbox dfCodeInput_txt;
	private dfLabel dfMyCode_txt;

	// Events
	public event System.Action OffInviteCode;
	public event System.Action<string> OnSendInviteCode;

	private void Start () {
		inviteCodePanel_go = this.gameObject;
		// MainPanel must be a direct child, and all four controls are looked up directly under it;
		// a missing name makes Start throw.
		mainPanel_go = this.transform.FindChild ("MainPanel").gameObject;

		dfInviteCodePanel = inviteCodePanel_go.GetComponent <dfControl> ();
		dfBack_btn = mainPanel_go.transform.FindChild ("BackButton").GetComponent <dfButton> ();
		dfBack_btn.Click += vOffInviteCodeClickHandler;
		dfSend_btn = mainPanel_go.transform.FindChild ("SendButton").GetComponent <dfButton> ();
		dfSend_btn.Click += vOnSendInviteCodeClickHandler;
		dfCodeInput_txt = mainPanel_go.transform.FindChild ("CodeTextbox").GetComponent <dfTextbox> ();
		dfMyCode_txt = mainPanel_go.transform.FindChild ("MyCodeLabel").GetComponent <dfLabel> ();

		Show ();
	}

	private void OnDestroy () {
		// inviteCodePanel_go is set only in Start, so the handlers are unhooked only when they
		// were hooked.
		if (inviteCodePanel_go) {
			dfBack_btn.Click -= vOffInviteCodeClickHandler;
			dfSend_btn.Click -= vOnSendInviteCodeClickHandler;

			Destroy (inviteCodePanel_go);
		}
	}

	public void Show () {
		dfInviteCodePanel.IsVisible = true;
		dfInviteCodePanel.RelativePosition = new Vector2 (0, 0);
		dfInviteCodePanel.Size = dfInviteCodePanel.GetManager ().GetScreenSize ();
		// Hide disables Back, so Show turns it on again for a reopened panel.
		dfBack_btn.IsEnabled = true;

		// invite_me answers with [my invite code, "1" when a friend's code may still be entered]
		BaseCamp.Instance.Send ("invite_me");
		FunnelManager.Instance.GA_ViewTracking (GA.VIEW_LOBBY_INVITELOADING);
	}

	public void Hide () {
		dfBack_btn.IsEnabled = false;
		// Back is disabled at once so it cannot fire during the 0.3 second wait.
		StartCoroutine (vWaitASecondHide (0.3f));
	}

	/* ========== *
	 *  Handlers  *
	 * ========== */
	private void vOffInviteCodeClickHandler (dfControl control, dfMouseEventArgs mouseEvent) {
		if (OffInviteCode != null) {
			OffInviteCode ();
		}
	}

	private void vOnSendInviteCodeClickHandler (dfControl control, dfMouseEventArgs mouseEvent) {
		string code = dfCodeInput_txt.Text.Trim ();
		// A blank or all-space code, or no listener, sends nothing.
		if (code.Length == 0 || OnSendInviteCode == null) {
			return;
		}

		OnSendInviteCode (code);
	}

	private IEnumerator vWaitASecondHide (float _sec) {
		yield return new WaitForSeconds (_sec);

		dfInviteCodePanel.IsVisible = false;
	}

	// A friend's code can be entered once: false closes the entering.
	public bool InviteEnter_success {
		set {
			dfCodeInput_txt.IsEnabled = value;
			dfSend_btn.IsEnabled = value;
			if (!value) {
				dfCodeInput_txt.Text = string.Empty;
			}
		}
	}

	public object [] InviteMe_info {
		set {
			dfMyCode_txt.Text = value [0].ToString ();
			// Example: {"AB12", "0"} locks entry and clears the box; {"AB12"} alone, or a second
			// value of "1", leaves it open.
			InviteEnter_success = value.Length < 2 || value [1].ToString () == "1";

			FunnelManager.Instance.GA_ViewTracking (GA.VIEW_LOBBY_INVITE);
		}
	}
}
