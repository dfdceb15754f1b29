/*
 * Shows a spinning loading sprite. startAni makes the sprite visible and plays two linear
 * half-turn tweens as a looping sequence, and stopAni hides it, then stops and empties that group.
 */
using UnityEngine;
using DaikonForge.Tween;

public class LoadingScript : MonoBehaviour {

	[SerializeField] dfSprite mLoadingSprite;

	DaikonForge.Tween.Tween<Vector3> mLoadingTween1;
	DaikonForge.Tween.Tween<Vector3> mLoadingTween2;
	DaikonForge.Tween.TweenGroup mLoadingTweenGroup;

	public void startAni(){
		mLoadingSprite.GetComponent<dfControl>().IsVisible = true;
		// Each half turn lasts 0.5 s, so the sprite turns once a second toward negative z angles.
		vSetLoadingTween(mLoadingSprite,0.5f);
	}

	public void stopAni(){
		mLoadingSprite.GetComponent<dfControl>().IsVisible = false;
		// Needs startAni to have built mLoadingTweenGroup first.
		mLoadingTweenGroup.Stop();
		mLoadingTweenGroup.ClearTweens();
	}

	void vSetLoadingTween(dfSprite _dfsprite, float _duration){
		mLoadingTween1 = _dfsprite.TweenRotation().SetDuration(_duration).SetStartValue(new Vector3(0f,0f,0f)).SetEndValue(new Vector3(0f,0f,-180f)).SetEasing(TweenEasingFunctions.Linear);
		mLoadingTween2 = _dfsprite.TweenRotation().SetDuration(_duration).SetStartValue(new Vector3(0f,0f,-180f)).SetEndValue(new Vector3(0f,0f,-360f)).SetEasing(TweenEasingFunctions.Linear);
		mLoadingTweenGroup = new TweenGroup().SetLoopType(TweenLoopType.Loop).SetMode(TweenGroupMode.Sequential).AppendTween(mLoadingTween1,mLoadingTween2);
		mLoadingTweenGroup.Play();
	}
}
