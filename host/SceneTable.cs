using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The host's scene table: each scene's name, build index, root scripts (by type name) and the array sizes,
/// extra objects, tags and scene values its code needs.
/// </summary>
public static class SceneTable
{
    public static List<SceneInfo> Scenes() => new List<SceneInfo>
    {
        Row("splash", 0, "SplashSceneManager"),
        Row("login", 1, "LoginSceneManager LoginPanelManager LoadNews",
            new Dictionary<string, int> { ["LoginSceneManager.scenaries"] = 3, ["LoginSceneManager.characters"] = 3 },
            new[] { "English", "Portuguese" }),
        Row("register", 2, ""),
        Row("char_selection", 3, "CharSelectionManager AvatarsList"),
        Row("hub", 4, "HubSceneManager HubSceneTutorial CommonHUD StatisticsPopupManager ConfigurationsManager ConfigurationsSceneContent AvatarsList LevelIconsList MedalsList",
            new Dictionary<string, int> { ["StatisticsPopupManager.Missions"] = 3, ["StatisticsPopupManager.ScreenTeams"] = 3 }),
        Row("hub_stores", 5, "HubStoresManager"),
        Row("castle", 6, "CastleSceneManager CastleSceneTutorial DoorsManager PrefabsInstantiator DiffButtonController DiffButtonController DiffButtonController",
            new Dictionary<string, int> { ["CastleSceneManager.doors"] = 3, ["DoorController.Enemies"] = 3, ["PrefabsInstantiator.robotPrefabs"] = 4 },
            tags: new Dictionary<string, string> { ["CastleSceneManager"] = "MissionManager" },
            setup: () => { int d = 1; foreach (var b in Object.FindObjectsOfType<DiffButtonController>()) b.myDiff = d++; }),
        Row("team_selection", 7, "TeamSelectionSceneManager TeamSelectionScreenTutorial TeamManagement SelectedRobotDetailsHUD PrefabsInstantiator DatabaseList RunesList MedalsList ScreenResolutionParent",
            new Dictionary<string, int> { ["PrefabsInstantiator.robotPrefabs"] = 4, ["TeamManagement.ScreenTeams"] = 5, ["MedalsList.sprites"] = 4 },
            setup: TeamSelectionContent),
        Row("find_battle", 8, "FindBattleManager ScenaryManager" + Lists, Sizes(""),
            names: new Dictionary<string, string[]> { ["ScenaryManager.scenariesList"] = Enum.GetNames(typeof(ScenaryNames)) }),
        Row("battle", 9, "BattleManager BattleManagerGUI BattleSceneTutorial ServerEmulator UserMenuManager BattleTimer "
            + "MovementLogsManager DamageLabelManager CameraEffects ClimateManager ScenaryManager ChatManager TargetsManager "
            + "StatusSoundManager PrefabsInstantiator DatabaseList RunesList StatusIconsList AvatarsList ClimatesList "
            + "IconsList LevelIconsList MedalsList UIRoot ConfigurationsManager ConfigurationsSceneContent", Battle, new[] { "ShadowsParent" }, names: BattleNames, dress: Colliders),
        Row("training", 17, "TrainingManager BattleManager TargetsManager DamageLabelManager CameraEffects ClimateManager ScenaryManager "
            + "ChangeScenaryManager ChangeClimateManager StatusSoundManager PrefabsInstantiator DatabaseList RunesList "
            + "StatusIconsList ClimatesList IconsList UIRoot UIFollow3dObject", Battle, new[] { "ShadowsParent" }, names: BattleNames, dress: Colliders),
        Row("collection", 10, "CollectionSceneManager" + Lists, Sizes(""), setup: CollectionStoreSetups.Collection),
        Row("forge", 11, "ForgeSceneManager" + Lists, Sizes("ForgeSceneManager.spt_Filters 7 ForgeSceneManager.label_Filters 7 ForgeSceneManager.spt_Types 6 "
            + "ForgeSceneManager.label_Types 6 ForgeSceneManager.spt_Rarities 4 ForgeSceneManager.label_Rarities 4 ForgeSceneManager.ScreenItems 6")),
        Row("inventory", 12, "InventorySceneManager InventoryItemsManager ProfileSlotsManager FilterManager ScreenResolutionParent" + Lists,
            Sizes("ProfileSlotsManager.robotTabButtons 3 SlotsWindow.slots 9 FilterManager.robotFilters 7 FilterManager.backpackFilters 7"),
            setup: CollectionStoreSetups.Inventory),
        Row("deck_store", 13, "DeckStoreManager", Sizes("DeckStoreManager.Buttons 7 DeckStoreManager.Descriptions 7 DeckStoreManager.Prices 7"),
            setup: CollectionStoreSetups.DeckStore),
        Row("robot_store", 14, "RobotStoreSceneManager" + Lists, Sizes("RobotStoreSceneManager.ScreenRobots 3")),
        Row("robot_store_details", 15, "RobotStoreSceneManagerDetails" + Lists, Sizes("RobotStoreSceneManagerDetails.Attributes 6")),
        Row("open_pack", 16, "OpenPackSceneManager" + Lists, Sizes("")),
        Row("credits", 19, "CreditsManager"),
        Row("network_fail", 20, "NetworkFailSceneManager"),
        Row("session_timeout", 21, "SessionTimeoutSceneManager"),
        Row("dev_cards", 30, "LoadCardTest PrefabsInstantiator DatabaseList RunesList"),
        Row("dev_effects", 31, "BattleManager CardEffectsManager UserMenuManager BattleTimer MovementLogsManager DamageLabelManager "
            + "CameraEffects ClimateManager ScenaryManager ChatManager TargetsManager StatusSoundManager PrefabsInstantiator DatabaseList "
            + "RunesList StatusIconsList AvatarsList ClimatesList IconsList LevelIconsList MedalsList UIRoot",
            new Dictionary<string, int>(Battle) { ["TrainingManager.Robots"] = 4 }, new[] { "ShadowsParent" }, setup: Training, names: BattleNames, dress: Colliders),
        Row("dev_buttons", 32, "TESTButtons"),
        Row("dev_victory", 33, "btnCallVictoryDefeat"),
        Row("dev_characters", 34, "ChangeCharacterManager", new Dictionary<string, int> { ["ChangeCharacterManager.characters"] = 3 },
            setup: () => { foreach (var c in Object.FindObjectOfType<ChangeCharacterManager>().characters) { c.AddComponent<RobotAnimation>(); c.AddComponent<RobotControllers>(); } }),
    };

    /// <summary>The team_selection scene's values.</summary>
    static void TeamSelectionContent()
    {
        var m = Object.FindObjectOfType<TeamSelectionSceneManager>();
        m.currentMedalInScouter.gameObject.SetActive(false);
        m.currentMedalInScouter = null;
        // The three team slots hold only the medals put there (and the particles a medal plays on arrival).
        m.teamSlots = Enumerable.Range(1, 3).Select(i =>
        {
            var slot = new GameObject("TeamSlot" + i);
            slot.transform.SetParent(m.transform, false);
            new GameObject("Particles").AddComponent<ParticleSystem>().transform.SetParent(slot.transform, false);
            return slot.AddComponent<UIWidget>();
        }).ToArray();
        foreach (var r in Object.FindObjectOfType<PrefabsInstantiator>().robotPrefabs) r.shadowManager.myShadow = null;
        var hud = Object.FindObjectOfType<SelectedRobotDetailsHUD>();
        hud.headButton.pieceType = SlotTypes.HEAD; hud.chestButton.pieceType = SlotTypes.CHEST; hud.legsButton.pieceType = SlotTypes.LEGS;
        hud.leftArmButton.pieceType = SlotTypes.ARM_LEFT; hud.rightArmButton.pieceType = SlotTypes.ARM_RIGHT;
        // The disc: one medal per robot, each under a slot whose name ends in its two-digit place.
        var disc = m.selectionDisc;
        foreach (RobotNames r in Enum.GetValues(typeof(RobotNames)))
            disc.Find("Slot" + ((int)r - 1).ToString("00") + "/Medal").gameObject.AddComponent<Medal>().RobotName = r;
        // Team management: the page's slots Team1-5 (the code reads the last digit), each with its
        // name, name input (shown while selected) and remove button; the active team's input comes first.
        var tm = Object.FindObjectOfType<TeamManagement>();
        tm.CurrentTeam.GetComponent<UIInput>();
        for (int i = 0; i < tm.ScreenTeams.Length; i++)
        {
            var t = tm.ScreenTeams[i];
            t.name = "Team" + (i + 1);
            t.AddComponent<UIButton>();
            t.transform.Find("Name").GetComponent<UILabel>();
            t.transform.Find("Name/Input").GetComponent<UIInput>().gameObject.SetActive(false);
            t.transform.Find("ButtonRemove").gameObject.SetActive(false);
        }
    }

    /// <summary>The training: the battle's objects with TrainingManager on BattleManager's object (where it asks for it), its robots one of each name.</summary>
    static void Training()
    {
        var robots = UnityEngine.Object.FindObjectOfType<BattleManager>().gameObject.AddComponent<TrainingManager>().Robots;
        for (int i = 0; i < robots.Count; i++) robots[i].GetComponent<Robot>().Name = (RobotNames)(i + 1);
    }

    /// <summary>Arrays the battle code indexes: robot and effect prefabs, the menu's buttons, the status icons.</summary>
    static readonly Dictionary<string, int> Battle = new Dictionary<string, int>
    {
        ["PrefabsInstantiator.robotPrefabs"] = 4, ["PrefabsInstantiator.particleEffectPrefabs"] = 12,
        ["BattleManagerGUI.attackButtons"] = 5, ["TrainingManager.Robots"] = 4, ["ChangeScenaryManager.scenaryList"] = 9, ["BattleManagerGUI.itemButtons"] = 6,
    };

    /// <summary>ScenaryManager finds each scenery object by its name; an attack button's status icons share a parent that it hides.</summary>
    static readonly Dictionary<string, string[]> BattleNames = new Dictionary<string, string[]>
    {
        ["ScenaryManager.scenariesList"] = Enum.GetNames(typeof(ScenaryNames)),
        ["AttackButton.broken"] = new[] { "status/broken" }, ["AttackButton.emptyBattery"] = new[] { "status/emptyBattery" },
    };

    /// <summary>The scene holders of the databases, prefabs, icons and avatars.</summary>
    const string Lists = " DatabaseList PrefabsInstantiator RunesList IconsList AvatarsList LevelIconsList";

    /// <summary>Array sizes from "Type.field size …", with one robot prefab a robot name for the holders in Lists.</summary>
    static Dictionary<string, int> Sizes(string pairs)
    {
        var w = (pairs + " PrefabsInstantiator.robotPrefabs " + Enum.GetValues(typeof(RobotNames)).Length).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        return Enumerable.Range(0, w.Length / 2).ToDictionary(i => w[2 * i], i => int.Parse(w[2 * i + 1]));
    }

    /// <summary>Parts of the battle's prefabs: a shooter's projectile hits when its trigger touches the target robot's collider.</summary>
    static readonly Dictionary<string, Action<Component>> Colliders = new Dictionary<string, Action<Component>>
    {
        ["BattleParticleEffect"] = c =>
        {
            c.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            c.gameObject.AddComponent<HitOnCollider>().myAttack = null;   // the shooter routine gives each projectile its attack
        },
        ["Robot"] = c => c.gameObject.AddComponent<BoxCollider2D>(),
        // a damage label shows its text by activating the label, which sits on its own object
        ["DamageLabel"] = c => ((DamageLabel)c).label = c.gameObject.AddComponent<TMPro.TextMeshPro>(),
        // the chat carousel holds a message button (its term is the message)
        ["ChatManager"] = c => ((ChatManager)c).chatCarousel.transform.Find("Hello").GetComponent<ChatMessageButton>()
            .messageLabel.GetComponent<I2.Loc.Localize>().Term = "Hello",
        // the training robots, one of each kind
        ["TrainingManager"] = c =>
        {
            var robots = ((TrainingManager)c).Robots;
            for (int i = 0; i < robots.Count; i++) robots[i].GetComponent<Robot>().Name = (RobotNames)(i + 1);
        },
        ["VictoryDefeatManager"] = c => c.gameObject.SetActive(false),   // the end screens wait hidden
    };

    static SceneInfo Row(string name, int index, string scripts, Dictionary<string, int> sizes = null,
        string[] objects = null, Dictionary<string, string> tags = null, Action setup = null,
        Dictionary<string, string[]> names = null, Dictionary<string, Action<Component>> dress = null) => new SceneInfo
    {
        Name = name,
        BuildIndex = index,
        Scripts = scripts.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Script).Where(t => t != null).ToArray(),
        Setup = setup,
        ArraySizes = sizes,
        Objects = objects,
        Tags = tags?.ToDictionary(kv => Script(kv.Key), kv => kv.Value),
        ItemNames = names,
        Dress = dress?.ToDictionary(kv => Script(kv.Key), kv => kv.Value),
    };

    static Type Script(string name)
    {
        var t = typeof(LoadLevelManager).Assembly.GetType(name) ?? typeof(SceneTable).Assembly.GetType(name) ?? typeof(UIRoot).Assembly.GetType(name);
        if (t == null) Console.Error.WriteLine("scene table: script " + name + " is not in this build");
        return t;
    }
}
