/*
 * Photo dialog with two action buttons and a close button. Each press runs its callback when one
 * is given and then calls MenuButtonManager.ExecuteBackQueue. The Android back key raises
 * CloseDialogViewer. Every Initialize call adds a new set of handlers.
 */
using UnityEngine;
using System;

public class PhotoDialog : MonoBehaviour, IMenuButton 
{
	[SerializeField]
	private dfButton m_Button1;
	[SerializeField]
	private dfButton m_Button2;
	[SerializeField]
	private dfButton m_CloseButton;

	public event Action CloseDialogViewer;

	void Start()
	{
	}

	public void AndroidEscapeBack()
	{
		CloseDialogViewer();
	}

	public void Initialize(Action btn1, Action btn2)
	{
		m_Button1.MouseDown += (c, e) => 
		{
			if( btn1 != null )
				btn1();
			MenuButtonManager.Instance.ExecuteBackQueue();
		};

		m_Button2.MouseDown += (c, e) => 
		{
			if( btn2 != null )
				btn2();
			MenuButtonManager.Instance.ExecuteBackQueue();
		};

		m_CloseButton.MouseDown += (c, e) => 
		{
			MenuButtonManager.Instance.ExecuteBackQueue();
		};
	}
}
