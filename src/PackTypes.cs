/// <summary>
/// Booster pack kinds. The number is the pack's store SKU (prefixed by the amount for bundles) and
/// the type the server sends.
/// </summary>
public enum PackTypes
{
    Skill = 1,
    Robot = 2,
    Odin = 3,
    Weapon = 4
}
