using System.Linq;
using UnityEngine;

/// <summary>
/// Scene content of the inventory that its scene file would hold: the type of each robot and backpack
/// slot (six backpack slots), empty slots and no item selected, and the filter buttons, each with its filter type and click handler, in
/// two groups (robot and backpack) that FilterManager shows one at a time.
/// </summary>
public class InventorySceneContent : MonoBehaviour
{
    static readonly SlotTypes[] RobotSlots = { SlotTypes.HEAD, SlotTypes.CHEST, SlotTypes.ARM_LEFT, SlotTypes.ARM_RIGHT,
        SlotTypes.LEGS, SlotTypes.WEAPON_LEFT, SlotTypes.WEAPON_RIGHT, SlotTypes.RING_LEFT, SlotTypes.RING_RIGHT };

    void Awake()
    {
        var slots = FindObjectOfType<ProfileSlotsManager>();
        for (int i = 0; i < RobotSlots.Length; i++) slots.robotSlotsWindow_Prefab.slots[i].slotType = RobotSlots[i];
        var backpack = slots.backpackSlotsWindow;
        foreach (var extra in backpack.slots.Skip(6)) Destroy(extra.gameObject);
        backpack.slots = backpack.slots.Take(6).ToArray();
        foreach (var slot in backpack.slots) slot.slotType = SlotTypes.BACKPACK_1;
        foreach (var slot in backpack.slots.Concat(slots.robotSlotsWindow_Prefab.slots)) Clear(ref slot.inventoryItem);
        Clear(ref FindObjectOfType<InventoryItemsManager>().currentItem);

        var filters = FindObjectOfType<FilterManager>();
        Group(filters, filters.robotFilters, "RobotFilters", FilterTypes.HEAD);
        Group(filters, filters.backpackFilters, "BackpackFilters", FilterTypes.ATTACK);
    }

    /// <summary>A reference that the scene leaves empty (the loader gave it a placeholder).</summary>
    static void Clear(ref InventoryItem item)
    {
        Destroy(item.gameObject);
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
}
