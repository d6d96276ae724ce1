/*
 * Drives the collection, forge, inventory, open pack, deck store and robot store scenes by typed
 * commands and reads back the text dump that "show" writes. Open logs tester in through
 * ServerManager coroutines, which Wait steps through synchronously. It then loads the returned
 * profile into the static UserProfile and starts the scene, so each test opens a scene before it
 * asserts anything. Shown and Cards pull captured values out of the dump by regex. The rule tests
 * class below reuses these helpers through the using static import, but runs on a server fixture
 * of its own.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using I2.Loc;
using UnityEngine;
using Xunit;
using static CollectionForgeStoreTests;

/// <summary>
/// Collection, forge, inventory, open pack, deck store and robot store with the seeded account
/// tester against the game server stand-in, then the rules they rest on.
/// </summary>
public class CollectionForgeStoreTests : IClassFixture<ServerTests.ServerFixture>
{
    /// <summary>
    /// Each line runs in order against one writer, so the result joins the output of every command.
    /// Callers search it as a single string.
    /// </summary>
    internal static string Run(params string[] lines)
    {
        var w = new StringWriter();
        foreach (var line in lines) HostCommands.Execute(line, w);
        return w.ToString();
    }

    /// <summary>
    /// Steps the coroutine by hand. When a step yields a CustomYieldInstruction, it polls
    /// keepWaiting every millisecond until that turns false. Any other yielded value, a nested
    /// enumerator included, is passed at once without being run.
    /// </summary>
    static void Wait(IEnumerator call)
    {
        while (call.MoveNext())
            while (call.Current is CustomYieldInstruction y && y.keepWaiting) Thread.Sleep(1);
    }

    /// <summary>Logs tester in and loads the profile as the login scene does, then opens the scene.</summary>
    internal static string Open(string scene)
    {
        var server = new ServerManager();
        Wait(server.Login("tester", "tester"));
        // After Login, Result.Value holds the token. It is stored before GetUserInfo is called,
        // and the same Result is then overwritten with the profile.
        ServerManager.UserToken = server.Result.Value.ToString();
        Wait(server.GetUserInfo());
        // The cast throws InvalidCastException if the user info result is not a string-keyed
        // dictionary.
        UserProfile.FillWithServerData((Dictionary<string, object>)server.Result.Value);
        // Fixed so that the label texts compared below, such as Buy and Odin pack, come out in one
        // language.
        LocalizationManager.CurrentLanguage = "English";
        HostCommands.Start(scene);
        // The single wait lets the scene's setup run before the dump is taken.
        return Run("wait 1", "show");
    }

    /// <summary>
    /// Returns group 1 of each match in the order it appears, or an empty array if nothing matches.
    /// For example, "ScreenRobots1/Name: Freya" with the pattern ScreenRobots\d/Name: (.+) gives
    /// "Freya".
    /// </summary>
    internal static string[] Shown(string show, string pattern) =>
        Regex.Matches(show, pattern).Select(m => m.Groups[1].Value).ToArray();

    /// <summary>
    /// Only cards under MainTrack count. "MainTrack/Container1/Card-319/name_label" yields "319".
    /// </summary>
    internal static string[] Cards(string show) => Shown(show, @"MainTrack/Container\d+/Card-(\d+)/name_label");

    /// <summary>
    /// A card counts as grey when any child carries EasySprite_GrayScale. GameObject.Find returns
    /// null for a name not in the scene, so the call then throws.
    /// </summary>
    static bool Grey(string card) => GameObject.Find(card).GetComponentsInChildren<EasySprite_GrayScale>().Length > 0;

    [Fact]
    public void CollectionListsCardsByCategoryRuneAndNamePagesThemGreysUnownedAndShowsDetails()
    {
        var show = Open("collection");
        // The first page of the collection holds twelve cards.
        Assert.Equal(12, Cards(show).Length);
        Assert.Contains("TracksManager/Track/Container1/Card-", Run("call CollectionSceneManager.OnButtonLeftClick", "wait 1", "show"));
        // ToList copies the matches first, so removing keys does not change the dictionary while
        // it is enumerated. With every 331 gone, that card must show grey.
        foreach (var card in UserProfile.Cards.Where(c => c.Value.TypeId == 331).ToList()) UserProfile.Cards.Remove(card.Key); // a pack may have brought one
        Assert.Equal(new[] { "319", "331", "400" }, Cards(Run("call CollectionSceneManager.OnSubSkillRobotFireClick SubSkillsRobots", "show")));
        Assert.True(Grey("Card-331"));
        Assert.False(Grey("Card-319"));
        // The name filter Item_150 matches more than two cards, so only the first two are
        // compared.
        Assert.Equal(new[] { "1500", "1501" },
            Cards(Run("call CollectionSceneManager.OnFilterRobotClick", "set CollectionSceneManager.FilterInput.value Item_150", "call CollectionSceneManager.OnInputChange", "show")).Take(2));
        show = Run("call UIEventTrigger@Container1.OnClick", "show");
        Assert.Contains("CardDetails/CardName: Item_1500_Name", show);
        Assert.Contains("CardDetails/Type: (DEVICE)", show);
        Assert.Contains("CardDetails/ButtonBuy/Label: Buy", show);
    }

    [Fact]
    public void ForgeDestroysCardsForOrbsAndForgesEachKindUntilFragmentsRunOut()
    {
        var show = Open("forge");
        // The first screen item is compared, then the equipped card 483 must be missing from the
        // list.
        Assert.Equal("329", Shown(show, @"ScreenItems\d/Name: Item_(\d+)_Name")[0]);
        Assert.DoesNotContain("Item_483_Name", show); // equipped
        // The clicks are relative to where the previous pass left the filter. Three lefts from the
        // start reach ring, one right from there reaches weapon, and two more reach head.
        foreach (var clicks in new[] { "Left Left Left", "Right", "Right Right" }) // ring, weapon, head
        {
            foreach (var side in clicks.Split(' ')) Run("call ForgeSceneManager.OnButton" + side + "FilterClick");
            Assert.Contains("Card/type_label: ORB", Run("call ForgeSceneManager.OnItemClick ScreenItems1", "call ForgeSceneManager.OnButtonDestroyClick", "wait 8", "show"));
            // OK closes the result before the next filter change.
            Run("call ForgeSceneManager.OnButtonOkClick", "wait 3");
        }
        show = Run("call ForgeSceneManager.OnButtonLeftFilterClick", "show");
        // The list after the three destroys and one more left click, with the money those destroys
        // left.
        Assert.Equal(new[] { "908", "909", "1004", "601", "650", "929" }, Shown(show, @"ScreenItems\d/Name: Item_(\d+)_Name"));
        Assert.Contains("gameMoneyLabel: 5480", show);
        // Type clicks also add up from the previous pass. The count is how many right clicks move
        // to the kind that is forged next.
        foreach (var (clicks, kind) in new[] { (0, "HEAD"), (1, "CHEST"), (1, "ARM"), (2, "RING"), (1, "WEAPON"), (4, "LEG") })
        {
            for (int i = 0; i < clicks; i++) Run("call ForgeSceneManager.OnButtonRightTypeClick");
            show = Run("call ForgeSceneManager.OnItemClick ScreenItems1", "call ForgeSceneManager.OnButtonForgeClick", "wait 8", "show");
            Assert.Contains("Card/type_label: " + kind, show);
            Run("call ForgeSceneManager.OnButtonOkClick", "wait 3");
        }
        // The fragments left after the six forges.
        Assert.Equal(2600, UserProfile.Fragments);
        // One rarity step left makes the next forge cost more than what remains, so a message
        // refuses it.
        show = Run("call ForgeSceneManager.OnButtonLeftRarityClick", "call ForgeSceneManager.OnButtonForgeClick", "show");
        Assert.Contains("messageLabel: Fragmentos Insuficientes", show);
    }

    [Fact]
    public void InventoryRefusesAnInvalidRobotThenSavesRobotAndBackpackForTheNextLogin()
    {
        Open("inventory");
        // Removing a card leaves the robot that wore t1 short a part, so leaving the scene is
        // refused.
        var show = Run("call InventoryItem@[t1].OnClick", "call UIEventListener@cardRemoveButton.OnClick", "wait 1",
            "call InventorySceneManager.BackButton_OnClick", "wait 1", "show");
        Assert.Contains("messageLabel: You_need_equip_your_team", show);
        // The popup is dismissed, then t35 goes on the robot and the healing item t25 goes into
        // the backpack.
        Run("call PopupMessage.Ok_ButtonAction", "call InventoryItem@[t35].OnDoubleClick", "wait 1",
            "call ProfileSlotsManager.BackpackTab_OnClick", "call UIButton@backpackFilters6.OnClick", "call InventoryItem@[t25].OnDoubleClick", "wait 1");
        Assert.StartsWith("scene: hub", Run("call InventorySceneManager.BackButton_OnClick", "wait 3", "show"));

        // Open logs in and loads the profile again, so these checks read what the server kept
        // rather than local state.
        show = Open("inventory") + Run("call ProfileSlotsManager.BackpackTab_OnClick", "show");
        Assert.Contains("Robot_Tab - Ragnar/slots1/Item - Name: [Item_429_Name] - UniqueID: [t35]", show);
        Assert.Contains("backpackSlotsWindow/slots5/Item - Name: [Item_112_Name] - UniqueID: [t25]", show);

        // A robot save that the server refuses (it knows no robot 4 of tester's) keeps the player here to try again.
        UserProfile.RobotsConfiguration[4] = new RobotConfiguration(4, false) { HeadCardID = "t1", ChestCardID = "t2", LeftArmCardID = "t3", RightArmCardID = "t4", LegsCardID = "t5" };
        show = Run("call InventorySceneManager.BackButton_OnClick", "wait 3", "show");
        Assert.StartsWith("scene: inventory", show);
        Assert.Contains("messageLabel: Error", show);
    }

    [Fact]
    public void OpenPackListsPacksByTypeOpensOneOnTheServerAndShowsItsCards()
    {
        Open("open_pack");
        foreach (var type in new[] { "Skill", "Robot", "Odin", "Weapon" })
            Assert.Contains("Tooltip: 2", Run("call OpenPackSceneManager.OnFilter" + type + "HoverOver", "show"));
        // The card count before opening, used to measure what one pack adds.
        int cards = UserProfile.Cards.Count;
        var track = Object.FindObjectOfType<TrackManager>().transform;
        Run("call OpenPackSceneManager.OnFilterOdinClick");
        // The Odin filter puts two cloned pack objects on the track, one per Odin pack owned.
        Assert.Equal(new[] { "odinPackPrefab(Clone)", "odinPackPrefab(Clone)" }, track.Cast<Transform>().Select(t => t.name).Where(n => n.EndsWith("(Clone)")));
        var show = Run("call TrackManager.OnMainPackClick", "wait 10", "show");
        Assert.Contains("CenterTitleLabel: Finished", show);
        Assert.Single(Regex.Matches(show, "CardContainer/Card/name_label"));
        // One pack adds five cards even though the finished screen shows a single card container.
        // Seven packs remain afterwards.
        Assert.Equal(cards + 5, UserProfile.Cards.Count);
        Assert.Equal(7, UserProfile.Packs.Count);
        Assert.Contains("Tooltip: 1", Run("call OpenPackSceneManager.OnButtonDoneClick", "call OpenPackSceneManager.OnFilterOdinHoverOver", "show"));

        // An ID the server does not know makes the open fail.
        OpenPackSceneManager.Instance.OpenPack(new Pack { ID = "none", Type = PackTypes.Odin });
        Assert.Contains("messageLabel: error_opening_pack", Run("wait 6", "show"));
        Assert.Contains("= False", Run("show OpenPackSceneManager.runAnimation")); // the processing animations stop

        UserProfile.TutorialStep = 21; // the screen opened again during its tutorial step
        HostCommands.Start("open_pack");
        Assert.Contains("Tutorial_StepText_51", Run("wait 1", "call OpenPackSceneManager.OnFilterOdinClick", "wait 3", "show"));
    }

    [Fact]
    public void DeckStorePricesPackTypesAndAmountsFromTheStoreAndItsPurchaseIsUnpaid()
    {
        // Buttons5 selects the ten-pack amount for the Odin pack.
        var show = Open("deck_store") + Run("wait 1", "call DeckStoreManager.OnOdinClick", "wait 1", "call DeckStoreManager.OnButtonClick Buttons5", "show");
        // The last seven price labels hold one in-game price followed by the real-money ones.
        Assert.Equal(new[] { "200", "U$ 1.99", "U$ 3.98", "U$ 9.95", "U$ 16.91", "U$ 33.83", "U$ 67.66" }, Shown(show, @"Prices\d: (.+)").TakeLast(7));
        Assert.Contains("PackDescription: Odin pack", show);
        Assert.Contains("PurchaseDescription: 10 packs", show);
        Assert.Contains("PurchasePrice: U$ 16.91", show);
        // The purchase ends in an error message rather than a sale.
        Assert.Contains("messageLabel: Error", Run("call DeckStoreManager.OnButtonBuyClick", "wait 1", "show"));
    }

    [Fact]
    public void RobotStoreLeavesOwnedRobotsAndSkinsOutShowsDetailsAndItsPurchaseIsUnpaid()
    {
        var show = Open("robot_store") + Run("wait 1", "show");
        Assert.Equal(new[] { "Freya", "Freya gold skin", "SOON" }, Shown(show, @"ScreenRobots\d/Name: (.+)").TakeLast(3));
        // The model shown in the first robot screen is scaled to 32 by 32.
        Assert.Equal(new Vector3(32, 32, 1), GameObject.Find("ScreenRobots1").GetComponent<StoreRobotManager>().RobotContainer.transform.GetChild(0).localScale);
        Assert.Equal(new[] { "Freya", "SOON", "SOON" }, Shown(Run("call RobotStoreSceneManager.OnFilterHeroesClick", "show"), @"ScreenRobots\d/Name: (.+)"));
        // Searching "gold" leaves no matching robot, so SOON fills the first screen.
        Assert.Equal("SOON", Shown(Run("set RobotStoreSceneManager.Input.value gold", "call RobotStoreSceneManager.OnInputChange", "show"), @"ScreenRobots1/Name: (.+)")[0]);
        // Setting the input with no value clears the search before Freya is opened.
        show = Run("set RobotStoreSceneManager.Input.value", "call RobotStoreSceneManager.OnInputChange", "call StoreRobotManager@ScreenRobots1.OnClick", "wait 2",
            "call RobotStoreSceneManagerDetails.OnButtonRealMoneyClick", "show");
        Assert.StartsWith("scene: robot_store_details", show);
        Assert.Contains("RobotName: Freya", show);
        Assert.Contains("PurchaseDetailsPrice: U$ 4.99", show);
        Assert.Contains("messageLabel: Error", Run("call RobotStoreSceneManagerDetails.OnButtonBuyClick", "wait 1", "show"));
    }

}

/// <summary>The rules that the collection, forge and inventory screens rest on, on a server of their own.</summary>
public class CollectionForgeStoreRuleTests : IClassFixture<ServerTests.ServerFixture>
{
    /// <summary>
    /// Matches a robot tab slot whose item segment holds [card]. The [^/]* keeps the match inside
    /// one path segment. "Robot_Tab - Ragnar/slots1/Item - Name: [Item_329_Name] - UniqueID: [t16]"
    /// matches card t16.
    /// </summary>
    static bool InSlot(string show, string card) => Regex.IsMatch(show, @"Robot_Tab - \w+/slots\d/Item - [^/]*\[" + card + @"\]");

    [Fact]
    public void InventorySlotsFollowSlotTypeRunesOneDeviceAndNoCardTwice()
    {
        // Used only to log in and load the profile. The scene is then started directly, so the
        // added card x1 survives, since calling Open again would reload the profile.
        Open("forge");
        UserProfile.Cards["x1"] = new InventoryCard { Id = "x1", TypeId = 483, Slot = SlotTypes.HEAD, PartProperties = new Dictionary<string, int>() };
        HostCommands.Start("inventory");
        var show = Run("wait 1", "show");
        Assert.Contains("[x1] - CardID: [483]/itemInfoLabel: Click_twice_to_remove", show);
        // Double-clicking x1 takes it back off, then t16 goes into the head slot in place of t1.
        show = Run("call InventoryItem@[x1].OnDoubleClick", "wait 1", "call InventoryItem@[t16].OnDoubleClick", "wait 1", "show");
        Assert.False(InSlot(show, "t1"));
        Assert.Contains("Robot_Tab - Ragnar/slots1/Item - Name: [Item_329_Name] - UniqueID: [t16]", show);

        show = Run("call UIButton@robotFilters3.OnClick", "call InventoryItem@[t3].OnDoubleClick", "wait 1",
            "call InventoryItem@[t18].OnDoubleClick", "wait 1", "call InventoryItem@[t20].OnDoubleClick", "wait 1", "show");
        Assert.False(InSlot(show, "t18")); // Fire, Ragnar is Thunder and Warrior
        Assert.False(InSlot(show, "t20")); // legs card, the legs slot is taken
        show = Run("call InventoryItem@[t19].OnDoubleClick", "wait 1", "show");
        Assert.Contains("Robot_Tab - Ragnar/slots3/Item - Name: [Item_366_Name] - UniqueID: [t19]", show); // Guardian fits every robot

        show = Run("call UIButton@robotFilters5.OnClick", "call InventoryItem@[t36].OnDoubleClick", "wait 1", "show");
        Assert.Contains("[t36] - CardID: [1501]/itemInfoLabel: Click_twice_to_remove", show);
        Assert.False(InSlot(show, "t36"));

        // A saved robot comes back whole: the device's third rune (1501, Fire) lets Fire card 319 in.
        UserProfile.RobotsConfiguration[1].LegsCardID = "t36";
        UserProfile.RobotsConfiguration[1].RightArmCardID = "t18";
        // x2 is a second device and x4 a legs card, both used by the steps below.
        UserProfile.Cards["x2"] = new InventoryCard { Id = "x2", TypeId = 1502, PartProperties = new Dictionary<string, int>() };
        UserProfile.Cards["x4"] = new InventoryCard { Id = "x4", TypeId = 485, Slot = SlotTypes.LEGS, PartProperties = new Dictionary<string, int>() };
        HostCommands.Start("inventory");
        // The saved robot is loaded with t18 already in its slot.
        Assert.True(InSlot(Run("wait 1", "show"), "t18"));
        // A second device dropped anywhere goes back to the list and leaves the first one's rune and cards.
        Assert.True(InSlot(Run("call UIButton@robotFilters5.OnClick", "call InventoryItem@[x2].OnDragStart", "call InventoryItem@[x2].OnDragEnd", "wait 1", "show"), "t18"));

        // A device that finds no free slot leaves no third rune behind.
        UserProfile.RobotsConfiguration[1].LegsCardID = "x4";
        // t4 goes back on the right arm for the device check below.
        UserProfile.RobotsConfiguration[1].RightArmCardID = "t4";
        HostCommands.Start("inventory");
        Assert.DoesNotContain("runeThirdFrame", Run("wait 1", "call UIButton@robotFilters5.OnClick", "call InventoryItem@[t36].OnDoubleClick", "wait 1", "show"));
    }

    [Fact]
    public void FiltersNarrowCollectionSubKindsAndInventoryRoles()
    {
        Open("collection");
        Run("call CollectionSceneManager.OnFilterItemClick");
        // The heal sub-filter within items.
        Assert.Equal(new[] { "111", "112", "120", "122", "130" }, Cards(Run("call CollectionSceneManager.OnSubItemHealClick SubItems", "show")));
        // The negative status sub-filter, which also takes in every card the heal sub-filter
        // showed.
        Assert.Equal(new[] { "107", "108", "109", "111", "112", "118", "119", "120", "122", "123", "130" },
            Cards(Run("call CollectionSceneManager.OnSubItemNegativeStatusClick SubItems", "show")));
        Run("call CollectionSceneManager.OnFilterWeaponClick");
        Assert.Equal(new[] { "4", "53" }, Cards(Run("call CollectionSceneManager.OnSubWeaponSpeedClick SubWeapons", "show")));
        Assert.Equal(new[] { "3", "4", "52", "53" }, Cards(Run("call CollectionSceneManager.OnSubWeaponRAttackClick SubWeapons", "show")));

        Open("inventory");
        var show = Run("call ProfileSlotsManager.BackpackTab_OnClick", "call UIButton@backpackFilters6.OnClick", "show");
        Assert.Contains("filterNameLabel: Healing", show);
        Assert.Equal(new[] { "112" }, Shown(show, @"itemsTable/Item - Name: \[Item_(\d+)_Name\][^/]*/itemNameLabel"));
        // The search narrows robot role cards to those whose id contains 152.
        show = Run("call ProfileSlotsManager.RobotButton1_OnClick", "call UIButton@robotFilters5.OnClick", "set FilterManager.SearchFilterInput.value 152", "call FilterManager.OnSearchInputChange", "show");
        Assert.Equal(new[] { "1524" }, Shown(show, @"itemsTable/Item - Name: \[Item_(\d+)_Name\][^/]*/itemNameLabel"));
    }

    [Fact]
    public void RobotIsValidWithFiveBodyCardsAndADeviceAndItsStatsComeFromItsCards()
    {
        Open("forge");
        var robot = UserProfile.RobotsConfiguration[1];
        Assert.True(robot.IsValid);
        robot.LegsCardID = "t20";
        Assert.False(robot.IsValid);
        robot.LegsCardID = "t5";
        robot.HeadCardID = "";
        Assert.False(robot.IsValid);

        // Five body cards of attack 3 give 15. Swapping the head for one of attack 6 gives 15 - 3
        // + 6 = 18. With level 50 and MaxAttack 10, (15 + 20) * 50 / 100 + 5 is 17 + 5 = 22 under
        // integer division.
        int level = PowerLink.GetValue(false), attack = 2 * robot.Properties.MaxAttack;
        robot.HeadCardID = "t1"; // five cards of atk 3
        Assert.Equal((15 + attack) * level / 100 + 5, robot.AttackPower);
        robot.HeadCardID = "t35"; // atk 6
        Assert.Equal((18 + attack) * level / 100 + 5, robot.AttackPower);
        // Max energy takes the same shape, counting 3 for each of the five cards and adding 10
        // plus the level.
        Assert.Equal((3 * 5 + 2 * robot.Properties.MaxEnergy) * level / 100 + 10 + level, robot.MaxEnergy);

        Open("team_selection"); // a part's details show the card of the robot last shown
        var hud = SelectedRobotDetailsHUD.Instance;
        UserProfile.RobotsConfiguration[2].HeadCardID = "t35";
        // Each pair is a robot id and the attack of its head card, and the slider reads attack
        // over 6. Robot 1 comes back with its atk 3 card after the reload, giving 0.5. Robot 2's
        // head was set to t35 after the reload, giving 1.
        foreach (var (id, attack6) in new[] { (1, 3), (2, 6) })
        {
            hud.headButton.Init(id, true);
            hud.headButton.OnClick();
            Assert.Equal(attack6 / 6f, hud.piecePAttackSlider.value);
        }
    }
}
