/*
 * Keeps a scrolling feed of broadcast messages in a dfGUI panel, with the newest at the top. Each
 * array assigned to BroadContentAdd is stored and laid out by vCheckBroadCast. Two-element arrays
 * become claim entries with a player picture, and other arrays become plain text labels. Player
 * pictures come from two lists matched by index, one of textures and one of default sprite names,
 * which ShowMsgImage applies to every claim entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class BroadCastManager : MonoBehaviour {

	[SerializeField] private GameMain mGameMain;
	[SerializeField] public dfScrollPanel mBroadCastPanel;
	[SerializeField] public dfPanel mBroadCastContent;
	[SerializeField] public GameObject mMsgPrefab;
	[SerializeField] public GameObject mMsgLabelPrefab;

	private string[] mBroadContent;

	private List<string[]> mBroadList = new List<string[]>();
	private List<string> mBroadPhotoList = new List<string>();
	private List<dfControl> mBroadCastObjList = new List<dfControl>();

	private Color32 mLabelColor = new Color32(255, 255, 255, 255);
	private List<Texture2D> mPlayerImage = new List<Texture2D>();
	private List<string> mPlayerDefaultImage = new List<string>();
	private bool mListenBroadCast;
	private float mMsgPos;
	private int mPlayerPhotoDownloadIndex;

	void Awake()
	{
		vVarReset ();

		vInitCanvas ();
	}

	void OnDestroy()
	{
		vVarReset ();
	}

	void OnEnable()
	{
		mListenBroadCast = true;
	}

	void OnDisable()
	{
		mListenBroadCast = false;
	}

	private void vVarReset()
	{
		if ( mBroadList.Count > 0 ) { mBroadList.Clear (); }
		if ( mBroadPhotoList.Count > 0 ) { mBroadPhotoList.Clear (); }
		if ( mPlayerImage.Count > 0 ) { mPlayerImage.Clear (); }
		if ( mBroadCastObjList.Count > 0 ) { mBroadCastObjList.Clear (); }

		mMsgPos = 0f;
		mPlayerPhotoDownloadIndex = 4;
	}

	private void vInitCanvas()
	{
		// Content starts as wide as the scroll panel and zero high. Each message then adds its own
		// height.
		mBroadCastContent.Size = new Vector2 (mBroadCastPanel.Size.x, 0);
	}

	private void vCheckBroadCast( string[] _content, string _type )
	{
		switch ( _type )
		{
		case "claim": 
			dfControl _control = mBroadCastContent.AddPrefab(mMsgPrefab);
			mBroadCastObjList.Add ( _control );
			BroadCastScript _broadCastSay = _control.GetComponent<BroadCastScript>();
			// A claim array holds the message at index 0 and the player's index, as text, at index
			// 1.
			_broadCastSay.MsgContent = _content[0];
			_broadCastSay.Player = _content[1];
			_broadCastSay.TextColor = mLabelColor;

			_control.Size = new Vector2( mBroadCastContent.Size.x, _control.Size.y );
			_control.RelativePosition = new Vector3( 0, 0, 0 );

			mBroadCastContent.Size += new Vector2 ( 0, _control.Size.y );

			break;

		case "normal": 
			dfControl _control2 = mBroadCastContent.AddPrefab(mMsgLabelPrefab);
			mBroadCastObjList.Add ( _control2 );
			_control2.GetComponent<dfLabel>().Text = _content[0];
			_control2.GetComponent<dfLabel>().Color = mLabelColor;

			_control2.Size = new Vector2( mBroadCastContent.Size.x, _control2.Size.y );
			_control2.RelativePosition = new Vector3( 0, 0, 0 );

			mBroadCastContent.Size += new Vector2 ( 0, _control2.Size.y );
			break;

		default:
			break;
		}

		// Every earlier entry moves down by the new entry's height, so the new entry sits at the
		// top. For example, entries at y 0 and 30 move to 40 and 70 when a 40-high entry is added.
		for ( int i = 0; i < mBroadCastObjList.Count - 1; i++ )
		{
			mBroadCastObjList [ i ].RelativePosition += new Vector3 ( 0, mBroadCastObjList[ mBroadCastObjList.Count - 1 ].Size.y, 0);
		}

		// Pictures are applied only once the texture list has entries; otherwise they wait until
		// PlayerPhotoDefaultData is set.
		if ( mPlayerImage.Count > 0 )
		{
			ShowMsgImage ();
		}
	}

	private void ShowMsgImage()
	{
		//頭像
		for (int i = 0; i < mBroadCastObjList.Count; i++)
		{
			BroadCastScript _broadCastScript = mBroadCastObjList [i].GetComponent<BroadCastScript> ();
			if (_broadCastScript != null)
			{
				// Player is parsed as an index into both lists, so it must be numeric and in range
				// for each. A null texture at that index falls back to the default sprite name.
				if (PlayerPhotoData [int.Parse (_broadCastScript.Player)] != null)
				{
					_broadCastScript.PlayerPhoto = PlayerPhotoData [int.Parse (_broadCastScript.Player)];
				}
				else
				{
					_broadCastScript.PlayerDefaultPhoto = PlayerPhotoDefaultData [int.Parse (_broadCastScript.Player)];
				}
			}
		}
	}

	public string[] BroadContentAdd
	{
		get
		{
			return mBroadContent;
		}

		set
		{
			mBroadContent = value;

			// Every assignment is kept in mBroadList, while the getter returns only the latest
			// array.
			mBroadList.Add ( mBroadContent );

			if ( mBroadContent.Length == 2 )
			{
				vCheckBroadCast ( mBroadContent, "claim" );
			}
			else
			{
				vCheckBroadCast ( mBroadContent, "normal" );
			}
		}
	}

	/// <summary>
	/// A new color applies only to messages added after it is set.
	/// </summary>
	public Color32 TextColor
	{
		get
		{
			return mLabelColor;
		}

		set
		{
			mLabelColor = value;
		}
	}

	/// <summary>
	/// Replacing the texture list does not refresh existing entries, but setting
	/// PlayerPhotoDefaultData does.
	/// </summary>
	public List<Texture2D> PlayerPhotoData
	{
		get
		{
			return mPlayerImage;
		}

		set
		{
			mPlayerImage = value;

		}
	}

	public List<string> PlayerPhotoDefaultData
	{
		get
		{
			return mPlayerDefaultImage;
		}
		set
		{
			mPlayerDefaultImage = value;

			ShowMsgImage ();
		}
	}
}
