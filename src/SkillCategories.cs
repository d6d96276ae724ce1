/// <summary>
/// Category of a skill; only Physical and Runic skills deal damage.
/// </summary>
public enum SkillCategories
{
    Physical,
    Runic,
    Enhancement,
    Manipulation
}
