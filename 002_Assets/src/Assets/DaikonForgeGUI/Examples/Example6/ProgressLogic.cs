/*
 * Presents a 30-day scratch-card progress panel. InitData is the entry point. It stores the day
 * rows, where [0] == "1" marks a reward day and [1] holds its card count, scrolls to today's week,
 * and may start the "GetCard" pop-up. It then lays out and fills the week rows in slices of six
 * days, sets the tip text and raises OnSwitchUI("progress"). Mouse and scroll handlers, added in
 * Awake and removed in OnDestroy, hide the tip bubble or re-request its position from the current
 * week row. TipPositionSet places the bubble. Both events are invoked without null checks, so each
 * needs a subscriber before use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DaikonForge;

public class ProgressLogic : MonoBehaviour
{
	public event Action<string> OnSwitchUI;
	public event Action OnDirectPlay;

	#region Member
		
	[SerializeField]
	private Transform  mUIRootTrans;
	
	[SerializeField]
	private Transform  mProgressTrans;

	[SerializeField]
	private dfScrollPanel mProgressScrollPanel;

	[SerializeField]
	private dfButton mScratchButton;

	[SerializeField]
	private dfButton mCloseButton;

	[SerializeField]
	private dfButton mQAButton;

	[SerializeField]
	private dfSprite mQABack;
	
	[SerializeField]
	private dfLabel  mCommonLabel;

	[SerializeField]
	private dfLabel  mHowMuchCard;

	[SerializeField]
	private dfLabel  mNoCardTipLabel;

	[SerializeField]
	private dfSprite mTipSprite;

	[SerializeField]
	private dfSprite mAnimationSprite;

	[SerializeField]
	private dfSprite mQASprite;

	[SerializeField]
	private List<WeekProgressScript> mWeekList = new List<WeekProgressScript>();

	private List<string[]> mProgressData = new List<string[]>();

	private string mToday = string.Empty;

	private string mWeek = string.Empty;

	/// <summary>
	/// -999 is a sentinel, so InitData takes the card count only on its first call; after that
	/// RefreshCardNum owns the value.
	/// </summary>
	private int mHowMuchCardNum = -999;

	/// <summary>
	/// InitData sets this to false when it plays the GetCard pop-up; TipPositionSet then shows "You
	/// get N cards!" once and sets it back to true.
	/// </summary>
	private bool mShowTipOneTime = true;

	/// <summary>
	/// This is false exactly when the payout string is "1", which TipPositionSet treats as not yet
	/// played today.
	/// </summary>
	private bool mTodayPlayCheck;

	/// <summary>
	/// QuickPlayNow sets this so that the next ShowTip call skips one repositioning and clears it.
	/// </summary>
	private bool mDirectPlayNow;

	#endregion
	
	#region MonoBehaviour
	
	private void Awake()
	{
		mScratchButton.Click += TakeScratch;
		
		mCloseButton.Click += CloseUI;

		mQAButton.MouseDown += ShowQA;
		
		mQABack.MouseDown += HideQA;

		mProgressScrollPanel.MouseDown += HideTip;

		mProgressScrollPanel.ScrollPositionChanged += mScrollPositionChanged;
	}

	private void OnDestroy()
	{		
		mScratchButton.Click -= TakeScratch;
		
		mCloseButton.Click -= CloseUI;

		mQAButton.MouseDown -= ShowQA;
		
		mQABack.MouseDown -= HideQA;

		mProgressScrollPanel.MouseDown -= HideTip;

		mProgressScrollPanel.ScrollPositionChanged -= mScrollPositionChanged;
	}

	private void ShowQA(dfControl _dfcontrol, dfMouseEventArgs _args)
	{
		mQASprite.IsVisible = true;
		
		TipDisplay(false);
	}

	private void HideQA(dfControl _dfcontrol, dfMouseEventArgs _args)
	{
		mQASprite.IsVisible = false;
		
		TipPositionListen();
	}

	private void ShowTip(dfControl _dfcontrol, dfMouseEventArgs _args)
	{
		if(mDirectPlayNow)
		{
			mDirectPlayNow = false;

			return;
		}

		TipPositionListen();
	}

	private void HideTip(dfControl _dfcontrol, dfMouseEventArgs _args)
	{
		TipDisplay(false);
	}

	private void mScrollPositionChanged(dfControl control, Vector2 value)
	{
		// Only a scroll back to the very top re-checks the tip position.
		if(value.y == 0)
		{
			TipPositionListen();
		}
	}

	private void TipPositionListen()
	{
		// An empty mToday means InitData has not run yet, and int.Parse would throw on it.
		if(mToday == string.Empty) return;

		// The branches test both the day and the scroll offset, and an early day can match a later
		// branch. For example, day 5 at y 100 fails the first test but passes the second (5 <= 12,
		// 100 < 130). Day 20 at y 200 reaches the fourth.
		if(int.Parse(mToday) <= 6 && mProgressScrollPanel.ScrollPosition.y == 0)
		{
			TipPositionReset();
		}
		else if(int.Parse(mToday) <= 12 && mProgressScrollPanel.ScrollPosition.y < 130)
		{
			TipPositionReset();
		}
		else if(int.Parse(mToday) <= 18 && mProgressScrollPanel.ScrollPosition.y > 60 && mProgressScrollPanel.ScrollPosition.y < 220)
		{
			TipPositionReset();
		}
		else if(int.Parse(mToday) <= 24 && mProgressScrollPanel.ScrollPosition.y >= 180)
		{
			TipPositionReset();
		}
		else if(mProgressScrollPanel.ScrollPosition.y >= 280)
		{
			TipPositionReset();
		}
	}

	private void TipPositionReset()
	{
		// mWeek is the week index string set by SetScrollTarget.
		mWeekList[int.Parse(mWeek)].GetTodayTipPosition();
	}

	#endregion
	
	#region Public Method
	
	public void InitData(List<string[]> _progressData, string _todayText, string _scratchPayout, string _cardCount, string _commonMessage)
	{
		mProgressData = _progressData;

		mToday = _todayText;

		mTodayPlayCheck = _scratchPayout == "1" ? false:true;
		
		// _today is 1-based, so today's row is _today - 1; a non-numeric _todayText throws here.
		int _today = int.Parse(mToday);
		int _todayIndex = _today - 1;

		SetScrollTarget(mToday);

		if(PlayerPrefs.HasKey("CompleteScratchCardMission_" + BaseCamp.Instance.UserID))
		{
			// The stored value is the payout from the previous call, so the pop-up plays when it
			// was 1 then, is not "1" now, and today is a reward day.
			if(PlayerPrefs.GetInt("CompleteScratchCardMission_" + BaseCamp.Instance.UserID) == 1 && mTodayPlayCheck &&_progressData[_today - 1][0] == "1")
			{
				mAnimationSprite.IsVisible = true;
				
				mAnimationSprite.GetComponent<PopAniScript>().ShowAni("GetCard", _progressData[_today - 1][1]);

				mShowTipOneTime = false;
			}

			// This is written after the check so that the next call compares against this payout.
			PlayerPrefs.SetInt("CompleteScratchCardMission_" + BaseCamp.Instance.UserID, int.Parse(_scratchPayout));
		}
		else
		{
			PlayerPrefs.SetInt("CompleteScratchCardMission_" + BaseCamp.Instance.UserID, int.Parse(_scratchPayout));
		}

		// With 30 rows, 30/5 - 1 gives 5 weeks (i = 0..4), each stacked one row height lower and
		// fed rows i*6..i*6+5.
		for(int i = 0; i < (_progressData.Count / 5) - 1; i++)
		{
			dfControl _dfcontrol = mWeekList[i].GetComponent<dfControl>();

			_dfcontrol.RelativePosition = new Vector2(0, i * _dfcontrol.Size.y);
			
			mWeekList[i].SetDateState(i * 6);

			mWeekList[i].SetRewardState(WeekData(i, _progressData), _scratchPayout);
		}

		//not play yet
		if(_progressData[_today - 1][0] == "1" && !mTodayPlayCheck) 
		{
			mNoCardTipLabel.Text = "Get " + _progressData[_todayIndex][1] + " cards by playing now!";
		}
		else
		{
			//more next card tip or all rewards have been earned
			if(_today < 30)
			{
				// This finds the next reward day after today and counts the days to it. For
				// example, today 8 (index 7) with a reward at index 11 gives "playing 4 more
				// days". If none is found, the text is left unchanged.
				for(int i = _todayIndex; i < _progressData.Count; i++)
				{
					if(i > _todayIndex && _progressData[i][0] == "1")
					{
						mNoCardTipLabel.Text = "Get " + _progressData[i][1] + " cards by playing " + (i - _todayIndex).ToString() + " more days!";
						
						break;
					}					
				}
			}
			else
			{
				mNoCardTipLabel.Text = "Congrats, you've earned all rewards!";
			}
		}

		//no card left
		if(int.Parse(_cardCount) <= 0)
		{
			mScratchButton.IsInteractive = false;
			mScratchButton.IsVisible = false;

			mNoCardTipLabel.IsVisible = true;
		}

		mCommonLabel.Text = _commonMessage;

		if(mHowMuchCardNum == -999)
		{
			mHowMuchCardNum = int.Parse(_cardCount);
		}

		mHowMuchCard.Text = mHowMuchCardNum.ToString();

		OnSwitchUI("progress");

		Debug.Log("開啟scroll panel");
	}

	/// <summary>
	/// This returns 6 consecutive rows from _index*6. For example, index 2 gives rows 12..17, which
	/// are days 13–18. It throws if _data has fewer rows.
	/// </summary>
	private List<string[]> WeekData(int _index, List<string[]> _data)
	{
		int _startWeekIndex = _index * 6;		
		int _endWeekIndex = _startWeekIndex + 6;

		List<string[]> _weekData = new List<string[]>();

		for(int i = _startWeekIndex; i < _endWeekIndex; i ++)
		{
			_weekData.Add(_data[i]);
		}

		return _weekData;
	}

	private void SetScrollTarget(string _targetDay)
	{
		// Days 1–6 map to week 0 with the scroll left as is, 7–12 to week 1 at y 120, 13–18 to
		// week 2 at y 240, 19–24 to week 3 and 25 on to week 4, both at y 300.
		if(int.Parse(_targetDay) <= 6)
		{
			mWeek = "0";
		}
		else if(int.Parse(_targetDay) <= 12)
		{
			mWeek = "1";
			
			mProgressScrollPanel.ScrollPosition = new Vector2(0, 120); 
		}
		else if(int.Parse(_targetDay) <= 18)
		{
			mWeek = "2";
			
			mProgressScrollPanel.ScrollPosition = new Vector2(0, 240);
		}
		else
		{
			if(int.Parse(_targetDay) <= 24)
			{
				mWeek = "3";
			}
			else
			{
				mWeek = "4";
			}

			mProgressScrollPanel.ScrollPosition = new Vector2(0, 300);
		}
	}

	private void TakeScratch(dfControl _dfcontrol, dfMouseEventArgs _args)
	{
		OnSwitchUI("scratch");
	}

	private void CloseUI(dfControl _dfcontrol, dfMouseEventArgs _args)
	{
		MenuButtonManager.Instance.ExecuteBackQueue();
	}	
	
	private void TipDisplay(bool _show)
	{
		mTipSprite.IsVisible = _show;
	}
	
	/// <summary>
	/// The bubble is centred horizontally on _position, with its bottom edge at _position.y, offset
	/// by the x of the "LotteryCard" control. For example, with x 300 and width 118, x = 241 minus
	/// that offset. GameObject.Find returns null if that object is missing, so this line then
	/// throws.
	/// </summary>
	public void TipPositionSet(Vector2 _position)
	{
		//not play yet			vs			have play
		if(!mTodayPlayCheck)
		{
			TipDisplay(true);
						
			mTipSprite.GetComponentInChildren<dfLabel>().Text = "Play Now!";
			mTipSprite.Size = new Vector2(118f ,44f);
			mTipSprite.RelativePosition = new Vector2(_position.x - (mTipSprite.Size.x / 2) - GameObject.Find("LotteryCard").GetComponent<dfControl>().RelativePosition.x, _position.y- mTipSprite.Size.y);
		}
		else if(mProgressData[int.Parse(mToday) - 1][0] == "1" && !mShowTipOneTime)
		{
			mShowTipOneTime = true;
			
			TipDisplay(true);			
			
			mTipSprite.GetComponentInChildren<dfLabel>().Text = "You get " + mProgressData[int.Parse(mToday) - 1][1].ToString() + " cards!";
			mTipSprite.Size = new Vector2(176f ,44f);
			mTipSprite.RelativePosition = new Vector2(_position.x - (mTipSprite.Size.x / 2) - GameObject.Find("LotteryCard").GetComponent<dfControl>().RelativePosition.x, _position.y- mTipSprite.Size.y);
		}
		else
		{
			TipDisplay(false);
		}
	}

	public void QuickPlayNow()
	{
		TipDisplay(false);

		mDirectPlayNow = true;
		
		OnDirectPlay();
	}

	public int RefreshCardNum
	{
		set
		{		
			mHowMuchCardNum = value;

			mHowMuchCard.Text = mHowMuchCardNum.ToString();			
			
			// A count at or below zero hides and disables the scratch button; nothing here shows
			// it again when the count rises.
			if(mHowMuchCardNum <= 0)
			{
				mScratchButton.IsVisible = false;
				mScratchButton.IsInteractive = false;

				mNoCardTipLabel.IsVisible = true;
			}
		}
	}
	
	#endregion
}
