/*
 * Fades a tooltip in or out from NGUI hover messages, with showingTooltip keeping repeated hover
 * messages from restarting the same fade.
 */
using UnityEngine;

/// <summary>
/// Fades a tooltip in on hover, but only while this object's UI2DSprite has a sprite, and out when the pointer leaves.
/// </summary>
public class InfoController : MonoBehaviour
{
    public Transform tooltip;
    bool showingTooltip;

    public void OnHover(bool hover)
    {
        if (hover && !IsSpriteActive)
        {
            return;
        }

        if (hover && showingTooltip == false)
        {
            showingTooltip = true;
            TweenAlpha.Begin(tooltip.gameObject, 0.3f, 1);
            tooltip.gameObject.SetActive(true);
        }

        if (!hover && showingTooltip == true)
        {
            showingTooltip = false;
            // The tooltip is deactivated only once the fade-out finishes, and the delegate is
            // added as one-shot so it does not fire on later tweens of the same object.
            EventDelegate.Add(TweenAlpha.Begin(tooltip.gameObject, 0.3f, 0).onFinished, () => tooltip.gameObject.SetActive(false), true);
        }
    }

    private UI2DSprite _spriteFrame;

    private UI2DSprite SpriteFrame
    {
        get
        {
            // The UI2DSprite lookup is cached after the first hit; while none is found it is
            // retried on each access.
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
            if (SpriteFrame != null && SpriteFrame.sprite2D != null)
            {
                return true;
            }

            return false;
        }
    }
}
