/*
 * Drives a full-screen chips panel. Start finds the back, free-chips and purchase controls under
 * MainPanel, hides and disables the three offer buttons, shows the current chip count, disables
 * the IxvirexPurchase component, then calls Show. Show and Hide can also be reached through the
 * IsVisible setter. Each toggles the panel and back button and then runs a delayed coroutine: Show
 * enables the purchase view through vStartPurchase after 0.6 seconds, while Hide disables it at
 * once. The back button raises OffPanel_evt so the owner can close the panel, and each click
 * handler also reports an analytics event.
 */
using UnityEngine;
using System.Collections;
using System;

public class GetChips : MonoBehaviour
{
	public event Action OffPanel_evt;
	
	private dfPanel dfMain_pnl;
	private dfButton dfBack_btn;
	
	private dfButton dfGetTapjoyAD_btn;
	private dfButton dfGetSponsorAD_btn;
	private dfButton dfPurchase_btn;
	
	private dfLabel dfChips_txt;
	
	private IxvirexPurchase purchase;
	
	
	
	
	// Use this for initialization
	void Start () 
	{
		this.dfMain_pnl = base.gameObject.GetComponent<dfPanel>();
		Transform mainPanel_tr = this.transform.FindChild("MainPanel");
		
			
		this.dfBack_btn = mainPanel_tr.FindChild("BackButton").GetComponent<dfButton>();
		this.dfBack_btn.Click += this.vOffPanelClickHandler;
		
		
		this.dfGetTapjoyAD_btn = mainPanel_tr.FindChild("FreeChipsRedButton").GetComponent<dfButton>();
		this.dfGetTapjoyAD_btn.Click += this.vOnGetTapjoyADClickHandler;
		// The two free-chip buttons and the purchase button get their click handlers but start
		// hidden and disabled.
		this.dfGetTapjoyAD_btn.IsEnabled = this.dfGetTapjoyAD_btn.IsVisible = false;
		
		
		this.dfGetSponsorAD_btn = mainPanel_tr.FindChild("FreeChipsYellowButton").GetComponent<dfButton>();
		this.dfGetSponsorAD_btn.Click += this.vOnGetSponsorADClickHandler;
		this.dfGetSponsorAD_btn.IsEnabled = this.dfGetSponsorAD_btn.IsVisible = false;
		
		
		this.dfPurchase_btn = mainPanel_tr.FindChild("PurchaseButton").GetComponent<dfButton>();
		this.dfPurchase_btn.Click += this.vOnPurchaseClickHandler;
		this.dfPurchase_btn.IsEnabled = this.dfPurchase_btn.IsVisible = false;
		
		
		this.dfChips_txt = mainPanel_tr.FindChild("ChipsLabel").GetComponent<dfLabel>();
		this.dfChips_txt.Text = AdjustmentModel.FormatNumber(BaseCamp.Instance.GameChips.ToString());
		
	
		this.purchase = mainPanel_tr.FindChild("WebViewPanel").GetComponent<IxvirexPurchase>();
		// Stays disabled until vStartPurchase enables it; Hide disables it again.
		this.purchase.enabled = false;
		
		
		Show();
	}
	
	public void Show()
	{	
		this.dfMain_pnl.IsVisible = true;
		this.dfMain_pnl.RelativePosition = new Vector2(0, 0);
		// Resets to the top-left corner and stretches to the screen size, so the panel covers the
		// whole view each time it opens.
		this.dfMain_pnl.Size = this.dfMain_pnl.GetManager().GetScreenSize();
		this.dfBack_btn.IsEnabled = true;
		// After 0.6 seconds the coroutine enables the purchase view and logs the page view, so
		// opening the panel starts a purchase without a click on the purchase button.
		StartCoroutine(this.vWaitASecondDisplay(0.6f));
	}
	
	public void Hide()
	{	
		this.dfBack_btn.IsEnabled = false;
		this.purchase.enabled = false;
		// The back button is disabled at once, while the panel itself is hidden only after 0.3
		// seconds.
		StartCoroutine(this.vWaitASecondDisappear(0.3f));	
	}
	
	
	public int GameChips
	{
		// Write-only: it only rewrites the label through AdjustmentModel.FormatNumber, and no chip
		// count is stored in this class.
		set 
		{
			this.dfChips_txt.Text = AdjustmentModel.FormatNumber(value.ToString());
		}
	}
		
	public bool IsVisible
	{
		set
		{
			if(value) 
			{
				this.Show();
			}
			else
			{
				this.Hide();
			}
		}
	}
	
	
	private void vOffPanelClickHandler(dfControl control, dfMouseEventArgs mouseEvent)
	{
		// The event is invoked without a null check, so a listener must be attached before the
		// back button is clicked.
		this.OffPanel_evt();
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_GETCHIP_BACK_LOBBY);
	}
	
	
	private void vOnGetTapjoyADClickHandler(dfControl control, dfMouseEventArgs mouseEvent)
	{
		AdManager.Instance.ShowTapjoyAd(string.Empty);
		Funnel.FunnelSend(Funnel.FUNNEL_LOBBY_FREECHIPS, string.Empty);
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_GETTAPJOY_CHIP);
	}
	
	
	private void vOnGetSponsorADClickHandler(dfControl control, dfMouseEventArgs mouseEvent)
	{
		AdManager.Instance.ShowSponsorPayAd(string.Empty);
		Funnel.FunnelSend(Funnel.FUNNEL_LOBBY_FREECHIPS, string.Empty);
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_GETSPONSORPAY_CHIP);
	}
	
	
	private void vOnPurchaseClickHandler(dfControl control, dfMouseEventArgs mouseEvent)
	{
		vStartPurchase();
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_GETPURCHASE_CHIP);
	}
	
	
	private void vStartPurchase()
	{
		this.purchase.enabled = true;
		string url = "http://billing.example/mobile/bill.php?";
		this.purchase.StartPurchase(url, string.Empty, BaseCamp.Instance.SessionKey, Platform.DeviceUUID, Ixvirex.Networking.NetworkManager.Instance.NeedDrt, 41, 5, 1, "LobbyScene", "Purchase");

		Debug.Log(url+ ", " + "hihi" + ", " + Platform.DeviceUUID + ", " + Ixvirex.Networking.NetworkManager.Instance.NeedDrt + ", " + "game41, payment_version5, 1, LS, purchase");
	}
	
	
	private IEnumerator vWaitASecondDisplay(float _sec)
	{
		yield return new WaitForSeconds(_sec);
		this.vStartPurchase();
		FunnelManager.Instance.GA_ViewTracking(GA.VIEW_LOBBY_GETCHIP);
	}
	
	private IEnumerator vWaitASecondDisappear(float _sec)
	{
		yield return new WaitForSeconds(_sec);
		this.dfMain_pnl.IsVisible = false;
	}
}
