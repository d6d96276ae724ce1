/// <summary>
/// Kind of a store item, parsed from its item code ignoring case; None is an unknown code.
/// </summary>
public enum SaleType
{
    None,
    Tron,
    Skin,
    SkillBooster,
    TronBooster,
    WeaponBooster,
    OdinBooster
}
