/*
 * Drops a list of gold sprites into place one after another. Play starts a concurrent bounce-down
 * and fade-in tween group for each sprite, Reload hides them all again, and Destroy stops the
 * groups from the latest Play.
 */
using UnityEngine;
using System.Collections.Generic;

using DaikonForge.Tween;

public class DropGoldEffect : MonoBehaviour {
	private List<TweenGroup> tweenGroupList;
	public List<dfSprite> GoldList = new List<dfSprite>();

	public void Play() {
		this.tweenGroupList = new List<TweenGroup>();
		
		float _delayTime = 0;
		// The delay grows by 0.05 s per sprite, so the fourth sprite starts 0.15 s after the
		// first.
		this.GoldList.ForEach((dfSprite c) => {
			this.vSetDropBoxTween(c, _delayTime);
			_delayTime = _delayTime + 0.05f;
		});
		
	}
	
	public void Reload(TweenBase _tween) {
		this.GoldList.ForEach((dfSprite c) => {
			c.Opacity = 0;
		});
	}
	
	private void vSetDropBoxTween(dfSprite _dfSprite, float _delayTime) {
		// Starts at the current RelativePosition with y minus 25 and bounces back to the current
		// position over 0.8 s.
		TweenBase _drop = _dfSprite.TweenProperty<Vector3>("RelativePosition")
			.SetStartValue(new Vector3(_dfSprite.RelativePosition.x, _dfSprite.RelativePosition.y - 25, _dfSprite.RelativePosition.z))
			.SetEndValue(_dfSprite.RelativePosition)
			.SetDuration(0.8f).SetDelay(_delayTime)
			.SetEasing(TweenEasingFunctions.Bounce);
		
		TweenBase _fadeIn = _dfSprite.TweenProperty<float>("Opacity")
			.SetDuration(0.5f).SetStartValue(0f).SetEndValue(1f).SetDelay(_delayTime)
			.SetEasing(TweenEasingFunctions.Linear);
		
		TweenGroup _tweenGroup = new TweenGroup().SetMode(TweenGroupMode.Concurrent).AppendTween(_drop, _fadeIn);
		
		_tweenGroup.Play();
		
		this.tweenGroupList.Add(_tweenGroup);
	}
	
	public void Destroy() {
		this.tweenGroupList.ForEach((TweenGroup c) => {
			c.Stop();
		});
	}
}
