/*
 * Runs one side's robots in battle. It puts the current robot on the field and the rest on the
 * bench, swaps robots on request and detects a team loss. A swap starts iTween coroutines and
 * reorders the robots list at once, with slot 0 holding the robot going onto the field;
 * OrganizeTeamOrder and the HUD are then refreshed from that order. Two flags refuse new swaps
 * while a bench, sky or field move is still running. Events report deaths, finished field entries,
 * movement-state changes and a lost team.
 */
using System;
using System.Collections;
using UnityEngine;

public class BattleTeamManager : TeamManager
{
    public HUDTeamManager hudManager;
    public BattleManager BattleManager;

    public event Action<Robot> OnRobotDie;

    public event Action OnRobotChange;

    public event Action<MovementStates> OnMovementStateChange;

    public event Action OnRobotsTeamLose;

    public Transform benchTransform;
    public Transform fieldTransform;

    public Transform skyTransform;

    public enum MovementStates
    {
        WAITING,
        READY,
        RUNING_MOVEMENT,
        TEAM_LOSE
    }

    public MovementStates CurrentMovementState { get; set; }

    private bool toBenchRoutineMutex;
    private bool toFieldRoutineMutex;

    internal float changeTime = 0.95f;

    void Awake()
    {
    }

    void OnGUI()
    {
        // Debug panel that shows only in the editor and only while no session is logged in. It
        // gives the current robot's raw energy and its percentage, so a NormalizedEnergy of 0.42
        // shows 42%; the box is on the left for the local side and on the right for an enemy.
        if (!Application.isEditor || SessionManager.Logged)
            return;

        if (currentRobot != null)
        {
            GUIStyle myStyle = new GUIStyle(GUI.skin.box);
            myStyle.fontSize = 12;
            myStyle.alignment = TextAnchor.UpperCenter;
            int myBoxWidth = 600;
            string guiText = "Robot Energy: " + currentRobot.CurrentEnergy + "-" + (currentRobot.NormalizedEnergy * 100f) + "%\n\n" +
                             currentRobot;
            if (currentRobot.Configuration.IsEnemy)
            {
                GUI.Box(new Rect(Screen.width - myBoxWidth - 50, Screen.height - 430, myBoxWidth, 350), guiText, myStyle);
            } else
            {
                GUI.Box(new Rect(50, Screen.height - 430, myBoxWidth, 350), guiText, myStyle);

            }
        }
    }

    public override void Init(Team robotsTeam)
    {
        // The HUD is linked and initialized before InitRobots pushes the roster into it, and the
        // team starts in WAITING.
        base.Init(robotsTeam);

        hudManager.myTeam = this;
        hudManager.Init();

        InitRobots();

        SetMovementState(MovementStates.WAITING);

        SubscribeEvents();
    }

    private void SubscribeEvents()
    {
        // The team loses once every slot is either empty or holds a dead robot. For example, with
        // three slots, one null and two dead gives 3 >= 3 and raises OnRobotsTeamLose. The dying
        // robot counts only if its IsDead is already true when OnRobotDie fires.
        OnRobotDie += robotDied =>
        {
            int robotsDeadNumber = 0;
            foreach (Robot r in robots)
            {
                if (r == null)
                    robotsDeadNumber++;
                else if (r.IsDead)
                    robotsDeadNumber++;
            }

            if (robotsDeadNumber >= robots.Count)
            {
                if (OnRobotsTeamLose != null)
                    OnRobotsTeamLose();
            }
        };
    }

    protected override void InitRobots()
    {
        // Null slots are skipped. Every other robot gets this team and is initialized, and all but
        // the current robot are parked at the bench and deactivated.
        foreach (Robot r in robots)
        {
            if (r == null)
                continue;

            r.MyTeam = this;
            r.Init(isRemote);
            if (r == currentRobot)
                continue;

            r.transform.position = benchTransform.position;
            SetRobotActive(r, false);
        }

        // The first robot enters through the same coroutine used for swaps, so it also raises
        // OnRobotChange when it lands.
        OrganizeTeamOrder();
        SetRobotActive(currentRobot, true);
        StartCoroutine(SendRobotToField_Routine(currentRobot));

        hudManager.SetRobotsTeamInHUD(robots);
    }

    public void SetMovementState(MovementStates state)
    {
        CurrentMovementState = state;
        if (OnMovementStateChange != null)
        {
            OnMovementStateChange(CurrentMovementState);
        }
    }

    public IEnumerator RobotDied_Routine(Robot robot)
    {
        // The death is announced at once so the loss check runs now, but the robot stays visible
        // for three seconds before it is deactivated.
        if (OnRobotDie != null)
        {
            OnRobotDie(robot);
        }

        yield return new WaitForSeconds(3f);

        SetRobotActive(robot, false);

        yield return null;
    }

    /// <summary>
    /// Brings in the first reserve only if it exists and is alive, and moves the fallen current
    /// robot to the last slot. Otherwise the order is left as it is, though OrganizeTeamOrder and
    /// the HUD are still refreshed.
    /// </summary>
    public void GetAGoodRobotOnTheTeam()
    {
        if (firstReserveRobot != null && !firstReserveRobot.IsDead)
        {
            StartCoroutine(SendRobotToField_Routine(firstReserveRobot));

            robots[0] = firstReserveRobot;
            robots[1] = secondReserveRobot;
            robots[2] = currentRobot;
        }

        OrganizeTeamOrder();
        hudManager.SetRobotsTeamInHUD(robots);
    }

    IEnumerator SendRobotToBench_Routine(Robot robot)
    {
        // Holds the bench flag for the whole changeTime move, so swaps are refused until the robot
        // has left and been deactivated.
        toBenchRoutineMutex = true;

        robot.robotAnimation.PlayTransitionAnimation(AnimatorParameters.LeaveBattle.ToString());
        robot.shadowManager.myShadow.SetShadowAnimation(RobotShadow.ShadowState.SMALL);
        iTween.MoveTo(robot.gameObject,
                      iTween.Hash("position",
                                  benchTransform.position,
                                  "time",
                                  changeTime,
                                  "easetype",
                                  iTween.EaseType.easeInOutExpo));

        yield return new WaitForSeconds(changeTime);

        SetRobotActive(robot, false);

        toBenchRoutineMutex = false;
    }

    public void SendRobotToField()
    {
        StartCoroutine(SendRobotToField_Routine(currentRobot));
    }

    IEnumerator SendRobotToField_Routine(Robot robot)
    {
        toFieldRoutineMutex = true;

        // Buffs are reset and the robot is activated before it moves.
        robot.ResetBuffs();
        SetRobotActive(robot, true);
        robot.robotAnimation.PlayTransitionAnimation(AnimatorParameters.JoinBattle.ToString());
        robot.shadowManager.myShadow.SetShadowAnimation(RobotShadow.ShadowState.BIG);

        int frontSortingOrder = 10;
        // The robot is drawn at sorting order 10 during the move so it passes in front of the
        // others; the order returned here is restored after it lands.
        int orginalSortingOrder = Utilities.SetSpritesSortingOrder(robot.gameObject, frontSortingOrder);

        // Flyers ease out, starting fast and settling softly. Walkers ease in, arriving fast, and
        // get the shadow floor impact on landing.
        iTween.EaseType animEaseType = (robot.isFlyer) ? iTween.EaseType.easeOutExpo : iTween.EaseType.easeInExpo;
        iTween.MoveTo(robot.gameObject,
                      iTween.Hash("position",
                                  fieldTransform.position,
                                  "time",
                                  changeTime,
                                  "easetype",
                                  animEaseType));

        yield return new WaitForSeconds(changeTime);
        robot.PlaySelectSound();
        robot.shadowManager.myShadow.SetShadowAnimation(RobotShadow.ShadowState.IDLE);

        if (!robot.isFlyer)
            robot.shadowManager.myShadow.SetFloorImpact();

        Utilities.SetSpritesSortingOrder(robot.gameObject, orginalSortingOrder);

        // Fires only after the robot has arrived, not when the swap is requested.
        if (OnRobotChange != null)
            OnRobotChange();

        toFieldRoutineMutex = false;
    }

    public void SendRobotToSky()
    {
        StartCoroutine(SendRobotToSky_Routine(currentRobot));
    }

    private IEnumerator SendRobotToSky_Routine(Robot robot)
    {
        // The exit takes half of changeTime, about 0.475 s by default. It shares the bench flag,
        // so a sky exit also blocks swaps.
        toBenchRoutineMutex = true;

        robot.robotAnimation.PlayTransitionAnimation(AnimatorParameters.LeaveBattle.ToString());
        robot.shadowManager.myShadow.SetShadowAnimation(RobotShadow.ShadowState.SMALL);
        iTween.MoveTo(robot.gameObject,
                      iTween.Hash("position",
                                  skyTransform.position,
                                  "time",
                                  changeTime / 2,
                                  "easetype",
                                  iTween.EaseType.easeInOutExpo));

        yield return new WaitForSeconds(changeTime / 2);

        SetRobotActive(robot, false);

        toBenchRoutineMutex = false;
    }

    public void ChangeToFirstReserveRobot()
    {
        // Refused while any move is running or when the first reserve is dead. The outgoing robot
        // takes slot 1 and the incoming one slot 0, while slot 2 is unchanged.
        if (toBenchRoutineMutex || toFieldRoutineMutex)
            return;

        if (firstReserveRobot.IsDead)
            return;

        StartCoroutine(SendRobotToBench_Routine(currentRobot));
        StartCoroutine(SendRobotToField_Routine(firstReserveRobot));

        robots[1] = currentRobot;
        robots[0] = firstReserveRobot;

        OrganizeTeamOrder();
        hudManager.SetRobotsTeamInHUD(robots);
    }

    public void ChangeToSecondReserveRobot()
    {
        // Same guard for the second reserve: the incoming robot goes to slot 0, the outgoing one
        // to slot 2, and the first reserve to slot 1.
        if (toBenchRoutineMutex || toFieldRoutineMutex)
            return;

        if (secondReserveRobot.IsDead)
            return;

        StartCoroutine(SendRobotToBench_Routine(currentRobot));
        StartCoroutine(SendRobotToField_Routine(secondReserveRobot));

        robots[0] = secondReserveRobot;
        robots[2] = currentRobot;

        robots[1] = firstReserveRobot;

        OrganizeTeamOrder();
        hudManager.SetRobotsTeamInHUD(robots);
    }

    public void ChangeToReserveRobot(Robot robot)
    {
        // Any robot other than the first reserve, the current one included, is handled as the
        // second reserve.
        if(robot == firstReserveRobot)
        {
            ChangeToFirstReserveRobot();
        }else
        {
            ChangeToSecondReserveRobot();
        }
    }
}
