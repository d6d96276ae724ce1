/*
 * Edits the player's saved teams in a popup. On open, the profile's team list is split into the
 * active team, shown in its own panel with an editable name, and the other teams, which are cut
 * into pages that fill the fixed row of screen slots. Clicking a slot opens an inline name field.
 * The typed name is applied when the slot is unselected, which happens before every redraw,
 * removal or save; a name that matches another team merges the robots into that team. Save and
 * Load first apply pending edits, write the active team back into the profile list at its old
 * position, and send the list to the server in a coroutine. Closing, or a successful save that
 * does not reload the scene, clears all state, so the next open reads the profile again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;
using I2.Loc;

public class TeamManagement : MonoBehaviour
{
    public GameObject TeamManagementUI;
    public GameObject[] ScreenTeams;
    public GameObject CurrentTeam;
    public UILabel LabelPages, LabelTotal, Tooltip;
    public Sprite sptNormal, sptSelected;

    /// <summary>
    /// Zero-based index of the page of lstGroups being shown. FillGroups moves it back one page
    /// when removals leave it past the end.
    /// </summary>
    int selectedGroupIndex;
    /// <summary>
    /// The profile team whose name matched ActiveTeamName at load. It is kept out of otherTeams and
    /// shown in the CurrentTeam panel, and it is null once it has been merged into another entry.
    /// </summary>
    Team currentTeam;
    /// <summary>
    /// The non-active teams in profile order. Slot and selection indices point into this list, and
    /// SaveData rebuilds the profile list from it.
    /// </summary>
    List<Team> otherTeams;
    /// <summary>
    /// otherTeams cut into pages of up to ScreenTeams.Length teams. It is rebuilt by FillGroups
    /// after each change to otherTeams.
    /// </summary>
    List<List<Team>> lstGroups = new List<List<Team>>();
    /// <summary>
    /// Index that currentTeam had in the profile list, which SaveData uses to reinsert it. A value
    /// of -1 means there is no active entry to write back.
    /// </summary>
    int currentTeamPosition = -1;

    GameObject goSelectedTeam;
    /// <summary>
    /// Index into otherTeams of the team shown in the highlighted slot when it was clicked, or -1
    /// when no slot is selected.
    /// </summary>
    int selectedTeamIndex = -1;
    /// <summary>
    /// Set while the pointer is over a remove button, so that DeactivateButtonRemove keeps the
    /// button shown when the pointer moves from the row onto it.
    /// </summary>
    bool isMouseOverButtonRemove;

    /// <summary>
    /// If several teams share the active name, the last one becomes currentTeam and the earlier
    /// ones go into neither field. If the profile list is null, otherTeams keeps its previous
    /// value.
    /// </summary>
    void LoadData()
    {
        if(UserProfile.Teams != null)
        {
            otherTeams = new List<Team>();

            for(int i =0; i<UserProfile.Teams.Count; i++)
            {
                Team team = UserProfile.Teams[i];
                
                if (team.Name == UserProfile.ActiveTeamName)
                {
                    currentTeam = team;
                    currentTeamPosition = i;
                }
                else
                {
                    otherTeams.Add(team);
                }
            }   
        }
    }

    /// <summary>
    /// Example: with the profile list [A, B, C] and B active, currentTeamPosition is 1. After A is
    /// removed, otherTeams is [C], and because 1 &lt;= 1 the result is [C, B]. ActiveTeamName is
    /// left as it is when there is no active entry.
    /// </summary>
    void SaveData()
    {
        UserProfile.Teams = new List<Team>();
        UserProfile.Teams.AddRange(otherTeams);
        
        if(currentTeam != null && currentTeamPosition >= 0)
        {
            // Puts the active team back where it was read from; if removals made the list shorter
            // than that index, it goes last.
            int position = currentTeamPosition <= otherTeams.Count ? currentTeamPosition : otherTeams.Count;

            UserProfile.Teams.Insert(position, currentTeam);

            UserProfile.ActiveTeamName = currentTeam.Name;
        }
    }

    /// <summary>
    /// Requires currentTeam to be set. If another team holds the same three robots, that team takes
    /// the active name and the active entry is dropped, so SaveData writes no separate active team.
    /// </summary>
    void VerifyCurrentRobots()
    {
        Team t = otherTeams.Find(u => u.Robot1 == currentTeam.Robot1 && u.Robot2 == currentTeam.Robot2 && u.Robot3 == currentTeam.Robot3);
        if(t != null)
        {
            t.Name = currentTeam.Name; 
            currentTeam = null;
            currentTeamPosition = -1;
        }
    }

    void VerifyCurrentTeamName()
    {
        if(currentTeam != null && CurrentTeam != null)
        {
            // The active name comes from the input field; if it now equals another team's name,
            // that team takes the active robots and becomes the active one, and the separate
            // active entry is dropped.
            currentTeam.Name = CurrentTeam.GetComponentInChildren<UIInput>().value;
            
            Team t = otherTeams.Find(u => u.Name == currentTeam.Name);
            if(t != null)
            {
                t.Robot1 = currentTeam.Robot1;
                t.Robot2 = currentTeam.Robot2;
                t.Robot3 = currentTeam.Robot3;
                // ActiveTeamName is set here because SaveData only writes it while currentTeam
                // still exists.
                UserProfile.ActiveTeamName = t.Name;
                currentTeam = null;
                currentTeamPosition = -1;
            }
        }
    }

    /// <summary>
    /// Handles three cases. If the name belongs to a different entry in otherTeams, that entry
    /// takes the selected team's robots. If it is the active team's name, the active team takes
    /// them. Otherwise the selected team is simply renamed. Example: with otherTeams [X, Y] and Y
    /// (index 1) renamed "X", X gets Y's robots and Y is removed, leaving [X]. Requires
    /// selectedTeamIndex to point into otherTeams.
    /// </summary>
    void ValidateTeamName(string name)
    {
        bool hasChange = true;

        Team existentTeam = otherTeams.Find(u => u.Name == name);

        // Comparing against selectedTeamIndex lets a team keep its own name without being merged
        // into itself; FindIndex returns the same first match that Find returned.
        if(existentTeam != null && otherTeams.FindIndex(u => u.Name == name) != selectedTeamIndex)
        {
            existentTeam.Robot1 = otherTeams[selectedTeamIndex].Robot1;
            existentTeam.Robot2 = otherTeams[selectedTeamIndex].Robot2;
            existentTeam.Robot3 = otherTeams[selectedTeamIndex].Robot3;
            hasChange = false;
        }
        else if(currentTeam != null && currentTeam.Name == name)
        {
            currentTeam.Robot1 = otherTeams[selectedTeamIndex].Robot1;
            currentTeam.Robot2 = otherTeams[selectedTeamIndex].Robot2;
            currentTeam.Robot3 = otherTeams[selectedTeamIndex].Robot3;
            hasChange = false;
        }
        else
        {
            otherTeams[selectedTeamIndex].Name = name;
        }

        if(!hasChange)
        {
            // The renamed team is dropped because its robots were merged into the team that
            // already had that name, leaving one entry per name. Its index is the one taken when
            // it was selected, as a page arrow may have changed the page since.
            otherTeams.RemoveAt(selectedTeamIndex);

            // updateBefore is false so that unselecting does not read the input again and re-run
            // this method against the index that was just removed.
            UnselectTeam(updateBefore: false);
            FillCurrentTeam();
            FillGroups();
            FillScreen();
        }
    }

    /// <summary>
    /// A full redraw from page 0. ClearScreen hides the active panel, and FillCurrentTeam shows it
    /// again only when an active team exists.
    /// </summary>
    public void LoadTeams()
    {
        ClearScreen();
        selectedGroupIndex = 0;
        FillCurrentTeam();
        FillGroups();
        FillScreen();
    }

    /// <summary>
    /// Slot i shows team i of the current page, and unused slots stay hidden. The page label is
    /// one-based and shows 1/1 when there are no pages. The total includes the active team; for
    /// example, 7 other teams plus the active team gives "Total: 8".
    /// </summary>
    void FillScreen()
    {
        ClearScreen(clearCurrentTeam: false);
        
        int i = 0;
        if(lstGroups.Count > 0)
        {
            foreach (Team team in lstGroups[selectedGroupIndex])
            {
                ScreenTeams[i].SetActive(true);
                ScreenTeams[i].GetComponentInChildren<UILabel>().text = string.IsNullOrEmpty(team.Name) ? "Unnamed Team" : team.Name;
                ScreenTeams[i].transform.FindChild("Medal1").GetComponent<UI2DSprite>().sprite2D = MedalsList.Instance.GetMedalSprite((RobotNames)team.Robot1);
                ScreenTeams[i].transform.FindChild("Medal2").GetComponent<UI2DSprite>().sprite2D = MedalsList.Instance.GetMedalSprite((RobotNames)team.Robot2);
                ScreenTeams[i].transform.FindChild("Medal3").GetComponent<UI2DSprite>().sprite2D = MedalsList.Instance.GetMedalSprite((RobotNames)team.Robot3);

                i++;
            }
        }

        LabelPages.text = string.Format("{0}/{1}", selectedGroupIndex+1, lstGroups.Count > 0 ? lstGroups.Count : 1);
        LabelTotal.text = string.Format("Total: {0}", currentTeam == null ? otherTeams.Count : otherTeams.Count+1);
    }

    void FillCurrentTeam()
    {
        if (currentTeam != null)
        {
            CurrentTeam.SetActive(true);
            CurrentTeam.GetComponentInChildren<UIInput>().value = currentTeam.Name;
            CurrentTeam.transform.FindChild("Medal1").GetComponent<UI2DSprite>().sprite2D = MedalsList.Instance.GetMedalSprite((RobotNames)currentTeam.Robot1);
            CurrentTeam.transform.FindChild("Medal2").GetComponent<UI2DSprite>().sprite2D = MedalsList.Instance.GetMedalSprite((RobotNames)currentTeam.Robot2);
            CurrentTeam.transform.FindChild("Medal3").GetComponent<UI2DSprite>().sprite2D = MedalsList.Instance.GetMedalSprite((RobotNames)currentTeam.Robot3);
        }
    }

    /// <summary>
    /// Example with five slots: 12 teams give pages of 5, 5 and 2, while 10 teams give two full
    /// pages and no trailing empty one. Does nothing but clear when otherTeams is null.
    /// </summary>
    void FillGroups()
    {
        lstGroups.Clear();

        List<Team> group = null;
        int count = 0;

        if(otherTeams != null)
        {
            foreach (Team team in otherTeams)
            {
                if(count == 0)
                {
                    group = new List<Team>();
                }

                group.Add(team);

                if(++count >= ScreenTeams.Length)
                {
                    lstGroups.Add(group);
                    group = new List<Team>();
                    count = 0;
                }
            }
            
            if(otherTeams.Count % 5 != 0)
            {
                lstGroups.Add(group);
            }
        }
        
        // Removing the only team on the last page leaves the index past the end, so the view steps
        // back one page; for example, page 3 of 3 becomes page 2. With no pages it stays at 0.
        if(selectedGroupIndex >= lstGroups.Count)
        {
            selectedGroupIndex = selectedGroupIndex == 0 ? 0 : selectedGroupIndex-1;
        }
    }

    /// <summary>
    /// Unselecting also commits any pending name edit, and that edit can trigger a redraw of its
    /// own before the slots are hidden here.
    /// </summary>
    void ClearScreen(bool clearCurrentTeam = true)
    {
        if (clearCurrentTeam)
        {
            CurrentTeam.SetActive(false);
        }

        UnselectTeam();

        foreach (GameObject slot in ScreenTeams)
        {
            slot.SetActive(false);
        }
    }

    /// <summary>
    /// ClearScreen runs while otherTeams still exists, because unselecting may apply a pending
    /// rename to it.
    /// </summary>
    void ClearAll()
    {
        ClearScreen();
        lstGroups = new List<List<Team>>();
        selectedGroupIndex = 0;
        currentTeam = null;
        currentTeamPosition = -1;
        otherTeams = null;
        goSelectedTeam = null;
        selectedTeamIndex = -1;
    }

    /// <summary>
    /// The slot number is the last character of the GameObject name, counting from 1. Example: the
    /// slot ending in "3" on the second page with five slots gives 2 + 1 * 5 = 7.
    /// </summary>
    void SelectTeam(GameObject go)
    {
        int teamPosition = int.Parse(go.name.Substring(go.name.Length-1, 1)) - 1;
        selectedTeamIndex = teamPosition + (selectedGroupIndex * ScreenTeams.Length);
        
        go.GetComponent<UIButton>().normalSprite2D = sptSelected;
        // Lowered by 2 here and raised by 2 in UnselectTeam; these two changes must stay paired or
        // the depth drifts.
        go.GetComponent<UI2DSprite>().depth = go.GetComponent<UI2DSprite>().depth - 2;
        go.transform.FindChild("ButtonRemove").gameObject.SetActive(true);
        
        go.transform.FindChild("Name").FindChild("Input").gameObject.SetActive(true);
        go.transform.FindChild("Name").FindChild("Input").GetComponent<UIInput>().value = otherTeams[selectedTeamIndex].Name;
        go.transform.FindChild("Name").GetComponent<UILabel>().text = otherTeams[selectedTeamIndex].Name;

        goSelectedTeam = go;
    }

    void UpdateTeam()
    {
        if(selectedTeamIndex >= 0 && goSelectedTeam != null)
        {
            string newName = goSelectedTeam.transform.FindChild("Name").FindChild("Input").GetComponent<UIInput>().value;
            ValidateTeamName(newName);
        }
    }

    /// <summary>
    /// When updateBefore is true, the typed name is applied before the slot's input, sprite, remove
    /// button and depth are restored. The selection is cleared even if no slot object was held.
    /// </summary>
    void UnselectTeam(bool updateBefore = true)
    {
        if(updateBefore)
        {
             UpdateTeam();
        }

        if (goSelectedTeam != null)
        {
            goSelectedTeam.transform.FindChild("Name").FindChild("Input").gameObject.SetActive(false);
            goSelectedTeam.transform.FindChild("Name").FindChild("Input").GetComponent<UIInput>().value = string.Empty;
            goSelectedTeam.GetComponent<UIButton>().normalSprite2D = sptNormal;
            goSelectedTeam.transform.FindChild("ButtonRemove").gameObject.SetActive(false);
            goSelectedTeam.GetComponent<UI2DSprite>().depth = goSelectedTeam.GetComponent<UI2DSprite>().depth + 2;
        }

        goSelectedTeam = null;
        selectedTeamIndex = -1;
    }

    #region Button Listeners

    public void OnClosePopup()
    {
        TeamManagementUI.SetActive(false);
        ClearAll();
    }

    public void OnTeamManagementButtonClick()
    {
        TeamManagementUI.SetActive(true);
        
        LoadData();
        LoadTeams();
    }

    /// <summary>
    /// Order matters: the slot name is applied first, then the active name is checked, and both
    /// happen before SaveData copies the lists into the profile.
    /// </summary>
    public void OnSaveButtonClick()
    {
        UpdateTeam();
        VerifyCurrentTeamName();
        SaveData();
        StartCoroutine(SendTeamsToServer(false));
    }

    /// <summary>
    /// On success, reload loads the team selection scene; otherwise the popup closes and its state
    /// is cleared. On failure, an error popup is shown and the editor stays open with its state
    /// kept.
    /// </summary>
    IEnumerator SendTeamsToServer(bool reload)
    {
        PopupMessage popup = Utilities.CreateCenterPopup(ScriptLocalization.Get("Saving"), PopupMessage.Type.MESSAGE_WITHOUT_BUTTON, PopupMessage.InfoType.SUCCESS);
        ServerManager server = new ServerManager();
        yield return StartCoroutine(server.SetUserTeams(UserProfile.ActiveTeamName, UserProfile.Teams));
        popup.DisablePopup();
        
        if (server.ServerOk && server.Result.ErrorCode == ErrorCodes.OK)
        {
            if(reload)
            {
                LoadLevelManager.LoadScene(false, "team_selection", 0);
            }
            else
            {
                TeamManagementUI.SetActive(false);
                ClearAll();
            }
        } 
        else 
        {
            popup = Utilities.CreateCenterPopup(ScriptLocalization.Get("Error"), PopupMessage.Type.MESSAGE_OK_BUTTON, PopupMessage.InfoType.FAIL);
        }
    }

    /// <summary>
    /// The selection usually survives UpdateTeam; it is cleared only when a rename merges the team
    /// away. ActiveTeamName is set after SaveData so that it overrides the name SaveData wrote.
    /// </summary>
    public void OnLoadButtonClick()
    {
        UpdateTeam();
        VerifyCurrentTeamName();
        SaveData();
        
        if(selectedTeamIndex >= 0)
        {
            UserProfile.ActiveTeamName = otherTeams[selectedTeamIndex].Name;
            
            StartCoroutine(SendTeamsToServer(true));
        }
        else
        {
            StartCoroutine(SendTeamsToServer(false));
        }
    }

    /// <summary>
    /// Wraps from the first page to the last. With no pages it stays at 0.
    /// </summary>
    public void OnLeftButtonClick()
    {
        if((selectedGroupIndex -= 1)  < 0)
        {
            selectedGroupIndex = lstGroups.Count > 0 ? lstGroups.Count-1 : 0;
        }

        FillScreen();
    }

    /// <summary>
    /// Wraps from the last page to the first. With no pages, 1 &gt;= 0 sends it back to 0.
    /// </summary>
    public void OnRightButtonClick()
    {
        if((selectedGroupIndex += 1)  >= lstGroups.Count)
        {
            selectedGroupIndex = 0;
        }

        FillScreen();
    }

    /// <summary>
    /// The slot index is derived the same way as in SelectTeam, and the team is then removed by
    /// reference.
    /// </summary>
    public void OnRemoveButtonClick(GameObject goTeam)
    {        
        int teamPosition = int.Parse(goTeam.name.Substring(goTeam.name.Length-1, 1)) - 1;
        int teamIndex = teamPosition + (selectedGroupIndex * ScreenTeams.Length);
        Team team = otherTeams[teamIndex];

        // The team is taken before unselecting, since applying a pending rename can drop the
        // selected entry and shift the others; a team that the rename dropped stays dropped.
        UnselectTeam();

        otherTeams.Remove(team);
        FillGroups();
        FillScreen();
    }

    /// <summary>
    /// The redraw first unselects any previous slot, which commits its edit and resets its sprites,
    /// before this slot is marked.
    /// </summary>
    public void OnTeamClick(UIButton btnTeam)
    {
        FillScreen();
        SelectTeam(btnTeam.gameObject);        
    }

    public void OnInputChange()
    {
        
    }

    /// <summary>
    /// The medal number (1 to 3) is the last character of the medal's name. Its parent is either
    /// the CurrentTeam panel or a page slot, which is resolved as in SelectTeam. Any other medal
    /// number leaves the tooltip text unchanged.
    /// </summary>
    public void OnMedalHoverOver(GameObject medal)
    {
        int medalPosition = int.Parse(medal.name.Substring(medal.name.Length-1, 1));        
        GameObject goTeam = medal.transform.parent.gameObject;
        Team t = null;
        
        //Current Team
        if(medal.transform.parent.name == "CurrentTeam")
        {
            t = currentTeam ;
        }
        else
        {
            int teamPosition = int.Parse(goTeam.name.Substring(goTeam.name.Length-1, 1)) - 1;
            int teamIndex = teamPosition + (selectedGroupIndex * ScreenTeams.Length);
            t = otherTeams[teamIndex];
        }
        
        switch (medalPosition)
        {
            case 1:
                Tooltip.text = ((RobotNames)t.Robot1).ToString();
                break;
            case 2:
                Tooltip.text = ((RobotNames)t.Robot2).ToString();
                break;
            case 3:
                Tooltip.text = ((RobotNames)t.Robot3).ToString();
                break;
        }

        // Places the tooltip just above the hovered medal, keeping its depth.
        Tooltip.gameObject.transform.position = new Vector3(medal.transform.position.x, medal.transform.position.y + 0.047f, medal.transform.position.z);
        Tooltip.gameObject.SetActive(true);
    }

    public void OnMedalHoverOut()
    {
        Tooltip.gameObject.SetActive(false);
    }

    public void OnTeamHoverOver(GameObject go)
    {
        if(goSelectedTeam != go)
        {
            go.transform.FindChild("ButtonRemove").gameObject.SetActive(true);
        }
    }

    public void OnTeamHoverOut(GameObject go)
    {        
        if(goSelectedTeam != go)
        {
            // The short delay gives the remove button's hover-over a chance to set
            // isMouseOverButtonRemove before the check runs.
            StartCoroutine("DeactivateButtonRemove", go);
        }
    }

    public void OnButtonRemoveHoverOver(GameObject go)
    {
        go.GetComponent<UIButton>().normalSprite2D = sptSelected;
        isMouseOverButtonRemove = true;
    }

    /// <summary>
    /// go is the team row. Its sprite and remove button are reset unless that row is the selected
    /// one.
    /// </summary>
    public void OnButtonRemoveHoverOut(GameObject go)
    {
        isMouseOverButtonRemove = false;
        
        if(goSelectedTeam != go)
        {
            go.GetComponent<UIButton>().normalSprite2D = sptNormal;
            go.transform.FindChild("ButtonRemove").gameObject.SetActive(false);
        }       
    }

    IEnumerator DeactivateButtonRemove(GameObject go)
    {
        yield return new WaitForSeconds(0.01f);
        if(!isMouseOverButtonRemove)
        {
            go.transform.FindChild("ButtonRemove").gameObject.SetActive(false);
        }
    }

    #endregion
}
