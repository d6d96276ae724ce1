/*
 * Drives the inventory filter panel. A clicked filter button sets the current filter type, and
 * ApplyFilter rebuilds listOfFilteredItems from InventoryItemsManager's items using the filter and
 * the search text, then sorts and groups them and shows at most six group leaders. groupedItems,
 * listOfItemIndex and currentIndexOfItemButtons together form a window and a cursor that the next
 * and previous buttons move through. The robot and backpack views each remember their last filter
 * and reapply it when ProfileSlotsManager raises its view events. Init subscribes to those events,
 * so it must run after both managers' Instance values are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FilterManager : MonoBehaviour
{
    public GameObject[] robotFilters;

    public GameObject[] backpackFilters;

    public UIInput SearchFilterInput;

    public FilterTypes currentFilterType;

    /// <summary>
    /// Filter button to reselect when the robot view opens; SetLastFilter updates it for robot-side
    /// filter types only.
    /// </summary>
    private GameObject lastRobotFilter;

    private GameObject lastBackpackFilter;

    public UILabel filterNameLabel;

    public GameObject previousItemButton;

    public GameObject nextItemButton;

    /// <summary>
    /// Items that passed the last ApplyFilter, sorted by GameObject name; it holds every member of
    /// each group, not just the group leaders.
    /// </summary>
    public List<InventoryItem> listOfFilteredItems;

    /// <summary>
    /// Cursor position inside listOfItemIndex (0 to 5), not an index into groupedItems.
    /// </summary>
    public int currentIndexOfItemButtons;

    /// <summary>
    /// Visible window of up to six consecutive indices into groupedItems. For example,
    /// [2,3,4,5,6,7] shows group leaders 2 to 7.
    /// </summary>
    public List<int> listOfItemIndex;

    public static FilterManager Instance { get; set; }

    private void Awake()
    {
        FilterManager.Instance = this;
        // Both filter arrays must be non-empty, because element 0 is the default and its parent is
        // later treated as the container of that whole filter set.
        this.lastRobotFilter = this.robotFilters[0];
        this.lastBackpackFilter = this.backpackFilters[0];
    }

    public void Init()
    {
        ProfileSlotsManager.Instance.OnRobotView += new Action(this.OnRobotsFilterActive);
        ProfileSlotsManager.Instance.OnBackpackView += new Action(this.OnBackpackFilterActive);
        InventoryItemsManager.Instance.OnItemSelected += new Action<InventoryItem>(this.OnItemSelected);
    }

    public void OnRobotsFilterActive()
    {
        // Each view shows its own filter container and hides the other one, then reapplies the
        // filter it last used.
        this.robotFilters[0].transform.parent.gameObject.SetActive(true);
        this.backpackFilters[0].transform.parent.gameObject.SetActive(false);
        this.SetFilterActive(this.lastRobotFilter);
    }

    public void OnBackpackFilterActive()
    {
        this.backpackFilters[0].transform.parent.gameObject.SetActive(true);
        this.robotFilters[0].transform.parent.gameObject.SetActive(false);
        this.SetFilterActive(this.lastBackpackFilter);
    }

    public void OnItemSelected(InventoryItem item)
    {
        if (item.state == InventoryItem.States.IN_SCROLLVIEW)
        {
            // Maps the item's group leader to its index in groupedItems, then to its slot in the
            // visible window. This keeps the cursor in step with selections made by clicking items
            // directly.
            this.currentIndexOfItemButtons = this.listOfItemIndex.IndexOf(this.groupedItems.IndexOf(item.MyFirstInventoryItem));
            this.UpdateButtons();
        }
    }

    private void SetFilterActive(GameObject go)
    {
        // Only filters that are active in the hierarchy are reset to NORMAL, so the filters of the
        // hidden view keep whatever state they had.
        foreach (GameObject robotFilter in this.robotFilters)
        {
            if (robotFilter.activeInHierarchy)
            {
                robotFilter.GetComponent<UIFocusState>().SetState(UIFocusState.States.NORMAL);
            }
        }
        foreach (GameObject backpackFilter in this.backpackFilters)
        {
            if (backpackFilter.activeInHierarchy)
            {
                backpackFilter.GetComponent<UIFocusState>().SetState(UIFocusState.States.NORMAL);
            }
        }
        UIFocusState focusState = go.GetComponent<UIFocusState>();
        focusState.SetState(UIFocusState.States.PRESSED);
        FilterTypes filterType = go.GetComponent<Filter>().filterType;
        this.currentFilterType = filterType;
        ProfileSlotsManager.Instance.SetSlotsFocus(filterType);
        this.SetLastFilter(go, filterType);
        // The localization key is built from the enum name, so the filter label follows the
        // FilterTypes names.
        string localizationKey = filterType.ToString().UPPER_CASEtoSentence();
        this.filterNameLabel.text = I2.Loc.ScriptLocalization.Get(localizationKey);
        this.ApplyFilter(filterType, true);
    }

    public void Filter_OnClick()
    {
        this.SetFilterActive(UIButton.current.gameObject);
    }

    public void OnSearchInputChange()
    {
        this.ApplyFilter(this.currentFilterType, true);
    }

    public void UpdateFilter(bool resetSelection)
    {
        this.ApplyFilter(this.currentFilterType, resetSelection);
    }

    public List<InventoryItem> groupedItems
    {
        get
        {
            // Rebuilt on every access, so indices stored in listOfItemIndex stay valid only until
            // listOfFilteredItems is replaced by ApplyFilter.
            return this.listOfFilteredItems.FindAll((InventoryItem item) => item.IsFirstItem);
        }
    }

    public void NextItem_OnClick()
    {
        // First case: the cursor moves right inside the window. UpdateButtons is not called here;
        // it runs only from OnItemSelected and ApplyFilter.
        if (this.currentIndexOfItemButtons < this.listOfItemIndex.Count - 1)
        {
            this.currentIndexOfItemButtons++;
            this.groupedItems[this.listOfItemIndex[this.currentIndexOfItemButtons]].OnItemSelected();
            return;
        }
        // Second case: the cursor is on the last slot but later leaders exist, so every window
        // index shifts by one. For example, with 10 leaders, [3..8] becomes [4..9]. The modulo
        // never wraps here, because the last index is below Count - 1.
        if (this.listOfItemIndex[this.listOfItemIndex.Count - 1] < this.groupedItems.Count - 1)
        {
            for (int i = 0; i < this.listOfItemIndex.Count; i++)
            {
                int nextIndex = this.listOfItemIndex[i] + 1;
                this.listOfItemIndex[i] = nextIndex % this.groupedItems.Count;
            }
            this.UpdateVisualItems();
            this.groupedItems[this.listOfItemIndex[this.currentIndexOfItemButtons]].OnItemSelected();
            return;
        }
        // Third case: the window already ends at the last leader, so the cursor returns to the
        // window's first slot and the window does not move.
        this.currentIndexOfItemButtons = 0;
        this.groupedItems[this.listOfItemIndex[this.currentIndexOfItemButtons]].OnItemSelected();
    }

    public void PreviousItem_OnClick()
    {
        if (this.currentIndexOfItemButtons > 0)
        {
            this.currentIndexOfItemButtons--;
            this.groupedItems[this.listOfItemIndex[this.currentIndexOfItemButtons]].OnItemSelected();
            return;
        }
        // The window slides back by one only when it does not already start at leader 0. For
        // example, [4..9] becomes [3..8], and the cursor stays on slot 0.
        if (this.listOfItemIndex[0] > 0)
        {
            for (int i = 0; i < this.listOfItemIndex.Count; i++)
            {
                int previousIndex = this.listOfItemIndex[i] - 1;
                this.listOfItemIndex[i] = ((previousIndex < 0) ? (this.groupedItems.Count - 1) : previousIndex);
            }
            this.UpdateVisualItems();
            this.groupedItems[this.listOfItemIndex[this.currentIndexOfItemButtons]].OnItemSelected();
            return;
        }
        this.currentIndexOfItemButtons = this.groupedItems.Count - 1;
        this.groupedItems[this.listOfItemIndex[this.currentIndexOfItemButtons]].OnItemSelected();
    }

    private void UpdateVisualItems()
    {
        // Leaders inside the window are activated and all other leaders are deactivated. The table
        // is then repositioned to close the gaps.
        foreach (InventoryItem inventoryItem in this.groupedItems)
        {
            inventoryItem.gameObject.SetActive(this.listOfItemIndex.Contains(this.groupedItems.IndexOf(inventoryItem)));
        }
        InventoryItemsManager.Instance.itemsTable.Reposition();
    }

    private void UpdateButtons()
    {
        // Previous is shown unless the selected leader is index 0, and next is shown unless it is
        // the last leader. For example, with 10 leaders and the cursor on leader 9, next is
        // hidden. The Count check keeps an empty window from being indexed.
        this.previousItemButton.SetActive(this.listOfItemIndex.Count > 0 && this.listOfItemIndex[this.currentIndexOfItemButtons] > 0);
        this.nextItemButton.SetActive(this.listOfItemIndex.Count > 0 && this.listOfItemIndex[this.currentIndexOfItemButtons] < this.groupedItems.Count - 1);
    }

    private void ApplyFilter(FilterTypes filterType, bool resetSelection)
    {
        // The old selection is cleared while groupedItems and the window still describe the
        // previous filter result, because both are replaced below.
        if (this.groupedItems.Count > 0 && this.listOfItemIndex.Count > 0)
        {
            this.groupedItems[this.listOfItemIndex[this.currentIndexOfItemButtons]].OnItemUnselected();
        }
        this.listOfFilteredItems = new List<InventoryItem>();
        string searchText = this.SearchFilterInput.value;
        foreach (InventoryItem item in InventoryItemsManager.Instance.inventoryItemsList)
        {
            // Every inventory item has its group cleared, including items the filter hides;
            // GroupItems then runs on the filtered list only.
            item.ItemGroup = new List<InventoryItem>();
            InventoryCard inventoryCard = item.myInventoryCard;
            // Matching is a case-insensitive substring test on the trimmed text. An empty search
            // box matches every name.
            bool matchesSearch = item.myItemProperties.Name.ToUpper().Contains(searchText.Trim().ToUpper());
            bool matchesFilter = false;
            switch (filterType)
            {
                // Role filters test the card's role, and RING, WEAPON and DEVICE test the card
                // type. Only HEAD, CHEST, ARM, LEGS and any other type reach the default branch,
                // which requires a SKILL card in a compatible slot.
                case FilterTypes.ATTACK:
                    matchesFilter = inventoryCard.TypeProperties.Role == RoleTypes.ATTACK;
                    break;
                case FilterTypes.RUNIC_ATTACK:
                    matchesFilter = inventoryCard.TypeProperties.Role == RoleTypes.RUNIC_ATTACK;
                    break;
                case FilterTypes.DEFENSE:
                    matchesFilter = inventoryCard.TypeProperties.Role == RoleTypes.DEFENSE;
                    break;
                case FilterTypes.RUNIC_DEFENSE:
                    matchesFilter = inventoryCard.TypeProperties.Role == RoleTypes.RUNIC_DEFENSE;
                    break;
                case FilterTypes.MOBILITY:
                    matchesFilter = inventoryCard.TypeProperties.Role == RoleTypes.MOBILITY;
                    break;
                case FilterTypes.HEALING:
                    matchesFilter = inventoryCard.TypeProperties.Role == RoleTypes.HEALING;
                    break;
                case FilterTypes.FIX:
                    matchesFilter = inventoryCard.TypeProperties.Role == RoleTypes.FIX;
                    break;
                case FilterTypes.RING:
                    matchesFilter = inventoryCard.TypeProperties.Type == CardTypes.RING;
                    break;
                case FilterTypes.WEAPON:
                    matchesFilter = inventoryCard.TypeProperties.Type == CardTypes.WEAPON;
                    break;
                case FilterTypes.DEVICE:
                    matchesFilter = inventoryCard.TypeProperties.Type == CardTypes.DEVICE;
                    break;
                default:
                    matchesFilter = (inventoryCard.TypeProperties.Type == CardTypes.SKILL && this.IsSlotAndFilterCompatible(inventoryCard.Slot, filterType));
                    break;
            }
            bool isVisible = matchesFilter && matchesSearch;
            item.gameObject.SetActive(isVisible);
            if (isVisible)
            {
                this.listOfFilteredItems.Add(item);
            }
        }
        // Sorting by GameObject name fixes the order that groupedItems, and therefore every window
        // index, is based on.
        this.listOfFilteredItems = IEnumerableExtension.ToList<InventoryItem>(this.listOfFilteredItems.OrderBy((InventoryItem o) => o.gameObject.name));
        InventoryItemsManager.Instance.GroupItems(this.listOfFilteredItems);
        this.currentIndexOfItemButtons = 0;
        this.listOfItemIndex = new List<int>();
        // The window is built from groupedItems only after GroupItems has run on the sorted list.
        // The first six leaders fill it and the rest are deactivated. For example, 9 leaders give
        // [0..5], and leaders 6 to 8 are hidden.
        for (int i = 0; i < this.groupedItems.Count; i++)
        {
            if (i < 6)
            {
                this.listOfItemIndex.Add(i);
            }
            else
            {
                this.groupedItems[i].gameObject.SetActive(false);
            }
        }
        // With resetSelection the first leader is selected. Otherwise nothing is selected, because
        // the old selection was already cleared above.
        if (resetSelection && this.groupedItems.Count > 0)
        {
            this.groupedItems[this.listOfItemIndex[this.currentIndexOfItemButtons]].OnItemSelected();
        }
        this.UpdateButtons();
        InventoryItemsManager.Instance.itemsTable.Reposition();
    }

    private void SetLastFilter(GameObject go, FilterTypes filterType)
    {
        // Equipment and card-type filters belong to the robot view and role filters belong to the
        // backpack view; any other type leaves both remembered filters unchanged.
        switch (filterType)
        {
            case FilterTypes.HEAD:
            case FilterTypes.CHEST:
            case FilterTypes.ARM:
            case FilterTypes.LEGS:
            case FilterTypes.RING:
            case FilterTypes.WEAPON:
            case FilterTypes.DEVICE:
                this.lastRobotFilter = go;
                return;
            case FilterTypes.ATTACK:
            case FilterTypes.RUNIC_ATTACK:
            case FilterTypes.DEFENSE:
            case FilterTypes.RUNIC_DEFENSE:
            case FilterTypes.MOBILITY:
            case FilterTypes.HEALING:
            case FilterTypes.FIX:
                this.lastBackpackFilter = go;
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// ARM, RING and WEAPON each accept either side's slot, and DEVICE accepts head, chest, legs
    /// and both arm slots. Every role filter accepts any slot whose enum name contains "BACKPACK".
    /// Within this class only the default branch of ApplyFilter calls this method.
    /// </summary>
    public bool IsSlotAndFilterCompatible(SlotTypes slotType, FilterTypes filterType)
    {
        return filterType == FilterTypes.HEAD && slotType == SlotTypes.HEAD ||
               filterType == FilterTypes.CHEST && slotType == SlotTypes.CHEST ||
               filterType == FilterTypes.LEGS && slotType == SlotTypes.LEGS ||
               (filterType == FilterTypes.ARM && (slotType == SlotTypes.ARM_LEFT || slotType == SlotTypes.ARM_RIGHT)) ||
               (filterType == FilterTypes.RING && (slotType == SlotTypes.RING_LEFT || slotType == SlotTypes.RING_RIGHT)) ||
               (filterType == FilterTypes.WEAPON && (slotType == SlotTypes.WEAPON_LEFT || slotType == SlotTypes.WEAPON_RIGHT)) ||
               (filterType == FilterTypes.DEVICE && (slotType == SlotTypes.HEAD || slotType == SlotTypes.CHEST || slotType == SlotTypes.LEGS || slotType == SlotTypes.ARM_LEFT || slotType == SlotTypes.ARM_RIGHT)) ||
               (filterType == FilterTypes.ATTACK && slotType.ToString().Contains("BACKPACK")) ||
               (filterType == FilterTypes.RUNIC_ATTACK && slotType.ToString().Contains("BACKPACK")) ||
               (filterType == FilterTypes.DEFENSE && slotType.ToString().Contains("BACKPACK")) ||
               (filterType == FilterTypes.RUNIC_DEFENSE && slotType.ToString().Contains("BACKPACK")) ||
               (filterType == FilterTypes.MOBILITY && slotType.ToString().Contains("BACKPACK")) ||
               (filterType == FilterTypes.HEALING && slotType.ToString().Contains("BACKPACK")) ||
               (filterType == FilterTypes.FIX && slotType.ToString().Contains("BACKPACK"));
    }
}
