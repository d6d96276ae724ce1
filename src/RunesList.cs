/*
 * Gives scripts a rune's icon through the static Instance, which the scene's component sets in
 * Awake, by mapping each Runes value to its own sprite field.
 */
using UnityEngine;

/// <summary>
/// Scene list of the rune icons, one sprite per rune.
/// </summary>
public class RunesList : MonoBehaviour
{
    /// <summary>
    /// Set by the latest Awake, so it stays null until the scene object wakes, and a second copy in
    /// the scene replaces the first.
    /// </summary>
    public static RunesList Instance;

    /// <summary>
    /// One field per rune, filled in the inspector; a field left empty makes GetRuneSprite return
    /// null for that rune.
    /// </summary>
    public Sprite fire, water, thunder, biomecha, ice, warrior, virus, earth, wind, shadow, beast, crystal, ether,
        knight, _light, aegis, sound, mechadruid, arcane, vaccine, cosmic, guardian, mystery, matrix;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The rune's icon; null for None.
    /// </summary>
    public Sprite GetRuneSprite(Runes rune)
    {
        // Any value without its own case, such as None or a number cast from outside the enum,
        // falls to default and gets null.
        switch (rune)
        {
            case Runes.Fire: return fire;
            case Runes.Water: return water;
            case Runes.Thunder: return thunder;
            case Runes.Biomecha: return biomecha;
            case Runes.Ice: return ice;
            case Runes.Warrior: return warrior;
            case Runes.Virus: return virus;
            case Runes.Earth: return earth;
            case Runes.Wind: return wind;
            case Runes.Shadow: return shadow;
            case Runes.Beast: return beast;
            case Runes.Crystal: return crystal;
            case Runes.Ether: return ether;
            case Runes.Knight: return knight;
            case Runes.Light: return _light;
            case Runes.Aegis: return aegis;
            case Runes.Sound: return sound;
            case Runes.Mechadruid: return mechadruid;
            case Runes.Arcane: return arcane;
            case Runes.Vaccine: return vaccine;
            case Runes.Cosmic: return cosmic;
            case Runes.Guardian: return guardian;
            case Runes.Mystery: return mystery;
            case Runes.Matrix: return matrix;
            default: return null;
        }
    }
}
