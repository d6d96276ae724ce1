/*
 * Fills and runs the missions and statistics popup. Load shows the popup and resets every slot
 * through Clear. It then collects the most effective teams that the player owns and the active
 * missions, and writes each into the matching UI slot by looking up child objects by name.
 * Removing a mission blanks its slot and records its ID. Hovering a medal shows a tooltip with the
 * robot's name.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionUI
{
    public int ID { get; set; }
    public string Text { get; set; }
    public int MoneyValue { get; set; }
    public bool IsDone { get; set; }
}
public class StatisticsMission
{
    public long ID { get; set; }
    public string Text { get; set; }
    public int MoneyValue { get; set; }
    public bool IsDone { get; set; }
}

public class StatisticsPopupManager : MonoBehaviour
{
    public GameObject MissionsPopUp;
    public GameObject[] Missions;
    public GameObject[] ScreenTeams;
    public UILabel Tooltip;
	public UILabel VictoriesInArena;
	public UI2DSprite LevelIcon;

    /// <summary>
    /// Rebuilt by each Load. teams[i] is drawn into ScreenTeams[i], and OnMedalHoverOver relies on
    /// that index match.
    /// </summary>
    private List<Team> teams = new List<Team>();
    private List<StatisticsMission> missions = new List<StatisticsMission>();
    private List<long> removedMissions = new List<long>();

    /// <summary>
    /// Init and set the datas in the popup
    /// </summary>
    public void Load()
    {
        MissionsPopUp.SetActive(true);
        Clear();
        LoadTeams();
        // Clear has just emptied the list, so repeated loads do not pile up missions.
        missions.AddRange(GameContext.ActiveMissions);
        
        for (int i = 0; i < teams.Count; i++)
        {
            FillScreenTeam(teams[i], ScreenTeams[i]);
        }

        // Only as many rows as both lists allow are filled. For example, 5 missions and 3 slots
        // fill 3; unused slots keep the empty text set by Clear.
        for (int i = 0; i < (missions.Count <= Missions.Length ? missions.Count : Missions.Length); i++)
        {
            FillMission(missions[i], Missions[i]);
        }
        VictoriesInArena.text = UserProfile.VictoriesInArena.ToString();

		LevelIcon.sprite2D = LevelIconsList.Instance.GetPlayerClassIcon(UserProfile.LocalPlayer);
    }

    /// <summary>
    /// Get the most effective teams
    /// </summary>
    private void LoadTeams()
    {
        int i = 0;
        foreach (var name in GameContext.MostEffectiveTeams)
        {
            // The counter advances before the lookup, so a name missing from UserProfile.Teams
            // still uses up a slot. With 3 slots and names A, B (missing), C, D, only A and C are
            // shown.
            if ((++i) > ScreenTeams.Length) break;

            Team team = UserProfile.Teams.Find(u => u.Name == name);
            if (team != null)
            {
                teams.Add(team);
            }
        }
    }

    private void FillScreenTeam(Team team, GameObject screenTeam)
    {
        screenTeam.transform.FindChild("Name").GetComponent<UILabel>().text = team.Name;
        // The percentage is rounded to a whole number; for example, 66.7 becomes 67.
        screenTeam.transform.FindChild("Wins").GetComponent<UILabel>().text = Mathf.RoundToInt(team.GetVictoriesPercentage()).ToString();
        screenTeam.transform.FindChild("Medal1").GetComponent<UI2DSprite>().sprite2D = MedalsList.Instance.GetMedalSprite((RobotNames)team.Robot1);
        screenTeam.transform.FindChild("Medal2").GetComponent<UI2DSprite>().sprite2D = MedalsList.Instance.GetMedalSprite((RobotNames)team.Robot2);
        screenTeam.transform.FindChild("Medal3").GetComponent<UI2DSprite>().sprite2D = MedalsList.Instance.GetMedalSprite((RobotNames)team.Robot3);
        screenTeam.SetActive(true);
    }

    private void FillMission(StatisticsMission mission, GameObject screenMission)
    {
        screenMission.transform.FindChild("EmptyText").gameObject.SetActive(false);
        screenMission.transform.FindChild("Content").gameObject.SetActive(true);
        Transform trans = screenMission.transform.FindChild("Content").transform;
        trans.FindChild("MissionText").GetComponent<UILabel>().text = mission.Text;
        trans.FindChild("MissionValue").GetComponent<UILabel>().text = mission.MoneyValue.ToString();
        trans.FindChild("Done").GetComponent<UI2DSprite>().gameObject.SetActive(mission.IsDone);
    }

    /// <summary>
    /// Returns every slot to its empty state and empties all three lists.
    /// </summary>
    private void Clear()
    {
        foreach (GameObject mission in Missions)
        {
            mission.transform.FindChild("EmptyText").gameObject.SetActive(true);
            mission.transform.FindChild("Content").gameObject.SetActive(false);
        }

        foreach (GameObject screenTeam in ScreenTeams)
        {
            screenTeam.SetActive(false);
        }

        teams.Clear();
        missions.Clear();
        removedMissions.Clear();
    }

    public void OnButtonRemoveClick(Transform go)
    {
        // The slot index is the last character of the object's name minus one, so a name ending in
        // 2 maps to missions[1]. Slot names must end in a single digit and follow the mission
        // order.
        int index = int.Parse(go.name.Substring(go.name.Length - 1, 1)) - 1;

        go.FindChild("EmptyText").gameObject.SetActive(true);
        go.FindChild("Content").gameObject.SetActive(false);
        removedMissions.Add(missions[index].ID);
    }

    public void OnMedalHoverOver(GameObject medal)
    {
        int serialNumber = int.Parse(medal.name.Substring(medal.name.Length - 1, 1));

        GameObject parent = medal.transform.parent.gameObject;
        // The medal digit (1 to 3) selects the robot, and the parent's last digit minus one
        // selects the team. For example, Medal2 under a parent ending in 1 shows teams[0].Robot2.
        // Any other medal digit keeps the previous tooltip text.
        int screenNumber = int.Parse(parent.name.Substring(parent.name.Length - 1, 1)) - 1;

        switch (serialNumber)
        {
            case 1:
                Tooltip.text = ((RobotNames)teams[screenNumber].Robot1).ToString();
                break;
            case 2:
                Tooltip.text = ((RobotNames)teams[screenNumber].Robot2).ToString();
                break;
            case 3:
                Tooltip.text = ((RobotNames)teams[screenNumber].Robot3).ToString();
                break;
            default:
                break;
        }

        // Places the tooltip 0.047 world units above the medal.
        Tooltip.gameObject.transform.position = new Vector3(medal.transform.position.x, medal.transform.position.y + 0.047f, medal.transform.position.z);
        Tooltip.gameObject.SetActive(true);
    }

    public void OnMedalHoverOut()
    {
        Tooltip.gameObject.SetActive(false);
    }

    public void OnButtonOkClick()
    {
        string s = string.Empty;
        foreach (int id in removedMissions)
        {
            s += id.ToString() + ", ";
        }
        MissionsPopUp.SetActive(false);
    }
}
