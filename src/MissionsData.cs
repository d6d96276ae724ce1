using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The castle's missions by difficulty, read once from the missions data file and numbered from 1
/// in file order within each difficulty, and the mission being played.
/// </summary>
public static class MissionsData
{
    private static readonly List<Mission> _missions = ((MissionsDatabase)Resources.Load("Missions")).content;

    public static Dictionary<int, Mission> EasyMissionsDict = ByDifficulty(Difficuties.Easy);
    public static Dictionary<int, Mission> NormalMissionsDict = ByDifficulty(Difficuties.Normal);
    public static Dictionary<int, Mission> HardMissionsDict = ByDifficulty(Difficuties.Hard);

    private static Difficuties _selectedDifficulty;
    private static int _selectedIndex;

    /// <summary>
    /// Castle victories in a row in this session; a defeat sets it back to 0.
    /// </summary>
    public static int VictoryStreaks { get; private set; }

    /// <summary>
    /// The highest difficulty that the player's castle level opens, from 1 (easy) to 3 (hard).
    /// </summary>
    public static int LastDifficultyOpen
    {
        get { return Math.Min(Math.Max((int)UserProfile.CastleLevel, 1), 3); }
    }

    /// <summary>
    /// The selected mission's place in the data file, from 1, which is how the server numbers
    /// missions.
    /// </summary>
    public static int CurrentMissionNormalizedIndex
    {
        get { return _missions.IndexOf(GetCurrentMission()) + 1; }
    }

    public static void SetSelectedMission(Difficuties difficulty, int index)
    {
        _selectedDifficulty = difficulty;
        _selectedIndex = index;
    }

    public static Mission GetCurrentMission()
    {
        switch (_selectedDifficulty)
        {
            case Difficuties.Easy:
                return EasyMissionsDict[_selectedIndex];
            case Difficuties.Normal:
                return NormalMissionsDict[_selectedIndex];
            default:
                return HardMissionsDict[_selectedIndex];
        }
    }

    public static void SetMissionCompleted(bool win)
    {
        VictoryStreaks = win ? VictoryStreaks + 1 : 0;
    }

    private static Dictionary<int, Mission> ByDifficulty(Difficuties difficulty)
    {
        Dictionary<int, Mission> missions = new Dictionary<int, Mission>();
        foreach (Mission mission in _missions)
        {
            if (mission.Difficulty == difficulty)
            {
                missions.Add(missions.Count + 1, mission);
            }
        }
        return missions;
    }
}
