/*
 * Two-button dialog with a title and rich-text message, set up by Initialize. Either button runs
 * its optional action and then calls MenuButtonManager.ExecuteBackQueue. The Android back key runs
 * the stored cancel action before raising CloseDialogViewer.
 */
using UnityEngine;
using System;

public class RichtextDialog : MonoBehaviour, IMenuButton 
{
	[SerializeField]
	private dfButton m_Confirm;
	[SerializeField]
	private dfButton m_Cancel;
	[SerializeField]
	private dfButton m_CloseButton;
	[SerializeField]
	private dfLabel m_TitleText;
	[SerializeField]
	private dfRichTextLabel m_Content;

	/// <summary>
	/// The cancel action kept for the back key; it is cleared after either button press, so a back
	/// press after that only raises CloseDialogViewer.
	/// </summary>
	private Action mCancelAction;

	public event Action CloseDialogViewer;

	void Start()
	{
	}

	public void AndroidEscapeBack()
	{
		if( mCancelAction != null )
			mCancelAction();
		CloseDialogViewer();
	}

	public void Initialize(string _title, string _msg, string _btn1Name, Action _btn1Action,  string _btn2Name, Action _btn2Action)
	{
		m_TitleText.Text = _title;
		m_Content.Text = _msg;
		m_Confirm.Text = _btn1Name;
		m_Cancel.Text = _btn2Name;
		mCancelAction = _btn2Action;

		m_Confirm.MouseDown += (c, e) => 
		{
			if( _btn1Action != null )
				_btn1Action();
			mCancelAction = null;
			MenuButtonManager.Instance.ExecuteBackQueue();
		};
		
		m_Cancel.MouseDown += (c, e) => 
		{
			if( _btn2Action != null )
				_btn2Action();
			mCancelAction = null;
			MenuButtonManager.Instance.ExecuteBackQueue();
		};
	}
}
