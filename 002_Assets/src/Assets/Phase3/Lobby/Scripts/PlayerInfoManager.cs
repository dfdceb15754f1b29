/*
 * Builds the in-game player strip and a press-and-hold info popup from a list of per-player object
 * arrays, then fills in every player's photo one at a time. The PlayerData property must be set
 * first; SetPlayerInfo then puts the local player on SelfImg and every other player in a prefab in
 * the scroll panel. It records each PlayerData component in PlayerList under that player's index
 * and queues that player's image URL. PhotoSetThread and loadTexture pass control back and forth
 * through the shared mPlayerPhotoDownloadIndex until all photos are resolved, then publish the
 * textures and fallback sprite names to GameMain. Mouse handlers show or hide the popup for the
 * pressed player, and ReFreshInfo updates claim flags while it is open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerInfoManager : MonoBehaviour
{
    public GameMain GameMain;
    public dfPanel PlayerInfoPanel;
    public dfScrollPanel InfoScrollPanel;
    public GameObject PlayerImgPrefab;
    public dfPanel InfoPopPanel;
    public dfLabel NickName;
    public dfLabel Level;
    public dfLabel Money;
    public dfLabel TickNum;
    public dfControl SelfImg;
    public dfWebSprite PlayerImg;
    public dfSprite PopDefaultImg;
    public List<dfLabel> ClaimStateGroup;

    /// <summary>
    /// Control whose popup is open; ReFreshInfo repaints only when a claim update matches this
    /// control's name.
    /// </summary>
    private dfControl NowPlayer;
    /// <summary>
    /// Position in PlayerPhotoList and PlayerList of the photo being resolved; each step of the
    /// photo chain advances it by one.
    /// </summary>
    private int mPlayerPhotoDownloadIndex;
    private int mSelfIndex;
    private System.Diagnostics.Stopwatch mLoadImgSwatch;
    /// <summary>
    /// A default-photo filename carries a 1-based number that picks an entry here, so 1 maps to
    /// "m1" and 8 maps to "f4".
    /// </summary>
    private static readonly List<string> DEFAULT_PHOTO_TEXTURE_NAME = new List<string>{"m1","m2","m3","m4","f1","f2","f3","f4"};

    List<object[]> PlayerInfoDataList = new List<object[]>();    		//資料池
    /// <summary>
    /// Filled in loop order, so PlayerList[i] is player i, including the local player at
    /// mSelfIndex.
    /// </summary>
    List<PlayerData> PlayerList = new List<PlayerData>();
    List<string[]> PlayerPhotoList = new List<string[]>();
    Dictionary<string, string> ClaimState = new Dictionary<string, string>();
    /// <summary>
    /// Maps a control name such as "Player_3" back to its player index, so the mouse handlers can
    /// find the data.
    /// </summary>
    Dictionary<string, int> PlayerDictionary = new Dictionary<string, int>();
    private void Awake()
    {
        vVarReset();
        vInitCanvas();

        // Keys must match the names of the labels in ClaimStateGroup, because vClaimStateListen
        // looks up each label's sprite by its own name; "none" is the unclaimed look.
        ClaimState["none"] = "pic_menu_01";
        ClaimState["EarlyFive"] = "pic_lottery_3_02";
        ClaimState["TopLine"] = "pic_lottery_3_03";
        ClaimState["MidLine"] = "pic_lottery_3_04";
        ClaimState["BottomLine"] = "pic_lottery_3_05";
        ClaimState["FourCorners"] = "pic_lottery_3_06";
        ClaimState["FullHouse"] = "pic_lottery_3_02";
    }
    void OnDestroy()
    {
        vVarReset();
    }
    /// <summary>
    /// Clears the pools and the popup target so the component starts empty on Awake and leaves
    /// nothing behind on destroy.
    /// </summary>
    private void vVarReset()
    {
        if (PlayerInfoDataList.Count > 0)
        {
            PlayerInfoDataList.Clear();
        }
        if (PlayerList.Count > 0)
        {
            PlayerList.Clear();
        }
        if (PlayerPhotoList.Count > 0)
        {
            PlayerPhotoList.Clear();
        }
        if (PlayerDictionary.Count > 0)
        {
            PlayerDictionary.Clear();
        }
        NowPlayer = null;
        mPlayerPhotoDownloadIndex = 0;
    }
    private void vInitCanvas()
    {
       
    }
    /// <summary>
    /// Expects PlayerInfoDataList to hold one array per seat. Each array holds ID, nick, image URL,
    /// level, money, ticket count and a claim-flag string array at indexes 0 to 6.
    /// </summary>
    public void SetPlayerInfo(int _selfIndex)
    {
        mSelfIndex = _selfIndex;
        bool isSelf = false;
        for (int i = 0; i < PlayerInfoDataList.Count; i++)
        {
            if (i == mSelfIndex)
            {
                isSelf = true;
                // The local player reuses the fixed SelfImg control instead of a prefab, but is
                // registered under the same "Player_i" naming so lookups treat it like anyone
                // else.
                SelfImg.name = "Player_" + i;
                PlayerDictionary[SelfImg.name] = i;
                SelfImg.MouseDown += vShowPlayerInfo;
                SelfImg.MouseUp += vHidePlayerInfo;
                SelfImg.Click += vHidePlayerInfo;
                PlayerData data = SelfImg.GetComponent<PlayerData>();
                PlayerList.Add(data);
                object[] _arr = PlayerInfoDataList[mSelfIndex];
                data.ImageStartLoad();
                data.ID = _arr[0].ToString();
                data.Nick = _arr[1].ToString();
                data.SelfData = true;
                data.TargetSprite = SelfImg.GetComponent<dfWebSprite>();
                data.ImageURL = _arr[2].ToString();
                data.Level = _arr[3].ToString();
                data.Money = _arr[4].ToString();
                data.TicketNum = _arr[5].ToString();
                // Stores the local ticket count for later use; int.Parse throws if the field is
                // not a plain integer.
                PlayerPrefs.SetInt("lastPlayTicketNum", int.Parse(_arr[5].ToString()));
                data.ClaimState = _arr[6] as string[];
                PlayerPhotoList.Add(new string[2] { i.ToString(), _arr[2].ToString() });
            }
            else
            {
                var itemObj = InfoScrollPanel.AddPrefab(PlayerImgPrefab);
                dfControl item = itemObj.GetComponent<dfControl>();
                item.RelativePosition = Vector3.zero;
                item.name = "Player_" + i;
                PlayerDictionary[item.name] = i;
                // Players after the local one shift left one slot, because the local player has no
                // slot in the scroll panel.
                int _index = i;
                if (isSelf)
                {
                    _index -= 1;
                }
                // Position is reset to zero just above, so x is _index times (width + 10). With
                // self at 1 and width 80, players 0, 2 and 3 land at 0, 90 and 180.
                Vector3 _pos = new Vector3(item.RelativePosition.x + (_index * (item.Size.x + 10.0f)), 0.0f, 0.0f);
                item.RelativePosition = _pos;
                item.MouseDown += vShowPlayerInfo;
                item.MouseUp += vHidePlayerInfo;
                item.Click += vHidePlayerInfo;
                PlayerData data = item.GetComponent<PlayerData>();
                PlayerList.Add(data);
                object[] _arr = PlayerInfoDataList[i];
                data.ImageStartLoad();
                data.ID = _arr[0].ToString();
                data.Nick = _arr[1].ToString();
                data.SelfData = false;
                data.TargetSprite = item.GetComponent<dfWebSprite>();
                data.ImageURL = _arr[2].ToString();
                data.Level = _arr[3].ToString();
                data.Money = _arr[4].ToString();
                data.TicketNum = _arr[5].ToString();
                data.ClaimState = _arr[6] as string[];
                PlayerPhotoList.Add(new string[2] { i.ToString(), _arr[2].ToString() });
            }
        }
        // Starts the photo chain from the first player; each step starts the next one only after
        // it finishes.
        mPlayerPhotoDownloadIndex = 0;
        StartCoroutine(PhotoSetThread());
    }
    /// <summary>
    /// Handles the local player's slot from the cached UserPhoto when it can, skipping the network.
    /// Every other slot waits two seconds and hands off to loadTexture.
    /// </summary>
    private IEnumerator PhotoSetThread()
    {
        if (mPlayerPhotoDownloadIndex == mSelfIndex)
        {
            // If no photo is in memory, it tries the Base64 image saved in PlayerPrefs under the
            // user's ID.
            if (BaseCamp.Instance.UserPhoto == null && PlayerPrefs.HasKey("photo_texture_" + BaseCamp.Instance.UserID))
            {
                Texture2D myPicture = new Texture2D(256, 256, TextureFormat.RGB24, false);
                try
                {
                    myPicture.LoadImage(Convert.FromBase64String(PlayerPrefs.GetString("photo_texture_" + BaseCamp.Instance.UserID)));
                    BaseCamp.Instance.UserPhoto = myPicture;
                }
                catch (System.Exception)
                {
                    // A corrupt saved image ends this coroutine without advancing the index or
                    // starting another step, so later players stay unresolved.
                    yield break;
                }
            }
            if (BaseCamp.Instance.UserPhoto != null)
            {
                PlayerList[mPlayerPhotoDownloadIndex].TargetTexture = BaseCamp.Instance.UserPhoto;
                PlayerList[mPlayerPhotoDownloadIndex].DefaultImage = string.Empty;
                mPlayerPhotoDownloadIndex++;
                // Same continuation rule as at the end of loadTexture: either start the next step
                // or publish the finished lists to GameMain.
                if (mPlayerPhotoDownloadIndex < PlayerPhotoList.Count)
                {
                    StartCoroutine(PhotoSetThread());
                }
                else
                {
                    GameMain.PlayerImageData = PlayerList.ConvertAll(_player => _player.TargetTexture);
                    GameMain.PlayerImageDefaultData = PlayerList.ConvertAll(_player => _player.DefaultImage);
                }
                yield break;
            }
        }
        // Each downloaded photo waits two seconds first, so photos arrive one at a time with gaps.
        yield return new WaitForSeconds(2f);
        StartCoroutine(loadTexture(PlayerPhotoList[mPlayerPhotoDownloadIndex]));
    }
    /// <summary>
    /// _data is {player index as string, image URL}. It sets that player's TargetTexture, or clears
    /// it and names a fallback sprite in DefaultImage.
    /// </summary>
    private IEnumerator loadTexture(string[] _data)
    {
        string[] split = _data[1].Split(new char[] { '/' });
        // When the folder just before the filename is "default_pic", no download happens. For
        // ".../default_pic/a-3.png", the split gives {"a","3","png"}, so 3 - 1 = 2 selects "m3".
        if (split[split.Length - 2] == "default_pic")
        {
            string[] pngSplit = split[split.Length - 1].Split(new char[] { '-', '.' });
            PlayerList[int.Parse(_data[0])].TargetTexture = null;
            PlayerList[int.Parse(_data[0])].DefaultImage = DEFAULT_PHOTO_TEXTURE_NAME[Convert.ToInt32(pngSplit[1])-1];
        }
        else
        {
            string _timeLabel;
            // Only chooses the timing label: URLs that contain "default_pic" somewhere else are
            // tagged apart from custom photos.
            if (_data[1].IndexOf("default_pic") > 0)
            {
                _timeLabel = "Ixvirex_Default";
            }
            else 
            { 
                _timeLabel = "Customs";
            }
            FunnelManager.Instance.TimerActivity(true, "PlayerImgLoad_Time", _data[1], _timeLabel);
            WWW request = new WWW(_data[1]);
            request.threadPriority = ThreadPriority.Low;
            // Polls once per frame until the request ends.
            while (!request.isDone)
            {
                yield return null;
            }
            FunnelManager.Instance.TimerActivity(false, "PlayerImgLoad_Time", _data[1], _timeLabel);
            // A failed download falls back to the "photo_m" sprite, and the chain still continues.
            if (!string.IsNullOrEmpty(request.error))
            {
                PlayerList[int.Parse(_data[0])].TargetTexture = null;
                PlayerList[int.Parse(_data[0])].DefaultImage = "photo_m";
            }
            else
            {
                PlayerList[int.Parse(_data[0])].TargetTexture = request.texture;
                PlayerList[int.Parse(_data[0])].DefaultImage = string.Empty;
            }
        }

        // Caches the local player's downloaded texture in BaseCamp, so later visits take the
        // no-download path in PhotoSetThread.
        if (mPlayerPhotoDownloadIndex == mSelfIndex && BaseCamp.Instance.UserPhoto == null && PlayerList[int.Parse(_data[0])].TargetTexture != null)
        {
            BaseCamp.Instance.UserPhoto = PlayerList[int.Parse(_data[0])].TargetTexture;
        }
        mPlayerPhotoDownloadIndex++;
        if (mPlayerPhotoDownloadIndex < PlayerPhotoList.Count)
        {
            StartCoroutine(PhotoSetThread());
        }
        else
        {
            // Lists are built in PlayerList order, so entry i matches player i for the consumers
            // in GameMain.
            List<Texture2D> _photoTextureList = new List<Texture2D>();
            List<string> _photoDefaultList = new List<string>();
            for (int i = 0; i < PlayerList.Count; i++)
            {
                _photoTextureList.Add(PlayerList[i].TargetTexture);
                _photoDefaultList.Add(PlayerList[i].DefaultImage);
            }
            GameMain.PlayerImageData = _photoTextureList;
            GameMain.PlayerImageDefaultData = _photoDefaultList;
        }
    }
    /// <summary>
    /// Always stores the new flags, but repaints only if the popup is open and showing this player.
    /// </summary>
    public void ReFreshInfo(int _playerIndex, string[] _claim)
    {
        PlayerList[_playerIndex].ClaimState = _claim;
        if (InfoPopPanel.GetComponent<dfControl>().IsVisible && NowPlayer.name == "Player_" + _playerIndex.ToString())
        {
            vClaimStateListen(PlayerList[_playerIndex].ClaimState);
        }
    }
    /// <summary>
    /// Presses are ignored while GameMain plays an animation.
    /// </summary>
    private void vShowPlayerInfo(dfControl _dfControl, dfMouseEventArgs _args)
    {
        if (GameMain.AnimationShow) { return; }

        NowPlayer = _dfControl;
        vShow();
    }
    /// <summary>
    /// Bound to both MouseUp and Click, so the popup shows only while the button is held.
    /// </summary>
    private void vHidePlayerInfo(dfControl _dfControl, dfMouseEventArgs _args)
    {
        InfoPopPanel.GetComponent<dfControl>().IsVisible = false;
        _dfControl.GetComponent<PlayerData>().ArrowSpriteShow(false);
    }
    private void vShow()
    {
        // MySelfPos is parsed as the local seat index; the comparison only picks which analytics
        // action is sent.
        if (PlayerDictionary[NowPlayer.name] == int.Parse(GameMain.MySelfPos))
        {
            FunnelManager.Instance.GA_EventTracking(GA.EVENT_GAME, GA.ACTION_CHECK_SELF);
        }
        else
        {
            FunnelManager.Instance.GA_EventTracking(GA.EVENT_GAME, GA.ACTION_CHECK_OTHER);
        }
        InfoPopPanel.GetComponent<dfControl>().IsVisible = true;

        // Shows the real photo when one was loaded, otherwise the fallback sprite chosen during
        // the photo chain.
        if (PlayerList[PlayerDictionary[NowPlayer.name]].TargetTexture != null)
        {
            PopDefaultImg.IsVisible = false;
            PlayerImg.Texture = PlayerList[PlayerDictionary[NowPlayer.name]].TargetTexture;
        }
        else
        {
            PopDefaultImg.IsVisible = true;
            PopDefaultImg.SpriteName = PlayerList[PlayerDictionary[NowPlayer.name]].DefaultImage;
        }
        NickName.Text = PlayerList[PlayerDictionary[NowPlayer.name]].Nick;
        Level.Text = "Level:" + PlayerList[PlayerDictionary[NowPlayer.name]].Level;
        Money.Text = "Chips:" + PlayerList[PlayerDictionary[NowPlayer.name]].Money;
        TickNum.Text = "Ticket Count:" + PlayerList[PlayerDictionary[NowPlayer.name]].TicketNum;

        string[] _claim = PlayerList[PlayerDictionary[NowPlayer.name]].ClaimState;

        NowPlayer.GetComponent<PlayerData>().ArrowSpriteShow(true);
        vClaimStateListen(_claim);
    }
    /// <summary>
    /// Pairs flag i with label i, so _claim needs at least ClaimStateGroup.Count entries. Only the
    /// string "1" counts as claimed, and any other value shows the dimmed "none" look.
    /// </summary>
    private void vClaimStateListen(string[] _claim)
    {
        for (int i = 0; i < ClaimStateGroup.Count; i++)
        {
            if (_claim[i] == "1")
            {
                ClaimStateGroup[i].GetComponent<dfControl>().Opacity = 1f;
                ClaimStateGroup[i].BackgroundSprite = ClaimState[ClaimStateGroup[i].name];
                ClaimStateGroup[i].BackgroundColor = new Color32(255, 255, 255, 255);
                ClaimStateGroup[i].Color = new Color32(254, 254, 0, 127);
            }
            else
            {                
                ClaimStateGroup[i].GetComponent<dfControl>().Opacity = 0.5f;                
                ClaimStateGroup[i].BackgroundSprite = ClaimState["none"];
                ClaimStateGroup[i].BackgroundColor = new Color32(127, 127, 127, 255);
                ClaimStateGroup[i].Color = new Color32(151, 151, 151, 127);
            }
        }
    }

    /// <summary>
    /// The setter keeps the caller's list object rather than a copy, so changes made by either side
    /// are visible to both.
    /// </summary>
    public List<object[]> PlayerData
    {
        get
        {
            return PlayerInfoDataList;
        }
        set
        {
            PlayerInfoDataList = value;
        }
    }
}
