using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Values that the editor's scenes of the collection, inventory and deck store hold, set after the
/// placeholders and before Awake (the scene table's setups).
/// </summary>
public static class CollectionStoreSetups
{
    /// <summary>The main track and the track prefab hold twelve card containers each.</summary>
    public static void Collection()
    {
        var tracks = Object.FindObjectOfType<CollectionTracksManager>();
        foreach (var track in new[] { tracks.MainTrack, tracks.TrackPrefab })
            for (int i = 1; i <= 12; i++) track.transform.Find("Container" + i);
    }

    static readonly SlotTypes[] RobotSlots = { SlotTypes.HEAD, SlotTypes.CHEST, SlotTypes.ARM_LEFT, SlotTypes.ARM_RIGHT,
        SlotTypes.LEGS, SlotTypes.WEAPON_LEFT, SlotTypes.WEAPON_RIGHT, SlotTypes.RING_LEFT, SlotTypes.RING_RIGHT };

    /// <summary>
    /// The type of each robot and backpack slot (six backpack slots), empty slots and no item selected,
    /// and the filter buttons, each with its filter type and click handler, in two groups (robot and
    /// backpack) that FilterManager shows one at a time.
    /// </summary>
    public static void Inventory()
    {
        var slots = Object.FindObjectOfType<ProfileSlotsManager>();
        for (int i = 0; i < RobotSlots.Length; i++) slots.robotSlotsWindow_Prefab.slots[i].slotType = RobotSlots[i];
        var backpack = slots.backpackSlotsWindow;
        foreach (var extra in backpack.slots.Skip(6)) Object.Destroy(extra.gameObject);
        backpack.slots = backpack.slots.Take(6).ToArray();
        foreach (var slot in backpack.slots) slot.slotType = SlotTypes.BACKPACK_1;
        foreach (var slot in backpack.slots.Concat(slots.robotSlotsWindow_Prefab.slots))
        {
            slot.GetComponent<UIWidget>(); // the parts the code asks of a slot, so it is not filled again later
            slot.GetComponent<UIFocusState>();
            Clear(ref slot.inventoryItem);
        }
        Clear(ref Object.FindObjectOfType<InventoryItemsManager>().currentItem);

        var filters = Object.FindObjectOfType<FilterManager>();
        Group(filters, filters.robotFilters, "RobotFilters", FilterTypes.HEAD);
        Group(filters, filters.backpackFilters, "BackpackFilters", FilterTypes.ATTACK);
    }

    /// <summary>A reference that the scene leaves empty (the loader gave it a placeholder).</summary>
    static void Clear(ref InventoryItem item)
    {
        Object.Destroy(item.gameObject);
        item = null;
    }

    static void Group(FilterManager filters, GameObject[] buttons, string name, FilterTypes first)
    {
        var group = new GameObject(name).transform;
        group.SetParent(filters.transform, false);
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].transform.SetParent(group, false);
            buttons[i].GetComponent<Filter>().filterType = first + i;
            EventDelegate.Add(buttons[i].GetComponent<UIButton>().onClick, filters.Filter_OnClick);
        }
    }

    static readonly int[] Amounts = { 1, 1, 2, 5, 10, 20, 40 };

    /// <summary>
    /// One row a price button, each with its button, its "Selected" marker, its price and its
    /// description, which starts with the number of packs (row 1 is one pack for coins, then 1, 2, 5,
    /// 10, 20 and 40 packs).
    /// </summary>
    public static void DeckStore()
    {
        var store = Object.FindObjectOfType<DeckStoreManager>();
        for (int i = 0; i < Amounts.Length; i++)
        {
            var row = new GameObject("Row" + (i + 1)).transform;
            row.SetParent(store.transform, false);
            new GameObject("Selected").transform.SetParent(row, false);
            store.Buttons[i].transform.SetParent(row, false);
            store.Prices[i].transform.SetParent(row, false);
            store.Descriptions[i].transform.SetParent(row, false);
            store.Descriptions[i].text = Amounts[i].ToString("00") + (Amounts[i] == 1 ? " pack" : " packs");
        }
    }
}
