/// <summary>
/// The player's gender; MASCULINE and FEMININE are other names of Male and Female.
/// </summary>
public enum PlayerSexes
{
    Male,
    Female,
    MASCULINE = Male,
    FEMININE = Female
}
