/*
 * Animates one ball in the row of drawn balls. Callers set StartPOS, EndPOS and AnimationTime,
 * then call BallFall to drop the ball with a bounce and a delayed sound, or BallMove to slide it
 * while it spins once. Both tween the label's RelativePosition and keep that tween in PosTween, so
 * a new call first snaps any unfinished move to its end.
 */
using UnityEngine;
using System.Collections;
using DaikonForge.Tween;

public class BallPrefabScript : MonoBehaviour {

	public dfLabel BallNumLabel;
	DaikonForge.Tween.TweenBase PosTween;
	DaikonForge.Tween.Tween<Vector3> RotTween1;
	DaikonForge.Tween.Tween<Vector3> RotTween2;
	DaikonForge.Tween.TweenGroup RotTweenGroup;

	Vector3 tweenStartPOS;
	Vector3 tweenEndPOS;
	float tweenTime;
	string selfIndex;
	string selfTexture;

	void Awake(){
		// The two half-turn tweens, eased in and then out, run back to back as one full turn;
		// BallMove gives each half of tweenTime so the spin lasts as long as the slide.
		RotTween1 = this.TweenRotation().SetStartValue(new Vector3(0f,0f,0f)).SetEndValue(new Vector3(0f,0f,180f)).SetEasing(TweenEasingFunctions.EaseInSine);
		RotTween2 = this.TweenRotation().SetStartValue(new Vector3(0f,0f,180f)).SetEndValue(new Vector3(0f,0f,360f)).SetEasing(TweenEasingFunctions.EaseOutSine);
		RotTweenGroup = new TweenGroup().SetMode(TweenGroupMode.Sequential).AppendTween(RotTween1,RotTween2);
	}

	void OnDestroy(){
		PosTween = null;
	}

	public void BallFall(){
		if(PosTween != null){
			StopAllCoroutines();
			vResetPOS();
		}
		// The 0.5 s delay holds the ball still before it bounces down, and the sound below plays 1
		// s after the call.
		PosTween = BallNumLabel.TweenProperty<Vector3>("RelativePosition").SetStartValue(tweenStartPOS).SetEndValue(tweenEndPOS).SetEasing(TweenEasingFunctions.Bounce).SetDuration(tweenTime).SetDelay(0.5f).Play();
		StartCoroutine("vDropSound");
	}

	IEnumerator vDropSound(){
		yield return new WaitForSeconds(1.0f);
		SoundManager.Instance.Play(SoundTypeEnum.Effect,"ballDrop");
	}

	public void BallMove(){
		if(PosTween != null){
			vResetPOS();
		}
		PosTween = BallNumLabel.TweenProperty<Vector3>("RelativePosition").SetStartValue(tweenStartPOS).SetEndValue(tweenEndPOS).SetEasing(TweenEasingFunctions.EaseInOutSine).SetDuration(tweenTime).Play();
		RotTween1.SetDuration(tweenTime/2);
		RotTween2.SetDuration(tweenTime/2);
		RotTweenGroup.Play();
	}

	void vResetPOS(){
		// Only a tween that is still playing is stopped and snapped to tweenEndPOS, because a
		// finished one already rests there.
		if(PosTween.State == DaikonForge.Tween.TweenState.Playing){
			PosTween.Stop();
			BallNumLabel.RelativePosition = tweenEndPOS;
		}
	}


	public Vector3 StartPOS{
		get{ return tweenStartPOS;}
		set{ tweenStartPOS = value;}
	}

	public Vector3 EndPOS{
		get{ return tweenEndPOS;}
		set{ tweenEndPOS = value;}
	}

	public float AnimationTime{
		get{ return tweenTime;}
		// Clamped to at most one second, so a drop time of 2.5 becomes 1 for the ball animation.
		set{ tweenTime = value > 1 ? 1 : value;}
	}

	public string BallIndex{
		get{ return selfIndex; }
		set{
			selfIndex = value;
			BallNumLabel.Text = selfIndex;
		}
	}

	public string BallTexture{
		get{ return selfTexture; }
		set{
			selfTexture = value;
			BallNumLabel.BackgroundSprite = selfTexture;
		}
	}

}
