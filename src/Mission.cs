using System.Collections.Generic;

/// <summary>
/// One castle mission from the missions data file: the enemy team with its cards, robot set-ups
/// and backpack, the scenery and the difficulty.
/// </summary>
public class Mission
{
    public Difficuties Difficulty { get; set; }

    public ScenaryNames Scenary { get; set; }

    public Team EnemyTeam { get; set; }

    public Dictionary<string, InventoryCard> Cards { get; set; }

    public string[] Backpack { get; set; }

    /// <summary>
    /// Card ids on each enemy robot by robot id, in the order head, chest, left arm, right arm,
    /// legs, left ring, right ring, left weapon, right weapon; slots left out at the end are empty.
    /// </summary>
    public Dictionary<int, string[]> Robots { get; set; }

    /// <summary>
    /// Built anew from Robots on each read, as enemy set-ups, so stats cached in one battle do not
    /// carry into the next.
    /// </summary>
    public Dictionary<int, RobotConfiguration> RobotsConfiguration
    {
        get
        {
            Dictionary<int, RobotConfiguration> configurations = new Dictionary<int, RobotConfiguration>();
            foreach (KeyValuePair<int, string[]> robot in Robots)
            {
                string[] ids = new string[9];
                robot.Value.CopyTo(ids, 0);
                RobotConfiguration config = new RobotConfiguration(robot.Key, true);
                config.HeadCardID = ids[0];
                config.ChestCardID = ids[1];
                config.LeftArmCardID = ids[2];
                config.RightArmCardID = ids[3];
                config.LegsCardID = ids[4];
                config.LeftRingCardID = ids[5];
                config.RightRingCardID = ids[6];
                config.LeftWeaponCardID = ids[7];
                config.RightWeaponCardID = ids[8];
                configurations.Add(robot.Key, config);
            }
            return configurations;
        }
    }
}
