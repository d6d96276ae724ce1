/*
 * Each test starts one developer scene through HostCommands, drives it with typed commands and
 * checks what the host prints. Start loads the scene and runs setup lines, discarding their
 * output. Run returns the printed text of a single command. "show" prints the scene's labels and
 * objects, and "show X" prints "X = value". "wait n" lets n seconds of game time pass, so timed
 * behaviour is checked on either side of its deadline. A few checks inspect live objects directly
 * through FindObjectsOfType.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The developer tools, each in its scene of the host's table (dev_*), driven by typed commands: handlers
/// called, GUI buttons clicked and keys pressed through the host.
/// </summary>
public class DevToolsTests
{
    /// <summary>
    /// A fresh writer for each command means the returned text holds only that command's output, so
    /// assertions never match text left by an earlier line.
    /// </summary>
    static string Run(string line)
    {
        var w = new StringWriter();
        HostCommands.Execute(line, w);
        return w.ToString();
    }

    /// <summary>
    /// The setup lines run in order after the scene starts. Their output is dropped, so only later
    /// Run calls are asserted on.
    /// </summary>
    static void Start(string scene, params string[] lines)
    {
        HostCommands.Start(scene);
        foreach (var line in lines) Run(line);
    }

    [Fact]
    public void LoadCardTestShowsTheTypedCardFrontAndBackAndRefusesOtherText()
    {
        Start("dev_cards", "set LoadCardTest.inputField.text 308", "call LoadCardTest.LoadCard");
        // Exactly two cloned name labels must read Item_308_Name, one on the front card and one on
        // the back card.
        Assert.Equal(2, Run("show").Split('\n').Count(l => l.Contains("(Clone)/name_label: Item_308_Name")));
        // The back card is turned 180 degrees about Y. Trim removes the trailing newline the host
        // writes.
        Assert.Equal("LoadCardTest.backCard.transform.localEulerAngles = (0.0, 180.0, 0.0)", Run("show LoadCardTest.backCard.transform.localEulerAngles").Trim());
        Run("call LoadCardTest.LoadNextCard");
        Assert.Contains("name_label: Item_309_Name", Run("show"));
        // 99999 is typed as an id with no card. The expected message names 309, the card shown
        // before, not the typed text.
        Run("set LoadCardTest.inputField.text 99999");
        Run("call LoadCardTest.LoadCard");
        Assert.Contains("= ID not exists: 309", Run("show LoadCardTest.inputField.text"));
        // The field now holds the error message rather than digits, so LoadCardDetails is expected
        // to answer "Is not a Number.".
        Run("call LoadCardTest.LoadCardDetails");
        Assert.Contains("= Is not a Number.", Run("show LoadCardTest.inputField.text"));
    }

    [Fact]
    public void CardEffectsManagerFiresTheTypedEffectFromTheTrainingRobot()
    {
        // The scene is started with a named local player already set.
        UserProfile.LocalPlayer = new Player { Name = "tester" };
        // The short wait lets the scene finish starting before stepping back one effect, which is
        // expected to land on DoVirusHit.
        Start("dev_effects", "wait 0.1", "call CardEffectsManager.PreviousEffect");
        Assert.Contains("= DoVirusHit", Run("show CardEffectsManager.effectNameLabel.text"));
        // Loading effect 5 should name DoDistantFire, make the current movement a SHOOTER attack
        // and spawn a particle effect of that type.
        Run("set CardEffectsManager.inputField.value 5");
        Run("call CardEffectsManager.LoadEffectID");
        Run("wait 0.2");
        Assert.Contains("= DoDistantFire", Run("show CardEffectsManager.effectNameLabel.text"));
        Assert.Contains("= SHOOTER", Run("show BattleManager.CurrentMovement.Card.TypeProperties.AttackType"));
        Assert.Contains(Object.FindObjectsOfType<BattleParticleEffect>(), e => e.effectType == EffectTypes.DoDistantFire);
        Run("wait 1");
        Assert.Contains("label_prefab(Clone): Immune", Run("show"));   // the projectile hits; no round was computed, so no damage
    }

    [Fact]
    public void TestButtonsToggleTwoButtonsAndShowLoadingForFiveSeconds()
    {
        // After EnableButton, Button2 is off and Button3 is on. The loading text is still shown at
        // 4.9 s and gone at 5.1 s, which brackets the five seconds.
        Start("dev_buttons", "call TESTButtons.EnableButton", "call TESTButtons.TestLoading");
        Assert.Contains("= False", Run("show TESTButtons.Button2.Enabled"));
        Assert.Contains("= True", Run("show TESTButtons.Button3.Enabled"));
        Run("wait 4.9");
        Assert.Contains("Loading...", Run("show"));
        Run("wait 0.2");
        Assert.DoesNotContain("Loading...", Run("show"));
    }

    [Fact]
    public void VictoryDefeatButtonSpawnsThePrefabAtEachClick()
    {
        Start("dev_victory", "call GUI.Click btnCallScreen", "call GUI.Click btnCallScreen");
        // Each click adds one more clone at the origin, so two clicks give two.
        Assert.Equal(2, Object.FindObjectsOfType<GameObject>().Count(g => g.name == "prefab(Clone)" && g.transform.position.Equals(Vector3.zero)));
    }

    [Fact]
    public void ChangeCharacterManagerSwitchesCharactersWithinTheListAndMovesTheCurrentOne()
    {
        Start("dev_characters", "call GUI.Click Next Char", "call Input.Press H", "call GUI.Click Previous Char", "call GUI.Click Next Char",
            "call GUI.Click Next Char", "call GUI.Click Next Char");
        // After four Next clicks and one Previous, the index reads 2. Only that character is
        // active, so character 0 is hidden.
        Assert.Contains("= 2", Run("show ChangeCharacterManager.currentCharacter"));
        Assert.Contains("= False", Run("show ChangeCharacterManager.characters.0.activeSelf"));
        Assert.Contains("= True", Run("show ChangeCharacterManager.characters.2.activeSelf"));
        // Holding the horizontal axis for one second moves the current character from the origin
        // to x = 5.1.
        Run("call Input.Hold Horizontal 1");
        Run("wait 1");
        Assert.Contains("= (5.1, 0.0, 0.0)", Run("show ChangeCharacterManager.characters.2.transform.position"));
    }

    [Fact]
    public void RobotControllersMoveOnlyOnceEnabledEachClickFurther()
    {
        Start("dev_characters", "call GUI.Click Mover direita");
        // A move click before character actions are enabled must leave character 0 at the origin.
        Assert.Contains("= (0.0, 0.0, 0.0)", Run("show ChangeCharacterManager.characters.0.transform.position"));
        Run("call Input.Press H");
        Run("call GUI.Click ENABLE Char Actions");
        Run("call GUI.Click Mover direita");
        Assert.Contains("= (3.6, 0.0, 0.0)", Run("show ChangeCharacterManager.characters.0.transform.position"));   // the shown character
        // One right click after enabling gives moveX = 14 and x = 3.6.
        Assert.Contains("= 14", Run("show RobotControllers.moveX"));
        Assert.Contains("= characters1", Run("show RobotAnimation.robot.name"));   // its animations play on it
        Transform robot = Object.FindObjectOfType<ChangeCharacterManager>().characters[0].transform;
        // Thirteen left clicks come first. Then one more click must still lower x, so the moves do
        // not stop at some bound.
        for (int i = 0; i < 13; i++) Run("call GUI.Click Mover esquerda");
        float x = robot.position.x;
        Run("call GUI.Click Mover esquerda");
        Assert.True(robot.position.x < x);   // each left click also moves further
    }

    [Fact]
    public void RuneHintShowsUnderItsFrameWhenNoPanelIsFound()
    {
        // Clearing ParentPanel before hovering makes the rune hint attach under its own frame,
        // where "show" finds it.
        Start("dev_cards", "set LoadCardTest.inputField.text 308", "call LoadCardTest.LoadCard", "set Hint.ParentPanel null", "call Hint.OnHover true");
        Assert.Contains("runeMain_frame/HintPrefab(Clone): Rune_Warrior", Run("show"));
    }
}
