/*
 * Hover tooltip that also shows one of two label bodies, chosen by whether windowConfig is
 * currently active, and hides both when the pointer leaves. showingTooltip keeps repeated hover
 * messages from restarting the fade, and hovering is ignored while this object's UI2DSprite has no
 * sprite.
 */
using UnityEngine;

public class InfoControllerConfigs : MonoBehaviour
{
    public Transform tooltip;
    public Transform closeLabelBody;
    public Transform openLabelBody;
    public Transform windowConfig;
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

            // The close label is offered while the config window is open, and the open label
            // otherwise.
            if(windowConfig.gameObject.active)
            {
                closeLabelBody.gameObject.SetActive(true);
            }
            else
            {
                openLabelBody.gameObject.SetActive(true);
            }
        }

        if (!hover && showingTooltip == true)
        {
            showingTooltip = false;
            // Both label bodies hide at once, while the tooltip itself is deactivated only after
            // its fade-out tween finishes.
            EventDelegate.Add(TweenAlpha.Begin(tooltip.gameObject, 0.3f, 0).onFinished, () => tooltip.gameObject.SetActive(false), true);
            closeLabelBody.gameObject.SetActive(false);
            openLabelBody.gameObject.SetActive(false);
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
            if (SpriteFrame != null && SpriteFrame.sprite2D != null)
            {
                return true;
            }

            return false;
        }
    }
}
