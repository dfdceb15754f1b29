/*
 * Drives a pop-up reward animation in two stages that share one completion handler. ShowAni shows
 * the title and label for "GetCard" or "GetMoney" and plays a scale-in tween. When that tween
 * finishes, LightShow shows the light group and starts a rotation coroutine. For "GetCard" the
 * rotation stops itself after about 180 degrees and plays the scale-out tween; otherwise it keeps
 * spinning until StopAni plays the scale-out. The scale-out's completion calls UIReSet, which
 * hides everything, rewinds both tweens and clears mAnimation, and that ends any running rotation
 * loop.
 */
using UnityEngine;
using DaikonForge.Tween;

public class PopAniScript : MonoBehaviour 
{
	[SerializeField]
	private dfSprite mAnimationSprite;

	[SerializeField]
	private dfLabel mTitle1;

	[SerializeField]
	private dfLabel mTitle2;

	[SerializeField]
	private dfLabel mContentLabel1;

	[SerializeField]
	private dfLabel mContentLabel2;

	[SerializeField]
	private dfSprite mLightSpriteGroup;

	[SerializeField]
	private dfSprite mBlackSprite;

	[SerializeField]
	private dfSprite mFullBlackSprite;

	private TweenBase mScaleTween1;

	private TweenBase mScaleTween2;

	private float rotationCount;

	private bool mAnimation;

	private string mAniState;

	private void Awake()
	{
		mScaleTween1 = mAnimationSprite.TweenScaleFrom(new Vector3(0, 0, 0))
			.SetEasing(TweenEasingFunctions.Linear)
				.SetDuration(0.6f)
				.OnCompleted(LightShow);
		// LightShow tells the two tweens apart only by Name, so this string must match its case
		// label.
		mScaleTween1.Name = "mScaleTween1";
		
		mScaleTween2 = mAnimationSprite.TweenScaleTo(new Vector3(0, 0, 0))
			.SetEasing(TweenEasingFunctions.EaseInBack)	
				.SetDuration(0.4f)
				.OnCompleted(LightShow);
		mScaleTween2.Name = "mScaleTween2";

		rotationCount = 0;

		mAnimation = false;

		// UIReSet stops and rewinds both tweens, so it can only run after they are built above.
		UIReSet();
	}

	private void UIReSet()
	{
		mAnimationSprite.IsVisible = false;
		mTitle1.IsVisible = false;
		mTitle2.IsVisible = false;
		mLightSpriteGroup.IsVisible = false;
		mBlackSprite.IsVisible = false;
		mFullBlackSprite.IsVisible = false;

		mContentLabel1.Text = string.Empty;
		mContentLabel2.Text = string.Empty;

		mContentLabel1.IsVisible = false;
		mContentLabel2.IsVisible = false;

		mScaleTween1.Stop();
		mScaleTween1.Rewind();

		mScaleTween2.Stop();
		mScaleTween2.Rewind();

		rotationCount = 0;

		mAnimation = false;
	}

	private void LightShow(TweenBase _tween)
	{		
		// Both tweens report here: scale-in completion starts the light show, and scale-out
		// completion resets the whole pop-up.
		switch (_tween.Name)
		{
			case "mScaleTween1":
			{
				mLightSpriteGroup.IsVisible = true;			

				if(mAniState == "GetCard")
				{
					StartCoroutine("vSpriteRotation2");
				}
				else
				{
					mBlackSprite.IsVisible = true;

					StartCoroutine("vSpriteRotation1");
				}				

				break;
			}
			case "mScaleTween2":
			{				
				UIReSet();

				break;
			}
		}
	}
	
    /// <summary>
    /// A _state other than the two cases below sets mAnimation and mAniState but shows and plays
    /// nothing.
    /// </summary>
    public void ShowAni(string _state, string _content)
	{		
		mAnimation = true;

		mAniState = _state;

		switch (_state)
		{
			case "GetCard":
			{
				mTitle2.IsVisible = true;
				mFullBlackSprite.IsVisible = true;
				mContentLabel2.IsVisible = true;
				mContentLabel2.Text = "x " + _content;

				mScaleTween1.Play();

				break;
			}
			case "GetMoney":
			{
				mTitle1.IsVisible = true;
				mContentLabel1.IsVisible = true;
				mContentLabel1.Text = _content;

				mScaleTween1.Play();

				break;
			}			
		}
	}

	/// <summary>
	/// The scale-out's completion goes through LightShow to UIReSet, which hides everything else.
	/// </summary>
	public void StopAni()
	{
		mBlackSprite.IsVisible = false;

		mScaleTween2.Play();
	}
	
	private System.Collections.IEnumerator vSpriteRotation1()
	{
		while(mAnimation)
		{
			// Scaling by deltaTime gives 60 degrees per second whatever the frame rate; this loop
			// only ends when UIReSet clears mAnimation.
			float _rotationPlus = -60f * Time.deltaTime;

			mLightSpriteGroup.GetComponent<Transform>().Rotate(0f, 0f, _rotationPlus);

			yield return 1;
		}
	}

	private System.Collections.IEnumerator vSpriteRotation2()
	{
		while(mAnimation)
		{
			// rotationCount adds up the same negative step, so at 60 degrees per second it passes
			// -180 after about 3 seconds, then the sprite scales out and the coroutine exits.
			if(rotationCount > -180f)
			{				
				float _rotationPlus = -60f * Time.deltaTime;

				mLightSpriteGroup.GetComponent<Transform>().Rotate(0f, 0f, _rotationPlus);

				rotationCount += -60f * Time.deltaTime;

				yield return 1;
			}
			else
			{
				mScaleTween2.Play();

				rotationCount = 0;

				yield break;
			}			
		}
	}
}
