/*
 * In-game debug console: Left Shift + D toggles the panel, the send button appends the textbox
 * contents as a new rich-text line, the clear button empties it, and the close button always hides
 * it.
 */
using UnityEngine;
using System.Collections;

public class DebugMain : MonoBehaviour {

	Transform myTransform;

	public dfPanel debugPanel;
	public dfRichTextLabel contentText;

	public dfTextbox inputText;
	public dfButton clearTextButton;
	public dfButton sendMsgButton;
	public dfButton closeButton;

	bool leftControlKeyDown;
	bool isShow = false;
	// Use this for initialization
	void Start () 
	{
		myTransform = transform;
		debugPanel = myTransform.GetComponent<dfPanel>();
		sendMsgButton.Click += vSendMsg;
		clearTextButton.Click += vClearText;
		closeButton.Click += vClosePanel;
	}

	void vSendMsg(dfControl _dfControl, dfMouseEventArgs _arg)
	{
		StartCoroutine("vShowMsg");
	}

	public IEnumerator vShowMsg() 
	{
		// Scrolling is off while the text grows and comes back only after one fixed-update wait,
		// then the view jumps to the newest line.
		contentText.AllowScrolling = false;
		contentText.Text += inputText.Text + "<br>";

		yield return new WaitForFixedUpdate();
		contentText.AllowScrolling = true;
		contentText.ScrollToBottom ();
	}

	void vClearText(dfControl _dfControl, dfMouseEventArgs _args)
	{
		contentText.Text = string.Empty;
	}

	void vClosePanel(dfControl _dfControl, dfMouseEventArgs _args)
	{
		vSwitchPanel(true);
	}

	void vSwitchPanel(bool _forceClose)
	{
		// _forceClose always hides; otherwise visibility flips.
		isShow = _forceClose ? false : !isShow;
		debugPanel.IsVisible  = isShow;
	}

	void Update()
	{
		if (Input.GetKey (KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.D)) {
			vSwitchPanel(false);
		}

	}
}
