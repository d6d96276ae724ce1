using UnityEngine;

/// <summary>
/// Fades a tooltip in and out on hover, but only while this object's UI2DSprite has a sprite.
/// </summary>
public class InfoController : MonoBehaviour
{
    public Transform tooltip;
    bool showingTooltip;

    public void OnHover(bool hover)
    {
        if (!IsSpriteActive)
        {
            return;
        }

        // showingTooltip stops repeated hover messages from restarting the tween.
        if (hover && showingTooltip == false)
        {
            showingTooltip = true;
            TweenAlpha.Begin(tooltip.gameObject, 0.3f, 1);
            tooltip.gameObject.SetActive(true);
        }

        if (!hover && showingTooltip == true)
        {
            showingTooltip = false;
            TweenAlpha.Begin(tooltip.gameObject, 0.3f, 0);
            tooltip.gameObject.SetActive(false);
        }
    }

    private UI2DSprite _spriteFrame;

    private UI2DSprite SpriteFrame
    {
        get
        {
            if (_spriteFrame == null)
            {
                _spriteFrame = GetComponent<UI2DSprite>();
            }

            return _spriteFrame;
        }
    }

    private bool IsSpriteActive
    {
        get
        {
            // A frame with no sprite counts as empty, so hovering it shows nothing.
            if (SpriteFrame != null && SpriteFrame.sprite2D != null)
            {
                return true;
            }

            return false;
        }
    }
}
