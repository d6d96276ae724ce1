/// <summary>
/// Equip slots of a robot and of the backpack. The five body slots are 1 to 5 (targets are drawn
/// from them); None and MIDDLE are other names of NONE and CHEST, since a movement with no target
/// slot hits the middle part. Sent as numbers.
/// </summary>
public enum SlotTypes
{
    NOT_EQUIPPED = -1,
    NONE = 0,
    None = NONE,
    HEAD = 1,
    CHEST = 2,
    ARM_LEFT = 3,
    ARM_RIGHT = 4,
    LEGS = 5,
    MIDDLE = CHEST,
    WEAPON_LEFT = 6,
    WEAPON_RIGHT = 7,
    RING_LEFT = 8,
    RING_RIGHT = 9,
    BACKPACK_1 = 10
}
