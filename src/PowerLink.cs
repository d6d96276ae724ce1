/*
 * Maps a player's title to the level value used in DamageCalculator's damage formula, choosing the
 * enemy's or the local player's title by the flag.
 */
using System.Collections.Generic;

public static class PowerLink
{
    /// <summary>
    /// Values run from 56 to 100 and rise by 1 within a rank. The step between ranks is 6 up to
    /// Sergeant and 1 after it. In the formula's 2*(v/5)+2, 56 gives 24.4 and 100 gives 42.
    /// </summary>
    private static readonly Dictionary<PlayerTitles, int> _values = new Dictionary<PlayerTitles, int>
    {
        { PlayerTitles.Rookie1, 56 },
        { PlayerTitles.Rookie2, 57 },
        { PlayerTitles.Rookie3, 58 },
        { PlayerTitles.Rookie4, 59 },
        { PlayerTitles.Rookie5, 60 },

        { PlayerTitles.Apprentice1, 66 },
        { PlayerTitles.Apprentice2, 67 },
        { PlayerTitles.Apprentice3, 68 },
        { PlayerTitles.Apprentice4, 69 },
        { PlayerTitles.Apprentice5, 70 },

        { PlayerTitles.Specialist1, 76 },
        { PlayerTitles.Specialist2, 77 },
        { PlayerTitles.Specialist3, 78 },
        { PlayerTitles.Specialist4, 79 },
        { PlayerTitles.Specialist5, 80 },

        { PlayerTitles.Sergeant1, 86 },
        { PlayerTitles.Sergeant2, 87 },
        { PlayerTitles.Sergeant3, 88 },
        { PlayerTitles.Sergeant4, 89 },
        { PlayerTitles.Sergeant5, 90 },

        { PlayerTitles.Officer1, 91 },
        { PlayerTitles.Officer2, 92 },
        { PlayerTitles.Officer3, 93 },
        { PlayerTitles.Officer4, 94 },
        { PlayerTitles.Officer5, 95 },

        { PlayerTitles.Warden1, 96 },
        { PlayerTitles.Warden2, 97 },
        { PlayerTitles.Warden3, 98 },
        { PlayerTitles.Warden4, 99 },
        { PlayerTitles.Warden5, 100 },
    };

    /// <summary>
    /// A title missing from the table throws KeyNotFoundException from the indexer.
    /// </summary>
    public static int GetValue(bool isEnemy)
    {
        if (isEnemy)
        {
            return _values[GameContext.EnemyPlayer.Title];
        }

        return _values[UserProfile.LocalPlayer.Title];
    }
}
