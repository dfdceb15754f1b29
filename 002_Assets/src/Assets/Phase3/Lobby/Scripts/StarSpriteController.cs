/*
 * Pops a sprite in by tweening its Size from zero up to its own size, with an overshooting ease,
 * over 0.6 seconds.
 */
using UnityEngine;
using DaikonForge.Tween;

public class StarSpriteController : MonoBehaviour
{
    private dfControl mStarSprite;
    private Vector2 mStarSize;
    private TweenBase mStarTween;

    void OnDestroy()
    {
        if (mStarTween != null)
        {
            mStarTween.Stop();
        }
    }

    public void AnimationPlay()
    {
        // The size is read only on the first play. A replay that stops a half-grown tween
        // therefore still grows the sprite to its full size.
        if (mStarSprite == null)
        {
            mStarSprite = GetComponent<dfControl>();
            mStarSize = mStarSprite.Size;
        }
        if (mStarTween != null)
        {
            mStarTween.Stop();
        }
        mStarTween = mStarSprite.TweenProperty<Vector2>("Size")
            .SetStartValue(new Vector2(0, 0))
            .SetEndValue(mStarSize)
            .SetEasing(TweenEasingFunctions.EaseOutBack)
            .SetDuration(0.6f)
            .Play();
    }
}
