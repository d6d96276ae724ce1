 /*
  * One equipment or backpack slot in the inventory UI. Adding or removing an item moves it between
  * the free inventory list and this slot, writes the card id into UserProfile and refreshes the
  * invalid-robot markers on the tab buttons. Where the id is written depends on the card's type:
  * ITEM cards go to the backpack array, all other types go to a field of the current robot's
  * configuration chosen by this slot's type.
  */
 using UnityEngine;
using System.Collections.Generic;

public class ProfileSlot : MonoBehaviour
{
    public SlotTypes slotType;
    [HideInInspector]
    public InventoryItem inventoryItem;

    public void AddItem(InventoryItem item)
    {
        InventoryItemsManager.Instance.inventoryItemsList.Remove(item);
        this.inventoryItem = item;
        SetPersistentProfileItem(item.myInventoryCard.TypeProperties.Type, item.myInventoryCard.Id);
        ProfileSlotsManager.Instance.UpdateRobotStatus();
    }

    /// <summary>
    /// Expects an occupied slot: the held item's card type is read to choose which stored id to
    /// clear, and that id is then set to string.Empty.
    /// </summary>
    public void RemoveItem()
    {
        InventoryItemsManager.Instance.inventoryItemsList.Add(inventoryItem);
        SetPersistentProfileItem(inventoryItem.myInventoryCard.TypeProperties.Type, string.Empty);
        this.inventoryItem = null;
        ProfileSlotsManager.Instance.UpdateRobotStatus();
    }

    public bool IsOcuppied
    {
        get { return inventoryItem != null; }
    }

    public InventoryCard InventoryCard
    {
        get{
            if (IsOcuppied)
                return inventoryItem.myInventoryCard;

            return null;
        }
    }

    void SetPersistentProfileItem(CardTypes cardType, string inventoryCardId)
    {
        if (cardType == CardTypes.ITEM)
        {
            // The backpack index is this slot's position in the backpack window's slots array, the
            // same order ProfileSlotsManager uses when loading UserProfile.Backpack.
            List<ProfileSlot> slotsList = new List<ProfileSlot>(ProfileSlotsManager.Instance.backpackSlotsWindow.slots);
            int slotIndex = slotsList.IndexOf(this);

            UserProfile.Backpack[slotIndex] = inventoryCardId;
        }
        else
        {
            // Writes go to whichever robot ProfileSlotsManager currently shows, not to a robot
            // bound to this slot, so the manager's current index must point at this slot's robot.
            RobotProperties currentRobot = ProfileSlotsManager.Instance.GetCurrentRobot();
            // A slot type with no case here, such as NONE, stores nothing.
            switch (this.slotType)
            {
                case SlotTypes.HEAD:
                    {
                        UserProfile.RobotsConfiguration[currentRobot.RobotId].HeadCardID = inventoryCardId;
                        break;
                    }
                case SlotTypes.CHEST:
                    {
                        UserProfile.RobotsConfiguration[currentRobot.RobotId].ChestCardID = inventoryCardId;
                        break;
                    }
                case SlotTypes.ARM_RIGHT:
                    {
                        UserProfile.RobotsConfiguration[currentRobot.RobotId].RightArmCardID = inventoryCardId;
                        break;
                    }
                case SlotTypes.ARM_LEFT:
                    {
                        UserProfile.RobotsConfiguration[currentRobot.RobotId].LeftArmCardID = inventoryCardId;
                        break;
                    }
                case SlotTypes.LEGS:
                    {
                        UserProfile.RobotsConfiguration[currentRobot.RobotId].LegsCardID = inventoryCardId;
                        break;
                    }
                case SlotTypes.RING_RIGHT:
                    {
                        UserProfile.RobotsConfiguration[currentRobot.RobotId].RightRingCardID = inventoryCardId;
                        break;
                    }
                case SlotTypes.RING_LEFT:
                    {
                        UserProfile.RobotsConfiguration[currentRobot.RobotId].LeftRingCardID = inventoryCardId;
                        break;
                    }
                case SlotTypes.WEAPON_RIGHT:
                    {
                        UserProfile.RobotsConfiguration[currentRobot.RobotId].RightWeaponCardID = inventoryCardId;
                        break;
                    }
                case SlotTypes.WEAPON_LEFT:
                    {
                        UserProfile.RobotsConfiguration[currentRobot.RobotId].LeftWeaponCardID = inventoryCardId;
                        break;
                    }
            }
        }
    }
}
