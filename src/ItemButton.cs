/*
 * Battle-menu button for one of the local player's item cards. Init loads the card from
 * UserProfile by its id, shows its icon and prepares a large visual card from BattleManagerGUI;
 * that card and its background are visible only while hovered. A click either posts an ITEM
 * movement aimed at the opponent's current robot through BattleManager, or opens a popup whose
 * confirmation posts a pass-turn move instead.
 */
using UnityEngine;
using I2.Loc;

public class ItemButton : MonoBehaviour {
    public SimpleTooltip simpleToolTip;
    public InventoryCard ItemCard;
    private int mySlotIndex;
    public UI2DSprite spriteFrame;
    public BattleManager BattleManager;
    Card myVisualCard;
    public GameObject visualCardBG;

    BattleManagerGUI _bmGuiInstance;

    /// <summary>
    /// Fade time in seconds for the tooltip's alpha tween.
    /// </summary>
    public float duration = 0.2f;

	void Awake()
	{
        visualCardBG.SetActive(false);
	}

    /// <summary>
    /// uniqueID must be a key of UserProfile.Cards. A visual card from an earlier Init is updated
    /// in place when the rarity matches and destroyed and rebuilt otherwise, so the button holds
    /// one visual card at a time.
    /// </summary>
    public void Init(int slotIndex, string uniqueID)
    {
        ItemCard = UserProfile.Cards[uniqueID];
        mySlotIndex = slotIndex;

        SetButtonGUI();

        if (myVisualCard == null)
        {
            myVisualCard = BattleManagerGUIInstance.SetVisualCard(ItemCard);
        }
        else
        {
            if (ItemCard.Rarity == myVisualCard.rarity)
            {
                myVisualCard.SetCardDetails_InventoryCard(ItemCard, true);
            }
            else
            {
                Destroy(myVisualCard.gameObject);
                myVisualCard = BattleManagerGUIInstance.SetVisualCard(ItemCard);
            }
        }

        myVisualCard.gameObject.SetActive(false);
        visualCardBG.SetActive(false);
    }

    void SetButtonGUI()
    {
        if (spriteFrame == null)
        {
            spriteFrame = GetComponent<UI2DSprite>();
        }

        spriteFrame.sprite2D = ItemCard.TypeProperties.Icon;
    }

    /// <summary>
    /// Receives true when the pointer enters and false when it leaves. The tooltip is filled only
    /// on enter and then faded in or out, while the visual card is toggled directly.
    /// </summary>
    void OnHover(bool isOver)
    {
        if (simpleToolTip != null)
        {
            if (isOver)
            {
                simpleToolTip.SetTooltip(ItemCard.TypeProperties.Icon, ItemCard.TypeProperties.Name, ItemCard.TypeProperties.Description);
                simpleToolTip.gameObject.SetActive(true);
            }

            TweenAlpha.Begin(simpleToolTip.gameObject, duration, (isOver ? 1 : 0));
        }

        myVisualCard.gameObject.SetActive(isOver);
        visualCardBG.SetActive(isOver);
    }

    public void OnItemClick()
    {
        myVisualCard.gameObject.SetActive (false);
        visualCardBG.SetActive(false);

        // An opponent out of the field can only be the target of SELF items. Otherwise the popup's
        // OK button posts a pass-turn move for the local robot instead of the item.
        if (this.BattleManager.enemyTeam.currentRobot.SecondaryStatus == RobotStatus.OutOfField && ItemCard.TypeProperties.AttackType != AttackTypes.SELF)
        {
            PopupMessage popup = Utilities.CreateCenterPopup(ScriptLocalization.Get("UseItem_OpponentOutOfField"),PopupMessage.Type.MESSAGE_OK_BUTTON, PopupMessage.InfoType.FAIL);
            popup.OnOKEvent += () =>
            {
                BattleManager.CurrentMovement = new MovementContainer
                {
                    Type = MovementContainer.MovementTypes.PASS_TURN,
                    SenderRobot = BattleManager.localTeam.currentRobot
                };
                BattleManager.PostLocalMovementToServer(BattleManager.CurrentMovement);
            };
            return;
        }

        // With the local robot switched off, answering yes passes the turn; answering no posts
        // nothing from here.
        if (this.BattleManager.localTeam.currentRobot.PrimaryStatus == RobotStatus.Off)
        {
            PopupMessage popup = Utilities.CreateCenterPopup(ScriptLocalization.Get("UseItem_RobotOff"), PopupMessage.Type.MESSAGE_YES_NO_BUTTON, PopupMessage.InfoType.FAIL);
            popup.OnYesEvent += () =>
            {
                BattleManager.CurrentMovement = new MovementContainer
                {
                    Type = MovementContainer.MovementTypes.PASS_TURN,
                    SenderRobot = BattleManager.localTeam.currentRobot
                };
                BattleManager.PostLocalMovementToServer(BattleManager.CurrentMovement);
            };
            return;
        }
        
        // A new movement replaces BattleManager.CurrentMovement, and its receiver is set to the
        // opponent's current robot whatever the item's attack type.
        BattleManager.CurrentMovement = new MovementContainer();

        BattleManager.CurrentMovement.Type = MovementContainer.MovementTypes.ITEM;
        BattleManager.CurrentMovement.Item = new ItemContainer();
        BattleManager.CurrentMovement.Item.Name = ItemCard.TypeProperties.Name;
        BattleManager.CurrentMovement.Item.CardId = ItemCard.Id;
        BattleManager.CurrentMovement.Item.EffectType = ItemCard.TypeProperties.Effect;
        BattleManager.CurrentMovement.Item.Receiver = this.BattleManager.enemyTeam.currentRobot;
        BattleManager.CurrentMovement.SenderRobot = this.BattleManager.localTeam.currentRobot;
        BattleManagerGUIInstance.userMenuManager.SetUserMenusActive(false);
        BattleManager.PostLocalMovementToServer(BattleManager.CurrentMovement);
    }

    BattleManagerGUI BattleManagerGUIInstance
    {
        get
        {
			if (_bmGuiInstance == null) 
			{
                _bmGuiInstance = BattleManager.GetComponent<BattleManagerGUI>();
            }
			return _bmGuiInstance;
        }
    }

    /// <summary>
    /// NGUI click handler: it hides the tooltip at once and deactivates the button itself.
    /// </summary>
    void OnClick()
    {
        if (simpleToolTip != null)
        {
            TweenAlpha.Begin(simpleToolTip.gameObject, duration, 0);
            simpleToolTip.gameObject.SetActive(false);
        }

        gameObject.SetActive(false);
    }

}

/// <summary>
/// Item data of a movement: the display name, the card id used to find the card again, the effect
/// to apply and the robot it acts on.
/// </summary>
public class ItemContainer
{
    public string Name;
    public string CardId;
    public EffectTypes EffectType;
    public Robot Receiver;
}
