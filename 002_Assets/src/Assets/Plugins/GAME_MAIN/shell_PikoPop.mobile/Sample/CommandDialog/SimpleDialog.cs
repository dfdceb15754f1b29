/*
 * Vertical menu of text rows built one row per Content call. The first call caches the panels and
 * resets the row counter. Each call fills child "Button" plus the counter, records it, and
 * vAdjustment resizes the content panel to the widest row and 80 units per row. Rows with a
 * handler hide the dialog after running it, and AutoCloseForSeconds can hide it on a timer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SimpleDialog : MonoBehaviour
{
	#region [Variable]
	
	dfPanel dfMainPanel;
	dfPanel dfMainContentPanel;
	
	List<dfButton> dfButtons = new List<dfButton>();
	int contentCount;
	float maxWidth;
	
	#endregion
	
	

	#region [Function Public]
	
	/// <summary>
	/// This overload makes a non-clickable row: it has no handler and its background sprite is
	/// removed.
	/// </summary>
	public void Content( string _btnName)
	{
		vInit();
		
		dfButton dfButton = dfMainContentPanel.transform.FindChild("Button" + contentCount).GetComponent<dfButton>();
		dfButton.Text = _btnName;
		dfButton.BackgroundSprite = null;
		dfButtons.Add(dfButton);
		
		vAdjustment();
	}
	
	public void Content( string _btnName, Action _mouseHandler)
	{
		vInit();
		
		dfButton dfButton = dfMainContentPanel.transform.FindChild("Button" + contentCount).GetComponent<dfButton>();
		dfButton.Text = _btnName;
		dfButton.Click += (control, mouseEvent) => {
			_mouseHandler();
		};
		dfButton.Click += new MouseEventHandler(vOffButtonClickHandler);
		dfButtons.Add(dfButton);
		
		vAdjustment();
	}
	
	
	/// <summary>
	/// 關掉自己
	/// </summary>
	public void AutoCloseForSeconds(float _sec)
	{
		// Stopping by name first restarts the timer, so a second call replaces the earlier
		// countdown instead of adding one.
		StopCoroutine("vAutoCloseForSeconds");
		StartCoroutine( "vAutoCloseForSeconds", _sec );
	}
	
	/// <summary>
	/// 關掉自己
	/// </summary>
	public void Hide()
	{
		StopCoroutine("vAutoCloseForSeconds");
		// Destroys the panel's game object, which is the object vInit took the dfPanel from.
		Destroy( dfMainPanel.gameObject );
	}
	
	#endregion
	
	#region [Function Private]
	void vInit()
	{
		// Setup runs only on the first Content call, while dfMainPanel is still null.
		if( dfMainPanel == null )
		{
			dfMainPanel = gameObject.GetComponent<dfPanel>();
			dfMainPanel.gameObject.AddComponent<SimpleDialog>();
			dfMainPanel.ZOrder = 100;
			dfMainContentPanel = dfMainPanel.transform.FindChild("MainPanel").GetComponent<dfPanel>();
			
			contentCount = 1;
		}
	}
	
	void vAdjustment()
	{
		// Reads the row just added at index contentCount - 1 before the counter advances.
		maxWidth = Mathf.Max(maxWidth, dfButtons[contentCount - 1].Width);
		
		dfMainPanel.RelativePosition = new Vector3(0,0);
		dfMainPanel.Size = dfMainPanel.GetManager().GetScreenSize();
		dfMainContentPanel.Width = maxWidth;
		// Example: rows 120, 200 and 150 wide give a content panel 200 wide and 240 high.
		dfMainContentPanel.Height = 80 * contentCount;
		
		contentCount++;
	}
	
	IEnumerator vAutoCloseForSeconds( float _sec )
	{
		yield return new WaitForSeconds(_sec);
		Hide();
	}
	
	void vOffButtonClickHandler( dfControl control, dfMouseEventArgs mouseEvent )
	{
		Hide();
	}
	
	#endregion
}
