/*
 * Drives one game through HostCommands.Execute, with each command's output caught in a
 * StringWriter, and checks both the shown text and the game objects reached directly. Login,
 * CastleBattle, NextTurn, Attack and PlayUntil build on each other: a login as tester at a given
 * tutorial step, then a castle mission started at a door, then rounds played with one skill until
 * some text is shown. Each step's wait commands set how far the battle has run before the next
 * check. The later facts build moves, round results and effects by hand and call the battle's
 * calculators directly, inside a battle that CastleBattle has started.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle against the computer, chat, the first-battle tutorial, training and the pickers, run through the
/// host's commands; then the battle rules they rest on.
/// </summary>
public class BattleTests : IClassFixture<ServerTests.ServerFixture>
{
    /// <summary>
    /// A fresh writer for each call means each result holds only that one command's output.
    /// </summary>
    static string Run(string line)
    {
        var w = new StringWriter();
        HostCommands.Execute(line, w);
        return w.ToString();
    }

    /// <summary>
    /// Looked up on every use, so it is null whenever no BattleManager exists, such as after the
    /// battle's scene is left; NextTurn checks for that.
    /// </summary>
    static BattleManager Battle => Object.FindObjectOfType<BattleManager>();

    static void Login(int tutorialStep = 101)
    {
        HostCommands.Start("login");
        Run("set LoginPanelManager.loginTextField.value tester");
        Run("set LoginPanelManager.passwordTextField.value tester");
        Run("call LoginPanelManager.SubmitLogin");
        Run("wait 3");
        // Set after the login has run, so it overrides any value the login left; 101 is the step
        // used by the tests that are not about the tutorial.
        UserProfile.TutorialStep = tutorialStep;
    }

    /// <summary>Logs in, opens the castle and starts an easy mission at its door (the first has one enemy robot).</summary>
    static void CastleBattle(int tutorialStep = 101, int door = 1)
    {
        Login(tutorialStep);
        Run("call HubSceneManager.OpenCastle");
        Run("wait 3");
        Run("call CastleSceneManager.CheckLevel 1");
        Run("wait 4");
        // The door number picks DoorController#n; door 2 is used by the test of the computer's
        // item, whose mission's backpack holds c11.
        Run("call DoorController#" + door + ".StartScene");
        Run("wait 6");
    }

    /// <summary>Waits until the round has run and the player may choose again (or the battle is over).</summary>
    static void NextTurn()
    {
        // At most 40 one-second waits, and the first two always run, so the chosen round has begun
        // before the state is read; after that the loop stops once the player may choose again,
        // the team has lost or Battle is null.
        for (int i = 0; i < 40 && (i < 2 || Battle != null && Battle.localTeam.CurrentMovementState != BattleTeamManager.MovementStates.WAITING
            && Battle.localTeam.CurrentMovementState != BattleTeamManager.MovementStates.TEAM_LOSE); i++) Run("wait 1");
    }

    /// <summary>Hits the enemy's chest with the melee skill (button 4), then waits for the round; returns what is shown.</summary>
    static string Attack()
    {
        Run("call BattleManagerGUI.Attack");
        Run("call AttackButton#4.OnAttackClick");
        Run("call Target#2.AttackNow");
        NextTurn();
        return Run("show");
    }

    static string PlayUntil(string text)
    {
        string shown = "";
        // At most 12 attacks, stopping once the wanted text shows; the last shown text is returned
        // either way, so a caller's Contains check fails if the text never appeared.
        for (int i = 0; i < 12 && !shown.Contains(text); i++) shown = Attack();
        return shown;
    }

    [Fact]
    public void CastleBattleRunsMoveByMoveToVictoryAndToDefeatWithTheRewardInTheProfile()
    {
        CastleBattle();
        long money = UserProfile.GameMoney;
        // At energy 1 the first hit that lands ends the battle, and misses only add rounds within
        // PlayUntil's 12.
        Battle.enemyTeam.currentRobot.CurrentEnergy = 1;
        string shown = PlayUntil("victoryPopup/rewardAmount_label");
        Assert.Contains("used the Skill Item_485_Name", shown);
        // The shown reward must equal the profile's gain, so the reward is both displayed and
        // actually added.
        Assert.Contains("victoryPopup/rewardAmount_label: " + (UserProfile.GameMoney - money), shown);
        Assert.True(UserProfile.GameMoney > money);
        // After 22 seconds the victory popup has led back to the castle scene.
        Run("wait 22");
        Assert.StartsWith("scene: castle", Run("show"));

        CastleBattle();
        money = UserProfile.GameMoney;
        // Every local robot is set to energy 1, so any reserve that is brought in also falls
        // quickly.
        foreach (Robot r in Battle.localTeam.robots) r.CurrentEnergy = 1;
        Battle.enemyTeam.currentRobot.CurrentEnergy = 100000;   // the player's hits must not win this one first
        shown = PlayUntil("defeatPopup/rewardAmount_label");
        Assert.Contains("was defeated", shown);
        Assert.Contains("defeatPopup/rewardAmount_label: " + (UserProfile.GameMoney - money), shown);
        Assert.True(UserProfile.GameMoney > money);
    }

    [Fact]
    public void ItemChangePassSurrenderAndTheTimerAreMovesOfTheBattle()
    {
        CastleBattle();
        // ItemButton#1 plays the first backpack entry, which must then be gone from the backpack.
        string item = UserProfile.Backpack[0];
        Run("call BattleManagerGUI.Items");
        Run("call ItemButton#1.OnItemClick");
        NextTurn();
        Assert.Contains("used the Item Item_111_Name", Run("show"));
        Assert.DoesNotContain(item, UserProfile.Backpack);

        Run("call BattleManagerGUI.Change");
        Run("call BattleManagerGUI.ChangeToFirstReserveRobot");
        NextTurn();
        Assert.Contains("Changed to Tron Aslaug", Run("show"));
        Assert.Equal(RobotNames.Aslaug, Battle.localTeam.currentRobot.Name);

        // With the enemy out of the field, choosing a skill brings up a popup whose Ok turns the
        // move into a pass, as GameContext.PlayerMovement then shows.
        Battle.enemyTeam.currentRobot.SecondaryStatus = RobotStatus.OutOfField;
        Run("call BattleManagerGUI.Attack");
        Run("call AttackButton#4.OnAttackClick");
        Run("call PopupMessage.Ok_ButtonAction");
        Assert.Equal(MovementContainer.MovementTypes.PASS_TURN, GameContext.PlayerMovement.Type);
        NextTurn();

        Run("call BattleManagerGUI.Resign");
        Run("call PopupMessage.Yes_ButtonAction");
        // Eight seconds for the surrender to run its round and show the defeat popup.
        Run("wait 8");
        Assert.Contains("defeatPopup/rewardAmount_label", Run("show"));

        CastleBattle();
        // With the timer set near zero, it runs out during the next waits, and running out ends in
        // the defeat popup, as a loss.
        Run("set BattleTimer.currentTime 0.5");
        Run("wait 4");
        Assert.Contains("defeatPopup/rewardAmount_label", Run("show"));
    }

    [Fact]
    public void BattleFromTheHubEndsWithTheArenaRewardAndGoesBackToTheHub()
    {
        Login();
        // The mission starts straight from the hub, with no castle, so the end of the battle must
        // lead back to the hub.
        GameContext.StartMission(MissionsData.EasyMissionsDict.Values.First(), 1);
        Run("wait 6");
        long money = UserProfile.GameMoney;
        Run("call BattleManagerGUI.Resign");
        Run("call PopupMessage.Yes_ButtonAction");
        Run("wait 8");
        string shown = Run("show");
        // The back button reads ToHub here, where the castle battle went back to the castle.
        Assert.Contains("defeatPopup/backButton_label: ToHub", shown);
        Assert.Contains("defeatPopup/rewardAmount_label: " + (UserProfile.GameMoney - money), shown);
        Assert.True(UserProfile.GameMoney > money);
        Run("wait 22");
        Assert.StartsWith("scene: hub", Run("show"));
    }

    [Fact]
    public void ChatMessageShowsOnOnesHologram()
    {
        CastleBattle();
        Run("call ChatManager.OnChatButtonClick");
        // Opening the chat lists its messages as carousel entries; choosing one shows the full
        // message on the player's own hologram and closes the carousel.
        Assert.Contains("chatCarousel/Hello/messageLabel: Hello", Run("show"));
        Run("call ChatMessageButton.OnMessageClick");
        string shown = Run("show");
        Assert.Contains("localChatHologram/messageLabel: FullMessage_Hello", shown);
        Assert.DoesNotContain("chatCarousel", shown);
    }

    [Fact]
    public void FirstBattleTutorialLeadsFromStep8ToStep17()
    {
        // From step 8 the battle's start moves the tutorial to 9; each prompted click then
        // advances one step, while AttackButton#1, which the tutorial does not ask for, leaves it
        // at 10.
        CastleBattle(8);
        Assert.Equal(9, UserProfile.TutorialStep);
        Assert.Contains("Tutorial_StepText_25", Run("show"));
        Run("call BattleManagerGUI.Attack");
        Assert.Equal(10, UserProfile.TutorialStep);
        Run("call AttackButton#1.OnAttackClick");
        Assert.Equal(10, UserProfile.TutorialStep);
        Run("call AttackButton#4.OnAttackClick");
        Assert.Equal(11, UserProfile.TutorialStep);
        // High energy keeps the enemy alive through the tutorial's rounds, which take it from step
        // 12 to 16 over 40 seconds of waiting.
        Battle.enemyTeam.currentRobot.CurrentEnergy = 1000;
        Run("call Target#2.AttackNow");
        Assert.Equal(12, UserProfile.TutorialStep);
        Run("wait 40");
        Assert.Equal(16, UserProfile.TutorialStep);
        // Energy 1 lets the next hit that lands end the battle, and the victory brings step 17.
        Battle.enemyTeam.currentRobot.CurrentEnergy = 1;
        PlayUntil("victoryPopup");
        Assert.Equal(17, UserProfile.TutorialStep);
    }

    [Fact]
    public void TrainingTriesRobotsCardsAndStatusesOnASandboxEnemy()
    {
        Login();
        Run("load training");
        Run("wait 1");
        Assert.Contains("TrainingManager/RobotNameLabel: Ragnar", Run("show"));
        Run("call TrainingManager.NextRobot");
        Assert.Contains("TrainingManager/RobotNameLabel: Aslaug", Run("show"));
        // After one NextRobot the shown robot is Aslaug, at index 1 in Robots, and the later steps
        // act on it.
        Robot robot = TrainingManager.Instance.Robots[1].GetComponent<Robot>();
        Run("call TrainingManager.ToggleCircles"); // the circles, hidden at start, show and follow the shown robot
        Assert.Same(robot.centerTransform, Object.FindObjectOfType<UIFollow3dObject>()?.myTransform);
        Run("call TrainingManager.Frozen");
        Assert.Equal(RobotStatus.Frozen, robot.PrimaryStatus);
        float energy = robot.CurrentEnergy;
        Run("call TrainingManager.Damage");
        // Damage takes exactly 50 energy off: 200 would become 150.
        Assert.Equal(energy - 50, robot.CurrentEnergy);
        Run("call TrainingManager.Death");
        Assert.True(robot.IsDead);
        Run("call TrainingManager.ResetRobot");
        Assert.False(robot.IsDead);

        Robot enemy = TrainingManager.Instance.enemyRobot;
        Run("call TrainingManager.CreateNewEnemy");
        Assert.NotSame(enemy, TrainingManager.Instance.enemyRobot);
        // The card id is typed into the input field; LoadCard shows that card and UseCurrentCard
        // plays it, and its damage label shows after a second.
        Run("set TrainingManager.inputField.value 485");
        Run("call TrainingManager.LoadCard");
        Assert.Contains("cardOffset/commonCardPrefab(Clone)/name_label: Item_485_Name", Run("show"));
        Run("call TrainingManager.UseCurrentCard");
        Run("wait 1");
        Assert.Contains("DamageLabelManager/label_prefab(Clone)", Run("show"));
        // Card 107 is loaded and used the same way, but afterwards its name is no longer shown.
        Run("set TrainingManager.inputField.value 107");
        Run("call TrainingManager.LoadCard");
        Run("call TrainingManager.UseCurrentCard");
        Assert.DoesNotContain("Item_107_Name", Run("show"));
    }

    [Fact]
    public void PickersChangeSceneryAndClimate()
    {
        Login();
        Run("load training");
        Run("wait 1");
        Assert.Contains("ChangeScenaryManager/ScenaryNameLabel: Alfheim", Run("show"));
        Run("call ChangeScenaryManager.NextScenary");
        Run("call ChangeClimateManager.NextClimate");
        string shown = Run("show");
        Assert.Contains("ChangeScenaryManager/ScenaryNameLabel: Asgard", shown);
        // One NextClimate gives Climates value 1, which is RAIN_STORM, as checked below.
        Assert.Contains("ChangeClimateManager/climateNameLabel: " + (Climates)1, shown);
        // After this call the game context holds Asgard and the second scenery object is active,
        // matching what the picker chose.
        Run("call ScenaryManager.NextScenary");
        Assert.Equal(ScenaryNames.Asgard, GameContext.SelectedScenaryName);
        Assert.Equal(Climates.RAIN_STORM, ClimateManager.Instance.Current);
        Assert.True(ScenaryManager.Instance.scenariesList[1].activeSelf);
    }

    // ---- the battle rules ----

    [Fact]
    public void MovesGoToTextAndBack()
    {
        CastleBattle();
        BattleManager bm = Battle;
        Robot enemy = bm.enemyTeam.currentRobot;
        // In the text form of a move, 'A3|1' is an attack from the enemy's left arm at the head
        // slot, and ToString writes the same text back.
        var attack = new MovementContainer("A3|1", bm);
        Assert.Equal(MovementContainer.MovementTypes.ATTACK, attack.Type);
        Assert.Same(enemy.leftArmPart, attack.Attack.SourcePart);
        Assert.Equal(SlotTypes.HEAD, attack.Attack.TargetSlot);
        Assert.Equal("A3|1", attack.ToString());

        string card = GameContext.Enemy_Cards.Keys.First();
        Assert.Equal("I" + card, new MovementContainer("I" + card, bm).ToString());
        var change = new MovementContainer("C" + enemy.Configuration.RobotId, bm);
        Assert.Same(enemy, change.SenderRobot);
        Assert.Equal("C" + enemy.Configuration.RobotId, change.ToString());
        Assert.Equal(MovementContainer.MovementTypes.SURRENDER, new MovementContainer("X", bm).Type);
        Assert.Equal("Hello", new MovementContainer("THello", bm).ChatMessage.Message);
        // 'A9|1' is not read as an attack, and its type stays the enum's zero value.
        Assert.Equal((MovementContainer.MovementTypes)0, new MovementContainer("A9|1", bm).Type);
    }

    [Fact]
    public void RoundResultsGoToTextAndBack()
    {
        var result = new RoundResult { Damage = 12, CriticalHit = true, IsAttack = true, OpponentChangedStatus = RobotStatus.Frozen, NewClimate = Climates.SUNNY };
        result.ChangedProperties.Add("batk", 1);
        result.OpponentChangedProperties.Add("bdef", -1);
        // A ServerCalcResult is written to text and read back through its string constructor, and
        // the round results inside must match field for field, down to a null ReasonNotMove.
        var calc = new ServerCalcResult(new ServerCalcResult { ServerIsFirst = true, ServerPlayerResult = result, ClientPlayerResult = new RoundResult() }.ToString());
        Assert.True(calc.ServerIsFirst);
        Assert.Equal(result.ToString(), calc.ServerPlayerResult.ToString());
        Assert.Equal(RobotStatus.Frozen, calc.ServerPlayerResult.OpponentChangedStatus);
        Assert.Equal(-1, calc.ServerPlayerResult.OpponentChangedProperties["bdef"]);
        Assert.Null(calc.ClientPlayerResult.ReasonNotMove);

        // a fractional damage written where the decimal mark is a comma reads back the same elsewhere
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        string text = new RoundResult { Damage = 12.5f }.ToString();
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        Assert.Equal(12.5f, new RoundResult(text).Damage);
        // Puts back the culture that was current before the test.
        System.Globalization.CultureInfo.CurrentCulture = culture;
    }

    [Fact]
    public void DamageSkipsFrozenRobotsAndAMissTakesNoEnergy()
    {
        CastleBattle();
        BattleManager bm = Battle;
        Robot local = bm.localTeam.currentRobot, enemy = bm.enemyTeam.currentRobot;
        var move = new MovementContainer { Type = MovementContainer.MovementTypes.ATTACK, SenderRobot = local };
        move.Attack = new AttackContainer { SourcePart = local.rightArmPart, Receiver = enemy, TargetSlot = SlotTypes.CHEST };
        // A frozen sender does not attack, and DoAttack records Frozen as the reason it did not
        // move.
        local.PrimaryStatus = RobotStatus.Frozen;
        DamageCalculator.DoAttack(move);
        Assert.Equal(RobotStatus.Frozen, local.LatestRoundResult.ReasonNotMove);

        float energy = enemy.CurrentEnergy;
        // Damage -1 marks a miss: no energy is taken and a MISS label is shown, whereas 30 then
        // takes exactly 30.
        local.LatestRoundResult.Damage = -1;
        bm.DoPieceRobotDamage(local, enemy.chestPart);
        Assert.Equal(energy, enemy.CurrentEnergy);
        Assert.Contains("label_prefab(Clone): MISS", Run("show"));
        local.LatestRoundResult.Damage = 30;
        bm.DoPieceRobotDamage(local, enemy.chestPart);
        Assert.Equal(energy - 30, enemy.CurrentEnergy);

        // a miss stays a miss where card 325 doubles a hit on a frozen robot
        var miss = new RoundResult { Damage = -1 };
        enemy.PrimaryStatus = RobotStatus.Frozen;
        move = new MovementContainer { Type = MovementContainer.MovementTypes.ATTACK, SenderRobot = local, Attack = new AttackContainer { Receiver = enemy, TargetSlot = SlotTypes.CHEST,
            SourcePart = new RobotPart { Configuration = new PartConfiguration(SlotTypes.ARM_RIGHT, new InventoryCard { Id = "x", TypeId = 325, PartProperties = new System.Collections.Generic.Dictionary<string, int>() }) } } };
        // Doubling the -1 would give -2, so the result must still read -1.
        DamageCalculator.DoSecondaryEffect(move, miss);
        Assert.Equal(-1, miss.Damage);
    }

    [Fact]
    public void PowersAndStatusesActOnTheRobotThatHoldsThem()
    {
        CastleBattle();
        BattleManager bm = Battle;
        Robot local = bm.localTeam.currentRobot, enemy = bm.enemyTeam.currentRobot;
        int Lowered(Robot holder)   // the defense left on the enemy after the player's hit lowers it, with power 609 on the holder
        {
            holder.Properties.TronPowerCard = 609;
            enemy.BuffDefense = 0;
            local.LatestRoundResult = new RoundResult { Damage = 1 };
            local.LatestRoundResult.OpponentChangedProperties.Add("bdef", -1);
            // The round result is set by hand before the move runs, so its bdef -1 is what the
            // move applies; the five-second wait lets the move's effects finish.
            bm.ExecuteMovement(new MovementContainer { Type = MovementContainer.MovementTypes.ATTACK, SenderRobot = local,
                Attack = new AttackContainer { SourcePart = local.rightArmPart, Receiver = enemy, TargetSlot = SlotTypes.CHEST, ComboHits = 1 } });
            Run("wait 5");
            holder.Properties.TronPowerCard = 0;
            return enemy.BuffDefense;
        }
        // Power 609 on the enemy keeps its defense at 0, while on the player's robot the lowering
        // goes through to -1.
        Assert.Equal(0, Lowered(enemy));
        Assert.Equal(-1, Lowered(local));

        local.BuffAttack = -1;
        float attack = local.CurrentAttackPower;
        local.PrimaryStatus = RobotStatus.Paralyzed;
        // Paralysis leaves 70 percent of the attack power, checked to three decimals, so an attack
        // of 10 becomes 7.
        Assert.Equal(attack * 0.7f, local.CurrentAttackPower, 3);

        local.Properties.TronPowerCard = 615;   // holds off any status, but not death
        // Damage equal to the whole energy kills, and power 615 does not keep the Dead status off.
        local.ApplyDamage(local.CurrentEnergy);
        Assert.Equal(RobotStatus.Dead, local.PrimaryStatus);
    }

    [Fact]
    public void AHitAimedAtARobotThatDiedLandsOnTheRobotInTheField()
    {
        CastleBattle();
        BattleManager bm = Battle;
        Robot dead = bm.localTeam.currentRobot, enemy = bm.enemyTeam.currentRobot;
        var move = new MovementContainer { Type = MovementContainer.MovementTypes.ATTACK, SenderRobot = enemy };
        move.Attack = new AttackContainer { SourcePart = enemy.leftArmPart, Receiver = dead, TargetSlot = SlotTypes.CHEST }; // card 372, a shot
        // TargetPart is read before the death, so it names the dead robot's chest, yet the hit
        // below must land on the robot brought in.
        Assert.Same(dead.chestPart, move.Attack.TargetPart); // as the damage calculation reads it, before the robot dies
        dead.ApplyDamage(dead.CurrentEnergy);
        // Puts another robot of the local team into the field as currentRobot.
        bm.localTeam.GetAGoodRobotOnTheTeam();
        Robot next = bm.localTeam.currentRobot;
        float energy = next.CurrentEnergy;
        enemy.LatestRoundResult = new RoundResult { Damage = 30 };
        bm.ExecuteMovement(move);
        Run("wait 5");
        Assert.Equal(energy - 30, next.CurrentEnergy);
    }

    [Fact]
    public void AStormsDiceNameTheRobotsInTheOrderOfTheirMovesWhicheverSideIsLocal()
    {
        CastleBattle();
        ClimateManager.Instance.Current = Climates.THUNDER_STORM;
        Robot local = Battle.localTeam.currentRobot, enemy = Battle.enemyTeam.currentRobot;
        MovementContainer Pass(Robot r) => new MovementContainer { Type = MovementContainer.MovementTypes.PASS_TURN, SenderRobot = r };
        Robot Struck(Robot first, Robot second, int seed) // as both games of a match between players roll them, with one seed
        {
            local.CurrentEnergy = enemy.CurrentEnergy = 1000;
            // Seeding Random makes the dice repeat, so one seed can be rolled again with the order
            // of the robots swapped.
            Random.InitState(seed);
            Calculator.DoAfterRoundEffects(Pass(first), Pass(second));
            // Both moves are passes, so only the storm's after-round effects can change the
            // energies, which are reset to 1000 on every call.
            Run("wait 3");
            return local.CurrentEnergy < 1000 ? local : enemy.CurrentEnergy < 1000 ? enemy : null;
        }
        // The first seed from 0 to 99 whose storm strikes a robot; First throws if none of the 100
        // does.
        int storm = Enumerable.Range(0, 100).First(seed => Struck(local, enemy, seed) != null);
        // The dice follow the order of moves, not the side: with one seed, whichever position is
        // struck with local first is struck again with enemy first.
        Assert.Equal(Struck(local, enemy, storm) == local, Struck(enemy, local, storm) == enemy);
    }

    [Fact]
    public void ItemsRestoreAShareOfMaximumEnergyAndRaiseBuffsUpToSix()
    {
        CastleBattle();
        Robot local = Battle.localTeam.currentRobot;
        MovementContainer Item(string id) => new MovementContainer { Type = MovementContainer.MovementTypes.ITEM, SenderRobot = local, Item = new ItemContainer { CardId = id, Receiver = local } };
        // Neutral climate is set before the items, so the checks do not rest on the climate the
        // battle started with.
        ClimateManager.Instance.Current = Climates.NEUTRAL;
        local.CurrentEnergy = 0;
        ItemCalculator.UseItem(Item("t26"));   // card 111: half the maximum
        // From 0 energy the item restores half the maximum, so a maximum of 200 gives 100.
        Assert.Equal(local.Configuration.MaxEnergy / 2, local.CurrentEnergy);
        UserProfile.Cards["p130"] = new InventoryCard { Id = "p130", TypeId = 130, PartProperties = new System.Collections.Generic.Dictionary<string, int>() };
        ItemCalculator.UseItem(Item("p130"));   // 20 on each part, up to its maximum
        Assert.Equal(local.headPart.Configuration.MaxEnergy, local.headPart.CurrentEnergy);
        // Eight uses of the attack item leave the buff at 6, its cap, so the last two uses add
        // nothing.
        for (int i = 0; i < 8; i++) ItemCalculator.UseItem(Item("t27"));   // card 100: attack buff
        Assert.Equal(6, local.BuffAttack);
    }

    [Fact]
    public void TheComputersItemLeavesOnlyItsOwnBackpack()
    {
        CastleBattle(door: 2);
        BattleManager bm = Battle;
        // A copy of the player's backpack to compare after the enemy's item, since Clone gives a
        // separate array.
        string[] backpack = (string[])UserProfile.Backpack.Clone();
        Robot enemy = bm.enemyTeam.currentRobot;
        enemy.LatestRoundResult = new RoundResult();
        bm.ExecuteMovement(new MovementContainer { Type = MovementContainer.MovementTypes.ITEM, SenderRobot = enemy,
            Item = new ItemContainer { CardId = "c11", Receiver = bm.localTeam.currentRobot } });
        Assert.DoesNotContain("c11", GameContext.EnemyBackpack);
        Assert.Equal(backpack, UserProfile.Backpack);
        // The mission's own backpack still holds c11, so only the battle's enemy backpack lost it.
        Assert.Contains("c11", MissionsData.EasyMissionsDict.Values.ElementAt(1).Backpack);
    }

    [Fact]
    public void PendingActionsRunInTheirRoundOnce()
    {
        CastleBattle();
        Robot robot = Battle.localTeam.currentRobot;
        robot.CurrentEnergy = 50;
        // Actions are keyed by round: those due at robot.Rounds run now and their key is removed,
        // while batk:2, due next round, waits, so BuffAttack stays 0.
        robot.AddPendingAction(robot.Rounds, "bdef:1");
        robot.AddPendingAction(robot.Rounds, "restore_energy:-5");
        robot.AddPendingAction(robot.Rounds + 1, "batk:2");
        robot.AddPendingAction(robot.Rounds, "dur:-0.125");   // as a sand storm queues it
        Assert.True(Calculator.DoRobotPendingActions(robot));
        Assert.Equal(1, robot.BuffDefense);
        Assert.Equal(0, robot.BuffAttack);
        // restore_energy:-5 takes the energy from 50 to 45.
        Assert.Equal(45, robot.CurrentEnergy);
        Assert.False(robot.PendingActions.ContainsKey(robot.Rounds));

        // after each round a frozen robot thaws with a chance of one in three
        robot.PrimaryStatus = RobotStatus.Frozen;
        // Up to 40 rounds at one chance in three each, so the robot stays frozen through all of
        // them only with a chance of (2/3)^40.
        for (int i = 0; i < 40 && robot.PrimaryStatus == RobotStatus.Frozen; i++)
        {
            // RunAfterRound is started by name as a coroutine with a move sent by this robot, and
            // three seconds of waiting let it finish.
            Battle.StartCoroutine("RunAfterRound", new MovementContainer { SenderRobot = robot });
            Run("wait 3");
        }
        Assert.Equal(RobotStatus.None, robot.PrimaryStatus);
    }

    [Theory]
    [InlineData(Runes.Water, Runes.Fire, Runes.None, 2f)]
    [InlineData(Runes.Water, Runes.Fire, Runes.Ice, 2f)]
    [InlineData(Runes.Fire, Runes.Ice, Runes.Mechadruid, 4f)]
    [InlineData(Runes.Fire, Runes.Water, Runes.None, 0.5f)]
    [InlineData(Runes.Thunder, Runes.Earth, Runes.Water, 0f)]
    [InlineData(Runes.Guardian, Runes.Fire, Runes.Water, 1f)]
    public void RunePowerMultipliesTheFactorOfEachDefendingRune(Runes attacker, Runes main, Runes secondary, float power)
    {
        // The attacker's factor against each defending rune is multiplied: Water on Fire gives 2,
        // and Ice as the second rune leaves it at 2; a factor of 0 against either rune gives 0, as
        // in the Thunder row.
        Assert.Equal(power, RunePowerMatrix.CalculatePower(attacker, main, secondary));
    }
}
