/*
 * Plays a hand-swipe hint once. Two position tweens run together in a concurrent group: the hand
 * sprite bounces along a short diagonal, and the hand content slides across. When the slide
 * finishes, StopAllTween stops the group, clears the looping, hides the content and sets HavePlay.
 */
using UnityEngine;
using DaikonForge.Tween;
using DaikonForge.Tween.Components;

public class PreAnimationScript : MonoBehaviour 
{
	[SerializeField]
	private dfSprite mContent;

	[SerializeField]
	private dfSprite mHandSprite;

	[SerializeField]
	private dfSprite mHandContent;

	private TweenBase mMove;

	private TweenBase mMoveTotal;

	private TweenGroup mTweenGroup;

	private bool mHavePlay;

	private void Awake()
	{		
		mContent.IsVisible = false;
				                                  
		// The hand moves from (-15,50) to (15,-50) in 0.2 s; its loop type is only set to Pingpong
		// in PlayAnimation and back to None in StopAllTween.
		mMove = mHandSprite.TweenProperty<Vector3>("RelativePosition")
			.SetStartValue(new Vector3(-15, 50, 0))
				.SetEndValue(new Vector3(15 , -50, 0))
				.SetLoopCount(0)
				.SetDuration(0.2f);

		// The one-second slide from x -100 to x 400 is what ends the hint; its completion stops
		// the whole group, including the bouncing hand.
		mMoveTotal = mHandContent.TweenProperty<Vector3>("RelativePosition")
								 .SetStartValue(new Vector3(-100, 12, 0))
								 .SetEndValue(new Vector3(400, 12, 0))
                                 .SetDuration(1)
            					 .OnCompleted(StopAllTween);

		mTweenGroup = new TweenGroup()
			.SetMode(TweenGroupMode.Concurrent)
				.SetAutoCleanup(true)
				.AppendTween(mMove, mMoveTotal);
	}
	
	public void PlayAnimation()
	{
		mContent.IsVisible = true;
		
		mMove.LoopType = TweenLoopType.Pingpong;
		
		mTweenGroup.Play();
	}

	private void StopAllTween(TweenBase sender)
	{		
		mTweenGroup.Stop();
		
		mMove.LoopType = TweenLoopType.None;

		// This expects a TweenObjectPath component on the hand sprite; if there is none,
		// GetComponent returns null and the assignment throws.
		mHandSprite.GetComponent<TweenObjectPath>().LoopType = TweenLoopType.None;

		mContent.IsVisible = false;			

		mHavePlay = true;
	}

	private void StopAllTween2(TweenPlayableComponent sender)
	{
		mHandSprite.GetComponent<TweenObjectPath>().Stop();

		mHandSprite.GetComponent<TweenObjectPath>().LoopType = TweenLoopType.None;

		mContent.IsVisible = false;

		mHavePlay = true;
	}

	public bool HavePlay
	{
		get { return mHavePlay; }
	}
}
