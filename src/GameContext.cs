/*
 * Static, process-wide state shared across scenes for setting up a battle: the enemy player, its
 * cards, robots, backpack and team, the chosen scenery, the movements of both sides and sale
 * selections. StartMission fills these from a Mission and then loads the battle scene. Several
 * getters build a fallback value on first read when nothing has been assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameContext
{
    private static Player _enemyPlayer = null;

    public static bool IsEnemyPlayerHuman { get; set; }

    public static MovementContainer PlayerMovement { get; set; }

    public static MovementContainer EnemyPlayerMovement { get; set; }

    public static Player EnemyPlayer
    {
        get
        {
            // When no enemy has been assigned, a placeholder player named "TEST ENEMY" is created
            // and kept.
            if (_enemyPlayer == null)
            {
                _enemyPlayer = new Player();
                _enemyPlayer.Name = "TEST ENEMY";
            }
            return _enemyPlayer;
        }
        set
        {
            _enemyPlayer = value;
        }
    }

    public static Dictionary<string, InventoryCard> Enemy_Cards
    {
        get;
        set;
    }

    public static Dictionary<int, RobotConfiguration> Enemy_RobotsConfiguration
    {
        get;
        set;
    }

    public static string[] EnemyBackpack
    {
        get;
        set;
    }

    public static Team EnemyActiveTeam
    {
        get;
        set;
    }

    private static List<string> _mostEffectiveTeams;
    /// <summary>
    /// This is built once and then cached. Later changes to UserProfile.Teams are not reflected
    /// until the setter replaces the list. Teams is sorted in place with its default comparison,
    /// and the names of up to the first three are taken.
    /// </summary>
    public static List<string> MostEffectiveTeams
    {
        get
        {
            if (_mostEffectiveTeams == null)
            {
                _mostEffectiveTeams = new List<string>();
                UserProfile.Teams.Sort();
                if (UserProfile.Teams.Count > 0)
                {
                    _mostEffectiveTeams.Add(UserProfile.Teams[0].Name);
                }
                if (UserProfile.Teams.Count > 1)
                {
                    _mostEffectiveTeams.Add(UserProfile.Teams[1].Name);
                }
                if (UserProfile.Teams.Count > 2)
                {
                    _mostEffectiveTeams.Add(UserProfile.Teams[2].Name);
                }
                UserProfile.Teams.Sort();
            }
            return _mostEffectiveTeams;
        }
        set
        {
            _mostEffectiveTeams = value;
        }
    }

    private static List<StatisticsMission> _activeMissions;
    /// <summary>
    /// When unset, this returns a fixed list of three missions, created once and cached.
    /// </summary>
    public static List<StatisticsMission> ActiveMissions
    {
        get
        {
            if (_activeMissions == null)
            {
                _activeMissions = new List<StatisticsMission>();
                StatisticsMission mission1 = new StatisticsMission()
                {
                    ID = 1,
                    Text = "Win a battle in arena",
                    MoneyValue = 200,
                    IsDone = true
                };
                StatisticsMission mission2 = new StatisticsMission()
                {
                    ID = 2,
                    Text = "Win 3 battles without changing your current team",
                    MoneyValue = 550,
                    IsDone = false
                };
                StatisticsMission mission3 = new StatisticsMission()
                {
                    ID = 3,
                    Text = "Make a mess at the Muspelheim scenario at 8:00pm",
                    MoneyValue = 80,
                    IsDone = true
                };
                _activeMissions.Add(mission1);
                _activeMissions.Add(mission2);
                _activeMissions.Add(mission3);
            }
            return _activeMissions;
        }
        set
        {
            _activeMissions = value;
        }
    }

    public static ScenaryNames SelectedScenaryName
    {
        get;
        set;
    }

    /// <summary>
    /// The order matters: every enemy field is filled and the mission is recorded before the
    /// "battle" scene load starts. The backpack array is cloned, so changes to EnemyBackpack leave
    /// the mission's array untouched. Cards and robot configurations are shared by reference.
    /// </summary>
    public static void StartMission(Mission mission, int index)
    {
        EnemyPlayer = Player.CreateRandomPlayer();
        EnemyPlayer.Name = "The Castle";
        IsEnemyPlayerHuman = false;

        EnemyActiveTeam = mission.EnemyTeam;
        SelectedScenaryName = mission.Scenary;
        Enemy_Cards = mission.Cards;
        Enemy_RobotsConfiguration = mission.RobotsConfiguration;
        EnemyBackpack = (string[])mission.Backpack.Clone();

        MissionsData.SetSelectedMission(mission.Difficulty, index);
        LoadLevelManager.LoadScene(true, "battle", 0.5f);
    }

    public static SaleItem SelectedSaleItem { get; set;}

    public static List<SaleItem> lstSaleItems { get; set; }

    public static bool IsMatchServer { get; internal set; }
}
