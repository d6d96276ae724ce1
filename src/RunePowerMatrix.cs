using System.Collections.Generic;

/// <summary>
/// How strongly a skill's rune hits a robot's two runes. Each defending rune gives a factor: 2
/// when the attacking rune is strong against it, 0.5 when that rune is strong against the
/// attacker, 0 when it is immune, else 1 (None, Guardian, Mystery and Matrix are neutral). The
/// power is the product of both factors: 0, 0.25, 0.5, 1, 2 or 4.
/// </summary>
public static class RunePowerMatrix
{
    private static readonly HashSet<(Runes, Runes)> strong = new HashSet<(Runes, Runes)>
    {
        (Runes.Water, Runes.Fire), (Runes.Fire, Runes.Ice), (Runes.Ice, Runes.Wind), (Runes.Wind, Runes.Earth),
        (Runes.Earth, Runes.Thunder), (Runes.Thunder, Runes.Water), (Runes.Fire, Runes.Mechadruid),
        (Runes.Mechadruid, Runes.Water), (Runes.Thunder, Runes.Biomecha), (Runes.Virus, Runes.Biomecha),
        (Runes.Vaccine, Runes.Virus), (Runes.Biomecha, Runes.Vaccine), (Runes.Light, Runes.Shadow),
        (Runes.Shadow, Runes.Light), (Runes.Warrior, Runes.Beast), (Runes.Beast, Runes.Knight),
        (Runes.Knight, Runes.Warrior), (Runes.Sound, Runes.Crystal), (Runes.Crystal, Runes.Light),
        (Runes.Shadow, Runes.Sound), (Runes.Arcane, Runes.Ether), (Runes.Ether, Runes.Cosmic),
        (Runes.Cosmic, Runes.Arcane), (Runes.Arcane, Runes.Aegis), (Runes.Aegis, Runes.Warrior)
    };

    private static readonly HashSet<(Runes, Runes)> immune = new HashSet<(Runes, Runes)>
    {
        (Runes.Thunder, Runes.Earth), (Runes.Virus, Runes.Vaccine), (Runes.Warrior, Runes.Ether)
    };

    public static float CalculatePower(Runes attacker, Runes defenderMain, Runes defenderSecondary)
    {
        return Factor(attacker, defenderMain) * Factor(attacker, defenderSecondary);
    }

    private static float Factor(Runes attacker, Runes defender)
    {
        if (immune.Contains((attacker, defender))) return 0f;
        if (strong.Contains((attacker, defender))) return 2f;
        return strong.Contains((defender, attacker)) ? 0.5f : 1f;
    }
}
