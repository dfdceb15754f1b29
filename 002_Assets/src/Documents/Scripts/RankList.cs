/*
 * Shows weekly leaderboards for six categories in a virtualised dfScrollPanel. Start wires the
 * back button and a MouseDown highlight on each category button, hides the panel and sets IsReady.
 * The owner then sets PanelSize and PanelPosition, and finally LotteryRankVO, which attaches a
 * click handler per category, fills the list with the EarlyFive entries and calls Show. A category
 * click runs ResetRankVirtual as a named coroutine: it locks the buttons, slides and fades the
 * list out, releases old photo textures and shows a loading dialog. It then resets and refills the
 * scroll panel, hides the dialog and slides the list back in. The back button raises OffRank, and
 * Hide waits 0.3 seconds before hiding the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RankList : MonoBehaviour
{
	/// <summary>
	/// WON_CHIPS_TYPE and WON_HANDS_TYPE pick the title in vWonTitle (0 gives Biggest Pot, 1 gives
	/// Hands Won); the _RANK_ values label the six category buttons.
	/// </summary>
	private static readonly uint WON_CHIPS_TYPE       = 0;
	private static readonly uint _RANK_EARLY_FIVE_TYPE    = 1;
	private static readonly uint _RANK_FOUR_CORNER_TYPE   = 2;
	private static readonly uint _RANK_TOP_LINE_TYPE      = 3;
	private static readonly uint _RANK_MIDDLE_LINE_TYPE   = 4;
	private static readonly uint _RANK_BOTTOM_LINE_TYPE   = 5;
	private static readonly uint _RANK_FULL_HOUSE_TYPE    = 6;
	private static readonly uint WON_HANDS_TYPE       = 1;
	
	public event Action OffRank;
	
	private GameObject rankPanel_go;
	private GameObject mainPanel_go;
	private GameObject rankPage_go;
	private RankVO rankVO;
	
	
	private Vector2 panelSize = Vector2.zero;
	private Vector2 panelPosition = Vector2.zero;
	
	private dfControl dfRankPanel;
	private dfButton dfBack_btn;
	
	private dfScrollPanel dfRankList;
	private dfButton dfEarlyFive_btn;
	private dfButton dfFourCorner_btn;
	private dfButton dfTopLine_btn;
	private dfButton dfMiddleLine_btn;
	private dfButton dfBottomLine_btn;
	private dfButton dfFullHouse_btn;
	
	
	/// <summary>
	/// Becomes true at the end of Start. LotteryRankVO uses the button fields that Start assigns,
	/// so it must not be set before then.
	/// </summary>
	public bool IsReady = false;
	
	
	
	// Use this for initialization
	void Start ()
	{
		this.rankPanel_go = base.gameObject;
		this.mainPanel_go = this.transform.FindChild("MainPanel").gameObject;
		this.rankPage_go = this.mainPanel_go.transform.FindChild("LightBoxBG/ScrollPanel").gameObject;
		this.dfRankPanel = rankPanel_go.GetComponent<dfControl>();
		
		this.dfBack_btn = mainPanel_go.transform.FindChild("BackButton").GetComponent<dfButton>();
		this.dfBack_btn.Click += vOffRankClickHandler;
		
		this.dfEarlyFive_btn = mainPanel_go.transform.FindChild("EarlyFiveButton").GetComponent<dfButton>();
		this.dfFourCorner_btn = mainPanel_go.transform.FindChild("FourCornerButton").GetComponent<dfButton>();
		this.dfTopLine_btn = mainPanel_go.transform.FindChild("TopLineButton").GetComponent<dfButton>();
		this.dfMiddleLine_btn = mainPanel_go.transform.FindChild("MiddleLineButton").GetComponent<dfButton>();
		this.dfBottomLine_btn = mainPanel_go.transform.FindChild("BottomLineButton").GetComponent<dfButton>();
		this.dfFullHouse_btn = mainPanel_go.transform.FindChild("FullHouseButton").GetComponent<dfButton>();
		
		// Only MouseDown is wired here; category Click handlers need the ranking data and are
		// attached in LotteryRankVO.
		this.vSetButtonClickFocus();
		
		this.dfRankPanel.IsVisible = false;
		IsReady = true;
	}
	
	private void vSetButtonClickFocus()
	{
		this.dfEarlyFive_btn.MouseDown += vFocusButtonHandler;
		this.dfFourCorner_btn.MouseDown += vFocusButtonHandler;
		this.dfTopLine_btn.MouseDown += vFocusButtonHandler;
		this.dfMiddleLine_btn.MouseDown += vFocusButtonHandler;
		this.dfBottomLine_btn.MouseDown += vFocusButtonHandler;
		this.dfFullHouse_btn.MouseDown += vFocusButtonHandler;
	}

	private void OnDestroy()
	{
		if(this.rankPanel_go)
		{
			this.dfBack_btn.Click -= vOffRankClickHandler;
			DestroyObject(this.rankPanel_go);
		}
	}
	
	public void Show()
	{	
		this.dfRankPanel.IsVisible = true;
		// PanelPosition and PanelSize default to Vector2.zero, so they must be set before Show for
		// the panel to have a size.
		this.dfRankPanel.RelativePosition = panelPosition;
		this.dfRankPanel.Size = panelSize;
		StartCoroutine(this.vWaitASecondDisplay(0.3f));
	}
	
	public void Hide()
	{	
		this.dfBack_btn.IsEnabled = false;
		StartCoroutine(this.vWaitASecondHide(0.3f));
	}
	
	
	public RankVO LotteryRankVO
	{
		set
		{
			this.rankVO = value;
			// Each handler captures its own category list from value, so later clicks read the
			// lists of this RankVO.
			this.dfEarlyFive_btn.Click += vRankButtonClickHandler(_RANK_EARLY_FIVE_TYPE, rankVO.ExtractEarlyFive, GA.LOBBYACTION_RANK_EARLYFIVE);
			this.dfFourCorner_btn.Click += vRankButtonClickHandler(_RANK_FOUR_CORNER_TYPE, rankVO.ExtractFourCorner, GA.LOBBYACTION_RANK_FOURCORNERS);
			this.dfTopLine_btn.Click += vRankButtonClickHandler(_RANK_TOP_LINE_TYPE, rankVO.ExtractTopLine, GA.LOBBYACTION_RANK_TOPLINE);
			this.dfMiddleLine_btn.Click += vRankButtonClickHandler(_RANK_MIDDLE_LINE_TYPE, rankVO.ExtractMiddleLine, GA.LOBBYACTION_RANK_MIDDLELINE);
			this.dfBottomLine_btn.Click += vRankButtonClickHandler(_RANK_BOTTOM_LINE_TYPE, rankVO.ExtractBottomLine, GA.LOBBYACTION_RANK_BOTTOMLINE);
			this.dfFullHouse_btn.Click += vRankButtonClickHandler(_RANK_FULL_HOUSE_TYPE, rankVO.ExtractFullHouse, GA.LOBBYACTION_RANK_FullHouse);
			
			// vWeeklyRankList assigns dfRankList, which the click handlers use; it runs here,
			// before any click can reach them.
			this.vWeeklyRankList(WON_HANDS_TYPE);
			this.Show();
		}
	}
	
	public Vector2 PanelSize
	{
		set
		{
			this.panelSize = value;
		}
	}
	
	public Vector2 PanelPosition
	{
		set
		{
			this.panelPosition = value;
		}
	}
	
	private void vOffRankClickHandler(dfControl control, dfMouseEventArgs mouseEvent)
	{
		OffRank();
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, GA.LOBBYACTION_RANK_BACK_LOBBY);
	}
	
	private MouseEventHandler vRankButtonClickHandler(uint _rankType, List<RankVO> _rankDataList, string _gaFunnel)
	{
		// Every caller passes a type from 1 to 6, so wonType is always WON_HANDS_TYPE and clicks
		// set the title to Hands Won.
		uint wonType = (_rankType == 0) ? WON_CHIPS_TYPE : WON_HANDS_TYPE;
		return (control, mouseEvent) =>
		{
			this.vWonTitle(wonType);
			this.dfRankList.ScrollToTop();
			// StopCoroutine with a string only stops coroutines started by name, so the
			// StartCoroutine call below must also use the name. Together they cancel a refill
			// still in progress when another category is clicked.
			this.StopCoroutine("ResetRankVirtual");
			this.StartCoroutine("ResetRankVirtual", _rankDataList);
			FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY, _gaFunnel);
		};
	}
	
	private IEnumerator ResetRankVirtual(List<RankVO> _rankDataList)
	{
		EnableRankButton(false);
		float range = 20.0f;
		float opacity = 0.2f;
		// With range 20 and opacity 0.2, TransitionEffect runs five frames, so the list moves 100
		// units right and loses 1.0 opacity; the closing call reverses both.
		yield return StartCoroutine(TransitionEffect(range, -opacity));
		yield return StartCoroutine(ClearScrollingData());
		yield return StartCoroutine(ResetVirtualScrollingData());
		yield return StartCoroutine(Virtualize(_rankDataList));
		DialogManager.Instance.SimpleDialogHide();
		yield return StartCoroutine(TransitionEffect(-range, opacity));
		EnableRankButton(true);
	}
	
	private IEnumerator TransitionEffect(float moveRange, float opacity)
	{
		// One step per frame for five frames; moveRange and opacity are added to the current
		// values each step, not set.
		int count = 5;
		while(count > 0)
		{
			this.dfRankList.RelativePosition = new Vector2(this.dfRankList.RelativePosition.x + moveRange, this.dfRankList.RelativePosition.y);
	        this.dfRankList.Opacity += opacity;
			yield return null;
			count--;
		}
		yield return true;
	}
	
	private IEnumerator ClearScrollingData()
	{
		// Releases photo textures in every category list beyond the first 15 entries before the
		// list is rebuilt.
		this.rankVO.RemovePhotoTexture(15);
		// Yields whatever SimpleLoading returns; the loading dialog it opens is closed by
		// SimpleDialogHide in ResetRankVirtual after Virtualize finishes.
		yield return DialogManager.Instance.SimpleLoading("Loading", true);
	}
	
	private IEnumerator ResetVirtualScrollingData()
	{
		yield return this.dfRankList.ResetVirtualScrollingData();
	}
	
	private IEnumerator Virtualize(List<RankVO> _rankDataList)
	{
		yield return this.dfRankList.Virtualize<RankVO>(_rankDataList);
	}
	
	
	private void vFocusButtonHandler(dfControl control, dfMouseEventArgs mouseEvent)
	{
		this.vUnfocusButton();
		// vUnfocusButton first resets all six buttons to the normal sprite, so only the pressed
		// button keeps the highlight.
		control.transform.GetComponent<dfButton>().BackgroundSprite = "title_bar_01_3";
	}
	
	private void vUnfocusButton()
	{
		this.dfEarlyFive_btn.BackgroundSprite = "title_bar_01_2";
		this.dfFourCorner_btn.BackgroundSprite = "title_bar_01_2";
		this.dfTopLine_btn.BackgroundSprite = "title_bar_01_2";
		this.dfMiddleLine_btn.BackgroundSprite = "title_bar_01_2";
		this.dfBottomLine_btn.BackgroundSprite = "title_bar_01_2";
		this.dfFullHouse_btn.BackgroundSprite = "title_bar_01_2";
	}
	
	private void EnableRankButton(bool isEnable)
	{
		this.dfEarlyFive_btn.IsEnabled = isEnable;
		this.dfFourCorner_btn.IsEnabled = isEnable;
		this.dfTopLine_btn.IsEnabled = isEnable;
		this.dfMiddleLine_btn.IsEnabled = isEnable;
		this.dfBottomLine_btn.IsEnabled = isEnable;
		this.dfFullHouse_btn.IsEnabled = isEnable;
	}
	
	private IEnumerator vWaitASecondDisplay(float _sec)
	{
		yield return new WaitForSeconds(_sec);
		this.dfBack_btn.IsEnabled = true;
		FunnelManager.Instance.GA_ViewTracking(GA.VIEW_LOBBY_RANK);
	}
	
	private IEnumerator vWaitASecondHide(float _sec)
	{
		yield return new WaitForSeconds(_sec);
		this.dfRankPanel.IsVisible = false;
	}
	
	private void vWeeklyRankList(uint _wonType)
	{
		// The first category is highlighted before the null check, matching the EarlyFive list
		// loaded below.
		this.dfEarlyFive_btn.BackgroundSprite = "title_bar_01_3";
		if (this.rankVO == null) return;
		this.dfRankList = this.rankPage_go.GetComponent<dfScrollPanel>();
		this.dfRankList.WheelScrollDirection = dfControlOrientation.Vertical;
		this.vWonTitle(_wonType);
		// This first fill runs directly, without ResetRankVirtual's transition or loading dialog.
		this.dfRankList.Virtualize<RankVO>(this.rankVO.ExtractEarlyFive);
	}
	
	private void vWonTitle(uint _wonType)
	{
		dfLabel titleWonType = mainPanel_go.transform.FindChild("TitleWonLabel").GetComponent<dfLabel>();	
		// Values other than 0 and 1 leave the label text unchanged.
		switch (_wonType)
		{
			case 0: titleWonType.Text = "Biggest Pot"; break;
			case 1: titleWonType.Text = "Hands Won"; break;
		}
	}
}
