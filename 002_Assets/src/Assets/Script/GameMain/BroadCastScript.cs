/*
 * Shows one claim broadcast entry: a message label plus either a player texture or a default
 * sprite. A loading animation runs from Awake until one of the two pictures is set.
 */
using UnityEngine;

public class BroadCastScript : MonoBehaviour {

	public dfWebSprite PlayerImage;
	public dfLabel Msg;
	[SerializeField] private dfSprite mBasicSprite;
	[SerializeField] private LoadingScript mLoadingScript;

	private string playerIndex;
	private Texture2D imgTexture;
	private string msgContent;
	private string DefaultImg;
	private Color32 labelColor = new Color32(255, 255, 255, 255);

	void Awake()
	{
		mLoadingScript.startAni ();
	}

	public string Player
	{
		get
		{
			return playerIndex;
		}

		set
		{
			playerIndex = value;

		}
	}

	public Texture2D PlayerPhoto
	{
		get
		{
			return imgTexture;
		}

		set
		{
			imgTexture = value;

			// The texture replaces the default sprite and is drawn at a fixed 60 by 60.
			PlayerImage.Texture = imgTexture;
			PlayerImage.Size = new Vector2 ( 60, 60 );

			mBasicSprite.IsVisible = false;

			mLoadingScript.stopAni ();
		}
	}

	public string PlayerDefaultPhoto
	{
		get
		{
			return DefaultImg;
		}
		set
		{
			mBasicSprite.IsVisible = true;

			DefaultImg = value;
			mBasicSprite.SpriteName = DefaultImg;

			mLoadingScript.stopAni ();
		}
	}

	public string MsgContent
	{
		get
		{
			return msgContent;
		}
		set
		{
			// The current color is reapplied here, so setting MsgContent before or after TextColor
			// gives the same result.
			msgContent = value;
			Msg.Text = msgContent;
			Msg.Color = labelColor;
		}
	}

	public Color32 TextColor
	{
		get
		{
			return labelColor;
		}
		set
		{
			labelColor = value;
			Msg.Color = labelColor;
		}
	}
}
