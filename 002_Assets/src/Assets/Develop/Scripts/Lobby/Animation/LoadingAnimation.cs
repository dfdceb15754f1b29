/*
 * Spins the loading sprite at 200 degrees per second about its negative forward axis while it is
 * visible; Show and Hide only toggle that visibility.
 */
using UnityEngine;

public class LoadingAnimation : MonoBehaviour {
	
	public dfSprite LoadingSprite;

	void Update () {
		if(this.LoadingSprite.IsVisible) {
			this.LoadingSprite.transform.Rotate(-Vector3.forward * 200 * Time.deltaTime, Space.Self);
		}
	}

	public void Show() {
		this.LoadingSprite.IsVisible = true;
	}
	
	public void Hide() {
		this.LoadingSprite.IsVisible = false;
	}
}
