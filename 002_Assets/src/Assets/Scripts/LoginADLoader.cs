/*
 * Keeps the last awakened instance as Instance, and shows the ad sprite only after its image
 * downloads without error from the address given to SetADURL.
 */
using UnityEngine;
using System.Collections;

public class LoginADLoader : MonoBehaviour
{
	[SerializeField]
	private dfWebSprite ADSprite;

	public static LoginADLoader Instance { get; private set; }

	void Awake()
	{
		Instance = this;
		ADSprite.IsVisible = false;
	}

	public void SetADURL(string url)
	{
		StartCoroutine(vLoadAD(url));
	}

	IEnumerator vLoadAD(string url)
	{
		WWW www = new WWW(url);
		yield return www;

		if (string.IsNullOrEmpty(www.error))
		{
			ADSprite.Texture = www.texture;
			ADSprite.IsVisible = true;
		}
	}
}
