/// <summary>
/// Card rarity; sent as its number, so Common..Legendary are the forge's rarity index plus one.
/// </summary>
public enum Rarities
{
    None,
    Common,
    Rare,
    VeryRare,
    Legendary
}
