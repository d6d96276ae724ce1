using System;
using System.Collections.Generic;

/// <summary>
/// Static holder for the local player's state, rebuilt wholesale from the server's login payload.
/// </summary>
public static class UserProfile {

	private static Player _localPlayer;


	/// <summary>
	/// Every listed key must be present: a missing key throws from the dictionary indexer, and a
	/// null value throws on ToString or the bool cast. Collections are replaced, not merged.
	/// </summary>
	public static void FillWithServerData (Dictionary<string, object> serverData)
	{
		_localPlayer = new Player ();
		_localPlayer.Name = serverData ["Login"].ToString ();
		// "Genre" true maps to MASCULINE, false to FEMININE.
		_localPlayer.Sex = (bool)serverData ["Genre"] ? PlayerSexes.MASCULINE : PlayerSexes.FEMININE;
		_localPlayer.Class = (PlayerClasses)(Convert.ToInt32 (serverData ["Class"]));
		_localPlayer.Email = serverData ["Email"].ToString ();
		_localPlayer.NormalizedXP = (float)Convert.ToDecimal (serverData ["NormalizedXP"]);
		_localPlayer.Title = (PlayerTitles)(Convert.ToInt32 (serverData ["Title"]));
		GameMoney = Convert.ToInt32 (serverData ["Money"]);
		Money = Convert.ToInt32 (serverData ["RealMoney"]);
		TutorialStep = Convert.ToInt32 (serverData ["TutorialStep"]);
		ActiveTeamName = serverData ["ActiveTeam"].ToString ();
		VictoriesInArena = Convert.ToInt32 (serverData ["VictoriesInArena"]);
		Fragments = Convert.ToInt32(serverData ["Fragments"]);
		// Convert.ToInt16 throws OverflowException for values outside the short range.
		CastleLevel = Convert.ToInt16(serverData ["CastleLevel"]);
		ActiveCastleMissionEasy = Convert.ToInt16(serverData ["ActiveCastleMissionEasy"]);
		ActiveCastleMissionNormal = Convert.ToInt16(serverData ["ActiveCastleMissionNormal"]);
		ActiveCastleMissionHard = Convert.ToInt16(serverData ["ActiveCastleMissionHard"]);

		// Packs - must use explicit casts
		Packs = new List<Pack> ();
		System.Collections.IEnumerable serverDataPacks = (System.Collections.IEnumerable)serverData ["Packs"];
		foreach (Dictionary<string, object> pack in serverDataPacks) {
			Pack p = new Pack ();
			p.ID = pack ["Id"].ToString ();
			p.Type = (PackTypes)Convert.ToInt32 (pack ["Type"]);

			Packs.Add (p);
		}

		// Teams - must use explicit casts
		Teams = new List<Team> ();
		System.Collections.IEnumerable serverDataTeams = (System.Collections.IEnumerable)serverData ["Teams"];
		foreach (Dictionary<string, object> team in serverDataTeams) {
			Team t = new Team ();
			t.Name = team ["Name"].ToString ();
			t.Robot1 = Convert.ToInt32 (team ["Robot1"]);
			t.Robot2 = Convert.ToInt32 (team ["Robot2"]);
			t.Robot3 = Convert.ToInt32 (team ["Robot3"]);
			t.Battles = Convert.ToInt32(team["Battles"]);
			t.Defeats = Convert.ToInt32(team["Looses"]);
			t.Victories = Convert.ToInt32(team["Wins"]);

			Teams.Add (t);
		}

		// Cards - I must use explicit casts because the server data holds untyped values
		Cards = new Dictionary<string, InventoryCard>();
		System.Collections.IEnumerable serverDataCards = (System.Collections.IEnumerable)serverData ["Cards"];
		foreach (Dictionary<string, object> card in serverDataCards) {
			InventoryCard c = new InventoryCard ();
			c.Id = card ["Id"].ToString ();
			c.TypeId = Convert.ToInt32(card ["CardId"]);
			c.Slot = (SlotTypes)Convert.ToInt32(card["Slot"]);
			c.Rarity = (Rarities)Convert.ToInt32(card["Rarity"]);
			c.PartProperties = new Dictionary<string, int> ();

			// PartProperties is a comma list of key:value pairs, e.g. "atk:5,def:3" gives atk=5,
			// def=3. A pair without a colon throws on keyValue[1]; a repeated key throws on Add.
			if (card ["PartProperties"] != null && card ["PartProperties"].ToString() != String.Empty) {
				string[] addParameters = card ["PartProperties"].ToString().Trim().Split(new char[]{','});
				foreach (string p in addParameters) {
					string[] keyValue = p.Split (new char[] { ':' });
					c.PartProperties.Add (keyValue [0], Convert.ToInt32 (keyValue [1]));
				}
			}


			// A duplicate card Id throws, aborting the rest of the load.
			Cards.Add (c.Id, c);
		}

		// Backpack
		Backpack = new string[6];
		if (serverData ["BackPackItem1"] != null) {
			Backpack[0] = serverData ["BackPackItem1"].ToString ();
		}
		if (serverData ["BackPackItem2"] != null) {
			Backpack[1] = serverData ["BackPackItem2"].ToString ();
		}
		if (serverData ["BackPackItem3"] != null) {
			Backpack[2] = serverData ["BackPackItem3"].ToString ();
		}
		if (serverData ["BackPackItem4"] != null) {
			Backpack[3] = serverData ["BackPackItem4"].ToString ();
		}
		if (serverData ["BackPackItem5"] != null) {
			Backpack[4] = serverData ["BackPackItem5"].ToString ();
		}
		if (serverData ["BackPackItem6"] != null) {
			Backpack[5] = serverData ["BackPackItem6"].ToString ();
		}

		// RobotsConfiguration - I must use explicit casts because the server data holds untyped values
		RobotsConfiguration = new Dictionary<int, RobotConfiguration> ();
		System.Collections.IEnumerable serverDataRobotsConfiguration = (System.Collections.IEnumerable)serverData ["Robots"];
		// Robot ring slots come from the "Hand" keys and weapon slots from the "Shoulder" keys.
		// Card IDs are not checked against Cards here; a bad ID throws later when GetCard reads
		// it.
		foreach (Dictionary<string, object> robot in serverDataRobotsConfiguration) {
			RobotConfiguration r = new RobotConfiguration (Convert.ToInt32(robot ["Id"]), false);
			r.ChestCardID = robot ["ChestCard"].ToString ();
			r.HeadCardID = robot ["HeadCard"].ToString ();
			r.LeftArmCardID = robot ["LeftArmCard"].ToString ();

			r.LeftRingCardID = robot ["LeftHandCard"].ToString ();
			r.LeftWeaponCardID = robot ["LeftShoulderCard"].ToString ();

			r.LegsCardID = robot ["LegsCard"].ToString ();
			r.RightArmCardID = robot ["RightArmCard"].ToString ();

			r.RightRingCardID = robot ["RightHandCard"].ToString ();
			r.RightWeaponCardID = robot ["RightShoulderCard"].ToString ();

			RobotsConfiguration.Add (r.RobotId, r);
		}

		// Active missions
		GameContext.ActiveMissions = new List<StatisticsMission> ();
		// A mission ID of 0 means that slot is empty and it is skipped, so ActiveMissions can hold
		// 0 to 3 entries.
		if (Convert.ToInt64 (serverData ["MissionID1"]) != 0) {
			StatisticsMission m1 = new StatisticsMission {
				ID = Convert.ToInt64(serverData ["MissionID1"]),
				Text = serverData ["MissionName1"].ToString (),
				MoneyValue = Convert.ToInt32 (serverData ["MissionPrize1"]),
				IsDone = Convert.ToBoolean (serverData ["MissionDone1"])
			};
			GameContext.ActiveMissions.Add (m1);
		}
		if (Convert.ToInt64 (serverData ["MissionID2"]) != 0) {
			StatisticsMission m2 = new StatisticsMission {
				ID = Convert.ToInt64(serverData ["MissionID2"]),
				Text = serverData ["MissionName2"].ToString (),
				MoneyValue = Convert.ToInt32 (serverData ["MissionPrize2"]),
				IsDone = Convert.ToBoolean (serverData ["MissionDone2"])
			};
			GameContext.ActiveMissions.Add (m2);
		}
		if (Convert.ToInt64 (serverData ["MissionID3"]) != 0) {
			StatisticsMission m3 = new StatisticsMission {
				ID = Convert.ToInt64(serverData ["MissionID3"]),
				Text = serverData ["MissionName3"].ToString (),
				MoneyValue = Convert.ToInt32 (serverData ["MissionPrize3"]),
				IsDone = Convert.ToBoolean (serverData ["MissionDone3"])
			};
			GameContext.ActiveMissions.Add (m3);
		}
	}

	/// <summary>
	/// Gets or sets the player information.
	/// </summary>
	/// <value>The local player.</value>
	public static Player LocalPlayer {
		get { return _localPlayer; }
		set { _localPlayer = value; }
	}

	/// <summary>
	/// Gets or sets the packs.
	/// </summary>
	/// <value>The packs.</value>
	public static List<Pack> Packs {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the credit money.
	/// </summary>
	/// <value>The money.</value>
	public static int Money {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the game money.
	/// </summary>
	/// <value>The game money.</value>
	public static int GameMoney {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the tutorial step.
	/// </summary>
	/// <value>The tutorial step.</value>
	public static int TutorialStep {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the victories in arena.
	/// </summary>
	/// <value>The victories in arena.</value>
	public static int VictoriesInArena {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the castle level.
	/// </summary>
	/// <value>The castle level.</value>
	public static short CastleLevel {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the fragments count.
	/// </summary>
	/// <value>The fragments.</value>
	public static int Fragments {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the active castle mission (easy).
	/// </summary>
	/// <value>The active castle mission easy.</value>
	public static short ActiveCastleMissionEasy {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the active castle mission (normal).
	/// </summary>
	/// <value>The active castle mission normal.</value>
	public static short ActiveCastleMissionNormal {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the active castle mission (hard).
	/// </summary>
	/// <value>The active castle mission hard.</value>
	public static short ActiveCastleMissionHard {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the name of the active team.
	/// </summary>
	/// <value>The name of the active team.</value>
	public static string ActiveTeamName {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the teams.
	/// </summary>
	/// <value>The teams.</value>
	public static List<Team> Teams {
		get;
		set;
	}

	/// <summary>
	/// Gets the active team.
	/// </summary>
	/// <value>The active team.</value>
	public static Team ActiveTeam {
		// Returns null when no team has the active name, or the first match when names repeat.
		get {
			return Teams.Find (u => u.Name == ActiveTeamName);
		}
	}

	/// <summary>
	/// Gets or sets the cards.
	/// </summary>
	/// <value>The cards.</value>
	public static Dictionary<string, InventoryCard> Cards {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the robots configuration.
	/// </summary>
	/// <value>The robots configuration.</value>
	public static Dictionary<int, RobotConfiguration> RobotsConfiguration {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the backpack.
	/// </summary>
	/// <value>The backpack.</value>
	public static string[] Backpack {
		get;
		set;
	}
}
