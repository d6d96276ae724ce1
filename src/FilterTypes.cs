/// <summary>
/// Inventory filters: body slots and card kinds for robots, card roles for the backpack. The name
/// is also the localization key of the filter.
/// </summary>
public enum FilterTypes
{
    HEAD,
    CHEST,
    ARM,
    LEGS,
    DEVICE,
    WEAPON,
    RING,
    ATTACK,
    RUNIC_ATTACK,
    DEFENSE,
    RUNIC_DEFENSE,
    MOBILITY,
    HEALING,
    FIX
}
