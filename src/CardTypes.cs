/// <summary>
/// Kind of a card, which decides where it can be equipped.
/// </summary>
public enum CardTypes
{
    SKILL,
    DEVICE,
    ITEM,
    WEAPON,
    RING,
    ORB,
    MATRIX
}
