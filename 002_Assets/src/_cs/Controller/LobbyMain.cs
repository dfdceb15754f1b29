/*
 * Runs the lobby screen: it wires the shared BaseCamp.Instance socket events and the Top, Middle
 * and Bottom panels together, loads the player's photo, and puts the startup pop-ups in order.
 * Start registers the socket handlers and initializes the panels. When NewbiePlay is 0 it then
 * asks the server for big banner, ad bonus, login bonus and scratch card data; otherwise it goes
 * straight to PlayNow. The replies drive CheckPopQue, which steps through daily bonus, ad bonus,
 * big banner and scratch card, using two bool lists to record which steps were reached and which
 * dialogs are still pending. Joining a game sends go_lobby and receives queue times. The
 * Socket_OnLobbyOLEH reply loads GameScene additively, conditionJoin is sent once that scene is
 * loaded, and Socket_OnInit tears the lobby down.
 */
using Ixvirex.Networking;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LobbyMain : MonoBehaviour
{
    /// <summary>
    /// Indexed by the number taken from a default photo's file name minus one, so that number must
    /// be 1 to 8; 1 selects "m1" and 8 selects "f4".
    /// </summary>
    private static readonly List<string> DEFAULT_PHOTO_TEXTURE_NAME = new List<string>(){"m1","m2","m3","m4","f1","f2","f3","f4"};
    public GameObject LobbyPanel_go;
    public GameObject PopPanel_go;
    private BaseCamp baseCamp;

    [SerializeField]
    private dfPanel bubbleFactory;
    public TopPanel TopPanel;
    public MiddlePanel MiddlePanel;
    public BottomPanel BottomPanel;
    private Vector2 dfTweenEndValue;
    /// <summary>
    /// An empty string means no join request has been made; vOnJoinGame stores the chip cost here
    /// as text, which makes IsJoinGame true, and vOnLevelWasLoaded sends the same text with
    /// conditionJoin.
    /// </summary>
    private string joinCostChips = string.Empty;
    public bool IsJoinGame { get { return !joinCostChips.Equals(string.Empty); } }

    private GameObject bigBannerPanel;
    /// <summary>
    /// Starts true and becomes false once the server reports no daily bonus or the daily bonus
    /// panel closes; until then a late ad reply waits, and OpenScratch holds back the scratch card.
    /// </summary>
    private bool dailyBonusShow = true;
    /// <summary>
    /// Set when the checkADBonus reply arrives; until then the "ad" step of CheckPopQue does
    /// nothing.
    /// </summary>
    private  bool rewardADDataGet = false;
    private  bool bigBannerDataGet = false;
    /// <summary>
    /// Holds the lobby_bigbanner reply: index 0 banner ID, 1 image URL, 2 banner type, 3 link URL,
    /// 4 message, which may be null.
    /// </summary>
    private object[] bigBannerData = new object[0];
    /// <summary>
    /// Guards vBuildingButtonHandler so that panel buttons are built only once, the first time the
    /// chain reaches the scratchCard step.
    /// </summary>
    private bool uiInit = false;
    [SerializeField]
    private GameObject mScratchCardObject;
    [SerializeField]
    private ScratchCardManager mScratchCardManager;
    [SerializeField]
    private ScratchTipScript mScratchTip;
    /// <summary>
    /// Last scratch card status reply; while it is empty, the scratchCard step shows no card.
    /// </summary>
    private object[] mScratchData = new object[0];
    public object[] HavedGetScratchCard { get { return mScratchData; } }
    /// <summary>
    /// While true, OpenScratch defers the scratch card if an earlier startup dialog is still
    /// pending; setting ScratchCardPop to false makes it show at once.
    /// </summary>
    private bool mScratchPopShow = true;
    public bool ScratchCardPop { set { mScratchPopShow = value; } }
    /// <summary>
    /// Slots are 0 daily bonus, 1 ad bonus, 2 big banner, 3 scratch card; a slot becomes true when
    /// its step is reached, and slot 2 lets the ad step avoid running the banner step twice.
    /// </summary>
    private List<bool> mLobbyDialogDataGetCheck = new List<bool>() { false, false, false, false };
    /// <summary>
    /// Same slots as the list above; true while that step's dialog may still open or is open, false
    /// once it is skipped or closed. OpenScratch reads slots 0 to 2.
    /// </summary>
    private List<bool> mLobbyDialogDataUnOpenCheck = new List<bool>() { true, true, true, true };
   
    // Use this for initialization
    void Start()
    {
        // The singleton must be cached first, and the handlers registered before any request below
        // is sent, so that no reply arrives with nobody listening.
        baseCamp = BaseCamp.Instance;
        RegisterSocketEvent();
        Funnel.FunnelSend(Funnel.FUNNEL_SUCCESS_TO_LOBBY, string.Empty);
        FunnelManager.Instance.GA_ViewTracking(GA.VIEW_LOBBY);
        SoundManager.Instance.Play(SoundTypeEnum.Music, "GameMix");
       
        // StartCoroutine runs the iterator up to its first yield at once, so the default-photo and
        // cached-photo paths finish before vLobbyInit runs; only the download path completes
        // later.
        StartCoroutine(vPlayerGraphSetting());
        vLobbyInit();
       

        //新手狀態下
        if (this.baseCamp.NewbiePlay == 0)
        {
            //  詢問 Bigbanner
            baseCamp.Send("lobby_bigbanner");
            //  詢問 AD 狀態
            baseCamp.Send("checkADBonus");

            // The checkLoginBonus reply starts the pop-up chain in vOnCheckLoginBonus; the
            // scratchCardNum reply only updates the tip count in ScratchCardSet.
            baseCamp.Send("checkLoginBonus");
            baseCamp.Send("scratchCardNum");
        }
        else
        {
            // A nonzero NewbiePlay value is passed on to PlayNow, and every startup request and
            // pop-up is skipped; the funnel calls record the device ID and country instead.
            this.MiddlePanel.PlayNow(this.baseCamp.NewbiePlay);

            Funnel.FunnelSend(Funnel.FUNNEL_USERINFO, Platform.DeviceUUID);
            Funnel.FunnelSend(Funnel.FUNNEL_COUNTRY, NetworkManager.Instance.Country);
            FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY,GA.LOBBYACTION_NEWBIE_AUTO_TOGAME);
        }

    }

    #region Init Settings

    /// <summary>
    /// Initializes the three panels before subscribing to them. Every enable-button request from
    /// the panels, DialogManager and the scratch card manager goes through vEnableButtonHandler, so
    /// that all lobby buttons lock and unlock together.
    /// </summary>
    private void vLobbyInit()
    {
        //初始化頂部版塊
        TopPanel.Init();
        //初始化中間版塊
        MiddlePanel.Init();
        //初始化底部
        BottomPanel.Init();
        //將三個板塊開關事件給Main管理
        TopPanel.EnableButtonEventHandler += vEnableButtonHandler;
        // The same handler on every source means any one of them can lock the whole lobby,
        // including the bubble factory.
        MiddlePanel.EnableButtonEventHandler += vEnableButtonHandler;
        BottomPanel.EnableButtonEventHandler += vEnableButtonHandler;
        // BottomPanel alone sends a numeric status, which vEnableButtonStatus turns into a lock
        // mode.
        BottomPanel.EnableButtonStatus += vEnableButtonStatus;
        DialogManager.Instance.EnableButtonEventHandler += vEnableButtonHandler;
        mScratchCardManager.EnableButtonEventHandler += vEnableButtonHandler;
        TopPanel.OnSendInviteCode += vOnSendInviteCode;
        // OnJoinGame and OffJoinGame are the start and cancel of the go_lobby, conditionJoin and
        // joinAbort exchange handled below.
        MiddlePanel.OnJoinGame += vOnJoinGame;
        MiddlePanel.OffJoinGame += vOffJoinGame;
        //當底板請求彩金賽排行榜
        BottomPanel.GetLotteryRank += vGetLotteryRank;
        //當某彈跳視窗開啟
        baseCamp.OnDialogPanelShow += BottomPanel.ClosePurchasePage;
        // Any dialog opening closes the purchase page and the queue panel; vSocketGInit removes
        // both hooks before the lobby is destroyed.
        baseCamp.OnDialogPanelShow += MiddlePanel.CloseQueuePanel;

        //設定廣告服務的UserID
        AdManager.Instance.SetRewardAd(baseCamp.UserID);
        //中間板塊轉跳至取得籌碼頁面
        MiddlePanel.ToBill = BottomPanel.OpenGetChipPanel;
        //底部板塊的更新排行榜時 是否需要重新下載頭像
        BottomPanel.IsRankLoadPhoto = true;
    }

    /// <summary>
    /// Chooses the player's photo from UserSnapshot, split on '/'. When the second-to-last segment
    /// is "default_pic", a built-in texture name is picked. Otherwise it uses a base64 texture
    /// cached in PlayerPrefs under the user ID, or downloads the image, caches it and applies it.
    /// The snapshot needs at least two '/' separators, or the index at split.Length - 2 is out of
    /// range.
    /// </summary>
    private IEnumerator vPlayerGraphSetting()
    {
        string[] split = baseCamp.UserSnapshot.Split('/');
        if (split[split.Length - 2] == "default_pic")
        {
            // A last segment such as "p-3.png" splits on '-' and '.' into "p", "3", "png";
            // pngSplit[1] is then "3", which selects list entry 2, "m3".
            string[] pngSplit = split[split.Length - 1].Split('-', '.');
            print(pngSplit[1]);
            baseCamp.UserDefaultPhoto = DEFAULT_PHOTO_TEXTURE_NAME[Convert.ToInt32(pngSplit[1]) - 1];
        }
        else
        {
            // Becomes true only when a stored URL exists and differs from the current snapshot;
            // the stale key is then deleted, so the cache branch is skipped and the download
            // replaces both keys.
            bool needDownloadPhoto = false;
            Texture2D myPicture = new Texture2D(256, 256, TextureFormat.RGB24, false);


            if (PlayerPrefs.HasKey("photo_url_" + baseCamp.UserID))
            {
                if (PlayerPrefs.GetString("photo_url_" + baseCamp.UserID) == baseCamp.UserSnapshot)
                {
                    needDownloadPhoto = false;
                }
                else
                {
                    needDownloadPhoto = true;
                    PlayerPrefs.DeleteKey("photo_url_" + baseCamp.UserID);
                }
            }


            // With no stored URL but a stored texture, the cached texture is still used; LoadImage
            // resizes the 256x256 placeholder to the image's own size.
            if (!needDownloadPhoto && PlayerPrefs.HasKey("photo_texture_" + baseCamp.UserID))
            {
                
                try
                {
                    myPicture.LoadImage(Convert.FromBase64String(PlayerPrefs.GetString("photo_texture_" + baseCamp.UserID)));
                    baseCamp.UserPhoto = myPicture;
                    RefreshInfos();
                }
                catch (Exception)
                {
                   
                }
                yield break;
            }
            
            // Downloads from the snapshot URL; on any error the request is disposed and UserPhoto
            // keeps its previous value.
            WWW request = new WWW(BaseCamp.Instance.UserSnapshot);
            yield return request;
            if (!string.IsNullOrEmpty(request.error))
            {
                request.Dispose();
                yield break;
            }
            // Both the URL and the raw bytes, as base64, are stored so that the next start with an
            // unchanged snapshot takes the cache branch.
            PlayerPrefs.SetString("photo_url_" + baseCamp.UserID, baseCamp.UserSnapshot);
            PlayerPrefs.SetString("photo_texture_" + baseCamp.UserID, Convert.ToBase64String(request.bytes));
            Texture2D _photoTexture = request.texture;
            request.Dispose();
            baseCamp.UserPhoto = _photoTexture;
            RefreshInfos();
            
        }
    }

    /// <summary>
    /// These are events on the BaseCamp singleton, so they must be detached here or they would keep
    /// calling into this destroyed lobby.
    /// </summary>
    void OnDestroy()
    {
        vRemoveSocketEventHandler();
    }

    /// <summary>
    /// Called from vSocketGInit: it hides the lobby, detaches the panel button handlers, and then
    /// destroys the whole root hierarchy, which in turn triggers OnDestroy.
    /// </summary>
    private void vLobbyDestroy()
    {
        gameObject.SetActive(false);
        vRemoveButtonHandler();
        Destroy(transform.root.gameObject);
    }

    #endregion Init Settings

    #region Socket Event Handler

    /// <summary>
    /// Every += here has a matching -= in vRemoveSocketEventHandler; a handler added to one list
    /// and not the other would stay attached to BaseCamp after the lobby is gone.
    /// </summary>
    private void RegisterSocketEvent()
    {
        baseCamp.Socket_OnCheckLoginBonus += vOnCheckLoginBonus;
        baseCamp.Socket_OnGetLoginBonus += vGetLoginBonus;
        baseCamp.Socket_OnCheckADBonus += vOnCheckADBonus;
        baseCamp.Socket_OnGetADBonus += vGetADBonus;

        baseCamp.Socket_OnLobbyBigbanner += vOnCheckBigBanner;
        baseCamp.Socket_OnNotify += vOnNotify;
        baseCamp.OnGameChipsChange += vOnGameChipsChange;
        baseCamp.Socket_OnGetFBLikeBonus += vOnGetFBLikeBonus;
        baseCamp.Socket_OnSetUserData += vOnSetUserData;
        baseCamp.Socket_OnSessionStatus += vOnSessionStatus;
        baseCamp.Socket_OnLobbyOLEH += vSocketLobbyOLEH;

        baseCamp.Socket_OnInviteMe += vOnInviteMe;
        baseCamp.Socket_OnInviteEnter += vOnInviteEnter;
        baseCamp.Socket_OnGetLotteryRank += vOnGetLotteryRank;
        baseCamp.Socket_OnGoLobby += vSocketGoLobby;
        baseCamp.Socket_OnConditionJoin += vSocketConditionJoin;
        baseCamp.Socket_OnSJS2 += vOnSJS2;
        baseCamp.Socket_OnInit += vSocketGInit;
        baseCamp.Socket_OnRCOK +=OnRCOK;
        baseCamp.Socket_OnScratchCardNum += ScratchCardSet;
        baseCamp.Socket_OnScratchCardStatus += OpenScratch;

    }
    private void vRemoveSocketEventHandler()
    {
        //移除socket登入相關事件
        baseCamp.Socket_OnCheckLoginBonus -= vOnCheckLoginBonus;
        baseCamp.Socket_OnGetLoginBonus -= vGetLoginBonus;
        baseCamp.Socket_OnCheckADBonus -= vOnCheckADBonus;
        baseCamp.Socket_OnGetADBonus -= vGetADBonus;

        baseCamp.Socket_OnLobbyBigbanner -= vOnCheckBigBanner;
        baseCamp.Socket_OnNotify -= vOnNotify;
        baseCamp.OnGameChipsChange -= vOnGameChipsChange;
        baseCamp.Socket_OnGetFBLikeBonus -= vOnGetFBLikeBonus;
        baseCamp.Socket_OnSetUserData -= vOnSetUserData;
        baseCamp.Socket_OnSessionStatus -= vOnSessionStatus;
        baseCamp.Socket_OnLobbyOLEH -= vSocketLobbyOLEH;

        baseCamp.Socket_OnInviteMe -= vOnInviteMe;
        baseCamp.Socket_OnInviteEnter -= vOnInviteEnter;
        baseCamp.Socket_OnGetLotteryRank -= vOnGetLotteryRank;
        baseCamp.Socket_OnGoLobby -= vSocketGoLobby;
        baseCamp.Socket_OnConditionJoin -= vSocketConditionJoin;
        baseCamp.Socket_OnSJS2 -= vOnSJS2;
        baseCamp.Socket_OnInit -= vSocketGInit;
        baseCamp.Socket_OnRCOK -= OnRCOK;
        baseCamp.Socket_OnScratchCardNum -= ScratchCardSet;
        baseCamp.Socket_OnScratchCardStatus -= OpenScratch;
    }


    /// <summary>
    /// The server's answer arrives in vOnInviteEnter; the short message shows only while waiting.
    /// </summary>
    private void vOnSendInviteCode(string _inviteCode)
    {
        BaseCamp.Instance.Send("invite_enter", _inviteCode);
        DialogManager.Instance.SimpleMessage("Sending invite code...", 2.2f);
    }
    /// <summary>
    /// For example, a cost of 500 is stored as "500" and sent with go_lobby. From then on
    /// IsJoinGame is true, which also blocks the ad and big banner pop-ups.
    /// </summary>
    private void vOnJoinGame(int _joinCostChips)
    {
        joinCostChips = _joinCostChips.ToString();
        baseCamp.Send("go_lobby", "0", joinCostChips, "1");
    }

    /// <summary>
    /// Cancels a join: it tells the server, resets QueueTime to -1, cancels the join in BaseCamp
    /// and detaches every socket handler. If a GameMain object is already in the scene, that object
    /// is asked to return to the lobby.
    /// </summary>
    private void vOffJoinGame()
    {
        baseCamp.Send("joinAbort");
        FunnelManager.Instance.GA_EventTracking(GA.EVENT_LOBBY,GA.VIEW_LOBBY_TOGAME_BACK);
        DialogManager.Instance.SimpleMessage("Back to Lobby, Please Wait...", "OK");
        MiddlePanel.QueueTime = -1;
        this.baseCamp.CancelJoin();

        vRemoveSocketEventHandler();
        GameObject overGameObj = GameObject.Find("GameMain");
        if (overGameObj != null)
        {
            GameMain overGameMain = overGameObj.GetComponent<GameMain>();
            overGameMain.ReturnToLobby();
        }
    }
    /// <summary>
    /// 取得彩金賽名次
    /// </summary>
    private void vGetLotteryRank()
    {
        // This loading dialog is hidden by vOnGetLotteryRank when rank data arrives.
        DialogManager.Instance.SimpleLoading("Loading...", false);

        baseCamp.Send("getLotteryRank");
        FunnelManager.Instance.GA_ViewTracking(GA.VIEW_LOBBY_RANKLOADING);
    }

    #endregion Socket Event Handler

    #region Enable Button Handler

    private void vBuildingButtonHandler()
    {
        // Runs once, from the scratchCard step of CheckPopQue, so the panels' buttons are only
        // wired after the startup pop-ups have been worked through.
        Debug.Log(".....................大廳初始化");
        this.TopPanel.BuildingButtonHandler();
        this.MiddlePanel.BuildingButtonHandler();
        this.BottomPanel.BuildingButtonHandler();
    }

    /// <summary>
    /// Modes 0 and 1 go through vEnableButtonHandler, which also toggles the bubble factory; mode 2
    /// locks only the panel buttons and leaves the bubble factory as it is; other values do
    /// nothing.
    /// </summary>
    private void vEnableButtonStatus(int _value)
    {
        switch (_value)
        {
            case 0:
                //主要用於結束遊戲 按下離開等按鈕
                vEnableButtonHandler(false);
                break;
            case 1:
                //主要用於購買後 更新CHIP或 頭像 Facebook Service的按鈕開啟
                vEnableButtonHandler(true);
                break;
            case 2:
                //各板塊不會關閉 但是各項功能按鈕會全效關閉
                TopPanel.EnableButtonHandler(false);
                MiddlePanel.EnableButtonHandler(false);
                BottomPanel.EnableButtonHandler(false);
                break;
        }
    }

    /// <summary>
    /// One switch for all three panels plus the bubble factory, so their states never drift apart.
    /// </summary>
    private void vEnableButtonHandler(bool _active)
    {
        TopPanel.EnableButtonHandler(_active);
        MiddlePanel.EnableButtonHandler(_active);
        BottomPanel.EnableButtonHandler(_active);
        bubbleFactory.IsVisible = _active;
    }

    #endregion Enable Button Handler

    #region Panel Manager
    /// <summary>
    /// 讀取彈跳框
    /// </summary>
    /// <param name="_prefabStr"></param>
    /// <returns></returns>
    private GameObject vAddPrefabPanel(string _prefabStr)
    {
        // A name such as "DailyBonus" loads "Prefab/LobbyPrefab/DailyBonusPanel"; the instance is
        // parented under PopPanel_go so that it shows in the pop-up layer.
        GameObject tempPanel = Instantiate(Resources.Load("Prefab/LobbyPrefab/" + _prefabStr + "Panel")) as GameObject;
        tempPanel.transform.parent = PopPanel_go.transform;
        return tempPanel;
    }

    private void vRemoveButtonHandler()
    {
        TopPanel.RemoveButtonHandler();
        MiddlePanel.RemoveButtonHandler();
        BottomPanel.RemoveButtonHandler();
    }

    #endregion Panel Manager

    #region Action Method
    /// <summary>
    /// 修改個人資訊
    /// </summary>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    void vOnSetUserData(int arg1, object[] arg2)
    {
        // Only result code 1 counts as a successful edit; any other code is ignored without a
        // message.
        if (arg1 == 1)
        {
            RefreshInfos();
            DialogManager.Instance.SimpleMessage("Edit successful!", 2.2f);
        }
    }

    public void RefreshInfos()
    {
        BottomPanel.InfosSettings();
        TopPanel.InfosSettings();
    }

    /// <summary>
    /// Performs the same refresh as RefreshInfos but shows no message.
    /// </summary>
    void vOnSessionStatus(int arg1, object[] arg2)
    {
        BottomPanel.InfosSettings();
        TopPanel.InfosSettings();
    }

    void vOnInviteMe(int arg1, object[] arg2)
    {
        // The raw payload is handed to TopPanel, which decides how to show it.
        TopPanel.InviteMe_info = arg2;
    }

    void vOnInviteEnter(int arg1, int arg2)
    {
        // A result of 1 means the code was accepted; money_status is requested so that the chip
        // count picks up any reward.
        if (arg2 == 1)
        {
            baseCamp.Send("money_status", "0");
            DialogManager.Instance.SimpleMessage("Sent successfully!", 2.2f);
            TopPanel.InviteEnter_success();
        }
        else
        {
            DialogManager.Instance.SimpleMessage("Exchange failed, please enter correct code", 2.2f);
        }
    }

    /// <summary>
    /// 進場結果
    /// goState 0代表進場失敗 顯示錯誤訊息並返回大廳
    /// </summary>
    void vSocketGoLobby(int arg1, object[] arg2)
    {
        // A null payload is ignored. Index 0 equal to "0" means the join failed, and index 1 holds
        // the error text; any other state needs nothing here.
        if (arg2 == null)
        {
            return;
        }
        string goState = arg2[0].ToString();

        if (goState == "0")
        {
            string msg = arg2[1].ToString();
            string title = "Error";
            string okBtnStr = "OK";
            DialogManager.Instance.DialogShow(GA.VIEW_LOBBY, title, "<font size=25>"+msg+"</font>", okBtnStr, DialogManager.Instance.DialogHide);
            // Stops and reverses the lobby tweens and closes the simple and animation dialogs,
            // leaving only the error dialog on screen.
            LobbyTweenEffect.Instance.StopAllDFTween();
            LobbyTweenEffect.Instance.DFTweenMoveOut();

            DialogManager.Instance.SimpleDialogHide();
            DialogManager.Instance.AnimationDialogHide();
            // -2 marks a failed join, distinct from the -1 that vOffJoinGame and vSocketGInit set.
            MiddlePanel.QueueTime = -2;
            return;
        }
    }

    /// <summary>
    /// 所有資料皆準備完成,可以進入遊戲了
    /// </summary>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    void vSocketLobbyOLEH(int arg1, object[] arg2)
    {
        //載入GameScene
        baseCamp.LoadLevelAdditive("GameScene");
        //觀察好了當Gme Scene被Load後才執行
        baseCamp.OnLevelWasLoaded += vOnLevelWasLoaded;
    }

    /// <summary>
    /// 排隊
    /// </summary>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    void vSocketConditionJoin(int arg1, object[] arg2)
    {
        // Index 0 is the wait time as text; for example "30" sets QueueTime to 30. Convert.ToInt32
        // throws on non-numeric text.
        string takeTime = arg2[0].ToString();
        MiddlePanel.QueueTime = Convert.ToInt32(takeTime);
    }

    /// <summary>
    /// 倒數結束 前面已經初始化
    /// </summary>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    void vSocketGInit(int arg1, object[] arg2)
    {
        // The lobby ends here: the queue is cleared, the hooks added in vLobbyInit for dialogs are
        // removed, and then vLobbyDestroy runs; the socket handlers are detached later, in
        // OnDestroy.
        MiddlePanel.QueueTime = -1;
        baseCamp.OnDialogPanelShow -= BottomPanel.ClosePurchasePage;
        baseCamp.OnDialogPanelShow -= MiddlePanel.CloseQueuePanel;
        DialogManager.Instance.EnableButtonEventHandler -= vEnableButtonHandler;
        vLobbyDestroy();
    }

    /// <summary>
    /// 監督GameScene被Load
    /// 這是避免LevelWasLoaded事件 解除兩次
    /// </summary>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    void vOnLevelWasLoaded(string arg1, string arg2)
    {
        //一開始是GameObject是否等於大廳根節點
        if (arg1 == transform.root.gameObject.name)
        {
            // Only a load reporting this lobby's root name counts. The handler removes itself at
            // that point, so each subscription made in vSocketLobbyOLEH sends conditionJoin once.
            baseCamp.OnLevelWasLoaded -= vOnLevelWasLoaded;
            // Sends the ticket total together with the join cost stored by vOnJoinGame.
            baseCamp.Send("conditionJoin", MiddlePanel.TotalTickets, joinCostChips);
        }
            
    }

    /// <summary>
    /// sjs
    /// </summary>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    void vOnSJS2(int arg1, object[] arg2)
    {
        // Both entries must be numeric strings; "as string" yields null for any other type, and
        // int.Parse then throws.
        string newTickets = arg2[0] as string;
        string sjsID = arg2[1] as string;
        MiddlePanel.OnSJS2(int.Parse(newTickets),int.Parse(sjsID));
    }
    /// <summary>
    /// 離開排隊
    /// </summary>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    void vJoinAbort(int arg1, object[] arg2)
    {
        print("離開配桌");
    }

    /// <summary>
    /// 獲取彩金賽排行榜實作
    /// </summary>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    void vOnGetLotteryRank(int arg1, Dictionary<string, object> arg2)
    {
        // A null reply shows a message in place of the rank list; otherwise the loading dialog
        // opened by vGetLotteryRank is hidden and the data goes to BottomPanel.
        if (arg2 == null)
        {
            DialogManager.Instance.SimpleMessage("Server No Data...", 2.2f);
            return;
        }
        DialogManager.Instance.SimpleDialogHide();
        BottomPanel.RankList_data = arg2;
    }

    /// <summary>
    /// 通知消息
    /// </summary>
    /// <param name="arg1"></param>
    /// <param name="arg2">
    /// title detail isButtonShow okBtnStr
    /// </param>
    void vOnNotify(int arg1, object[] arg2)
    {
        if (arg2 == null)
        {
            return;
        }

        // Reads index 1 title, 2 detail, 3 button mode and 5 OK label, so the payload needs at
        // least six entries; indexes 0 and 4 are not read.
        string title = arg2[1].ToString();
        string detail = arg2[2].ToString();
        string isButtonShow = arg2[3].ToString();
        string okBtnStr = arg2[5].ToString();

        // The mode picks what OK does: "0" closes the dialog, "1" opens the chip page, "3" calls
        // PlayNow(2), "5" opens settings tab 1; any other mode shows no dialog.
        switch (isButtonShow)
        {
            case "0":
                DialogManager.Instance.DialogShow(GA.VIEW_LOBBY, title, detail, okBtnStr, DialogManager.Instance.DialogHide);
                break;

            case "1":
                DialogManager.Instance.DialogShow(GA.VIEW_LOBBY, title, detail, okBtnStr, BottomPanel.OpenGetChipPanel);
                break;
            case "3":
                DialogManager.Instance.DialogShow(GA.VIEW_LOBBY, title, detail, okBtnStr, () => MiddlePanel.PlayNow(2));
                break;

            case "5":
                DialogManager.Instance.DialogShow(GA.VIEW_LOBBY, title, detail, okBtnStr, () => TopPanel.OpenSettings(1));
                break;
        }
    }

    /// <summary>
    /// 籌碼更改
    /// </summary>
    /// <param name="arg1"></param>
    void vOnGameChipsChange(int arg1)
    {
        BottomPanel.InfosSettings();
    }

    /// <summary>
    /// 分享成功
    /// </summary>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    void vOnGetFBLikeBonus(int arg1, object[] arg2)
    {
        // After the page opens, money_status is requested so that the chip display picks up the
        // bonus.
        Application.OpenURL(BaseCamp.TAMBOLA_FB_URL);
        baseCamp.Send("money_status", "0");
    }

    /// <summary>
    /// 每日登入獎勵
    /// </summary>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    void vOnCheckLoginBonus(int arg1, object[] arg2)
    {
        // First step of the pop-up chain. A reply of "1" opens the DailyBonus panel, and
        // CloseDailyBonousPanel later continues the chain; any other reply marks the step done and
        // goes straight to the ad step.
        mLobbyDialogDataGetCheck[0] = true;
        mLobbyDialogDataUnOpenCheck[0] = true;    
        string bonusString = arg2[0] as string;
        if (bonusString == "1")
        {
            vAddPrefabPanel("DailyBonus");
        }
        else
        {
            dailyBonusShow = false;
            mLobbyDialogDataUnOpenCheck[0] = false;
            CheckPopQue("ad");
        }
    }

    void vOnCheckADBonus(int arg1, object[] arg2)
    {
        // Count, money and limit are stored as strings in BaseCamp. If the daily bonus has already
        // been resolved, the ad step runs now; otherwise the chain reaches it when the daily bonus
        // closes.
        baseCamp.ADRewardCount = arg2[0].ToString();
        baseCamp.ADRewardMoney = arg2[1].ToString();
        baseCamp.ADRewardLimit = arg2[2].ToString();
        rewardADDataGet = true;
        if (!dailyBonusShow)
        {
            CheckPopQue("ad");
        }
    }

    private void vCheckAdDone()
    {
        // OK callback of the ad dialog: it marks the ad step done and claims the bonus, whose
        // reply arrives in vGetADBonus. The big banner step is driven by its own reply in
        // vOnCheckBigBanner, not from here.
        mLobbyDialogDataUnOpenCheck[1] = false;
        baseCamp.Send("getADBonus");
    }
    /// <summary>
    /// 打開Bigbanner
    /// </summary>
    void vOnCheckBigBanner(int arg1, object[] arg2)
    {
        // The banner step runs as soon as its data arrives, whichever earlier dialog is showing.
        bigBannerData = arg2;
        bigBannerDataGet = true;
        CheckPopQue("bigBanner");
    }

    private void OnLobbyBigbanner()
    {
        // Index 4 may be null, in which case an empty message is passed on.
        string bannerMsg = bigBannerData[4] != null ? bigBannerData[4].ToString() : string.Empty;
        string linkURL = bigBannerData[3].ToString();
        string bannerType = bigBannerData[2].ToString();
        string bannerURL = bigBannerData[1].ToString();
        string bannerID = bigBannerData[0].ToString();
        bigBannerPanel = vAddPrefabPanel("BigBanner");

        bigBannerPanel.GetComponent<BigBanner>().LoadBanner(bannerID, bannerURL, linkURL, bannerType, bannerMsg);
        // The banner type picks the click action: "1" chip page, "3" PlayNow(2), "5" settings tab
        // 1, "23" runs the bigBanner step again; other types get no lobby action here.
        switch (bannerType)
        {
            case "1":
                bigBannerPanel.GetComponent<BigBanner>().ExecuteLobby_evt = (control, mouseEvent) => { BottomPanel.OpenGetChipPanel(); };
                break;
            case "3":
                bigBannerPanel.GetComponent<BigBanner>().ExecuteLobby_evt = (control, mouseEvent) => { MiddlePanel.PlayNow(2); };
                break;
            case "5":
                bigBannerPanel.GetComponent<BigBanner>().ExecuteLobby_evt = (control, mouseEvent) => { TopPanel.OpenSettings(1); };
                break;
            case "23":
                bigBannerPanel.GetComponent<BigBanner>().ExecuteLobby_evt = (control, mouseEvent) =>  { CheckPopQue("bigBanner"); return; };
                break;
            default:
                break;
        }
    }

    void vGetLoginBonus(int arg1, object[] arg2)
    {

    }

    void vGetADBonus(int arg1, object[] arg2)
    {
        // Index 1 holds the chips added. The count is then set to "-1", so a later ad step parses
        // -1, which is not above 0, and skips the dialog.
        int addChips = int.Parse(arg2[1].ToString());
        baseCamp.GameChips += addChips;
        BottomPanel.InfosSettings();
        baseCamp.ADRewardCount = "-1";
    }

    /// <summary>
    /// Runs one step of the startup pop-up chain by name; each step either opens its dialog, whose
    /// closing continues the chain, or marks itself done and calls the next step directly.
    /// </summary>
    public void CheckPopQue(string _checkTarget)
    {
        switch (_checkTarget)
        {
            // This step needs the checkADBonus data. A count of "2" with no pending join opens the
            // dialog; "0" or "-1" marks the step done and moves on to bigBanner, unless that step
            // was already reached.
            case "ad":
                mLobbyDialogDataGetCheck[1] = true;
                mLobbyDialogDataUnOpenCheck[1] = true;
                if (rewardADDataGet)
                {
                    if (int.Parse(baseCamp.ADRewardCount) > 0&&!IsJoinGame)
                    {
                        MenuButtonManager.Instance.OpenDialogGUI(CommandDialogManager.DialogType.OneBtn, "You took " + baseCamp.ADRewardCount + " chances to get free chips and get " + baseCamp.ADRewardMoney + " chips in total!", this.vCheckAdDone);
                        
                    }
                    else
                    {
                        mLobbyDialogDataUnOpenCheck[1] = false;
                        if (!mLobbyDialogDataGetCheck[2])
                        { CheckPopQue("bigBanner"); }
                    }
                }
                break;
            // Shows the banner only when data is present and no join is pending, hiding a visible
            // scratch card first so that the banner is not layered under it; otherwise it moves on
            // to the scratch card step.
            case "bigBanner":
                mLobbyDialogDataGetCheck[2] = true;
                mLobbyDialogDataUnOpenCheck[2] = true;
                if (bigBannerDataGet && !IsJoinGame)
                {
                    if (mScratchCardObject.GetComponent<dfControl>().IsVisible)
                    {
                        mScratchCardObject.GetComponent<dfControl>().IsVisible = false;
                    }

                    OnLobbyBigbanner();
                }
                else
                {
                    mLobbyDialogDataUnOpenCheck[2] = false;
                    CheckPopQue("scratchCard");
                }
                break;
            // When scratch data exists, it shows the card, hands over the data, scales the content
            // from 0.1 up to 1 over 0.4 seconds with ease-out-back, and registers the card with
            // the back-button queue.
            case "scratchCard":
                mLobbyDialogDataGetCheck[3] = true;
                if (mScratchData.Length > 0)
                {
                    ScratchCardManager mScratchCard = mScratchCardObject.GetComponent<ScratchCardManager>();
                    mScratchCardObject.GetComponent<dfControl>().IsVisible = true;
                    mScratchCardObject.GetComponent<ScratchCardManager>().ProgressData = mScratchData;
                    dfPanel contentObj =
                    mScratchCardObject.transform.FindChild("Content").GetComponent<dfPanel>();
                    popupTween = TweenComponentExtensions.TweenScaleFrom(contentObj, new Vector3(0.1f, 0.1f, 0.1f))
                        .SetEndValue(Vector3.one)
                        .SetEasing(DaikonForge.Tween.TweenEasingFunctions.EaseOutBack)
                        .SetDuration(0.4f)
                        .OnCompleted(this.OnTweenScaleCompleted);
                    popupTween.Play();
                    BaseCamp.MENU_BUTTON.AddBackQueue(mScratchCard);
                }
                // Whether or not a card was shown, the first pass through this step builds the
                // panel buttons.
                if (!uiInit)
                {
                    uiInit = true;
                    vBuildingButtonHandler();
                }
                break;
        }
        

    }

    /// <summary>
    /// Kept in a field so that the completion callback can stop the same tween that was started.
    /// </summary>
    DaikonForge.Tween.TweenBase popupTween = null;
    private void OnTweenScaleCompleted(DaikonForge.Tween.TweenBase sender)
    {
        popupTween.Stop();
    }

    /// <summary>
    /// Continues the chain from the daily bonus step to the ad step.
    /// </summary>
    public void CloseDailyBonousPanel()
    {
        dailyBonusShow = false;
        mLobbyDialogDataUnOpenCheck[0] = false;
        CheckPopQue("ad");
    }

    /// <summary>
    /// Continues the chain from the big banner step to the scratch card step.
    /// </summary>
    public void CloseBigPanelPanel()
    {
        mLobbyDialogDataUnOpenCheck[2] = false;
        CheckPopQue("scratchCard");
    }
    /// <summary>
    /// Forwards the event to MiddlePanel, which handles it.
    /// </summary>
    private void OnRCOK(int arg)
    {
        print("Close Dialog!!!!");
        MiddlePanel.OnRC_GoLobby();
    }
    #endregion Action Method

    private void ScratchCardSet(int arg1, object[] arg2)
    {
        // Index 0 is the card count as text, shown by the tip.
        string scratchNum = arg2[0] as string;
        mScratchTip.ScratchCardNum = scratchNum;
        
    }
    private void OpenScratch(int arg1, object[] arg2)
    {
        string statusId = arg2[0] as string;
        // A non-empty status ID means data arrived, and it is stored. The card opens at once
        // unless ScratchCardPop is on and the daily bonus or any of slots 0 to 2 is still pending;
        // in that case the scratchCard step shows it later.
        if (statusId.Length > 0)
        {
            DialogManager.Instance.SimpleDialogHide();
            mScratchData = arg2;
            if (mScratchPopShow && (dailyBonusShow || mLobbyDialogDataUnOpenCheck[0] || mLobbyDialogDataUnOpenCheck[1] || mLobbyDialogDataUnOpenCheck[2]))
            { }
            else
            { CheckPopQue("scratchCard"); }
        }
        else
        {
            // An empty status ID is treated as a server failure and shows a retry message.
            DialogManager.Instance.SimpleDialogHide();
            string title = "Error";
            string okBtnStr = "OK";
            DialogManager.Instance.DialogShow(GA.VIEW_LOBBY, title, "Please Try Again Later..", okBtnStr, DialogManager.Instance.DialogHide);
        }
    }

    /// <summary>
    /// Shows the scratch card directly with an empty progress array, bypassing the pop-up chain.
    /// </summary>
    private void TestScratch()
    {
        DialogManager.Instance.SimpleDialogHide();
        mScratchCardObject.GetComponent<dfControl>().IsVisible = true;
        object[] args = new object[0];
        mScratchCardObject.GetComponent<ScratchCardManager>().ProgressData = args;
    }
}
