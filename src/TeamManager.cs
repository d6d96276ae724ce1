using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One side's team: builds the robots of a Team under this object, keeps them in slot order and
/// names the robot on the field and the two reserves. Subclasses show the team after Init.
/// </summary>
public class TeamManager : MonoBehaviour
{
    /// <summary>
    /// Set by Init for the side given GameContext's enemy team; its robots read their set-ups from
    /// GameContext instead of UserProfile.
    /// </summary>
    [HideInInspector]
    public bool isRemote;

    /// <summary>
    /// Always three slots; an empty team slot (robot id 0) holds null.
    /// </summary>
    [HideInInspector]
    public List<Robot> robots = new List<Robot>();

    public Robot currentRobot { get; private set; }
    public Robot firstReserveRobot { get; private set; }
    public Robot secondReserveRobot { get; private set; }

    /// <summary>
    /// True when no slot holds a living robot.
    /// </summary>
    public bool IsDead
    {
        get { return robots.All(r => r == null || r.IsDead); }
    }

    /// <summary>
    /// Replaces any robots of an earlier call with new ones for the team's three robot ids, each
    /// with its database properties, then orders them.
    /// </summary>
    public virtual void Init(Team robotsTeam)
    {
        isRemote = robotsTeam == GameContext.EnemyActiveTeam;

        foreach (Robot r in robots)
        {
            if (r != null)
                Destroy(r.gameObject);
        }

        robots = new List<Robot>(robotsTeam.ToList().Select(id => NewRobot(id)));
        OrganizeTeamOrder();
    }

    protected virtual void InitRobots()
    {
    }

    private Robot NewRobot(int robotId)
    {
        RobotProperties properties = DatabaseList.Instance.robotsDatabase.GetRobotByID(robotId);
        if (properties == null)
            return null;

        Robot robot = PrefabsInstantiator.Instance.NewRobot(properties.Name);
        robot.Properties = properties;
        robot.transform.SetParent(transform);
        robot.transform.localPosition = Vector3.zero;
        // Robot art faces the enemy side's way; the local side is mirrored, which is the sign that
        // Robot.SetShooterDirection reads.
        if (!isRemote)
            robot.transform.localScale = new Vector3(-1, 1, 1);
        return robot;
    }

    /// <summary>
    /// Living robots first, then dead ones, then empty slots, each group in its present order; slot
    /// 0 is the robot on the field and slots 1 and 2 the reserves.
    /// </summary>
    public void OrganizeTeamOrder()
    {
        robots = new List<Robot>(robots.OrderBy(r => r == null ? 2 : r.IsDead ? 1 : 0));
        currentRobot = robots[0];
        firstReserveRobot = robots[1];
        secondReserveRobot = robots[2];
    }

    /// <summary>
    /// Shows or hides a robot together with its shadow, which lives outside the robot once the
    /// robot is initialised.
    /// </summary>
    public void SetRobotActive(Robot robot, bool value)
    {
        robot.gameObject.SetActive(value);
        if (robot.shadowManager != null && robot.shadowManager.myShadow != null)
            robot.shadowManager.myShadow.gameObject.SetActive(value);
    }

    public void DisableAllRobotsButThis(Robot robot)
    {
        foreach (Robot r in robots)
        {
            if (r != null)
                SetRobotActive(r, r == robot);
        }
    }
}
