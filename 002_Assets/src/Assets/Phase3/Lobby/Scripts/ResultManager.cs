/*
 * Drives the end-of-game screen. ResultShow computes the local player's net chips, adds one award
 * row per won prize, and starts a ten-second countdown back to the lobby. PlayerData,
 * PlayerPhotoData and PlayerPhotoDefaultData must be set first and indexed by seat. The countdown
 * runs through InvokeRepeating and the light spin runs as a coroutine started by name, so both
 * exit paths cancel them by those same names before leaving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultManager : MonoBehaviour
{
    public GameMain GameMain;
    public dfPanel ResultPanel;
    public dfControl SelfInfoSprite;
    public ResultInfoScript SelfInfo;
    public dfPanel AwardListPanel;
    public GameObject AwardInfoPrefab;
    public dfButton BackLobbyBtn;
    public dfLabel SecLabel;
    public dfSprite LightGroupSprite;

    private int ResultIndex;
    /// <summary>
    /// Seat-indexed player arrays with nick at 1 and image URL at 2, supplied through PlayerData.
    /// </summary>
    private List<object[]> PlayerInfoDataList = new List<object[]>();    		//資料池

    /// <summary>
    /// Maps a prize position in the result array to the name shown in its award row.
    /// </summary>
    private Dictionary<string, string> RewardState = new Dictionary<string, string>();

    /// <summary>
    /// Seconds left before the automatic return; reset to 10 in ResultShow.
    /// </summary>
    private int waitTime = 10;

    private List<Texture2D> mPlayerImage = new List<Texture2D>();
    private List<string> mPlayerDefaultImage = new List<string>();

    private void Awake()
    {
        vVarReset();
        vInitCanvas();
    }
    void OnDestroy()
    {
        vVarReset();
        BackLobbyBtn.Click -= vBackToLobby;
    }
    private void vVarReset()
    {
        if (PlayerInfoDataList.Count > 0)
        {
            PlayerInfoDataList.Clear();
        }
        if (mPlayerImage.Count > 0)
        {
            mPlayerImage.Clear();
        }
        RewardState = new Dictionary<string, string>();
        ResultIndex = 0;
    }
    private void vInitCanvas()
    {
        BackLobbyBtn.Click += vBackToLobby;
        // The back button stays hidden and disabled until the countdown reaches 7.
        BackLobbyBtn.enabled = false;
        BackLobbyBtn.IsVisible = false;        
        RewardState["0"] = "EarlyFive";
        RewardState["1"] = "TopLine";
        RewardState["2"] = "MiddleLine";
        RewardState["3"] = "BottomLine";
        RewardState["4"] = "FourCorner";
        RewardState["5"] = "FullHouse";
    }

    private void vBackToLobby(dfControl _dfcontrol, dfMouseEventArgs _args)
    {
        FunnelManager.Instance.GA_EventTracking(GA.EVENT_GAME, GA.ACTION_BACK_TO_LOBBY);
        // Stops the countdown and spin first, so neither fires after the scene starts returning to
        // the lobby.
        CancelInvoke("vBackLobbyTime");
        StopCoroutine("vSpriteRotation");
        GameMain.BackToLobby();
        BaseCamp.Instance.GoBackLobby();
        
    }
    /// <summary>
    /// _selfArr holds three integer strings and _resultArr holds one seat index per prize, or "-1"
    /// for nobody. A parse or index failure in either block is reported through BaseCamp.Send and
    /// then rethrown, so the countdown never starts.
    /// </summary>
    public void ResultShow(string _selfPos, string[] _selfArr, string[] _resultArr)
    {
        try
        {
            object[] _selfData = PlayerInfoDataList[int.Parse(_selfPos)];
            SelfInfo.SelfData = true;
            SelfInfo.ImgURL = _selfData[2].ToString();
            if (BaseCamp.Instance.UserPhoto != null)
            {
                SelfInfo.PlayerPhoto = BaseCamp.Instance.UserPhoto;
            }
            else
            {
                SelfInfo.PlayerDefaultPhoto = mPlayerDefaultImage[int.Parse(_selfPos)];
            }
            
            SelfInfo.NickName = _selfData[1].ToString();
            // Net result is [1] - [0] - [2]. For {"100","250","30"}, that is 250 - 100 - 30 = 120,
            // which shows "You won $120 chips." A net of 0 takes the losing branch.
            int _reduceMoney = int.Parse(_selfArr[1]) - int.Parse(_selfArr[0]) - int.Parse(_selfArr[2]);
            if (_reduceMoney > 0)
            {
                FunnelManager.Instance.GA_ParamTracking(GA.EVENT_GAME, "GameResult", "win", _reduceMoney);
                SelfInfo.Result = "You won $" + _reduceMoney + " chips.";
                SelfInfo.Award = true;
                SoundManager.Instance.Play(SoundTypeEnum.Voice, "youwon");
            }
            else
            {
                FunnelManager.Instance.GA_ParamTracking(GA.EVENT_GAME, "GameResult", "lose", _reduceMoney);
                SelfInfo.Result = "You lost $" + Mathf.Abs(_reduceMoney) + " chips.";
                SoundManager.Instance.Play(SoundTypeEnum.Voice, "gameover");
            }
        }
        catch (System.Exception e)
        {
            BaseCamp.Instance.Send("XXXX gfinsh SelfData Error" + e.Message, new string[0]);
            throw;
        }
        // Position i is also the RewardState key, so it names the prize that the seat at that
        // position won.
        for (int i = 0; i < _resultArr.Length; i++)
        {
            if (_resultArr[i] != "-1")
            {
                try
                {
                    object[] _resultData = PlayerInfoDataList[int.Parse(_resultArr[i])];

                    dfControl _newArea = AwardListPanel.AddPrefab(AwardInfoPrefab);
                    // Each row grows the panel by one row height and sits at row height times
                    // ResultIndex, stacking rows in the order they are added.
                    AwardListPanel.Size += new Vector2(0, _newArea.Size.y);
                    _newArea.Size = new Vector2(AwardListPanel.Size.x, _newArea.Size.y);
                    _newArea.RelativePosition = new Vector3(0, _newArea.Size.y * ResultIndex, 0);
                    
                    _newArea.GetComponent<ResultInfoScript>().SelfData = false;
                    _newArea.GetComponent<ResultInfoScript>().ImgURL = _resultData[2].ToString();

                    // With no photo list, the row keeps its prefab image; otherwise a missing
                    // texture falls back to that seat's default sprite name.
                    if (mPlayerImage.Count > 0)
                    {
                        if (mPlayerImage[int.Parse(_resultArr[i])] != null)
                        {
                            _newArea.GetComponent<ResultInfoScript>().PlayerPhoto = mPlayerImage[int.Parse(_resultArr[i])];
                        }
                        else
                        {
                            _newArea.GetComponent<ResultInfoScript>().PlayerDefaultPhoto = mPlayerDefaultImage[int.Parse(_resultArr[i])];
                        }
                    }
                    _newArea.GetComponent<ResultInfoScript>().NickName = _resultData[1].ToString();
                    _newArea.GetComponent<ResultInfoScript>().Result = RewardState[i.ToString()] + "  Win!";
                    _newArea.GetComponent<ResultInfoScript>().Award = true;
                    ResultIndex++;
                }
                catch (System.Exception e)
                {
                    BaseCamp.Instance.Send("XXXX gfinsh player" + i + "Data Error" + e.Message, new string[0]);
                    throw;
                }
            }
        }

        waitTime = 10;
        SecLabel.Text = waitTime.ToString();

        // Started by name so that StopCoroutine with the same string can end it.
        StartCoroutine("vSpriteRotation");
        // First tick after one second and then every second, so 10 counts down to 0 over ten
        // seconds.
        InvokeRepeating("vBackLobbyTime", 1, 1);
    }
    /// <summary>
    /// Turns the light sprite 60 degrees per second clockwise, scaled by frame time so speed does
    /// not depend on frame rate; each yield waits one frame.
    /// </summary>
    private IEnumerator vSpriteRotation()
    {
        while (true)
        {            
            float _rotationPlus = -60 * Time.deltaTime;
            LightGroupSprite.GetComponent<Transform>().Rotate(0, 0, _rotationPlus);            
            yield return 1;
        }
    }
    private void vBackLobbyTime()
    {
        --waitTime;
        SecLabel.Text = waitTime.ToString();
        // At 7, three ticks in, the manual back button appears.
        if (waitTime <= 7)
        {
            BackLobbyBtn.enabled = true;
            BackLobbyBtn.IsVisible = true;
        }
        // At 0 it goes back on its own with the same steps as the button, but logs a timeout event
        // instead.
        if (waitTime <= 0)
        {
            CancelInvoke("vBackLobbyTime");
            StopCoroutine("vSpriteRotation");
            GameMain.BackToLobby();
            BaseCamp.Instance.GoBackLobby();
            FunnelManager.Instance.GA_EventTracking(GA.EVENT_GAME, GA.ACTION_TIMEOUT_TO_LOBBY);
        }
    }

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
    /// <summary>
    /// Seat-indexed textures; a null entry means the seat uses the default sprite at the same index
    /// in PlayerPhotoDefaultData.
    /// </summary>
    public List<Texture2D> PlayerPhotoData
    {
        get
        {
            return mPlayerImage;
        }
        set
        {
            mPlayerImage = value;
        }
    }
    public List<string> PlayerPhotoDefaultData
    {
        get
        {
            return mPlayerDefaultImage;
        }
        set
        {
            mPlayerDefaultImage = value;
        }
    }
}
