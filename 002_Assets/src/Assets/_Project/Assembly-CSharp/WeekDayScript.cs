/*
 * Drives one day cell of a weekly scratch-card progress strip built with dfGUI. Set gives the cell
 * a plain day number, and SetRewardAndDayState then shows a card count, a check mark or today's
 * highlight from string flags. The cell for today reports its tip marker position to the
 * ProgressLogic on the ProgressCanvas panel. If today's card is still available, the cell pulses
 * and starts play on mouse down through QuickPlay.
 */
using UnityEngine;

public class WeekDayScript : MonoBehaviour
{
    [SerializeField] private dfSprite       mSelfSprite;
    [SerializeField] private dfSprite       mCheckSprite;
    [SerializeField] private dfSprite       mBackSprite;
    [SerializeField] private dfSprite       mTodayHasCardSprite;
    [SerializeField] private dfLabel        mTodayHasCardLabel;
    [SerializeField] private dfLabel        mNormalLabel;
    [SerializeField] private dfLabel        mHasCardLabel;
    [SerializeField] private dfLabel        mTodayLabel;
    [SerializeField] private Transform      mTipMarkSprite;
    private Camera                          mUICamera;
    private dfPanel                         mProgressPanel;
    private bool                            mIsToday            = false;
    private Vector2                         mOriginalSize;
    private DaikonForge.Tween.TweenBase     mScaleTween;
    private void Awake()
    {
        // Both objects are found by name, so the scene must contain a UI Camera and a
        // ProgressCanvas with these components, or these lines throw.
        mUICamera           = GameObject.Find("UI Camera").GetComponent<Camera>();
        mProgressPanel      = GameObject.Find("ProgressCanvas").GetComponent<dfPanel>();
        mCheckSprite.IsVisible           = false;
        mTodayHasCardSprite.IsVisible    = false;
        mHasCardLabel.IsVisible         = false;
        mTodayLabel.IsVisible           = false;
        mNormalLabel.IsVisible          = false;
        // Base size that SetRewardAndDayState restores before any 1.2 enlargement, so repeated
        // calls do not compound it.
        mOriginalSize                   = mSelfSprite.Size;
    }
    public void Set(int _day)
    {
        //初始化
        mCheckSprite.IsVisible           = false;
        mTodayHasCardSprite.IsVisible    = false;
        mHasCardLabel.IsVisible         = false;
        mTodayLabel.IsVisible           = false;
        mNormalLabel.IsVisible          = true;
        mNormalLabel.Text       = _day.ToString();
        mTodayLabel.Text        = _day.ToString();
        mBackSprite.SpriteName  = "scratchCard_bg_day";
    }
    public void SetRewardAndDayState(string _cardNum,string _state,string _haveCard)
    {
        if (mScaleTween != null) { mScaleTween.Stop(); }
        mScaleTween = null;
        // Scales to 1.2 and back in six loops of 0.3 seconds. Play is called only for today's cell
        // when its card is still available.
        mScaleTween = mSelfSprite.TweenScaleTo(new Vector3(1.2f, 1.2f, 1.2f)).SetEasing(DaikonForge.Tween.TweenEasingFunctions.Linear).SetLoopType(DaikonForge.Tween.TweenLoopType.Pingpong).SetLoopCount(6).SetDuration(0.3f);
        mScaleTween.AutoCleanup = true;

        //初始化
        mCheckSprite.IsVisible           = false;
        mTodayHasCardSprite.IsVisible    = false;
        mTodayLabel.IsVisible           = false;
        mHasCardLabel.IsVisible         = false;
        mNormalLabel.IsVisible          = false;

        mSelfSprite.Size                = mOriginalSize;
        mSelfSprite.IsInteractive       = true;
        // Unsubscribed first so a repeated call never attaches QuickPlay twice.
        mSelfSprite.MouseDown           -= QuickPlay;
        // State -1 adds the check mark on top of whichever branch follows.
        if (_state == "-1") { mCheckSprite.IsVisible = true; }
        // int.Parse throws for a non-numeric count; a positive count is shown as x<count>, e.g.
        // x3.
        if (int.Parse(_cardNum) > 0)
        {
            //今天
            if (_state == "1")
            {
                mIsToday = true;
                GetTip();
                mTodayHasCardSprite.IsVisible    = true;
                mTodayHasCardLabel.Text         = "x" + _cardNum;
                mBackSprite.SpriteName          = "scratchCard_bg_today";
                //檢查今天獎勵有沒有玩過
                if (_haveCard == "0")
                {
                    // _haveCard 0 marks today's card as used: the cell is locked, the pulse stops,
                    // and the cell stays 1.2 times larger, e.g. 100x100 becomes 120x120.
                    mCheckSprite.IsVisible   = true ;
                    mSelfSprite.IsInteractive = false;
                    mScaleTween.Stop();
                    mSelfSprite.Size = new Vector2(mSelfSprite.Size.x * 1.2f, mSelfSprite.Size.y * 1.2f);
                }
                else
                {
                    // Otherwise the cell becomes clickable and pulses to invite play.
                    mSelfSprite.MouseDown += QuickPlay;
                    mScaleTween.Play();
                }
            }
            else
            {
                mHasCardLabel.IsVisible = true;
                mHasCardLabel.Text = "x" + _cardNum;
                mSelfSprite.Size = new Vector2(mSelfSprite.Size.x * 1.0f, mSelfSprite.Size.y * 1.0f);
            }
        }
        else
        {
            //今天
            if (_state == "1")
            {
                // Same handling for today as above, but with the plain today label instead of a
                // card count.
                mIsToday = true;
                GetTip();
                mTodayLabel.IsVisible                              = true;
                mBackSprite.SpriteName                          = "scratchCard_bg_today";

                if (_haveCard == "0")
                {
                    mCheckSprite.IsVisible = true;
                    mSelfSprite.IsInteractive = false;
                    mScaleTween.Stop();
                    mSelfSprite.Size = new Vector2(mSelfSprite.Size.x * 1.2f, mSelfSprite.Size.y * 1.2f);
                }
                else
                {
                    mSelfSprite.MouseDown += QuickPlay;
                    mScaleTween.Play();
                }
            }
            else
            {
                mNormalLabel.IsVisible = true;
                mSelfSprite.Size = new Vector2(mSelfSprite.Size.x * 1.0f, mSelfSprite.Size.y * 1.0f);
            }
        }
    }
    /// <summary>
    /// Example: GUI point (300,200) with the panel at (50,20) gives (250,180), a position local to
    /// the progress panel.
    /// </summary>
    private Vector2 GetRelativePos(Vector2 screenPos)
    {
        //螢幕座標->dfGUI座標
        var guiPos = mProgressPanel.GUIManager.ScreenToGui(screenPos);
        //修正panel有位移的問題
        return new Vector2(guiPos.x - mProgressPanel.RelativePosition.x, guiPos.y - mProgressPanel.RelativePosition.y);
    }
    //無效果按鈕(直接開刮刮卡)
    private void QuickPlay(dfControl _dfcontrol, dfMouseEventArgs _args)
    {
        // Stops the pulse before handing control to ProgressLogic.
        mScaleTween.Stop();
        mProgressPanel.GetComponent<ProgressLogic>().QuickPlayNow();
    }
    public void GetTip()
    {
        // Only today's cell reports; the others ignore the call. Its marker goes from world space
        // to screen space through the UI camera, then into panel space.
        if (mIsToday)
        {
            mProgressPanel.GetComponent<ProgressLogic>().TipPositionSet(GetRelativePos(mUICamera.WorldToScreenPoint(mTipMarkSprite.position)));
        }
    }
}
