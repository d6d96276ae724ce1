using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

/// <summary>
/// A match between two players: two games (two host processes, as the engine is one per process) on the
/// server stand-in of the fixture, driven through their typed commands.
/// </summary>
public class ArenaPvpTests : IClassFixture<ServerTests.ServerFixture>
{
    /// <summary>One game, logged in and sent to the arena; each batch of commands ends with an unknown one whose complaint marks its end.</summary>
    sealed class Game : IDisposable
    {
        readonly Process process;

        public Game(string login)
        {
            var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            info.Environment["PLAYERPREFS_FILE"] = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
            process = Process.Start(info);
            process.BeginErrorReadLine();
            Run("wait 4", "set LoginPanelManager.loginTextField.value " + login, "set LoginPanelManager.passwordTextField.value " + login,
                "call LoginPanelManager.SubmitLogin", "wait 3", "call HubSceneManager.OpenArena", "call PopupMessage.Yes_ButtonAction");
        }

        public string Run(params string[] lines)
        {
            foreach (var line in lines.Append("sync")) process.StandardInput.WriteLine(line);
            var output = new StringBuilder();
            for (string line; (line = process.StandardOutput.ReadLine()) != null && line != "unknown command: sync";) output.AppendLine(line);
            return output.ToString();
        }

        public string Value(string path) => Run("show " + path).Trim().Split(" = ").Last();

        public void Dispose() => process.Kill(true);
    }

    /// <summary>Runs both games a second at a time until the condition holds.</summary>
    static void Until(Game a, Game b, Func<bool> done)
    {
        for (int i = 0; i < 60; i++)
        {
            a.Run("wait 1");
            b.Run("wait 1");
            if (done()) return;
        }
        Assert.Fail("the games did not get there");
    }

    const string Energy = "BattleManager.{0}Team.currentRobot.CurrentEnergy";

    /// <summary>The battle menu is up (its target label shown) and waits for this player's move.</summary>
    static bool Waiting(Game g) => g.Run("show").Contains("ACTIVE_TRON") && g.Value("BattleManager.localTeam.CurrentMovementState") == "WAITING";

    [Fact]
    public void TwoPlayersArePairedPlayARoundChatAndOneSurrenders()
    {
        using Game a = new Game("tester"), b = new Game("rival");
        Until(a, b, () => a.Run("show").Contains("scene: battle") && b.Run("show").Contains("scene: battle"));
        Assert.Contains("remotePlayerNameLabel: rival", a.Run("show"));
        Assert.Contains("remotePlayerNameLabel: tester", b.Run("show"));
        Assert.Equal(a.Value("ScenaryManager.currentScenary"), b.Value("ScenaryManager.currentScenary"));

        // After each round both games show the same energies, also after a thunder storm's after-round dice.
        Until(a, b, () => Waiting(a) && Waiting(b));
        foreach (Game g in new[] { a, b }) g.Run("set ClimateManager.Current THUNDER_STORM");
        void SameEnergies()
        {
            Until(a, b, () => Waiting(a) && Waiting(b));
            Assert.Equal(a.Value(string.Format(Energy, "local")), b.Value(string.Format(Energy, "enemy")));
            Assert.Equal(a.Value(string.Format(Energy, "enemy")), b.Value(string.Format(Energy, "local")));
        }

        // An item each: the opponent's item leaves play in both games.
        foreach (Game g in new[] { a, b }) g.Run("call BattleManagerGUI.Items", "call ItemButton#2.OnItemClick");
        SameEnergies();
        Assert.Contains("used the Item", b.Run("show").Split('\n').Single(l => l.Contains("remoteDescriptionLabel")));

        // A chat and then a move in one turn: both reach the other game (an attack may miss, so the energies need not change).
        b.Run("call ChatManager.OnChatButtonClick", "wait 0.1", "call ChatMessageButton.OnMessageClick", "wait 0.5",
            "call BattleManagerGUI.Attack", "call AttackButton#1.OnAttackClick", "call Target.AttackNow");
        Until(a, b, () => a.Run("show").Contains("remoteChatHologram/messageLabel: FullMessage_Hello"));
        a.Run("call BattleManagerGUI.Attack", "call AttackButton#1.OnAttackClick", "call Target.AttackNow");
        SameEnergies();
        Assert.Contains("used the Skill", a.Run("show").Split('\n').Single(l => l.Contains("remoteDescriptionLabel")));

        // A surrender ends the battle for both: a loss and a win, each rewarded by the server.
        a.Run("call BattleManagerGUI.Resign", "call PopupMessage.Yes_ButtonAction");
        b.Run("call BattleManagerGUI.Attack", "call AttackButton#1.OnAttackClick", "call Target.AttackNow");
        Until(a, b, () => a.Run("show").Contains("defeatPopup/rewardAmount_label: 20") && b.Run("show").Contains("victoryPopup/rewardAmount_label: 100"));
    }
}
