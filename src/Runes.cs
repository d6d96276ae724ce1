/// <summary>
/// Runes of robots and cards. Fire..Cosmic are numbered like the rune devices (device id 1500 plus
/// the rune); None (0) is no rune.
/// </summary>
public enum Runes
{
    None,
    Fire,
    Water,
    Thunder,
    Biomecha,
    Ice,
    Warrior,
    Virus,
    Earth,
    Wind,
    Shadow,
    Beast,
    Crystal,
    Ether,
    Knight,
    Light,
    Aegis,
    Sound,
    Mechadruid,
    Arcane,
    Vaccine,
    Cosmic,
    Guardian,
    Mystery,
    Matrix
}
