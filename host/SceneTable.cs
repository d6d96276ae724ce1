using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's scene table: each scene's name, build index, root scripts (by type name, so that a build of
/// only some of the game's files still runs) and the array sizes, extra objects and tags its code needs.
/// </summary>
public static class SceneTable
{
    public static List<SceneInfo> Scenes() => new List<SceneInfo>
    {
        Row("splash", 0, "SplashSceneManager"),
        Row("login", 1, "LoginSceneManager LoginPanelManager LoadNews"),
        Row("register", 2, ""),
        Row("char_selection", 3, "CharSelectionManager"),
        Row("hub", 4, "HubSceneManager HubSceneTutorial"),
        Row("hub_stores", 5, "HubStoresManager"),
        Row("castle", 6, "CastleSceneManager CastleSceneTutorial DoorsManager"),
        Row("team_selection", 7, "TeamSelectionSceneManager TeamSelectionScreenTutorial TeamManagement"),
        Row("find_battle", 8, "FindBattleManager FindBattleTeamManager"),
        Row("battle", 9, "BattleManager BattleSceneTutorial ServerEmulator UserMenuManager BattleTimer "
            + "MovementLogsManager DamageLabelManager CameraEffects ClimateManager ScenaryManager ChatManager TargetsManager "
            + "StatusSoundManager PrefabsInstantiator DatabaseList RunesList StatusIconsList AvatarsList ClimatesList "
            + "IconsList LevelIconsList MedalsList", Battle, new[] { "ShadowsParent" }, names: BattleNames),
        Row("collection", 10, "CollectionSceneManager"),
        Row("forge", 11, "ForgeSceneManager"),
        Row("inventory", 12, "InventorySceneManager"),
        Row("deck_store", 13, "DeckStoreManager"),
        Row("robot_store", 14, "RobotStoreSceneManager"),
        Row("robot_store_details", 15, "RobotStoreSceneManagerDetails"),
        Row("open_pack", 16, "OpenPackSceneManager"),
        Row("credits", 19, "CreditsManager"),
        Row("dev_cards", 30, "LoadCardTest PrefabsInstantiator DatabaseList RunesList"),
        With(Row("dev_effects", 31, "BattleManager CardEffectsManager UserMenuManager BattleTimer MovementLogsManager DamageLabelManager "
            + "CameraEffects ClimateManager ScenaryManager ChatManager TargetsManager StatusSoundManager PrefabsInstantiator DatabaseList "
            + "RunesList StatusIconsList AvatarsList ClimatesList IconsList LevelIconsList MedalsList",
            new Dictionary<string, int>(Battle) { ["TrainingManager.Robots"] = 4 }, new[] { "ShadowsParent" }, names: BattleNames), Training),
        Row("dev_buttons", 32, "TESTButtons"),
        Row("dev_victory", 33, "btnCallVictoryDefeat"),
        Row("dev_characters", 34, "ChangeCharacterManager RobotControllers RobotAnimation", new Dictionary<string, int> { ["ChangeCharacterManager.characters"] = 3 }),
    };

    /// <summary>The training: the battle's objects with TrainingManager on BattleManager's object (where it asks for it), its robots one of each name.</summary>
    static void Training()
    {
        var robots = UnityEngine.Object.FindObjectOfType<BattleManager>().gameObject.AddComponent<TrainingManager>().Robots;
        for (int i = 0; i < robots.Count; i++) robots[i].GetComponent<Robot>().Name = (RobotNames)(i + 1);
    }

    static SceneInfo With(SceneInfo s, Action setup) { s.Setup = setup; return s; }

    /// <summary>The battle: BattleManagerGUI is added to BattleManager's object, where BattleManager asks for it. Arrays the battle code indexes: robot and effect prefabs, the menu's buttons, the status icons.</summary>
    static readonly Dictionary<string, int> Battle = new Dictionary<string, int>
    {
        ["PrefabsInstantiator.robotPrefabs"] = 4, ["PrefabsInstantiator.particleEffectPrefabs"] = 12,
        ["BattleManagerGUI.attackButtons"] = 5, ["BattleManagerGUI.itemButtons"] = 6,
    };

    /// <summary>ScenaryManager finds each scenery object by its name; an attack button's status icons share a parent that it hides.</summary>
    static readonly Dictionary<string, string[]> BattleNames = new Dictionary<string, string[]>
    {
        ["ScenaryManager.scenariesList"] = Enum.GetNames(typeof(ScenaryNames)),
        ["AttackButton.broken"] = new[] { "status/broken" }, ["AttackButton.emptyBattery"] = new[] { "status/emptyBattery" },
    };

    static SceneInfo Row(string name, int index, string scripts, Dictionary<string, int> sizes = null,
        string[] objects = null, Dictionary<string, string> tags = null, Dictionary<string, string[]> names = null) => new SceneInfo
    {
        Name = name,
        BuildIndex = index,
        Scripts = scripts.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Script).Where(t => t != null).ToArray(),
        ArraySizes = sizes,
        Objects = objects,
        Tags = tags?.ToDictionary(kv => Script(kv.Key), kv => kv.Value),
        ItemNames = names,
    };

    static Type Script(string name)
    {
        var t = typeof(LoadLevelManager).Assembly.GetType(name);
        if (t == null) Console.Error.WriteLine("scene table: script " + name + " is not in this build");
        return t;
    }
}
