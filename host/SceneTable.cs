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
        Row("battle", 9, "BattleManager BattleManagerGUI BattleSceneTutorial"),
        Row("collection", 10, "CollectionSceneManager" + Lists, Sizes(""),
            Enumerable.Range(0, 12).SelectMany(i => new[] { "CollectionSceneManager/TracksManager/MainTrack/Container" + (i + 1),
                "CollectionSceneManager/TracksManager/TrackPrefab/Container" + (i + 1) }).ToArray()),
        Row("forge", 11, "ForgeSceneManager" + Lists, Sizes("ForgeSceneManager.spt_Filters 7 ForgeSceneManager.label_Filters 7 ForgeSceneManager.spt_Types 6 "
            + "ForgeSceneManager.label_Types 6 ForgeSceneManager.spt_Rarities 4 ForgeSceneManager.label_Rarities 4 ForgeSceneManager.ScreenItems 6")),
        Row("inventory", 12, "InventorySceneManager InventoryItemsManager ProfileSlotsManager FilterManager ScreenResolutionParent InventorySceneContent" + Lists,
            Sizes("ProfileSlotsManager.robotTabButtons 3 SlotsWindow.slots 9 FilterManager.robotFilters 7 FilterManager.backpackFilters 7")),
        Row("deck_store", 13, "DeckStoreManager DeckStoreSceneContent", Sizes("DeckStoreManager.Buttons 7 DeckStoreManager.Descriptions 7 DeckStoreManager.Prices 7")),
        Row("robot_store", 14, "RobotStoreSceneManager" + Lists, Sizes("RobotStoreSceneManager.ScreenRobots 3")),
        Row("robot_store_details", 15, "RobotStoreSceneManagerDetails" + Lists, Sizes("RobotStoreSceneManagerDetails.Attributes 6")),
        Row("open_pack", 16, "OpenPackSceneManager" + Lists, Sizes("")),
        Row("credits", 19, "CreditsManager"),
    };

    /// <summary>The scene holders of the databases, prefabs, icons and avatars.</summary>
    const string Lists = " DatabaseList PrefabsInstantiator RunesList IconsList AvatarsList LevelIconsList";

    /// <summary>Array sizes from "Type.field size …", with one robot prefab a robot name for the holders in Lists.</summary>
    static Dictionary<string, int> Sizes(string pairs)
    {
        var w = (pairs + " PrefabsInstantiator.robotPrefabs " + Enum.GetValues(typeof(RobotNames)).Length).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        return Enumerable.Range(0, w.Length / 2).ToDictionary(i => w[2 * i], i => int.Parse(w[2 * i + 1]));
    }

    static SceneInfo Row(string name, int index, string scripts, Dictionary<string, int> sizes = null,
        string[] objects = null, Dictionary<string, string> tags = null) => new SceneInfo
    {
        Name = name,
        BuildIndex = index,
        Scripts = scripts.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Script).Where(t => t != null).ToArray(),
        ArraySizes = sizes,
        Objects = objects,
        Tags = tags?.ToDictionary(kv => Script(kv.Key), kv => kv.Value),
    };

    static Type Script(string name)
    {
        var t = typeof(LoadLevelManager).Assembly.GetType(name) ?? typeof(SceneTable).Assembly.GetType(name);
        if (t == null) Console.Error.WriteLine("scene table: script " + name + " is not in this build");
        return t;
    }
}
