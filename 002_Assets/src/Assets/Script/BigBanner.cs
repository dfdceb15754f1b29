/*
 * Full-screen banner popup. LoadBanner stores the banner fields, pops the panel in and starts
 * loadTexture. That coroutine takes the image from a three-slot PlayerPrefs cache or downloads it
 * and stores it there, then fades the image in. It also wires a click action chosen by BannerType.
 * Closing stops the download and spinner, destroys the popup and asks the "LotteryCard" object's
 * ScratchCardManager to open. A spinning loading sprite shows from Start until the image is ready.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using DaikonForge.Tween;

public class BigBanner : MonoBehaviour
{
	public Transform BannerContainer;
	public dfPanel BannerPanel;
	private dfWebSprite	mWebSprite;

	/// <summary>
	/// 大banner的ID
	/// </summary>
	public string BannerID; 
	public string BannerURL;
	public string LinkURL;
	public string BannerType;

	public dfButton CloseButton;		// 關閉大Banner的按鈕
	public dfSprite LoadingSprite;
	public dfPanel MainPanel;
	public dfLabel msgLabel;

	private WWW mLoadBannerWWW;
	private string[][] mCacheData = new string[][] { new string[3], new string[3], new string[3] };
	private string mBannerMsg;

	TweenGroup	LoadingTweenGroup;

	void Awake()
	{
		mWebSprite = BannerContainer.GetComponent<dfWebSprite>();
	}

	void Start () 
	{
		PanelAdjustment();
		// The spinner keeps looping until loadTexture turns it off.
		OnShowLoading(true);
	}
	
	void PanelAdjustment()
	{
		dfPanel panel = gameObject.GetComponent<dfPanel>();
		panel.Size = panel.GetManager().GetScreenSize();
		panel.RelativePosition = new Vector2(0,0);
	}
	
	public void LoadBanner(string bannerID, string bannerURL, string linkURL, string bannerType, string bannerMsg)
	{
		BannerID = bannerID;
		BannerURL = bannerURL;
		LinkURL = linkURL;
		BannerType = bannerType;
		mBannerMsg = bannerMsg;

		OnShowMessage();

		StartCoroutine (loadTexture ());
	}

	void OnShowMessage()
	{
		// The message stays hidden until the popup tween completes and ShowUIFadeIn reveals it.
		msgLabel.IsVisible = false;
		msgLabel.Text = mBannerMsg;

		SetPopupTween();
	}

	public MouseEventHandler ExecuteLobby_evt;
	/// <summary>
	/// Attaches the click action for BannerType, then always attaches vClosePanel, so the type
	/// action runs before the popup closes. "0", "23" and unmatched types only close.
	/// </summary>
	void OnSetClickBigBanner( dfControl theDFControl )
	{
		switch (BannerType)
		{
		case "0":
			break;
		case "1":
		case "3":
		case "5":
			theDFControl.Click += ExecuteLobby_evt;
			break;
		case "7":
			theDFControl.Click += new MouseEventHandler(vLinkURL);
			break;
		case "13":
			theDFControl.Click += OnOpenWebView;
			break;
		case "19":
			theDFControl.Click += OnOpenAD;
			break;
		case "23":
			break;
		default:
			break;
		}
		
		theDFControl.Click += new MouseEventHandler(vClosePanel);
	}

	[SerializeField]
	GameObject lotteryCard;

	void OnOpenLotteryCard()
	{
		ScratchCardManager scratchCardMGR = GameObject.Find("LotteryCard").GetComponent<ScratchCardManager>();
		scratchCardMGR.BigBannerOpen();
	}

	void OnOpenWebView(dfControl control, dfMouseEventArgs mouseEvent)
	{
		// Creates a web view container under this banner's parent and loads LinkURL into it, so it
		// stays in the scene after the banner is destroyed.
		GameObject webContainer = new GameObject("WebViewContainer");
		webContainer.transform.parent = transform.parent;
		dfPanel container = webContainer.AddComponent<dfPanel>();
		container.RelativePosition = new Vector2(0,0);
		container.Size = new Vector2(1,1);
		container.Width = container.Size.x;
		container.Height = container.Size.y - 100f;
		
		IxvirexWebView ixvirexWebView = webContainer.AddComponent<IxvirexWebView>();
		ixvirexWebView.enabled = true;
		ixvirexWebView.SetVisibility(true);
		ixvirexWebView.LoadURL(LinkURL);
	}

	void OnOpenAD(dfControl control, dfMouseEventArgs mouseEvent)
	{
		
	}

	IEnumerator loadTexture()
	{
		// Cache layout: three slots, each holding [bannerID, base64 image bytes]; an empty ID
		// marks a free slot.
		string[][] deJsonData = new string[][] { new string[]{string.Empty, string.Empty}, new string[]{string.Empty, string.Empty}, new string[]{string.Empty, string.Empty} };
		// Placeholder texture; it is destroyed after a download, or filled by LoadImage on a cache
		// hit.
		Texture2D picture = new Texture2D (256, 256, TextureFormat.RGB24, false);
		
		bool isHasCache = false;
		string pictureData = string.Empty;
		
		if(PlayerPrefs.HasKey("BigBannerManager"))
		{
			//若有cache，請解出來 deserialize cache
			string	jsonStr = PlayerPrefs.GetString("BigBannerManager");
			deJsonData = JsonReader.Deserialize( jsonStr ) as string[][];

			for (int i=0; i< deJsonData.Length; i++)
			{
				// A cache hit skips the download entirely.
				if(string.Equals(deJsonData[i][0], BannerID))
				{
					// save the picture
					pictureData = deJsonData[i][1];
					isHasCache = true;
					break;
				}
			}
		}
		
		if(!isHasCache)
		{
			mLoadBannerWWW = new WWW (BannerURL);
			yield return mLoadBannerWWW;
			Destroy(picture);
			
			if(!string.IsNullOrEmpty( mLoadBannerWWW.error))
			{
				// A failed download removes the whole popup and ends the coroutine.
				Destroy(gameObject);
				yield break;
			}
			
			picture = mLoadBannerWWW.texture;
			
			bool isHasNull = false;

			// A new image goes into the first free slot.
			for(int i = 0; i< deJsonData.Length; i++)
			{
				if( deJsonData[i][0] == string.Empty )
				{
					deJsonData[i][0] =  BannerID;
					deJsonData[i][1] =  System.Convert.ToBase64String (mLoadBannerWWW.bytes);
					isHasNull = true;
					break;
				}

			}

			// When all three slots are taken, slot 0 is overwritten; slots A, B, C with new banner
			// D become D, B, C.
			if( isHasNull == false )
			{
				deJsonData[0][0] =  BannerID;
				deJsonData[0][1] =  System.Convert.ToBase64String (mLoadBannerWWW.bytes);
			}
			
			PlayerPrefs.SetString("BigBannerManager", JsonWriter.Serialize(deJsonData) );
		}
		
		yield return new WaitForEndOfFrame();
		OnShowLoading(false);
		msgLabel.IsVisible = false;
		msgLabel.IsInteractive = false;
		BannerPanel.BackgroundSprite = null;

		mWebSprite.Opacity = 0.0f;
		mWebSprite.IsVisible = true;
		SetFadeIn( mWebSprite.GetComponent<dfControl>() );

		if( isHasCache )
		{
			// LoadImage decodes the cached bytes into the placeholder and resizes it to the
			// image's dimensions.
			picture.LoadImage( System.Convert.FromBase64String (pictureData));
		}

		mWebSprite.Texture = picture;
		
		OnSetClickBigBanner( mWebSprite.GetComponent<dfControl>() );
	}
	
	void ChangeBannerSize()
	{
		float x = mWebSprite.Size.x / 1.28f;
		float y = x / 1.60f;
		mWebSprite.Size = new Vector2( x, y);
	}

	void vLinkURL( dfControl control, dfMouseEventArgs mouseEvent )
	{
		// The link opens and the click is reported only when LinkURL is not empty.
		if(!string.IsNullOrEmpty(LinkURL))
		{
			Application.OpenURL(LinkURL);
			BaseCamp.Instance.Send("lobby_bigbanner_click", new string[] {BannerID});
		}
	}
	
	void vClosePanel( dfControl control, dfMouseEventArgs mouseEvent )
	{
		// Interaction is turned off first so further clicks do nothing during teardown.
		mWebSprite.IsInteractive = false;
		CloseButton.IsInteractive = false;
		msgLabel.IsInteractive = false;

		// Only a download still in progress is disposed.
		if(mLoadBannerWWW != null &&!mLoadBannerWWW.isDone)
		{
			mLoadBannerWWW.Dispose();
			mLoadBannerWWW = null;
		}
		LoadingTweenGroup.Stop();
		Destroy (gameObject);
		// Unity destroys the object at the end of the frame, so this call still runs after
		// Destroy.
		OnOpenLotteryCard();
	}

	void OnShowLoading(bool isShow)
	{
		if(isShow)
		{
			// Two linear half-turns of 0.5 s each, played in sequence and looped, give one full
			// turn per second.
			vSetLoadingTween( LoadingSprite, 0.5f );
			LoadingSprite.GetComponent<dfControl>().IsVisible = true;
		}
		else
		{
			LoadingTweenGroup.Stop();
			LoadingSprite.GetComponent<dfControl>().IsVisible = false;
		}
	}

	/// <summary>
	/// 顯示下面的關閉按鈕與訊息後，淡入關閉按鈕綁關閉事件
	/// </summary>
	void ShowUIFadeIn(TweenBase _tween)
	{
		CloseButton.IsVisible = true;
		msgLabel.IsVisible = true;
		
		// The close handler is attached only once the popup animation has finished.
		CloseButton.Click += new MouseEventHandler(vClosePanel);
		List<dfControl> dfControlList = new List<dfControl>();
		dfControlList.Add(CloseButton.GetComponent<dfControl>());
		
		ShowFadeIn ( dfControlList );
	}

	/// <summary>
	/// 全體淡入
	/// </summary>
	void ShowFadeIn( List<dfControl> dfControlList )
	{
		for (int i = 0; i < dfControlList.Count; i++) 
		{
			SetFadeIn( dfControlList[i] );
		}
	}

	/// <summary>
	/// 淡入設定
	/// </summary>
	void SetFadeIn( dfControl DFControl )
	{
		// Fades opacity from 0.3 to 1.0 over 0.1 s.
		Tween<float> tween = DFControl.TweenProperty<float>("Opacity")
			.SetDuration(0.1f)
				.SetStartValue(0.30f)
				.SetEndValue (1.00f)
				.SetEasing(TweenEasingFunctions.Linear);
		tween.Play();
	}
	
	/// <summary>
	/// Set Loading Animation 
	/// </summary>
	/// <param name="_dfsprite">Sprite</param>
	/// <param name="_duration">Duration</param>
	void vSetLoadingTween( dfSprite _dfsprite, float _duration )
	{	
		Tween<Vector3> tween1 = _dfsprite.TweenRotation()
			.SetDuration(_duration)
				.SetStartValue( new Vector3(0f, 0f, 0f) )
				.SetEndValue( new Vector3(0f, 0f, -180f) )
				.SetEasing( TweenEasingFunctions.Linear );
		
		Tween<Vector3> tween2 = _dfsprite.TweenRotation()
			.SetDuration(_duration)
				.SetStartValue( new Vector3(0f, 0f, -180f) )
				.SetEndValue( new Vector3(0f, 0f, -360f) )
				.SetEasing( TweenEasingFunctions.Linear );
		
		LoadingTweenGroup = new TweenGroup()
			.SetLoopType( TweenLoopType.Loop )		//	設定為無限的loop
				.SetMode(TweenGroupMode.Sequential)	//	設定為序列式演出
				.AppendTween( new TweenBase[]{ tween1, tween2 } );
		
		LoadingTweenGroup.Play();
	}
	
	/// <summary>
	/// 彈跳特效
	/// </summary>
	void SetPopupTween()
	{
		// The panel grows from 60% to full size in 0.3 s; for example, 500×400 starts at 300×240.
		// When it finishes, ShowUIFadeIn shows the close button and message.
		TweenBase tween1 = BannerPanel.TweenProperty<Vector2>("Size")
			.SetStartValue( new Vector2(BannerPanel.Size.x * 0.6f, BannerPanel.Size.y * 0.6f))
				.SetEndValue( new Vector2(BannerPanel.Size.x, BannerPanel.Size.y))
				.SetEasing(TweenEasingFunctions.EaseInOutBack)
				.SetDuration(0.3f)
				.OnCompleted(ShowUIFadeIn);
		
		tween1.Play ();
	}
	
	
}
