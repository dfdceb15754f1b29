/*
 * Fades a launch jingle control in, holds it for stayDuration seconds, then raises
 * JingleTweenCompleted. Leave fades it out from whatever opacity it has and then destroys the
 * whole root object. jingleTween holds the running tween, so OnDestroy and Leave can stop it.
 */
using UnityEngine;
using System;

using DaikonForge.Tween;

public class JingleTweener : MonoBehaviour {
	[SerializeField] private dfControl jingleControl;
	[SerializeField] private float showDuration = 1.0f;
	[SerializeField] private float stayDuration = 1.5f;
	[SerializeField] private float leaveDuration = 0.5f;

	public event Action JingleTweenCompleted;

	private TweenBase jingleTween;

	private void OnDestroy() {
		if (this.jingleTween != null) {
			this.jingleTween.Stop();
		}
	}

	public void Play() {
		this.jingleTween = this.jingleControl.TweenProperty<float>("Opacity")
			.SetStartValue(0f)
			.SetEndValue(1f)
			.SetEasing(TweenEasingFunctions.EaseOutExpo)
			.SetDuration(this.showDuration)
			.Play()
			.OnCompleted(this.vOnShowCompleted);
	}

	// Fades the jingle out, then the launcher scene goes away.
	public void Leave() {
		// Stopping first lets Leave cut into the fade-in, and starting from the current Opacity
		// avoids a jump.
		if (this.jingleTween != null) {
			this.jingleTween.Stop();
		}
		this.jingleTween = this.jingleControl.TweenProperty<float>("Opacity")
			.SetStartValue(this.jingleControl.Opacity)
			.SetEndValue(0f)
			.SetEasing(TweenEasingFunctions.Linear)
			.SetDuration(this.leaveDuration)
			.Play()
			.OnCompleted(this.vOnLeaveCompleted);
	}

	private void vOnShowCompleted(TweenBase _tween) {
		// Invoke finds the method by its name, so this string must match vJingleCompleted.
		Invoke("vJingleCompleted", this.stayDuration);
	}

	private void vJingleCompleted() {
		if (this.JingleTweenCompleted != null) {
			this.JingleTweenCompleted();
		}
	}

	private void vOnLeaveCompleted(TweenBase _tween) {
		// Clears the finished tween so that OnDestroy, reached through the Destroy below, has
		// nothing left to stop.
		this.jingleTween = null;
		Destroy(this.transform.root.gameObject);
	}
}
