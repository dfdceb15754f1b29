/*
 * Moves a shine panel around the four corners of a target control's rectangle while its sprite
 * spins without end. Each leg is a coroutine that steps toward the next corner and, on arrival,
 * starts the following leg, so the chain runs until the object is destroyed. Each time the panel
 * reaches the first corner, the sprite grows from 58 to 170 and fades out, is reset to 58, and
 * fades back in on the way to the next corner.
 */
using UnityEngine;
using System.Collections;

using DaikonForge.Tween;

public class ShineEffect : MonoBehaviour {
	public dfControl dfCornerTarget;
	public dfPanel dfShineEffect;
	public dfSprite dfShineObject;
	
	private Vector2[] targetCorner_pos = null;
	private int cornerIndex = 0;
	
	private Tween<Vector3> tweenRotation;
	private Tween<Vector2> tweenZoomout;
	private Tween<float> tweenOpacityShow, tweenOpacityHide;
	
	void Start() {
		this.vShineCornerEffect();
	}
	
	void OnDestroy() {
		tweenRotation.Stop();
		tweenZoomout.Stop();
		tweenOpacityShow.Stop();
		tweenOpacityHide.Stop();
		
		this.StopCoroutine("vShineEffect_moveinCorner");
	}
	
	//_dfShineObject
	private void vShineCornerEffect() {
		// The panel heads to corner 1 first, starting from wherever it currently sits.
		cornerIndex = 1;
		
		float _posX = dfCornerTarget.RelativePosition.x;
		float _posY = dfCornerTarget.RelativePosition.y;
		float _width = _posX + dfCornerTarget.Width;
		float _height = _posY + dfCornerTarget.Height;
		
		// Corners in order: the origin, origin plus width, origin plus width and height, and
		// origin plus height.
		targetCorner_pos = new Vector2[4] { 
			new  Vector2(_posX , _posY), 
			new  Vector2(_width , _posY),
			new  Vector2(_width, _height),
			new  Vector2(_posX, _height) 
		};
		
		//set tween
		this.tweenRotation = dfShineObject.TweenRotation(true)
			.SetEndValue(new Vector3(0f, 360f, 0f))
			.SetDuration(0.25f)
				.SetDelay(0.0f)
				.SetLoopType(TweenLoopType.Loop)
				.SetEasing(TweenEasingFunctions.Linear);
		
		tweenZoomout = dfShineObject.TweenProperty<Vector2>("Size")
			.SetDuration(1f)
				.SetStartValue(new Vector2(58f, 58f))
				.SetEndValue(new Vector2(170f, 170f))
				.SetDelay(0.0f)
				.SetEasing(TweenEasingFunctions.Linear);
		
		this.tweenOpacityShow = dfShineObject.TweenProperty<float>("Opacity")
			.SetDuration(0.5f)
				.SetStartValue(0.0f)
				.SetEndValue(1.0f)
				.SetDelay(0.0f)
				.SetEasing(TweenEasingFunctions.Linear);
		
		this.tweenOpacityHide = dfShineObject.TweenProperty<float>("Opacity")
			.SetDuration(1.0f)
				.SetStartValue(1.0f)
				.SetEndValue(0.0f)
				.SetDelay(0.0f)
				.SetEasing(TweenEasingFunctions.Linear);
		
		this.tweenRotation.Play();
		
		StartCoroutine(this.vShineEffect_moveinCorner((Vector2)this.dfShineEffect.RelativePosition, this.targetCorner_pos[this.cornerIndex], this.cornerIndex));
	}
	
	//切換角落閃亮
	private IEnumerator vShineEffect_moveinCorner(Vector2 _current, Vector2 _target, int _index) {
		float _spd = 2.5F;		//數值大播放越快
		float _turnCheck = _spd*1.5F;	//大於 _spd*√2: 未到達前總有一軸在移動
		
		// Each axis moves 2.5 per frame until it is within 2.5 of the target, and the position is
		// not snapped. For example, going from x 0 to 100 it stops at 97.5 after 39 frames, and
		// the next leg starts from there.
		while (Vector2.Distance(_current, _target) > _turnCheck) {
			yield return null;
			
			if (Mathf.Abs(_target.x - _current.x) > _spd) {
				if (_target.x > _current.x) {
					_current.x += _spd;
				} else {
					_current.x -= _spd;
				}
			}
			
			if (Mathf.Abs(_target.y - _current.y) > _spd) {
				if (_target.y > _current.y) {
					_current.y += _spd;
				} else {
					_current.y -= _spd;
				}
			}
			
			this.dfShineEffect.RelativePosition = new Vector2(_current.x, _current.y);
		}
		
		// Wraps 3 to 0. An index of 1 after wrapping means the panel has just reached corner 0,
		// the only corner that plays the zoom and fade.
		this.cornerIndex = (this.cornerIndex + 1) % 4;
		
		//換到角落publies特效
		if (this.cornerIndex == 1) {
			//放大
			this.tweenZoomout.Play();
			yield return new WaitForSeconds(0.2F);
			this.tweenOpacityHide.Play();
			yield return new WaitForSeconds(1.0F);
			
			// Restores the size the zoom tween starts from.
			this.dfShineObject.Width = 58;
			this.dfShineObject.Height = 58;
			
			//reset
			StartCoroutine(this.vShineEffect_moveinCorner((Vector2)this.dfShineEffect.RelativePosition, this.targetCorner_pos[this.cornerIndex], this.cornerIndex));
			this.tweenOpacityShow.Play();
		} else {
			StartCoroutine(this.vShineEffect_moveinCorner((Vector2)this.dfShineEffect.RelativePosition, this.targetCorner_pos[this.cornerIndex], this.cornerIndex));
		}
	}
}
