/*
 * Lobby tip that shows the scratch-card count and requests card status when clicked. The tip stays
 * hidden until ScratchCardNum is first set. Clicking clears the lobby pop flag, shows a connecting
 * dialog and sends a status request.
 */
using UnityEngine;
using System.Collections;

public class ScratchTipScript : MonoBehaviour
{
    [SerializeField]
    private dfControl mScratchTip;
    [SerializeField]
    private LobbyMain mLobbyMain;
    [SerializeField]
    private dfControl mLotteryCard;
    [SerializeField]
    private ScratchCardManager mScratchCardManager;
    [SerializeField]
    private dfLabel mScratchCardNumLabel;

    private DaikonForge.Tween.TweenBase popupTween;

    void Awake()
    {
        mScratchTip.Click += TakeScratchCard;
        mScratchTip.IsVisible = false;
        mScratchTip.IsInteractive = false;

    }
    #region UI回呼

    void TakeScratchCard(dfControl _dfcontrol, dfMouseEventArgs _args)
    {
        mLobbyMain.ScratchCardPop = false;
        DialogManager.Instance.SimpleMessage("Connecting...", "OK");
        BaseCamp.Instance.Send("scratchCardStatus");
    }
    IEnumerator UploadPNG()
    {
        // We should only read the screen buffer after rendering is complete
        yield return new WaitForEndOfFrame();


    }

    #endregion
    /// <summary>
    /// Always reveals the tip; the count label is hidden for zero or negative counts but its text
    /// is still updated. int.Parse throws on non-numeric text.
    /// </summary>
    public string ScratchCardNum {
        set {
            mScratchTip.IsVisible = true;
            mScratchTip.IsInteractive = true;
            if (int.Parse(value) > 0)
            {
                mScratchCardNumLabel.IsVisible = true;
            }
            else
            {
                mScratchCardNumLabel.IsVisible = false;
            }
            mScratchCardNumLabel.Text = value;
            //更新刮刮卡管理員介面的刮刮卡數量
            mScratchCardManager.RefreshCardNum = value;
        }
    }

    /// <summary>
    /// Scales the panel from 0.1 to full size over 0.4 s with an overshoot easing, then stops the
    /// tween when it completes.
    /// </summary>
    void SetTweenState(dfPanel panel)
    {

        //Animate the scale vaue
        popupTween = panel.TweenScaleFrom(new Vector3(0.1f, 0.1f, 0.1f))
             .SetEndValue(Vector3.one)
             .SetEasing(DaikonForge.Tween.TweenEasingFunctions.EaseOutBack)
             .SetDuration(0.4f).OnCompleted(TweenScale_TweenCompleted);

        //Start the tween
        popupTween.Play();
    }

    void TweenScale_TweenCompleted(DaikonForge.Tween.TweenBase sender)
    {
        popupTween.Stop();
    }
}
