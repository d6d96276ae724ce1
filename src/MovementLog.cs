/*
 * One entry in the movement log. It holds an avatar, a description and optionally a card, copies
 * them into a shared description panel while hovered, and opens the card details popup on click
 * when a card is set.
 */
using UnityEngine;

public class MovementLog : MonoBehaviour
{
    public UI2DSprite myAvatarFrame;

    private string myDescription;
    private InventoryCard myCard;
    public UIFocusState myFocusStater;

    private GameObject logDescriptionParent;
    private UI2DSprite descriptionAvatarFrame;
    private UILabel descriptionLabel;

    public bool HasCard
    {
        get { return (myCard != null); }
    }

    /// <summary>
    /// These panel objects are shared and must be passed in before the first hover.
    /// </summary>
    public void Init(GameObject logDescParent, UI2DSprite descAvatarFrame, UILabel descLabel) 
    {
        logDescriptionParent = logDescParent;
        descriptionAvatarFrame = descAvatarFrame;
		descriptionLabel = descLabel;
    }

    public void SetInfos(Sprite sprite, string description) 
    {
        myAvatarFrame.sprite2D = sprite;
        myDescription = description;
    }

    public void SetCard(InventoryCard card)
    {
        myCard = card;
    }
	//Hover Message begin
	void OnHover (bool isOver)
	{
        SetDescriptionActive(isOver);
        UIFocusState.States state = (isOver)? UIFocusState.States.OVER : UIFocusState.States.NORMAL; 
        myFocusStater.SetState(state);
	}
	
    void OnClick()
    {
        if (HasCard)
        {
            MovementLogsManager.Instance.cardDetailsPopup.Open(myCard.TypeId, false);
        }
    }

    /// <summary>
    /// Sprite and text are copied only when showing, so hiding leaves the panel's last contents in
    /// place.
    /// </summary>
    public void SetDescriptionActive(bool value)
    {
        if (value)
        {
            descriptionAvatarFrame.sprite2D = myAvatarFrame.sprite2D;
			descriptionLabel.text = myDescription;
        }
        logDescriptionParent.SetActive(value);
    }
}
