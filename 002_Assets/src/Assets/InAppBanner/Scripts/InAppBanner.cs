/*
 * Rotates a clickable banner image after sending a "lobby_banner" request. When the reply arrives,
 * OnSocket_OnLobbyBanner takes images for remembered entries from PlayerPrefs and queues the rest.
 * StartDequeue then downloads the queued ones one at a time through LoadTexture, saves the cache
 * list, hooks the click and starts a five-second rotation. mTextures and mURLs are always appended
 * together, so one index pairs an image with its link.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InAppBanner : MonoBehaviour
{
	
	[SerializeField]
	private dfTextureSprite mInAppTexture;
	[SerializeField]
	private dfButton mGameSetting;

	private dfControl mControl;

	/// <summary>
	/// Maps each entry's first element, which is both the download address and the cache key, to
	/// its second element, the address opened on click.
	/// </summary>
	private Dictionary<string, string> mInAppData = new Dictionary<string, string>();
	private System.Collections.ArrayList mTextures = new System.Collections.ArrayList();
	private System.Collections.ArrayList mURLs = new System.Collections.ArrayList();
	private Queue<string> mLoadQueue = new Queue<string>();
	private int mPlayTag;
	/// <summary>
	/// Holds up to three cached keys, oldest first. The list is persisted as JSON under
	/// "InAppBannerManager", and each key's image is stored as base64 under that key itself.
	/// </summary>
	private object[] mCacheList = new object[3];

	private string mOpenURL = string.Empty;
	
	void Start ()
	{
		mControl = GetComponent<dfControl> ();

		BaseCamp.Instance.Socket_OnLobbyBanner += OnSocket_OnLobbyBanner;
		BaseCamp.Instance.Send ("lobby_banner");
	}

	void OnDestroy()
	{
		if (BaseCamp.Instance!=null)
		{
			BaseCamp.Instance.Socket_OnLobbyBanner-=OnSocket_OnLobbyBanner;
		}

	}

	private void OnSocket_OnLobbyBanner (int arg1, object[] arg2)
	{
		int _datalength = arg2.Length;
		string _new_url = string.Empty;
		string _new_img = string.Empty;

		if (_datalength == 0)
		{
			return;
		}

		// An empty reply returns above, so the settings button moves down 103 units only when
		// banners exist, and it moves again on every non-empty reply.
		mGameSetting.RelativePosition += new Vector3(0, 103, 0);

		mCacheList = new object[3];
		if (PlayerPrefs.HasKey("InAppBannerManager"))
		{
			string cacheString = PlayerPrefs.GetString("InAppBannerManager");
			mCacheList = JsonFx.Json.JsonReader.Deserialize(cacheString) as object[];
		}

		for (int i =0; i < _datalength; i++)
		{
			object[] _data  =arg2[i] as object[];	

			_new_url = _data[0].ToString ();
			_new_img = _data[1].ToString ();

			// A repeated first element within one reply makes Dictionary.Add throw.
			mInAppData.Add (_new_url, _new_img);
			string cachedUrl = string.Empty;

			for (int j = 0; j < mCacheList.Length; j++)
			{
				if (object.Equals(_new_url, mCacheList[j]))
				{
					cachedUrl = _new_url;
					// LoadImage resizes this 256x256 texture to the stored image's own size.
					Texture2D texture = new Texture2D(256, 256, TextureFormat.RGB24, false);
					texture.LoadImage(Convert.FromBase64String(PlayerPrefs.GetString(_new_url)));

					mTextures.Add(texture);
					mURLs.Add (mInAppData[_new_url]);

					break;
				}
			}

			if (cachedUrl == string.Empty)
			{
				mLoadQueue.Enqueue (_new_url);
			}
		}

		StartCoroutine (StartDequeue ());
	}

	private IEnumerator StartDequeue ()
	{
		while (mLoadQueue.Count > 0)
		{
			string url = mLoadQueue.Dequeue ();
			yield return StartCoroutine (LoadTexture (url));
		}

		string endCache = JsonFx.Json.JsonWriter.Serialize(mCacheList);
		PlayerPrefs.SetString("InAppBannerManager", endCache);
		
		mControl.Click += OnClick;
		
		InvokeRepeating ("PlayInAppBanner", 0.0f, 5.0f);
	}

	private IEnumerator LoadTexture (string url)
	{
		WWW www = new WWW (url);
		yield return www;
		
		if (string.IsNullOrEmpty(www.error))
		{
			// A failed download adds nothing, so it never enters the rotation or the cache.
			mTextures.Add(www.texture);
			mURLs.Add (mInAppData[url]);

			PlayerPrefs.SetString(url, Convert.ToBase64String(www.bytes));

			// With [a, b, null] the new key fills slot 2. With [a, b, c] the loop reaches the last
			// slot, deletes a's stored image and shifts the list to [b, c, d].
			for (int i = 0; i < mCacheList.Length; i ++)
			{
				if (mCacheList[i] == null)
				{
					mCacheList[i] = url;
					break;
				}
				else
				{
					if (i == mCacheList.Length-1)
					{
						PlayerPrefs.DeleteKey(mCacheList[0].ToString());
						mCacheList[0] = mCacheList[1];
						mCacheList[1] = mCacheList[2];
						mCacheList[2] = url;
					}
				}
			}
		}
	}

	private void PlayInAppBanner ()
	{
		if (mTextures.Count == 0)
		{
			return;
		}

		Texture2D texture = mTextures[mPlayTag] as Texture2D;
		mOpenURL = mURLs[mPlayTag].ToString ();
		
		SetInAppTexture (texture);
		
		// Wraps around, so with three images the order shown is 0, 1, 2, 0.
		mPlayTag++;
		if (mPlayTag >= mTextures.Count)
		{
			mPlayTag = 0;
		}
	}

	private void OnClick (dfControl control, dfMouseEventArgs mouseEvent)
	{
		// mOpenURL stays empty until the first rotation step, so clicks before then do nothing.
		if (mOpenURL != null && mOpenURL != string.Empty)
		{
			Application.OpenURL (mOpenURL);
		}
	}
	
	private void SetInAppTexture (Texture2D texture)
	{
		mInAppTexture.Texture = texture;
	}
}
