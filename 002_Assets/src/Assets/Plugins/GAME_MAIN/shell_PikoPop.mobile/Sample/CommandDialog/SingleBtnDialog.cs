using UnityEngine;
using System;

/// <summary>
/// Message dialog with one or two buttons. Awake hides both buttons, and Initialize shows the
/// confirm button for OneBtn or both buttons for TwoBtn. It also stores the type and confirm action
/// so the Android back key can use them. Any other type leaves both buttons hidden.
/// </summary>
public class SingleBtnDialog : MenuButtonBase
{
	[SerializeField]
	private dfButton m_Confirm;
	[SerializeField]
	private dfButton m_Cancel;
	[SerializeField]
	private dfLabel m_Content;

	private Action mConfirmAction;
	private CommandDialogManager.DialogType mDialogType = CommandDialogManager.DialogType.TwoBtn;

	public event Action CloseDialogViewer;

	void Awake()
	{
		m_Confirm.IsVisible = false;
		m_Cancel.IsVisible = false;
	}

	protected override void Start()
	{
		base.Start();
	}

	public override void AndroidEscapeBack()
	{
		Debug.Log( "SingleBtnDialog AndroidEscapeBack" );
		// In OneBtn mode the back key runs the confirm action, then closes through
		// CloseDialogViewer.
		if( mDialogType == CommandDialogManager.DialogType.OneBtn && mConfirmAction != null )
			mConfirmAction();
		CloseDialogViewer();
	}

	public void Initialize(CommandDialogManager.DialogType type, string msg, string confirmName, Action confirm, string cancelName, Action cancel)
	{
		mDialogType = type;
		m_Content.Text = msg;
		m_Confirm.Text = confirmName;
		m_Cancel.Text = cancelName;
		mConfirmAction = confirm;

		if( type == CommandDialogManager.DialogType.OneBtn )
		{
			m_Confirm.IsVisible = true;

		}
		else if( type == CommandDialogManager.DialogType.TwoBtn )
		{
			m_Confirm.IsVisible = true;
			m_Cancel.IsVisible = true;
		}


		m_Confirm.MouseDown += (c, e) => 
		{
			// The confirm callback runs on press only when the type is not OneBtn; in both cases
			// the back queue is executed afterwards.
			if( confirm != null && type != CommandDialogManager.DialogType.OneBtn )
				confirm();
			MenuButtonManager.Instance.ExecuteBackQueue();
		};

		m_Cancel.MouseDown += (c, e) => 
		{
			if( cancel != null )
				cancel();
			MenuButtonManager.Instance.ExecuteBackQueue();
		};
	}
}
