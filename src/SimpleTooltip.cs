/*
 * Tooltip view that hides itself on Awake and fills its icon, title and description on request,
 * skipping any part left unassigned; filling does not reactivate it.
 */
using UnityEngine;

public class SimpleTooltip : MonoBehaviour
{
    public UI2DSprite iconSprite;
    public UILabel titleLabel;
    public UILabel descriptionLabel;

    void Awake()
    {
        gameObject.SetActive(false);
    }

    public void SetTooltip(Sprite sprite, string title, string description)
    {
        if (iconSprite != null) iconSprite.sprite2D = sprite;
        if (titleLabel != null) titleLabel.text = title;
        if (descriptionLabel != null) descriptionLabel.text = description;
    }
}
