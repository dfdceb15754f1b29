/*
 * Runs the lobby bottom bar with its profile, chips, get-chips and rank buttons. Init caches the
 * dfButton components and fills the nickname, level, experience bar and chip count from BaseCamp.
 * Click handlers are attached and detached separately through BuildingButtonHandler and
 * RemoveButtonHandler. Each pop-up panel is instantiated from a prefab under PopPanel_go on first
 * open, given its script component and close-event subscription, and is only shown again after
 * that. Opening get-chips or rank slides the lobby through LobbyTweenEffect and raises
 * EnableButtonEventHandler(false); closing reverses both.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BottomPanel : MonoBehaviour {
	public GameObject PopPanel_go;
	public GameObject InfosButton_go, ChipsButton_go, GetChipsButton_go, RankButton_go;
	
	private dfButton dfInfos_btn, dfChips_btn, dfGetChips_btn, dfRank_btn;		
	
	private InfosData infosPanel = null;										// Infos Data
	private GetChips getChipsPanel = null;
	private RankList rankPanel = null;										// Rank Data
	
	/// <summary>
	/// Raised with false when the get-chips or rank panel opens and with true when it closes. It is
	/// invoked without a null check, so a listener must be attached first.
	/// </summary>
	public event System.Action<bool> EnableButtonEventHandler;
	/// <summary>
	/// Raised with 2 when the profile panel opens and with 1 when it closes.
	/// </summary>
	public event System.Action<int> EnableButtonStatus;
	/// <summary>
	/// Invoked at the end of the frame in which the rank panel is first created; on that first open
	/// the lobby slides in only once RankList_data is set.
	/// </summary>
	public System.Action GetLotteryRank;
	
	private bool isRankLoadPhoto = false;
	
	/// <summary>
	/// Must run before the button-handler methods, which use the cached dfButton fields.
	/// </summary>
	public void Init() {
		this.dfInfos_btn = InfosButton_go.GetComponent<dfButton>();
		this.dfChips_btn = ChipsButton_go.GetComponent<dfButton>();
		this.dfGetChips_btn = GetChipsButton_go.GetComponent<dfButton>();
		this.dfRank_btn = RankButton_go.GetComponent<dfButton>();
		
		this.InfosSettings();									//數據
	}
	
	// 關閉購買頁面
	public void ClosePurchasePage(bool _value) {
		// Unity's bool test on a component is false when it is null or destroyed, so this closes
		// only a panel that was created.
		if (getChipsPanel) {
			this.vOffGetChips();
		}
	}
	
	// OnDestroy
	private void OnDestroy() {
		if (this.infosPanel != null) {
			this.infosPanel.OffInfos -= this.vOffInfos;
		}
		if (this.getChipsPanel != null) {
			this.getChipsPanel.OffPanel_evt -= this.vOffGetChips;
		}
		if (this.rankPanel != null) {
			this.rankPanel.OffRank -= this.vOffRank;
		}
	}
	
	#region Button Trigger
	public void BuildingButtonHandler() {											// 建構事件
		// Both chip buttons open the same get-chips panel.
		this.dfInfos_btn.Click += new MouseEventHandler(this.OnInfosClickHandler);
		this.dfChips_btn.Click += new MouseEventHandler(this.OnGetChipsClickHandler);
		this.dfGetChips_btn.Click += new MouseEventHandler(this.OnGetChipsClickHandler);
		this.dfRank_btn.Click += new MouseEventHandler(this.OnRankClickHandler);
	}
	
	public void EnableButtonHandler(bool _active) {									// 啟用
		this.dfInfos_btn.IsEnabled = _active;
		this.dfChips_btn.IsEnabled = _active;
		this.dfGetChips_btn.IsEnabled = _active;
		this.dfRank_btn.IsEnabled = _active;
	}
	
	public void RemoveButtonHandler() {											// 移除事件
		// Removing a newly built delegate works because delegates compare equal by target and
		// method.
		this.dfInfos_btn.Click -= new MouseEventHandler(this.OnInfosClickHandler);
		this.dfChips_btn.Click -= new MouseEventHandler(this.OnGetChipsClickHandler);
		this.dfGetChips_btn.Click -= new MouseEventHandler(this.OnGetChipsClickHandler);
		this.dfRank_btn.Click -= new MouseEventHandler(this.OnRankClickHandler);
	}

	private void OnInfosClickHandler(dfControl control, dfMouseEventArgs mouseEvent) {
		this.vOnInfosPanel();
		
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY,GA.LOBBYACTION_OPEN_SELFPROFILE);
	}
	
	private void OnGetChipsClickHandler(dfControl control, dfMouseEventArgs mouseEvent) {
		this.vOnGetChipsPanel();
		
		Funnel.FunnelSend(Funnel.FUNNEL_TO_BILL,string.Empty);
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY,GA.LOBBYACTION_GETCHIP);
	}
	
	//Level Ranking
	private void OnRankClickHandler(dfControl control, dfMouseEventArgs mouseEvent) {
		this.vOnRankPanel();
		
		FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY,GA.LOBBYACTION_RANK);
	}
	#endregion
	
	#region InfosPanel
	public void InfosSettings() {
		if (this.gameObject != null) {
			//EXP bar
			dfProgressBar _dfEXP = InfosButton_go.transform.FindChild("EXPbar").GetComponent<dfProgressBar>();
			
			BaseCamp baseCamp = BaseCamp.Instance;
			this.vPlayerGraphSetting();
			_dfEXP.Value = baseCamp.UserExperience;
			_dfEXP.MaxValue = baseCamp.UserNextExperience;
			
			this.dfInfos_btn.Text = baseCamp.UserNickname;
			// The result is the nickname, a line break, and "LV. 5" for level 5.
			this.dfInfos_btn.Text = this.dfInfos_btn.Text + "\n" + "LV. " + baseCamp.UserLevel.ToString();
			this.dfChips_btn.Text = AdjustmentModel.FormatNumber(baseCamp.GameChips.ToString());
			// Panels that were already created are refreshed as well.
			if (this.infosPanel != null) {
				this.infosPanel.InfosSettings();
			}
			
			if(this.getChipsPanel != null) {
				this.getChipsPanel.GameChips = baseCamp.GameChips;
			}
		}
	}
	
	private void vPlayerGraphSetting() {
		// A downloaded photo takes precedence over the default sprite name; if neither is set,
		// nothing changes.
		if (BaseCamp.Instance.UserDefaultPhoto.Length > 0 && BaseCamp.Instance.UserPhoto == null) {		//Set SpriteName
			dfSprite _dfSprite = InfosButton_go.transform.FindChild("DefaultGraphPhoto").GetComponent<dfSprite>();
			_dfSprite.SpriteName = BaseCamp.Instance.UserDefaultPhoto;
		} else if (BaseCamp.Instance.UserPhoto != null) {																//Set WebSprite
			dfWebSprite _dfWebSprite = InfosButton_go.transform.FindChild("WebGraphPhoto").GetComponent<dfWebSprite>();
			_dfWebSprite.Texture = BaseCamp.Instance.UserPhoto;
		}
	}
	
	private void vOnInfosPanel() {
		if(this.infosPanel == null) {
			// Loads "Prefab/LobbyPrefab/InfosPanel" through vAddPrefabPanel.
			infosPanel = vAddPrefabPanel("Infos").AddComponent<InfosData>();
			this.infosPanel.OffInfos += this.vOffInfos;
		} else {
			this.infosPanel.Show();
		}
		
		// Unlike the other panels, this one neither slides the lobby nor raises
		// EnableButtonEventHandler.
		EnableButtonStatus(2);
	}
	
	private void vOffInfos() {
		EnableButtonStatus(1);
	}
	
	#endregion
	
	#region GetChip
	
	public void OpenGetChipPanel()
	{
		this.vOnGetChipsPanel();
	}
	
	public void CloseGetChipPanel()
	{
		this.vOffGetChips();
	}
	
	private void vOnGetChipsPanel() {
		if(this.getChipsPanel == null) {
			this.getChipsPanel = this.vAddPrefabPanel("GetChips").AddComponent<GetChips>();
			this.getChipsPanel.OffPanel_evt += this.vOffGetChips;
		} else {
			this.getChipsPanel.Show();
		}
		
		LobbyTweenEffect.Instance.DFTweenMoveIn();
		this.EnableButtonEventHandler(false);
	}
	
	private void vOffGetChips() {
		// Reached from the panel's own close event, from ClosePurchasePage and from
		// CloseGetChipPanel; the panel must already exist.
		this.getChipsPanel.Hide();
		LobbyTweenEffect.Instance.DFTweenMoveOut();
		this.EnableButtonEventHandler(true);
	}
	#endregion
	
	#region Rank
	private void vOnRankPanel() 
	{
		if(this.rankPanel == null) 
		{
			this.rankPanel = vAddPrefabPanel("Rank").AddComponent<RankList>();
			this.rankPanel.OffRank += this.vOffRank;
			
			// The rank panel is sized to the screen and placed one screen width to the right, e.g.
			// (1280, 0) on a 1280-wide screen, matching the lobby's slide of one width to the
			// left.
			dfControl _dfControl = (this.rankPanel.transform).GetComponent<dfControl>();
			Vector2 size = _dfControl.GetManager().GetScreenSize();
			this.rankPanel.PanelSize = size;
			this.rankPanel.PanelPosition = new Vector2(size.x, 0f);
			
			// On first open the slide-in waits for RankList_data; a reopen slides in at once.
			StartCoroutine(OnGetLotteryRank());
		} 
		else 
		{
			this.rankPanel.Show();
			LobbyTweenEffect.Instance.DFTweenMoveIn();
		}
		this.EnableButtonEventHandler(false);
	}
	
	private IEnumerator OnGetLotteryRank()
	{
		yield return new WaitForEndOfFrame();
		
		GetLotteryRank();
	}
	
	//data transfer
	public Dictionary<string,object> RankList_data{
		// Write-only. Wraps the data and the current photo flag in a RankVO, passes it to the rank
		// panel (which must already exist) and slides the lobby in.
		set{
			var _vo = new RankVO();
			
			_vo.IsLoadPhoto = isRankLoadPhoto;
			_vo.RankData  = value;
			
			this.rankPanel.LotteryRankVO = _vo;
			
			LobbyTweenEffect.Instance.DFTweenMoveIn();
			
		}
	}
	
	public bool IsRankLoadPhoto {
		set {
			this.isRankLoadPhoto = value;
		}
	}
	
	private void vOffRank()
	{
		this.rankPanel.Hide();
		LobbyTweenEffect.Instance.DFTweenMoveOut();
		this.EnableButtonEventHandler(true);
	}
	#endregion
	
	private IEnumerator vDFTweenMoveIn()
	{
		yield return new WaitForSeconds(0.3f);
		LobbyTweenEffect.Instance.DFTweenMoveIn();
	}
	
	private GameObject vAddPrefabPanel(string _prefabStr) 
	{
		// For "Rank" this loads "Prefab/LobbyPrefab/RankPanel"; the copy is parented under
		// PopPanel_go.
		var _go = Instantiate(Resources.Load("Prefab/LobbyPrefab/" + _prefabStr + "Panel")) as GameObject;
		_go.transform.parent = PopPanel_go.transform;
		
		return _go;
	}
}
