/// <summary>
/// The player's race, sent to the server as its number. Elf is the default that character choice
/// shows; NONE marks an account that has not chosen yet.
/// </summary>
public enum PlayerClasses
{
    NONE = -1,
    Elf = 0,
    Human = 1,
    Dwarf = 2
}
