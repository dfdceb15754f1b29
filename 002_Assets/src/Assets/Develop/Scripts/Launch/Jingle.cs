/*
 * Plays a jingle tween one frame after start. When it completes, loads the Login level additively
 * through BaseCamp; once that load is reported, the tweener is told to leave and the one-shot
 * level-loaded handler removes itself.
 */
using UnityEngine;
using System.Collections;

using DaikonForge.Tween;

public class Jingle : MonoBehaviour {
	[SerializeField] private JingleTweener jingleTweener;

	private void Awake() {
		this.jingleTweener.JingleTweenCompleted += Jingle_OnTweenCompleted;
	}
	
	// Use this for initialization
	private IEnumerator Start () {
		yield return null;
		this.jingleTweener.Play();
	}

	private void OnDestroy() {
		this.jingleTweener.JingleTweenCompleted -= Jingle_OnTweenCompleted;
	}

	private void Jingle_OnLevelWasLoaded(string previous, string current) {
		BaseCamp.Instance.OnLevelWasLoaded -= Jingle_OnLevelWasLoaded;
		this.jingleTweener.Leave();
	}

	private void Jingle_OnTweenCompleted() {
		BaseCamp.Instance.OnLevelWasLoaded += Jingle_OnLevelWasLoaded;
		BaseCamp.Instance.LoadLevelAdditive("Login");
	}
}
