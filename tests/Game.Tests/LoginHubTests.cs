/*
 * Covers login, character choice, the hub and its buttons, the full tutorial, the stores hub,
 * settings, credits, and network failure and session timeout. Each test drives scenes with
 * HostCommands against the game server that the shared ServerFixture starts. Run executes several
 * command lines into one writer. Scene reads the active scene name from the first line of "show".
 * Login submits the login form on a fresh scene. ServerProfile asks the server directly for the
 * current token's profile, so tests can check what was saved, or that a session ended, without
 * going through the UI. SessionManager, UserProfile, ServerManager.UserToken and the environment
 * variables are static state shared across tests; tests that change these set them back in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Login, login screen, character choice, hub, tutorial, stores hub, settings, credits,
/// network fail and session timeout, run through the host's commands against the server stand-in.
/// </summary>
public class LoginHubTests : IClassFixture<ServerTests.ServerFixture>
{
    /// <summary>
    /// All lines share one writer, so the returned text is the joined output of every line, in
    /// order.
    /// </summary>
    static string Run(params string[] lines)
    {
        var w = new StringWriter();
        foreach (var line in lines) HostCommands.Execute(line, w);
        return w.ToString();
    }

    /// <summary>The active scene's name after the lines ran.</summary>
    static string Scene(params string[] lines)
    {
        Run(lines);
        // The first line of "show" is "scene: <name>". The substring strips that prefix, so
        // "scene: hub" gives "hub".
        return Run("show").Split('\n')[0].Trim().Substring("scene: ".Length);
    }

    /// <summary>Types login and password on a fresh login scene and submits them.</summary>
    static string Login(string login, string password = "pw")
    {
        // Logged is cleared before the login scene starts, so each call begins from a logged-out
        // state whatever an earlier test left behind.
        SessionManager.Logged = false;
        HostCommands.Start("login");
        // The three seconds give the server reply and any scene change time to finish. The
        // returned text ends with "show", so callers can check the message label or the "scene: "
        // line.
        return Run("set LoginPanelManager.loginTextField.value " + login, "set LoginPanelManager.passwordTextField.value " + password,
            "call LoginPanelManager.SubmitLogin", "wait 3", "show");
    }

    static Dictionary<string, object> ServerProfile()
    {
        // A new ServerManager is pumped the way the frame loop would be, using the token currently
        // in ServerManager.UserToken.
        var server = new ServerManager();
        var call = server.GetUserInfo();
        while (call.MoveNext()) while (call.Current is CustomYieldInstruction y && y.keepWaiting) System.Threading.Thread.Sleep(1);
        // Returns null when the server could not be reached or reported a nonzero error code.
        // Tests use null to confirm that the session no longer answers after a quit.
        return server.ServerOk && server.Result.ErrorCode == 0 ? (Dictionary<string, object>)server.Result.Value : null;
    }

    [Fact]
    public void LoginAsksForBothFieldsChecksThePasswordAndOpensHubOrCharacterChoice()
    {
        HostCommands.Start("login");
        SessionManager.Logged = false;
        // Submitting with both fields empty reports LoginNotFilled. After the popup is dismissed,
        // a login with no password reports PasswordNotFilled.
        Assert.Contains("messageLabel: LoginNotFilled", Run("call LoginPanelManager.SubmitLogin", "show"));
        Assert.Contains("messageLabel: PasswordNotFilled", Run("call PopupMessage.Ok_ButtonAction", "set LoginPanelManager.loginTextField.value tester",
            "call LoginPanelManager.SubmitLogin", "show"));
        Assert.Contains("messageLabel: LoginFailed", Login("tester", "wrong"));
        // tester with the right password reaches the hub with the tutorial at 101. An account with
        // no class yet goes to char_selection and has class NONE.
        Assert.StartsWith("scene: hub", Login("tester", "tester"));
        Assert.Equal(101, UserProfile.TutorialStep);
        Assert.StartsWith("scene: char_selection", Login("newcomer"));
        Assert.Equal(PlayerClasses.NONE, UserProfile.LocalPlayer.Class);
    }

    [Fact]
    public void LoginScreenChangesLanguageShowsNewsOpensRegisterAndQuitsAfterLoggingOut()
    {
        HostCommands.Start("login");
        // The login scene starts in Portuguese. After switching, the news panels show English
        // titles within a second.
        Assert.Equal("Portuguese", I2.Loc.LocalizationManager.CurrentLanguage);
        string shown = Run("call LoginSceneManager.SetLanguage English", "wait 1", "show");
        Assert.Equal("English", I2.Loc.LocalizationManager.CurrentLanguage);
        Assert.Contains("LoadNews/panel1/labelTitle: Welcome to the arena", shown);
        Assert.Contains("LoadNews/panel2/labelTitle: The castle is open", shown);
        Assert.StartsWith("scene: register", Run("call LoginSceneManager.OnRegister", "show"));

        // Logging in first makes the quit below close a live session. The null profile afterwards
        // shows that the token no longer gets a profile from the server.
        Login("tester", "tester");
        HostCommands.Start("login");
        Assert.Contains("Do you want to Quit the Game?", Run("call LoginSceneManager.OnQuitGame", "show"));
        Assert.Contains("the game quit", Run("call PopupMessage.Yes_ButtonAction", "wait 1"));
        Assert.Null(ServerProfile());
    }

    [Fact]
    public void CharacterChoiceSavesClassAndSexThenOpensTheHub()
    {
        Login("dwarfwoman");
        // Choosing Dwarf and female and confirming should open the hub and save both to the
        // server. Female is stored as Genre false.
        Assert.StartsWith("scene: hub", Run("call CharSelectionManager.SelectDwarf", "call CharSelectionManager.SelectGender_Female",
            "call CharSelectionManager.OK_Pressed", "wait 2", "show"));
        var profile = ServerProfile();
        Assert.Equal((int)PlayerClasses.Dwarf, Convert.ToInt32(profile["Class"]));
        Assert.False((bool)profile["Genre"]);
    }

    [Fact]
    public void HubShowsTheProfileListsTheMissionsAndEachButtonOpensItsScene()
    {
        string hub = Login("tester", "tester");
        // The common HUD shows the name and money from the profile that the login loaded.
        Assert.Contains("CommonHUD/playerNameLabel: tester", hub);
        Assert.Contains("CommonHUD/playerMoneyLabel: " + UserProfile.GameMoney, hub);
        string missions = Run("call HubSceneManager.OpenMissions StatisticsPopupManager", "show");
        Assert.NotEmpty(GameContext.ActiveMissions);
        foreach (var mission in GameContext.ActiveMissions) Assert.Contains("MissionText: " + mission.Text, missions);

        // Each hub button maps to the scene it should open. Scene reloads the hub before every
        // click, so no button depends on the one before it.
        var buttons = new Dictionary<string, string> { ["OpenLab"] = "team_selection", ["OpenCollections"] = "collection", ["OpenStore"] = "hub_stores",
            ["OpenInventory"] = "inventory", ["OpenCastle"] = "castle", ["OpenForge"] = "forge" };
        foreach (var b in buttons)
            Assert.Equal(b.Value, Scene("load hub", "call HubSceneManager." + b.Key, "wait 1"));
        // The arena asks for confirmation first, and only Yes leads to find_battle.
        Assert.Equal("find_battle", Scene("load hub", "call HubSceneManager.OpenArena", "call PopupMessage.Yes_ButtonAction", "wait 1"));
    }

    [Fact]
    public void TutorialLeadsANewPlayerFromStepZeroTo101()
    {
        Login("apprentice");
        // A new account confirms the default character choice to reach the hub at the start of the
        // tutorial.
        Run("call CharSelectionManager.OK_Pressed", "wait 2");
        var hub = UnityEngine.Object.FindObjectOfType<HubSceneTutorial>();
        // A hub button counts as unlocked when its LcdButtonNGUI component is enabled.
        bool Unlocked(GameObject button) => button.GetComponent<LcdButtonNGUI>().enabled;
        Assert.False(Unlocked(hub.lab));
        // After 19 s, the step 05 prompt is shown and the lab is unlocked, while the castle stays
        // locked.
        Assert.Contains("Tutorial_StepText_05", Run("wait 19", "show"));
        Assert.True(Unlocked(hub.lab));
        Assert.False(Unlocked(hub.castle));

        Run("call HubSceneManager.OpenLab", "wait 30");
        Assert.Equal(2, UserProfile.TutorialStep);
        Run("call Medal#2.OnClick", "wait 1");
        Assert.Equal(4, UserProfile.TutorialStep);
        // The step 12 prompt must appear on exactly one line of the output, so it is not shown
        // twice.
        Assert.Single(Run("wait 0.1", "show").Split('\n'), l => l.Contains("Tutorial_StepText_12"));
        // Further medal clicks and confirming the team bring the step to 8, which unlocks the
        // castle.
        Run("wait 18", "call Medal#2.OnClick", "wait 1", "call Medal#2.OnClick", "wait 12", "call TeamSelectionSceneManager.OnOkButtonClick", "wait 2");
        Assert.Equal(8, UserProfile.TutorialStep);
        Assert.True(Unlocked(UnityEngine.Object.FindObjectOfType<HubSceneTutorial>().castle));

        // In the castle battle, pressing Attack, then an attack button, then a target moves the
        // steps to 10, 11 and 12, one per action.
        Run("call HubSceneManager.OpenCastle", "wait 11", "call DoorController.StartScene", "wait 12", "call BattleManagerGUI.Attack", "wait 1");
        Assert.Equal(10, UserProfile.TutorialStep);
        Run("call AttackButton#4.OnAttackClick", "wait 0.5");
        Assert.Equal(11, UserProfile.TutorialStep);
        Run("call Target.AttackNow", "wait 0.1");
        Assert.Equal(12, UserProfile.TutorialStep);
        Run("wait 20");
        // The battle is played for at most 40 rounds, and the loop stops as soon as the scene is
        // no longer battle, so a battle that never ends fails the castle check instead of hanging.
        for (int round = 0; round < 40 && Scene() == "battle"; round++)
            Run("call BattleManagerGUI.Attack", "wait 0.5", "call AttackButton#1.OnAttackClick", "wait 0.5", "call Target.AttackNow", "wait 8");
        Assert.Equal("castle", Scene());
        Assert.Equal(18, UserProfile.TutorialStep);
        // At this point the local step is 18 while the server holds 17, so the two are checked
        // apart.
        Assert.Equal(17, Convert.ToInt32(ServerProfile()["TutorialStep"]));

        // The second team confirmation saves step 19 to the server. Then the store, the pack
        // opening and returning from the inventory carry the step through 22 to 101, locally and
        // on the server, and unlock the arena.
        Run("call CastleSceneManager.BackButton", "wait 1", "call HubSceneManager.OpenLab", "wait 5", "call TeamSelectionSceneManager.OnOkButtonClick", "wait 8");
        Assert.Equal(19, Convert.ToInt32(ServerProfile()["TutorialStep"]));
        Run("call HubSceneManager.OpenStore", "wait 12", "call HubStoresManager.OnLeftButtonClick", "wait 1");
        Assert.Equal("hub_stores", Scene());
        Run("call HubStoresManager.OnMiddleButtonClick", "wait 1", "call OpenPackSceneManager.OnFilterOdinClick", "wait 5",
            "call TrackManager.OnMainPackClick", "wait 5", "call OpenPackSceneManager.OnButtonBackClick", "wait 1");
        Assert.Equal(22, UserProfile.TutorialStep);
        Run("call HubStoresManager.OnBackButtonClick", "wait 7", "call HubSceneManager.OpenInventory", "wait 1", "call InventorySceneManager.BackButton_OnClick", "wait 7");
        Assert.Equal(101, UserProfile.TutorialStep);
        Assert.Equal(101, Convert.ToInt32(ServerProfile()["TutorialStep"]));
        Assert.True(Unlocked(UnityEngine.Object.FindObjectOfType<HubSceneTutorial>().arena));
    }

    [Fact]
    public void HubTutorialPromptsTranslateEachLineAndPlayTheHintSoundWithoutArrow()
    {
        Login("lexicon");
        // Reflection swaps in a translation table for the current language with only three keys.
        // The assertions show other tutorial keys printed as their key text. The table is removed
        // in finally so later tests see the usual text again.
        var sources = (Dictionary<string, Dictionary<string, string>>)typeof(I2.Loc.LocalizationManager)
            .GetField("Source", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        sources[I2.Loc.LocalizationManager.CurrentLanguage] = new Dictionary<string, string> {
            ["Tutorial_StepText_06_1"] = "Open it.", ["Tutorial_StepText_40_1"] = "Back to it.", ["Tutorial_StepText_45"] = "Buy one." };
        try
        {
            // Prompt sets the step directly and reloads the hub, so each check starts that step's
            // prompt without playing the earlier steps.
            string Prompt(int step, string wait) { UserProfile.TutorialStep = step; return Run("load hub", "wait " + wait, "show"); }
            // The doubled backslash is a literal backslash-n, which is how the host prints line
            // breaks inside a label. Step 1 joins the keys for 05 and 06 with the translated 06_1
            // line.
            Assert.Contains("Tutorial_StepText_05\\nTutorial_StepText_06\\nOpen it.", Prompt(1, "1"));
            Assert.Contains("Tutorial_StepText_40\\nBack to it.", Prompt(18, "1"));
            // Step 19 opens a message whose audio clip is expected to be its hint sound. After 5
            // more seconds, the prompt shows 44 with the translated 45 line.
            Prompt(19, "1");
            var popup = UnityEngine.Object.FindObjectOfType<TutorialMessage>();
            Assert.Same(popup.hintSound, popup.GetComponent<AudioSource>().clip);   // no arrow on this message
            Assert.Contains("Tutorial_StepText_44\\nBuy one.", Run("wait 5", "show"));
        }
        finally { sources.Remove(I2.Loc.LocalizationManager.CurrentLanguage); }
    }

    [Fact]
    public void HoverTooltipsHideWhenThePointerLeavesAFrameWhoseSpriteWasCleared()
    {
        HostCommands.Start("login");
        // A frame is built by hand with a sprite and both hover controllers, with every transform
        // they show or hide assigned.
        var frame = new GameObject("frame");
        var sprite = frame.AddComponent<UI2DSprite>();
        sprite.sprite2D = Sprite.Create(null, default, default);
        var info = frame.AddComponent<InfoController>();
        var configs = frame.AddComponent<InfoControllerConfigs>();
        info.tooltip = new GameObject("tooltip").transform;
        configs.tooltip = new GameObject("configTooltip").transform;
        configs.closeLabelBody = new GameObject("close").transform;
        configs.openLabelBody = new GameObject("open").transform;
        configs.windowConfig = new GameObject("window").transform;
        info.OnHover(true);
        configs.OnHover(true);
        // The sprite is cleared between hover in and hover out. Half a second later, both tooltips
        // and the close label must still be inactive.
        sprite.sprite2D = null;
        info.OnHover(false);
        configs.OnHover(false);
        Run("wait 0.5");
        Assert.False(info.tooltip.gameObject.activeSelf);
        Assert.False(configs.tooltip.gameObject.activeSelf);
        Assert.False(configs.closeLabelBody.gameObject.activeSelf);
    }

    [Fact]
    public void StoresHubLeadsToRobotStorePackOpeningDeckStoreAndBack()
    {
        Login("tester", "tester");
        foreach (var way in new[] { ("Left", "robot_store"), ("Middle", "open_pack"), ("Right", "deck_store"), ("Back", "hub") })
            Assert.Equal(way.Item2, Scene("load hub_stores", "call HubStoresManager.On" + way.Item1 + "ButtonClick", "wait 1"));
    }

    [Fact]
    public void SettingsAreKeptInPlayerPrefsAndReadBack()
    {
        // PLAYERPREFS_FILE points PlayerPrefs at a new temp file, so this test neither reads nor
        // leaves settings for others. The finally block unsets it and deletes the file.
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
        try
        {
            Login("tester", "tester");
            Run("call ConfigurationsManager.OnClick", "set ConfigurationsManager.musicSoundVolumeSlider.value 0.3",
                "set ConfigurationsManager.fxSoundsVolumeSlider.value 0.6", "set ConfigurationsManager.videoFXLevelSlider.value 1",
                "set ConfigurationsManager.resolutionPopuplist.value 1280 x 720", "set ConfigurationsManager.windowScreenModeToggle.value true");
            // A video FX slider value of 1 is stored as level 5. The chosen resolution sets the
            // screen width to 1280, and the window mode toggle turns full screen off.
            Assert.Equal(5, PlayerPrefs.GetInt("VideoFXLevel"));
            Assert.Equal(1280, Screen.width);
            Assert.False(Screen.fullScreen);

            // Quality and music volume are reset on purpose, so the reloaded settings can only get
            // their values back from PlayerPrefs.
            QualitySettings.SetQualityLevel(0);
            MusicAudioSouce.CurrentVolume = 1;
            Run("load hub", "call ConfigurationsManager.OnClick");
            var settings = UnityEngine.Object.FindObjectOfType<ConfigurationsManager>();
            Assert.Equal(5, QualitySettings.GetQualityLevel());
            Assert.Equal(0.3f, settings.musicSoundVolumeSlider.value, 3);
            Assert.Equal(0.6f, FXAudioSource.CurrentVolume, 3);
            Assert.Equal("1280 x 720", settings.resolutionPopuplist.value);
            Assert.True(settings.windowScreenModeToggle.value);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", null);
            File.Delete(file);
        }
    }

    [Fact]
    public void SettingsOpenOnEscapeAndKeepWindowModeOffAfterARestart()
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        File.WriteAllText(file, "{\"IsWindowScreenMode\":\"false\"}"); // left by a run that had window mode off
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
        try
        {
            Login("tester", "tester");
            // Escape opens the settings panel. The saved "false" must stay as it is and keep the
            // window mode toggle off.
            Assert.Contains("= True", Run("call Input.Press Escape", "wait 1", "show ConfigurationsManager.configsOpen"));
            Assert.Equal("false", PlayerPrefs.GetString("IsWindowScreenMode"));
            Assert.False(UnityEngine.Object.FindObjectOfType<ConfigurationsManager>().windowScreenModeToggle.value);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", null);
            File.Delete(file);
        }
    }

    [Fact]
    public void SettingsQuitLogsOutAndQuits()
    {
        Login("tester", "tester");
        // Quitting from the settings panel asks the same question as the login screen. The null
        // profile shows that the session ended.
        Assert.Contains("Do you want to Quit the Game?", Run("call ConfigurationsManager.OnQuitGame", "show"));
        Assert.Contains("the game quit", Run("call PopupMessage.Yes_ButtonAction", "wait 1"));
        Assert.Null(ServerProfile());
    }

    [Fact]
    public void CreditsRollAndReturnToTheSceneTheyCameFrom()
    {
        Login("tester", "tester");
        // The credits are still showing about 19 s after opening and have returned to the hub by
        // about 21 s.
        Assert.Equal("credits", Scene("call ConfigurationsManager.OnOpenCredits", "wait 1"));
        Assert.Equal("credits", Scene("wait 18"));
        Assert.Equal("hub", Scene("wait 2"));
    }

    [Fact]
    public void NetworkFailQuitsAndSessionTimeoutQuitsOrReturnsToLogin()
    {
        // A call that the server refuses for a session it no longer knows opens session_timeout; one with no reply, network_fail.
        Login("tester", "tester");
        // An unknown token makes the next server call, here the confirmed arena search, open
        // session_timeout.
        ServerManager.UserToken = "forgotten";
        Assert.Equal("session_timeout", Scene("call HubSceneManager.OpenArena", "call PopupMessage.Yes_ButtonAction", "wait 3"));
        string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        // The server URL is pointed at loopback port 1, and loading the login scene must then open
        // network_fail. The old URL is restored in finally so the shared server is reachable
        // again.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1");
        try { Assert.Equal("network_fail", Scene("load login", "wait 1")); }
        finally { Environment.SetEnvironmentVariable("GAME_SERVER_URL", url); }

        Assert.Contains("the game quit", Run("call NetworkFailSceneManager.Quit_Pressed"));
        HostCommands.Start("session_timeout");
        // session_timeout is started as logged in. Login_Pressed must return to the login scene,
        // where a wrong password is still refused.
        SessionManager.Logged = true;
        Assert.Equal("login", Scene("call SessionTimeoutSceneManager.Login_Pressed", "wait 0.1"));
        Assert.Contains("messageLabel: LoginFailed", Run("set LoginPanelManager.loginTextField.value tester",
            "set LoginPanelManager.passwordTextField.value wrong", "call LoginPanelManager.SubmitLogin", "wait 3", "show"));
        HostCommands.Start("session_timeout");
        Assert.Contains("the game quit", Run("call SessionTimeoutSceneManager.Quit_Pressed"));
    }
}
