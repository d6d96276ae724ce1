/// <summary>
/// What an item card is for, matched by the backpack filters.
/// </summary>
public enum RoleTypes
{
    ATTACK,
    RUNIC_ATTACK,
    DEFENSE,
    RUNIC_DEFENSE,
    MOBILITY,
    HEALING,
    FIX
}
