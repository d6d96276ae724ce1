/*
 * Fills a card view from card data, either straight from a CardProperties record or from an
 * InventoryCard, which first applies that record and then overrides the icon and type label with
 * the equipped slot. Sprites and labels are assigned directly to the serialized renderers. Rune
 * sprites come from RunesList, and slot icons come from IconsList. An optional entrance tween runs
 * on the card image.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// Fills a card's sprites and labels from its card properties and optionally plays an entrance
/// tween on the image. Rune frames are hidden for NONE and shown again for a rune, so a reused
/// card shows the runes of the card it now holds.
/// </summary>
public class Card : MonoBehaviour
{
    public Rarities rarity;

    public SpriteRenderer image_frame;
    public SpriteRenderer icon_frame;
    public SpriteRenderer runeMain_frame;
    public SpriteRenderer runeSecondary_frame;
    public TextMeshPro name_label;
    public TextMeshPro description_label;
    public TextMeshPro warning_label;
    public TextMeshPro type_label;


    
    /// <summary>
    /// Calls SetCardDetails_LocalDatabase first, so the slot override below replaces the icon and
    /// type label it has just set. An InventoryCard that is not equipped, or whose type is neither
    /// SKILL nor DEVICE, keeps the plain type label.
    /// </summary>
    public void SetCardDetails_InventoryCard(InventoryCard inventoryCard, bool animate)
    {
        SetCardDetails_LocalDatabase(inventoryCard.TypeProperties, animate);

        if (inventoryCard.TypeProperties.Type == CardTypes.SKILL || inventoryCard.TypeProperties.Type == CardTypes.DEVICE)
        {
            // Both arm, ring and weapon slots share one label, so ARM_LEFT and ARM_RIGHT both show
            // "ARM". A slot with no case here still gets its slot icon but keeps the type label
            // set earlier.
            if (inventoryCard.Slot != SlotTypes.NOT_EQUIPPED)
            {
                icon_frame.sprite = IconsList.Instance.GetIconSprite(inventoryCard.Slot);
                switch (inventoryCard.Slot)
                {
                    case SlotTypes.HEAD: 
                        type_label.text = "HEAD";
                        break;
                    case SlotTypes.CHEST:
                        type_label.text = "CHEST";
                        break;
                    case SlotTypes.ARM_RIGHT:
                    case SlotTypes.ARM_LEFT:
                        type_label.text = "ARM";
                        break;
                    case SlotTypes.LEGS:
                        type_label.text = "LEG";
                        break;
                    case SlotTypes.RING_RIGHT:
                    case SlotTypes.RING_LEFT:
                        type_label.text = "RING";
                        break;
                    case SlotTypes.WEAPON_RIGHT:
                    case SlotTypes.WEAPON_LEFT:
                        type_label.text = "WEAPON";
                        break;

                }
            }
		}
    }

    /// <summary>
    /// Each call overwrites every label and both rune frames. The icon and image are only replaced
    /// when the properties carry a sprite, so a reused card keeps the previous card's sprite when
    /// the new one has none.
    /// </summary>
    public void SetCardDetails_LocalDatabase(CardProperties cardProperties, bool animate = true)
    {
        if (cardProperties.Icon != null)
        {
            icon_frame.sprite = cardProperties.Icon;
        }

        if (cardProperties.cardImage != null)
        {
            image_frame.sprite = cardProperties.cardImage;
        }

        if (cardProperties.RuneMain == Runes.None)
        {
            runeMain_frame.sprite = null;
            runeMain_frame.gameObject.SetActive(false);
        }
        else
        {
            runeMain_frame.sprite = RunesList.Instance.GetRuneSprite(cardProperties.RuneMain);
            runeMain_frame.gameObject.SetActive(true);
            // Each rune frame object must carry a Hint component, which is given the rune shown.
            runeMain_frame.gameObject.GetComponent<Hint>().SetKey(cardProperties.RuneMain);
        }
        if (cardProperties.RuneSecondary == Runes.None)
        {
            runeSecondary_frame.sprite = null;
            runeSecondary_frame.gameObject.SetActive(false);
        }
        else
        {
            runeSecondary_frame.sprite = RunesList.Instance.GetRuneSprite(cardProperties.RuneSecondary);
            runeSecondary_frame.gameObject.SetActive(true);
            runeSecondary_frame.gameObject.GetComponent<Hint>().SetKey(cardProperties.RuneSecondary);
        }

        name_label.text = cardProperties.Name;
        description_label.text = cardProperties.Description;
        warning_label.text = cardProperties.Warning;
        // An underscore in the enum name becomes a space, so a value written A_B would show as "A
        // B".
        type_label.text = cardProperties.Type.ToString().Replace("_", " ");

        // SKILL cards never animate, even when animate is true.
        if (cardProperties.Type != CardTypes.SKILL)
        {
            if (animate)
            {
                Animate();
            }
        }
    }

    /// <summary>
    /// Scale and position tweens share one random duration between 0.8 and 1.2 seconds, so they
    /// finish together. The image grows from 0.8 to full size while rising 0.1 units into its
    /// current local position. Because "to" is read before any offset, the image ends where it
    /// already was.
    /// </summary>
    private void Animate()
    {
        float duration = UnityEngine.Random.Range(0.8f, 1.2f);
        TweenScale tween_scale = UITweener.Begin<TweenScale>(image_frame.gameObject, duration);
        tween_scale.from = Vector3.one * 0.8f;
        tween_scale.to = Vector3.one;

        TweenPosition tween_position = UITweener.Begin<TweenPosition>(image_frame.gameObject, duration);
        tween_position.to = image_frame.transform.localPosition;
        tween_position.from = new Vector3(
          image_frame.transform.localPosition.x,
          image_frame.transform.localPosition.y - 0.1f,
          image_frame.transform.localPosition.z
        );
    }
}
