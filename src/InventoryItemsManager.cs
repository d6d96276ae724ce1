/*
 * Creates one inventory item per card the player owns, sorted by name, and tracks which item is
 * selected. Items that share a type and slot can be grouped under the first of them, so only that
 * one stays visible. Other systems reach the items through the static Instance, for example to
 * place a card into a slot by its unique ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class InventoryItemsManager : MonoBehaviour
{
    public static InventoryItemsManager Instance { get; set; }

    #region Variables and Properties
    //Prefab
    public GameObject itemPrefab;

    //Items grid
    public UITable itemsTable;

    //Inventory Item
    public List<InventoryItem> inventoryItemsList = new List<InventoryItem>();

    //Camera bridge between items
    public Transform cardWindowOffset;

    //Executar quando o item for selecionado
    public event Action<InventoryItem> OnItemSelected;

    public InventoryItem currentItem;
    #endregion


    #region MonoBehaviour
    private void Awake()
    {
        // Set in Awake so items and slot code can use Instance from their own Start.
        Instance = this;
    }

    private void Start()
    {
        // Every card's item exists before the profile slots are initialized.
        LoadPlayerInventoryItems();
        ProfileSlotsManager.Instance.Init();
    }
    #endregion


    #region Custom Methods

    private void LoadPlayerInventoryItems()
    {
        IEnumerable<InventoryCard> sortedCards = UserProfile.Cards.Values.OrderBy(i => i.TypeProperties.Name);

        foreach (InventoryCard iCard in sortedCards)
        {
            InventoryItem iItem = Instantiate(itemPrefab).GetComponent<InventoryItem>();
            // Passing false keeps the prefab's local layout under the grid.
            iItem.transform.SetParent(itemsTable.transform, false);
            iItem.SetInfos(iCard);
            inventoryItemsList.Add(iItem);
        }
    }

    public void GroupItems(List<InventoryItem> inventoryItems)
    {
        foreach (InventoryItem inventoryItem in inventoryItems)
        {
            // Find returns the earliest item with the same type and slot. Each item, the head
            // included, joins that head's group, so A, B and C of one kind give A the group [A, B,
            // C] and hide B and C.
            InventoryItem firstInventoryItem = inventoryItems.Find(i => i.myInventoryCard.TypeId == inventoryItem.myInventoryCard.TypeId && 
                                                                        i.myInventoryCard.Slot == inventoryItem.myInventoryCard.Slot);

            firstInventoryItem.ItemGroup.Add(inventoryItem);
            inventoryItem.MyFirstInventoryItem = firstInventoryItem;

            firstInventoryItem.UpdateItemTexts();
            firstInventoryItem.UpdateUsability();

            inventoryItem.gameObject.SetActive(inventoryItem.IsFirstItem);
        }
    }

    public void SetItemSelected(InventoryItem itemSelected)
    {
        // Unselects the previous item even when it is the one being selected again.
        if (currentItem != null)
        {
            currentItem.OnItemUnselected();
        }

        currentItem = itemSelected;
        if (OnItemSelected != null)
        {
            OnItemSelected(itemSelected);
        }
    }
    #endregion

    #region Public Methods
    public void ChangeItemToSlot(string uniqueID, ProfileSlot slot)
    {
        InventoryItem item = GetItemByUniqueID(uniqueID);

        if (item == null)
        {
            Debug.LogError("Erro na lista de cartas do jogador");
            return;
        }

        // Backpack slots take any card; robot slots also require CanEquip.
        if (slot.slotType.ToString().Contains("BACKPACK") || item.CanEquip)
        {
            item.SetItemInProfileSlot(slot, false);
        }
    }

    public InventoryItem GetItemByUniqueID(string uniqueID)
    {
        // Linear search that returns the first ID match, or null when none matches.
        foreach (InventoryItem item in inventoryItemsList)
        {
            if (item.myInventoryCard.Id == uniqueID)
                return item;
        }
        return null;
    }
    #endregion
}
