/*
 * Holds one player's profile values as strings and drives the avatar image. DefaultImage shows a
 * built-in sprite by name, while TargetTexture hides that sprite and shows a loaded texture in the
 * web sprite instead.
 */
using UnityEngine;

public class PlayerData : MonoBehaviour {

	string mPlayerNick;
	string mPlayerID;
	string mPlayerImage;
	string mPlayerLevel;
	string mPlayerMoney;
	string mPlayerTicketNum;
	string[] mClaim;

	dfWebSprite mImageSprite;
	Texture2D mImageTexture;

	bool IsSelf;
	string mDefaultImage;

	[SerializeField] dfSprite mBasicSprite;
	[SerializeField] dfSprite mArrowSprite;

	public void ImageStartLoad(){
	}

	public void ArrowSpriteShow(bool _state){
		mArrowSprite.IsVisible = _state;
	}

	/// <summary>
	/// Avatar datas
	/// </summary>
	/// <value>The nick.</value>

	public string Nick{
		get{ return mPlayerNick;}
		set{ mPlayerNick = value;}
	}

	public string ID{
		get{ return mPlayerID;}
		set{ mPlayerID = value;}
	}

	public string ImageURL{
		get{ return mPlayerImage;}
		set{ mPlayerImage = value;}
	}

	public string Level{
		get{ return mPlayerLevel;}
		set{ mPlayerLevel = value; }
	}

	public string Money{
		get{ return mPlayerMoney;}
		set{ mPlayerMoney = value;}
	}

	public string TicketNum{
		get{ return mPlayerTicketNum;}
		set{ mPlayerTicketNum = value;}
	}

	public string[] ClaimState{
		get{ return mClaim;}
		set{ mClaim = value;}
	}

	/// <summary>
	/// Must be assigned before TargetTexture, because that setter writes into this sprite.
	/// </summary>
	public dfWebSprite TargetSprite{
		get{ return mImageSprite;}
		set{ mImageSprite = value; }
	}
	
	public string DefaultImage{
		get{ return mDefaultImage;}
		set{ 
			// Setting a default image makes the basic sprite visible again, even after a texture
			// has been shown.
			mDefaultImage = value;
			mBasicSprite.IsVisible = true;
			mBasicSprite.SpriteName = mDefaultImage;
		}
	}

	public Texture2D TargetTexture{
		get{ return mImageTexture;}
		set{ 
			mImageTexture = value;
			mBasicSprite.IsVisible = false;
			mImageSprite.Texture = mImageTexture;
		}
	}

	public bool SelfData{
		get{ return IsSelf;}
		set{ IsSelf = value;}
	}

}
