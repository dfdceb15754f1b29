/*
 * Shows one row of the game result: each property setter stores its value and updates its label or
 * sprite at once. PlayerPhoto and PlayerDefaultPhoto take turns over the placeholder sprite, so
 * whichever is set last decides whether the texture or the named sprite shows. ImgURL and SelfData
 * are only stored.
 */
using UnityEngine;

public class ResultInfoScript : MonoBehaviour
{
    public dfLabel NickLabel;
    public dfLabel ResultLabel;
    public dfWebSprite ImgSprite;
    public dfSprite AwardSprite;

    private string vNickStr;
    private string vResultStr;
    private string vImgStr;
    private Texture2D mImgTexture;
    private bool vAwardState;
    private bool vIsSelf;
    private string DefaultImg;

    [SerializeField]
    private dfSprite mBasicSprite;

    public string NickName
    {
        get
        {
            return vNickStr;
        }
        set
        {
            vNickStr = value;
            NickLabel.Text = vNickStr;
        }
    }
    public string Result
    {
        get
        {
            return vResultStr;
        }
        set
        {
            vResultStr = value;
            ResultLabel.Text = vResultStr;
        }
    }
    public string ImgURL
    {
        get
        {
            return vImgStr;
        }
        set
        {
            vImgStr = value;
        }
    }
    public Texture2D PlayerPhoto
    {
        get
        {
            return mImgTexture;
        }
        set
        {
            // Hides the placeholder sprite so the web texture shows instead.
            mImgTexture = value;
            ImgSprite.Texture = mImgTexture;
            mBasicSprite.IsVisible = false;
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
            // Shows the placeholder again and points it at the named sprite, covering any earlier
            // photo.
            mBasicSprite.IsVisible = true;
            DefaultImg = value;
            mBasicSprite.SpriteName = DefaultImg;
        }
    }
    public bool Award
    {
        get
        {
            return vAwardState;
        }
        set
        {
            // Setting true both shows the star and starts its animation; false only hides it.
            vAwardState = value;
            AwardSprite.IsVisible = vAwardState;
            if (vAwardState)
            {
                AwardSprite.GetComponent<StarSpriteController>().AnimationPlay();
            }
        }
    }
    public bool SelfData
    {
        get
        {
            return vIsSelf;
        }
        set
        {
            vIsSelf = value;
        }
    }
}
