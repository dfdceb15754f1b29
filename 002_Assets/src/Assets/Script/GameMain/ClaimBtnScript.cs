/*
 * Holds an on/off claim state and shows the claim sprite exactly when that state is true.
 */
using UnityEngine;

public class ClaimBtnScript : MonoBehaviour {

	public dfSprite ClaimSprite;

	private bool buttonState;

	void OnDestroy()
	{
		buttonState = false;
	}

	public bool ClaimState
	{
		get
		{
			return buttonState;
		}

		set
		{
			buttonState = value;

			ClaimSprite.IsVisible = buttonState;
		}
	}
}
