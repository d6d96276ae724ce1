/*
 * Matchmaking team manager: Init runs the base setup, then orders the robots and shows them in the
 * HUD.
 */
using UnityEngine;

public class FindBattleTeamManager : TeamManager
{
    public FindBattleTeamManagerHUD hudManager;

    public override void Init(Team robotsTeam)
    {
        base.Init(robotsTeam);
        InitRobots();
    }

    protected override void InitRobots()
    {
        OrganizeTeamOrder();
        hudManager.SetRobotsTeamInHUD(this);
    }
}
