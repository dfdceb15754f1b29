/*
 * Marks one reward cell. ShowAni pulses the label once until the next reset. When IsReward is set,
 * StopShowAni turns the label yellow and fills the check sprite by 0.1 every 0.1 s until it is
 * full. ResetMark stores the money text and calls InitVar, which resets the flags, rebuilds the
 * pulse tween and clears the fill.
 */
using UnityEngine;
using DaikonForge.Tween;

public class RewardCheckScript : MonoBehaviour 
{
	[SerializeField]
	private dfLabel mLabel;
	
	[SerializeField]
	private dfSprite mCheckSprite;

	private float fillTime;

	private TweenBase mScaleTween;

	private bool mIsReward;
	
	private bool mIsGetReward;

	private bool mIsCheck;

	private string mRewardMoney;

	private void Awake()
	{
		InitVar();
	}
	
	private void OnDestroy()
	{
		fillTime = 0;

		mCheckSprite.FillAmount = 0f;

		if(mScaleTween != null)
		{
			mScaleTween.Stop();
		}
		
		mIsReward = false;
		
		mIsGetReward = false;

		mIsCheck = false;

		CancelInvoke("RunningTime");
	}

	private void InitVar()
	{
		fillTime = 0;

		mScaleTween = null;

		mIsReward = false;

		mIsGetReward = false;
		
		mIsCheck = false;
		
		// Pingpong with two loops scales the label up to 1.3 and back, at 0.3 s per leg.
		mScaleTween = mLabel.TweenScaleTo(new Vector3(1.3f, 1.3f, 1.3f))
			.SetEasing(TweenEasingFunctions.Linear)
				.SetLoopType(TweenLoopType.Pingpong)
				.SetLoopCount(2)
				.SetDuration(0.3f);
		
		mCheckSprite.FillAmount = 0f;
		mLabel.Color = new Color32(255, 255, 255, 255);

		mLabel.Text = mRewardMoney;
	}

	public void ShowAni()
	{
		if(!mIsCheck)
		{
			mScaleTween.Play();

			mIsCheck = true;
		}
	}	

	public void StopShowAni()
	{
		if(!mIsReward)
		{
			return;
		}

		CheckAni();
	}

	public void CheckAni()
	{			
		mLabel.Color = new Color32(254, 254, 0, 255);
		
		// Once the fill has reached 1 it is not restarted; only the label colour is set again.
		if(fillTime >= 1f)
		{
			return;
		}

		// Each tick adds 0.1, so the check fills in about ten ticks, roughly one second.
		InvokeRepeating("RunningTime", 0.1f, 0.1f);
	}

	public void ResetMark(string _money)
	{
		mRewardMoney = _money;
		
		InitVar();		
	}

	private void RunningTime()
	{
		fillTime += 0.1f;
		
		mCheckSprite.FillAmount = fillTime;
		
		if(fillTime >= 1f)
		{
			CancelInvoke("RunningTime");
		}
	}

	public bool IsReward
	{
		get { return mIsReward; }
		set { mIsReward = value; }
	}

	public bool IsGetReward
	{
		get { return mIsGetReward; }
		set { mIsGetReward = value; }
	}

	public string Reward
	{
		set { mLabel.Text = value; }
	}
}
