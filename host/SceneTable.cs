using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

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
        Row("castle", 6, "CastleSceneManager CastleSceneTutorial DoorsManager PrefabsInstantiator DiffButtonController DiffButtonController DiffButtonController",
            new Dictionary<string, int> { ["CastleSceneManager.doors"] = 3, ["DoorController.Enemies"] = 3, ["PrefabsInstantiator.robotPrefabs"] = 4 },
            tags: new Dictionary<string, string> { ["CastleSceneManager"] = "MissionManager" },
            setup: () => { int d = 1; foreach (var b in Object.FindObjectsOfType<DiffButtonController>()) b.myDiff = d++; }),
        Row("team_selection", 7, "TeamSelectionSceneManager TeamSelectionScreenTutorial TeamManagement SelectedRobotDetailsHUD PrefabsInstantiator DatabaseList RunesList MedalsList ScreenResolutionParent",
            new Dictionary<string, int> { ["PrefabsInstantiator.robotPrefabs"] = 4, ["TeamManagement.ScreenTeams"] = 5, ["MedalsList.sprites"] = 4 },
            setup: TeamSelectionContent),
        Row("find_battle", 8, "FindBattleManager FindBattleTeamManager"),
        Row("battle", 9, "BattleManager BattleManagerGUI BattleSceneTutorial"),
        Row("collection", 10, "CollectionSceneManager"),
        Row("forge", 11, "ForgeSceneManager"),
        Row("inventory", 12, "InventorySceneManager"),
        Row("deck_store", 13, "DeckStoreManager"),
        Row("robot_store", 14, "RobotStoreSceneManager"),
        Row("robot_store_details", 15, "RobotStoreSceneManagerDetails"),
        Row("open_pack", 16, "OpenPackSceneManager"),
        Row("credits", 19, "CreditsManager"),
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

    static SceneInfo Row(string name, int index, string scripts, Dictionary<string, int> sizes = null,
        string[] objects = null, Dictionary<string, string> tags = null, Action setup = null) => new SceneInfo
    {
        Name = name,
        BuildIndex = index,
        Scripts = (setup == null ? new Type[0] : new[] { SceneSetup.For(name, setup) })
            .Concat(scripts.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Script).Where(t => t != null)).ToArray(),
        ArraySizes = sizes,
        Objects = objects,
        Tags = tags?.ToDictionary(kv => Script(kv.Key), kv => kv.Value),
    };

    static Type Script(string name)
    {
        var t = typeof(LoadLevelManager).Assembly.GetType(name);
        if (t == null) Console.Error.WriteLine("scene table: script " + name + " is not in this build");
        return t;
    }
}

/// <summary>
/// First root script of a scene whose row gives scene values (what the scene file would set, e.g. a button's
/// number, or objects under a named parent): runs the row's setup before the other root scripts wake.
/// </summary>
public class SceneSetup : MonoBehaviour
{
    static readonly Dictionary<string, Action> setups = new Dictionary<string, Action>();

    internal static Type For(string scene, Action setup) { setups[scene] = setup; return typeof(SceneSetup); }

    void Awake() => setups[Engine.ActiveScene]();
}
