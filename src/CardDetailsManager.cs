/*
 * Shows a detail panel for one card, built either from the local item database by type id or from
 * an owned inventory card. Both Open overloads create or reuse a card object and hand it to
 * LoadCard. LoadCard parents the card under CardContainer, fills the name, artist, description and
 * warning labels, and picks one of two layouts. Skills get rune icons and, for inventory cards,
 * six attribute bars, while every other type gets an icon, a type label and a localized popup
 * text. Cards of a type the user owns none of are drawn in grayscale, and OnButtonDoneClick hides
 * the panel and destroys the card child named "Card".
 */
using System;
using I2.Loc;
using UnityEngine;
using System.Linq;

public class CardDetailsManager : MonoBehaviour
{

    public GameObject CardContainer;
    public UILabel CardName;
    public UILabel Description;
    public UILabel Description_Skill;
    public UILabel Warning;
    public UILabel Warning_Skill;
    public UILabel DescriptionPopUp;
    public UILabel Artist;
    public UILabel Type;
    public UI2DSprite Rune1;
    public UI2DSprite Rune2;
    public UI2DSprite Icon;
    public UIButton ButtonBuy;
    public GameObject AttributesGroup;
    public UILabel[] AttributesLabels;
    /// <summary>
    /// Six fill bars, indexed 0 to 5 in the order eng, atk, def, ratk, rdef, mob as LoadCard fills
    /// them.
    /// </summary>
    public UI2DSprite[] Attributes;
    public float animationTime = 1.0f;

    /// <summary>
    /// Type id and inventory card on display; set by Open and cleared by OnButtonDoneClick.
    /// </summary>
    private int TypeID;
    private InventoryCard InventoryCard;
    /// <summary>
    /// Card object kept across calls of Open(int, bool); the inventory overload never uses it.
    /// </summary>
    private Card myCard;

    /// <summary>
    /// Reuses myCard when the new type has the same rarity and only rewrites its details; a
    /// different rarity destroys it and builds a fresh card.
    /// </summary>
    public void Open(int typeID, bool showBuyButton)
    {
        ButtonBuy.gameObject.SetActive(showBuyButton);
        if (myCard == null)
        {
            myCard = PrefabsInstantiator.Instance.NewCard_LocalDatabase(typeID, true);
        }
        else
        {
            var cardProp = DatabaseList.Instance.itemsDatabase.GetItemByID(typeID);
            if (cardProp.Rarity == myCard.rarity)
            {
                myCard.SetCardDetails_LocalDatabase(cardProp);
            }
            else
            {
                Destroy(myCard.gameObject);
                myCard = PrefabsInstantiator.Instance.NewCard_LocalDatabase(typeID, true);
            }

        }

        TypeID = typeID;
        LoadCard(myCard.gameObject, typeID);
    }

    /// <summary>
    /// Always instantiates a new card from the inventory entry instead of reusing myCard, and
    /// passes the entry on so LoadCard reads its properties and attribute values.
    /// </summary>
    public void Open(InventoryCard inventoryCard, bool showBuyButton)
    {
        ButtonBuy.gameObject.SetActive(showBuyButton);
        var newCard = PrefabsInstantiator.Instance.NewCard_InventoryCard(inventoryCard).gameObject;

        TypeID = inventoryCard.TypeId;
        InventoryCard = inventoryCard;

        LoadCard(newCard, inventoryCard.TypeId, inventoryCard);
    }

    /// <summary>
    /// The inventoryCard argument decides where properties come from (a database lookup by typeID
    /// when null) and whether the skill attribute bars are shown; the panel itself is activated at
    /// the end.
    /// </summary>
    public void LoadCard(GameObject ScreenCard, int typeID, InventoryCard inventoryCard = null)
    {
        ScreenCard.transform.parent = CardContainer.transform;
        ScreenCard.transform.localScale = new Vector3(100, 100, 100);
        ScreenCard.transform.localPosition = Vector3.zero;
        // OnButtonDoneClick finds the card to destroy by this name, so it must stay "Card".
        ScreenCard.name = "Card";

        // Criação do Titulo
        CardProperties item;
        if (inventoryCard == null)
        {
            item = DatabaseList.Instance.itemsDatabase.GetItemByID(typeID);
        }
        else
        {
            item = inventoryCard.TypeProperties;
        }
        CardName.text = item.Name;
        // A null or empty author hides the credit; an author X gives "(by X)".
        Artist.text = !String.IsNullOrEmpty(item.Author) ? String.Format("(by {0})", item.Author) : string.Empty;
        
        if (item.Type != CardTypes.SKILL)
        {
            AttributesGroup.SetActive(false);
            Icon.gameObject.SetActive(true);
            Type.gameObject.SetActive(true);

            Rune1.gameObject.SetActive(false);
            Rune2.gameObject.SetActive(false);

            Description.gameObject.SetActive(true);
            Description_Skill.gameObject.SetActive(false);

            Warning.gameObject.SetActive(true);
            Warning_Skill.gameObject.SetActive(false);

            Icon.sprite2D = item.Icon;

            // Cria o tipo da carta
            Type.text = string.Format("({0})", item.Type.ToString());

            // Descrição da Carta
            Description.text = item.Description;

            // Warning da Carta
            Warning.text = item.Warning;
            // Maps the five non-skill types to a localization term prefix, so WEAPON gives the
            // term "Weapon_Popup_Description"; any other type leaves the string empty and the
            // popup is hidden below.
            string popupTextType = string.Empty;
            switch (item.Type)
            {
                case CardTypes.RING:
                    popupTextType = "Ring";
                    break;
                case CardTypes.WEAPON:
                    popupTextType = "Weapon";
                    break;
                case CardTypes.ITEM:
                    popupTextType = "Item";
                    break;
                case CardTypes.DEVICE:
                    popupTextType = "Device";
                    break;
                case CardTypes.ORB:
                    popupTextType = "Orb";
                    break;
            }

            if (!string.IsNullOrEmpty(popupTextType))
            {
                string popupTerm = popupTextType + "_Popup_Description";
                string popUpText = ScriptLocalization.Get(popupTerm);
                DescriptionPopUp.gameObject.SetActive(true);
                DescriptionPopUp.text = popUpText;
            }
            else
            {
                DescriptionPopUp.gameObject.SetActive(false);
            }
        }
        else
        {
            DescriptionPopUp.gameObject.SetActive(false);
            Icon.gameObject.SetActive(false);
            Type.gameObject.SetActive(false);

            // Each rune slot is shown only when its rune is not None, and its Hint is keyed to
            // that rune.
            if (item.RuneMain != Runes.None)
            {
                Rune1.gameObject.SetActive(true);
                Rune1.gameObject.GetComponent<Hint>().SetKey(item.RuneMain);
            }
            else
            {
                Rune1.gameObject.SetActive(false);
            }
            if (item.RuneSecondary != Runes.None)
            {
                Rune2.gameObject.SetActive(true);
                Rune2.gameObject.GetComponent<Hint>().SetKey(item.RuneSecondary);
            }
            else
            {
                Rune2.gameObject.SetActive(false);
            }
            Description.gameObject.SetActive(false);
            Description_Skill.gameObject.SetActive(true);

            Warning.gameObject.SetActive(false);
            Warning_Skill.gameObject.SetActive(true);

            // Sprites are assigned to both runes even when a slot was hidden above.
            Rune1.sprite2D = RunesList.Instance.GetRuneSprite(item.RuneMain);
            Rune2.sprite2D = RunesList.Instance.GetRuneSprite(item.RuneSecondary);

            // Descrição da Carta
            Description_Skill.text = item.Description;

            // Warning da Carta
            Warning_Skill.text = item.Warning;

            //Atributes
            if (inventoryCard != null)
            {
                // Each value is divided by 6, so 6 fills a bar and 3 fills it halfway; the
                // dictionary must hold all six keys.
                Attributes[0].fillAmount = inventoryCard.PartProperties["eng"] / 6f;
                Attributes[1].fillAmount = inventoryCard.PartProperties["atk"] / 6f;
                Attributes[2].fillAmount = inventoryCard.PartProperties["def"] / 6f;
                Attributes[3].fillAmount = inventoryCard.PartProperties["ratk"] / 6f;
                Attributes[4].fillAmount = inventoryCard.PartProperties["rdef"] / 6f;
                Attributes[5].fillAmount = inventoryCard.PartProperties["mob"] / 6f;
                AttributesGroup.SetActive(true);
            }
            else
            {
                AttributesGroup.SetActive(false);
            }
        }

        // The card is grayed when the profile has no card list or no entry with this type id, so
        // only owned types keep their colors.
        if (UserProfile.Cards != null)
        {
            if (!UserProfile.Cards.Any(u => u.Value.TypeId == typeID))
            {
                GrayRenderer(ScreenCard.transform);
            }
        }
        else
        {
            GrayRenderer(ScreenCard.transform);
        }
        gameObject.SetActive(true);
    }

    public void OnButtonBuyClick()
    {
    }

    /// <summary>
    /// Clears the stored id and inventory card and destroys the container's child named "Card", the
    /// name LoadCard gives every card it shows.
    /// </summary>
    public void OnButtonDoneClick()
    {
        gameObject.SetActive(false);
        InventoryCard = null;
        TypeID = 0;
        Destroy(CardContainer.transform.FindChild("Card").gameObject);
    }

    /// <summary>
    /// Walks the whole hierarchy depth-first and adds the grayscale component to every transform
    /// that has a SpriteRenderer; children are visited whether or not their parent has one.
    /// </summary>
    public void GrayRenderer(Transform trans)
    {
        if (trans.GetComponent<SpriteRenderer>() != null)
        {
            trans.gameObject.AddComponent<EasySprite_GrayScale>();
        }

        foreach (Transform itemTrans in trans)
        {
            GrayRenderer(itemTrans);
        }
    }
}
