using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// Castle missions, team selection, team management and the arena against the computer, each run
/// from its scene through typed commands against the game server stand-in.
/// </summary>
public class CastleTeamArenaTests : IClassFixture<ServerTests.ServerFixture>
{
    static string Run(params string[] lines)
    {
        var w = new StringWriter();
        foreach (var line in lines) HostCommands.Execute(line, w);
        return w.ToString();
    }

    /// <summary>Logs in from the login scene (password = login); a new login makes an account, here past the tutorial.</summary>
    static void Login(string login)
    {
        HostCommands.Start("login");
        Run("set LoginPanelManager.loginTextField.value " + login, "set LoginPanelManager.passwordTextField.value " + login,
            "call LoginPanelManager.SubmitLogin", "wait 3");
        UserProfile.TutorialStep = 101;
    }

    [Fact]
    public void CastleDoorsTakeTheChosenDifficultysMissionsAndADoorStartsItsBattle()
    {
        Login("tester");
        Run("call HubSceneManager.OpenCastle", "wait 4");
        Assert.Contains("myLabel: Muspelheim", Run("show"));
        string easy = Run("call DiffButtonController#1.CallCheck", "wait 6", "show");
        Assert.Contains("myLabel: Midgard", easy);
        Assert.Contains("myLabel: Vanaheim", easy);
        Assert.StartsWith("scene: battle", Run("call DoorController#2.StartScene", "wait 1", "show"));
        Assert.Equal("Easy 2", GameContext.EnemyActiveTeam.Name);
        Assert.Equal(ScenaryNames.Alfheim, GameContext.SelectedScenaryName);
        Assert.Equal(2, MissionsData.CurrentMissionNormalizedIndex);
        Assert.False(GameContext.IsEnemyPlayerHuman);
    }

    [Fact]
    public void ADifficultyAboveTheCastleLevelIsRefused()
    {
        UserProfile.CastleLevel = 1;
        HostCommands.Start("castle");
        Assert.Contains("myLabel: Midgard", Run("wait 4", "show"));
        string after = Run("call DiffButtonController#3.CallCheck", "wait 6", "show");
        Assert.Contains("myLabel: Midgard", after);
        Assert.DoesNotContain("Muspelheim", after);
    }

    [Fact]
    public void TeamSelectionPlacesOwnedRobotsRefusesAnUnownedOneAndSavesTheTeam()
    {
        Login("picker");
        Assert.Contains("robotNameLabel: Ragnar", Run("load team_selection", "wait 1", "show"));
        Assert.Contains("pieceNameStatsLabel: Ragnar's HEAD Stats:", Run("call PieceButton#1.OnClick", "show"));
        Assert.Contains("robotNameLabel: Freya", Run("call TeamSelectionSceneManager.GoToUpMedal", "wait 2", "show"));
        // Sigurd leaves slot 3; Freya, not owned, does not take it.
        Assert.Contains("= False", Run("call Medal#3.OnClick", "wait 1", "call Medal#4.OnClick", "wait 1",
            "call TeamSelectionSceneManager.TeamSlotIsOccupied 2"));
        Assert.Contains("Select_three_robots", Run("call TeamSelectionSceneManager.OnOkButtonClick", "show"));
        // Ragnar leaves slot 1, Sigurd takes it, Ragnar takes slot 3.
        Run("call PopupMessage.Ok_ButtonAction", "call Medal#1.OnClick", "wait 1",
            "call Medal#3.OnClick", "wait 2", "call Medal#3.OnClick", "wait 1",
            "call Medal#1.OnClick", "wait 2", "call Medal#1.OnClick", "wait 1");
        Assert.StartsWith("scene: hub", Run("call TeamSelectionSceneManager.OnOkButtonClick", "wait 3", "show"));
        Login("picker");
        Assert.Equal(new[] { 3, 2, 1 }, UserProfile.ActiveTeam.ToList());
    }

    [Fact]
    public void WithTheTeamFullMedalClicksThatDoNothingLeaveTheMedalsClickable()
    {
        Login("tester");
        Run("load team_selection", "wait 1", "call Medal#4.OnClick", "wait 2");
        // Freya, not owned, is in the scouter and the owned robots fill the team: no other medal to go to.
        Assert.True(Task.Run(() => Run("call TeamSelectionSceneManager.GoToNextActiveMedal", "call TeamSelectionSceneManager.GoToPreviousActiveMedal")).Wait(5000));
        // Clicks on Freya find the team full, then (Ragnar gone) find her unowned; owned, she takes his slot.
        Run("call Medal#4.OnClick", "wait 1", "call Medal#1.OnClick", "wait 2", "call Medal#4.OnClick", "wait 1",
            "set Medal#4.playerOwns true", "call Medal#4.OnClick", "wait 2");
        Assert.Contains("IN_TEAM_SELECTION", Run("show Medal#4.state"));
        // Ragnar, double-clicked in the disc, then clicked and double-clicked in the scouter, finds the team full; once Freya leaves, he takes her slot.
        Run("call Medal#1.OnClick", "wait 0.1", "call Medal#1.OnDoubleClick", "wait 2", "call Medal#1.OnClick", "wait 2",
            "call Medal#1.OnClick", "wait 1", "call Medal#1.OnDoubleClick", "wait 1", "call Medal#4.OnClick", "wait 2", "call Medal#1.OnClick", "wait 2");
        Assert.Contains("IN_TEAM_SELECTION", Run("show Medal#1.state"));
    }

    [Fact]
    public void TeamManagementRenamesIntoAnotherTeamDropOnlyTheRenamedOne()
    {
        Login("merger");
        foreach (char c in "ABCDEF") UserProfile.Teams.Add(new Team { Name = c.ToString(), Robot1 = 3, Robot2 = 2, Robot3 = 1 });
        // A renamed B, then the next page; C renamed D, then its remove button; the active team renamed E.
        Run("load team_selection", "wait 1", "call TeamManagement.OnTeamManagementButtonClick",
            "call TeamManagement.OnTeamClick UIButton@Team1", "set UIInput#2.value B", "call TeamManagement.OnRightButtonClick",
            "call TeamManagement.OnTeamClick UIButton@Team2", "set UIInput#2.value D", "call TeamManagement.OnRemoveButtonClick Team2",
            "set UIInput#1.value E", "call TeamManagement.OnSaveButtonClick", "wait 1");
        Login("merger");
        Assert.Equal(new[] { "B", "D", "E", "F" }, UserProfile.Teams.Select(t => t.Name));
        Assert.Equal(new[] { 1, 2, 3 }, UserProfile.ActiveTeam.ToList());
    }

    [Fact]
    public void TeamManagementListsRenamesLoadsRemovesAndSavesTeams()
    {
        Login("tester");
        GameContext.MostEffectiveTeams = null;
        Assert.Equal(new[] { "Team 1", "Fire and thunder" }, GameContext.MostEffectiveTeams);
        string list = Run("call HubSceneManager.OpenLab", "wait 3", "call TeamManagement.OnTeamManagementButtonClick", "show");
        Assert.Contains("CurrentTeam/label: Team 1", list);
        Assert.Contains("Team1/Name: Fire and thunder", list);
        Assert.Contains("Total: 2", list);
        Run("call TeamManagement.OnTeamClick UIButton#1", "set UIInput#2.value Thunder", "call TeamManagement.OnSaveButtonClick", "wait 1");
        // Loading Thunder makes it the active team; a save keeps it second.
        Run("call TeamManagement.OnTeamManagementButtonClick", "call TeamManagement.OnTeamClick UIButton#1",
            "call TeamManagement.OnLoadButtonClick", "wait 2", "call TeamManagement.OnTeamManagementButtonClick",
            "call TeamManagement.OnSaveButtonClick", "wait 1");
        Assert.Equal(new[] { "Team 1", "Thunder" }, UserProfile.Teams.Select(t => t.Name));
        Assert.Equal("Thunder", UserProfile.ActiveTeamName);
        Assert.Contains("Total: 1", Run("call TeamManagement.OnTeamManagementButtonClick", "call TeamManagement.OnRemoveButtonClick Team1",
            "call TeamManagement.OnSaveButtonClick", "wait 1", "show"));
        Login("tester");
        Assert.Equal(new[] { "Thunder" }, UserProfile.Teams.Select(t => t.Name));
    }

    [Fact]
    public void TeamManagementRefusesADuplicateOrBadName()
    {
        Login("namer");
        UserProfile.Teams.Add(new Team { Name = "Spare", Robot1 = 3, Robot2 = 2, Robot3 = 1 });
        Run("load team_selection", "wait 1", "call TeamManagement.OnTeamManagementButtonClick",
            "call TeamManagement.OnTeamClick UIButton#1", "set UIInput#2.value Bad\"name", "call TeamManagement.OnSaveButtonClick", "wait 1");
        Assert.Contains("messageLabel: Error", Run("show"));
        Login("namer");
        Assert.Equal(new[] { "Team 1" }, UserProfile.Teams.Select(t => t.Name));
        // The spare team renamed as the active one is folded into it: its robots, one team.
        UserProfile.Teams.Add(new Team { Name = "Spare", Robot1 = 3, Robot2 = 2, Robot3 = 1 });
        Run("load team_selection", "wait 1", "call TeamManagement.OnTeamManagementButtonClick",
            "call TeamManagement.OnTeamClick UIButton#1", "set UIInput#2.value Team 1", "call TeamManagement.OnSaveButtonClick", "wait 1");
        Assert.Equal("Team 1", UserProfile.Teams.Single().Name);
        Assert.Equal(new[] { 3, 2, 1 }, UserProfile.ActiveTeam.ToList());
    }

    [Fact]
    public void ArenaWithNoOtherPlayerGivesAComputerOpponentAndCancelLeaves()
    {
        Login("tester");
        Run("call HubSceneManager.OpenArena", "call PopupMessage.Yes_ButtonAction", "wait 3");
        Assert.StartsWith("scene: hub", Run("call FindBattleManager.CancelButton_Pressed", "wait 1", "show"));
        Run("call HubSceneManager.OpenArena", "call PopupMessage.Yes_ButtonAction", "wait 3");
        Assert.Contains("localTeam/hudManager/playerNameLabel: tester", Run("show"));
        Assert.StartsWith("scene: battle", Run("wait 30", "show"));
        Assert.False(GameContext.IsEnemyPlayerHuman);
        Assert.Equal("Normal 1", GameContext.EnemyActiveTeam.Name);
    }
}
