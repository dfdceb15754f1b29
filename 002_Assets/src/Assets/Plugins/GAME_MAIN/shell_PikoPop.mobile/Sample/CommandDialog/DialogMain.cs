/*
 * Full-screen command dialog that callers fill in after it is created. Start stretches the panel
 * over the screen. ButtonInteractive reveals numbered child buttons in call order, and the Title,
 * Content, OffDialog_evt and GAFunnel_str setters fill the remaining named children. Each wired
 * button runs the caller's action first and then Hide, which reports the funnel name if one was
 * set and destroys the dialog object.
 */
using UnityEngine;
using System;
using System.Collections;

public class DialogMain : MonoBehaviour
{
	#region [Variable]
	dfControl dialogPanel;
	
	/// <summary>
	/// Number of the next child button to claim; starting at 1, the first ButtonInteractive call
	/// uses "MainPanel/Button1" and the second "MainPanel/Button2".
	/// </summary>
	int interactiveCount = 1;

	private string gaFunnel_str = string.Empty;
	
	#endregion
	
	#region [Function Life]
	void Start()
	{
		dialogPanel = gameObject.GetComponent<dfControl>();
		// Z-order 100, origin placement and screen size make the panel cover the whole view.
		dialogPanel.ZOrder = 100;
		dialogPanel.RelativePosition = new Vector3(0,0);
		dialogPanel.Size = dialogPanel.GetManager().GetScreenSize();
	}
	#endregion
	
	#region [Function Public]
	
	/// <summary>
	/// 顯示
	/// </summary>
	public void Show()
	{
	}


	
	/// <summary>
	/// 關掉Dialog
	/// </summary>
	public void Hide()
	{
		// Tracking is sent only after GAFunnel_str was set to a non-empty value.
		if( gaFunnel_str.Length > 0 )
		{
			FunnelManager.Instance.GA_ViewTracking( gaFunnel_str );
		}
		
		Destroy( gameObject );
	}


	IEnumerator vWaitASecondSetText( float _sec )
	{
		yield return new WaitForSeconds(_sec);
		TextAutoHeight(true);
	}
	
	IEnumerator vWaitASecondDestroy( float _sec )
	{
		TextAutoHeight(false);
		yield return new WaitForSeconds(_sec);
		Destroy( gameObject );
	}
	
	void TextAutoHeight ( bool isAuto )
	{
	}
	
	void vOffButtonClickHandler( dfControl control, dfMouseEventArgs mouseEvent )
	{
		Hide();
	}


	public void ButtonInteractive( string _buttonName, Action _mouseHandler)
	{
		dfButton _Button = transform.FindChild("MainPanel/Button" + interactiveCount).GetComponent<dfButton>();
		_Button.Text = _buttonName;
		// Click handlers run in subscription order, so the caller's action runs before
		// vOffButtonClickHandler destroys the dialog.
		_Button.Click += (control, mouseEvent) => {
			_mouseHandler();
		};
		_Button.Click += new MouseEventHandler(vOffButtonClickHandler);
		_Button.IsVisible = true;
		
		interactiveCount++;
	}
	#endregion
	
	#region [Get/Set]
		
	public string Title
	{
		set
		{
			dfLabel _Title = transform.FindChild("MainPanel/Title").GetComponent<dfLabel>();
			// Names the object after the title, so "Quit" gives "[Quit]Dialog".
			gameObject.name = "[" + value + "]Dialog";
			_Title.Text = value;
		}
	}
	
	public string Content
	{
		set
		{
			dfRichTextLabel _Content = transform.FindChild("MainPanel/DialogContent").GetComponent<dfRichTextLabel>();
			_Content.Text = value;
		}
	}
	
	public Action OffDialog_evt
	{
		set
		{
			// Each assignment adds another pair of handlers, so assigning twice runs both actions
			// on one click.
			dfButton _Button = transform.FindChild("MainPanel/CloseButton").GetComponent<dfButton>();
			_Button.Click += (control, mouseEvent) => {
				value();
			};
			_Button.Click += new MouseEventHandler(vOffButtonClickHandler);
			
			_Button.IsVisible = true;	
		}
	}

	public string GAFunnel_str
	{
		set
		{
			gaFunnel_str = value;
		}
	}
	#endregion
}
