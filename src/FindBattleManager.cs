/*
 * Runs the matchmaking screen. Start fades the scene in, shows the local player and team, and then
 * starts two coroutines that run side by side. One cycles scenery previews and swaps the two
 * scenery button sprites every 0.2 seconds. The other finds an opponent: through the server when
 * logged in, and otherwise (or after five failed online attempts) a bot built from mission data.
 * The scenaryReceived flag is the only link between them: the opponent side sets it once the final
 * scenery is chosen, and the cycling loop stops at its next check. Opponent, team, cards and
 * scenery are written into GameContext before the "battle" scene is loaded.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using I2.Loc;
using System.Collections.Generic;
using System;

public class FindBattleManager : MonoBehaviour
{
    public FindBattleTeamManager localTeam;
    public FindBattleTeamManager enemyTeam;
    public FindBattleTeamManagerHUD localPlayerGUI;
    public FindBattleTeamManagerHUD remotePlayerGUI;
    public UILabel scenaryNameLabel;
    public UIButton leftScenaryButton;
    public UIButton rightScenaryButton;
    public UILabel tipsMessageLabel;
    public GameObject remotePlayerDetails;
    public GameObject remotePlayerSearching;
    /// <summary>
    /// Set to true only by the opponent routines, just before they pick the final scenery;
    /// RandomScenary_Routine checks it every 0.2 seconds.
    /// </summary>
    bool scenaryReceived = false;

    /// <summary>
    /// Taken from the left button when cycling starts, then moved between the two buttons on each
    /// tick.
    /// </summary>
    Sprite normalScenaryButtonSprite;
    Sprite hoverScenaryButtonSprite;

    public AudioClip click;
    public AudioClip beep;

    /// <summary>
    /// Assigned in Awake, so it points at the most recently awakened instance.
    /// </summary>
    public static FindBattleManager Instance { get; set; }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {

        FadeManager.FadeIn(0.5f, Color.black);

        // remote is false here so the HUD also shows the active team name.
        localTeam.hudManager.SetPlayerInHUD(UserProfile.LocalPlayer, false);
        localTeam.Init(UserProfile.ActiveTeam);

        StartCoroutine(RandomScenary_Routine());
        StartCoroutine(SetOpponent_Routine());

    }

    /// <summary>
    /// Loops until scenaryReceived is set. Each tick waits 0.2 seconds, clicks, swaps the button
    /// sprites, previews the next scenery and updates the label, then beeps and highlights both
    /// buttons.
    /// </summary>
    IEnumerator RandomScenary_Routine()
    {
        //alternar los botones
        int currentIndex = 0;
        normalScenaryButtonSprite = leftScenaryButton.normalSprite2D;
        hoverScenaryButtonSprite = leftScenaryButton.hoverSprite2D;
        while(!scenaryReceived)
        {
            yield return new WaitForSeconds(0.2f);
            AudioSource.PlayClipAtPoint(click, Vector3.zero);

            // Wraps the index to the enum's value count, then adds 1 for the cast. With 3 values
            // the previews go 1, 2, 3, 1, and so on.
            currentIndex = currentIndex % System.Enum.GetValues(typeof(ScenaryNames)).Length;

            // The first tick takes the else branch, because the left button still has its captured
            // normal sprite. After that the highlight moves from one button to the other on each
            // tick.
            if (leftScenaryButton.normalSprite2D == hoverScenaryButtonSprite)
            {
                leftScenaryButton.normalSprite2D = normalScenaryButtonSprite;
                rightScenaryButton.normalSprite2D = hoverScenaryButtonSprite;
            }
            else
            {
                leftScenaryButton.normalSprite2D = hoverScenaryButtonSprite;
                rightScenaryButton.normalSprite2D = normalScenaryButtonSprite;
            }

            //Cambiar a un escenario random
            if (!scenaryReceived)
            {
                ScenaryManager.Instance.ChangeToScenary((ScenaryNames)(currentIndex + 1));
            }

            // Reads GameContext rather than the index, so on the last tick the label shows the
            // scenery chosen by the opponent routine.
            scenaryNameLabel.text = GameContext.SelectedScenaryName.ToString();

            currentIndex++;

        }

        AudioSource.PlayClipAtPoint(beep, Vector3.zero);
        // Both buttons are highlighted to mark that the scenery is final.
        leftScenaryButton.normalSprite2D = hoverScenaryButtonSprite;
        rightScenaryButton.normalSprite2D = hoverScenaryButtonSprite;

    }

    /// <summary>
    /// Bot fallback. After 5 seconds it builds the enemy from the Normal mission 1 data and a
    /// random player, and shows them. After 2 more seconds it picks a random final scenery. After
    /// another 5 seconds it loads the battle, about 12 seconds in all.
    /// </summary>
    IEnumerator SetBotOpponent_Routine()
    {
        yield return new WaitForSeconds(5f);
        AudioSource.PlayClipAtPoint(beep, Vector3.zero);
        MissionsData.SetSelectedMission(Difficuties.Normal, 1);
        Mission mission = MissionsData.GetCurrentMission();

        GameContext.EnemyActiveTeam = mission.EnemyTeam;
        GameContext.Enemy_Cards = mission.Cards;

        GameContext.IsEnemyPlayerHuman = false;
        GameContext.Enemy_RobotsConfiguration = mission.RobotsConfiguration;
        // Six empty (null) backpack slots for the bot.
        GameContext.EnemyBackpack = new string[6];

        GameContext.EnemyPlayer = Player.CreateRandomPlayer();

        enemyTeam.hudManager.SetPlayerInHUD(GameContext.EnemyPlayer, true);
        enemyTeam.Init(GameContext.EnemyActiveTeam);

        remotePlayerSearching.SetActive(false);
        remotePlayerDetails.SetActive(true);

        yield return new WaitForSeconds(2f);

        // Set before the scenery changes so the cycling loop stops instead of overwriting it.
        scenaryReceived = true;
        GameContext.SelectedScenaryName = Utilities.GetRandomEnum<ScenaryNames>();
        ScenaryManager.Instance.ChangeToScenary(GameContext.SelectedScenaryName);

        yield return new WaitForSeconds(5f);

        LoadLevelManager.LoadScene(true, "battle");
    }

    /// <summary>
    /// Online matchmaking in up to five attempts. An attempt joins a match if none is held, loads
    /// the opponent and confirms. It then polls up to ten times, 2 seconds apart, until the
    /// opponent confirms too. A confirmed opponent sets the server's scenery and loads the battle.
    /// A failed confirm, a failed poll or ten polls without confirmation clear the opponent, leave
    /// the match and use up the attempt.
    /// </summary>
    IEnumerator SetOpponent_Routine()
    {
        bool matchFound = false;
        bool confirmed = false;
        if (SessionManager.Logged)
        {
            ServerManager server = new ServerManager();
            for (int attemp = 0; attemp < 5; attemp++)
            {
                if (!matchFound)
                {
                    yield return StartCoroutine(server.JoinMatch());
                    // A join counts only if it returns a non-null value and no error code.
                    matchFound = (server.Result.Value != null && server.Result.ErrorCode == ServerErrorCode.NoError);
                    if (matchFound)
                    {
                        LoadOpponentData((Dictionary<string, object>)server.Result.Value);
                    }
                }

                if (matchFound)
                {
                    if (!confirmed)
                    {
                        yield return StartCoroutine(server.ConfirmMatch());
                        // Convert.ToBoolean turns a null result into false, so a missing answer
                        // counts as not confirmed.
                        confirmed = Convert.ToBoolean(server.Result.Value);
                        if (!confirmed)
                        {
                            matchFound = false;
                            // Clearing these makes the next attempt start with a fresh JoinMatch.
                            GameContext.EnemyPlayer = null;
                        }
                        else
                        {
                            enemyTeam.hudManager.SetPlayerInHUD(GameContext.EnemyPlayer, true);
                            enemyTeam.Init(GameContext.EnemyActiveTeam);
                            remotePlayerSearching.SetActive(false);
                            remotePlayerDetails.SetActive(true);
                        }
                    }
                    if (confirmed)
                    {
                        // Each poll is another JoinMatch call, whose result carries the opponent's
                        // confirmation state.
                        for (int check = 0; check < 10; check++)
                        {
                            yield return StartCoroutine(server.JoinMatch());
                            // A failed poll shows the searching panel again and leaves the match;
                            // break ends the polling.
                            if (server.Result.Value == null || server.Result.ErrorCode != ServerErrorCode.NoError)
                            {
                                confirmed = false;
                                matchFound = false;
                                GameContext.EnemyPlayer = null;
                                remotePlayerSearching.SetActive(true);
                                remotePlayerDetails.SetActive(false);
                                yield return StartCoroutine(server.LeaveMatch());
                                break;
                            }
                            else
                            {
                                Dictionary<string, object> matchInfo = (Dictionary<string, object>)server.Result.Value;
                                // A missing OpponentConfirmed key counts as not yet confirmed.
                                if (matchInfo.ContainsKey("OpponentConfirmed") && (bool)matchInfo["OpponentConfirmed"])
                                {
                                    scenaryReceived = true;
                                    // The final scenery comes from the server's "Scenario"
                                    // integer, not from a random pick.
                                    GameContext.SelectedScenaryName = (ScenaryNames)Convert.ToInt32(matchInfo["Scenario"]);
                                    ScenaryManager.Instance.ChangeToScenary(GameContext.SelectedScenaryName);
                                    yield return new WaitForSeconds(5f);
                                    LoadLevelManager.LoadScene(true, "battle");
                                    // Ends the routine so the leave-and-bot fallback below never
                                    // runs.
                                    yield break;
                                }
                                else
                                {
                                    yield return new WaitForSeconds(2f);
                                }
                            }
                        }
                        // Runs after the polling ends without a confirmed opponent. It resets the
                        // state so the next attempt begins with a new join.
                        confirmed = false;
                        matchFound = false;
                        GameContext.EnemyPlayer = null;
                        remotePlayerSearching.SetActive(true);
                        remotePlayerDetails.SetActive(false);
                        yield return StartCoroutine(server.LeaveMatch());
                    }
                }
                else
                {
                    // A failed join waits 2 seconds before the next attempt.
                    yield return new WaitForSeconds(2f);
                }
            }
            // All five attempts used: leave any match, then fall back to a bot.
            yield return StartCoroutine(server.LeaveMatch());
            yield return SetBotOpponent_Routine();
        }
        else
        {
            yield return SetBotOpponent_Routine();
        }
    }

    /// <summary>
    /// Builds the human opponent from the join result. OpponentGenre true maps to Male, false to
    /// Female. IsMatchServer is true when ServerPlayer matches the local player's name. Each robot
    /// and card is added by its Id with Dictionary.Add, so a repeated Id throws.
    /// </summary>
    void LoadOpponentData(Dictionary<string, object> value)
    {
        //Player
        GameContext.EnemyPlayer = new Player();
        GameContext.EnemyPlayer.Name = value["OpponentName"].ToString();
        if ((bool)value["OpponentGenre"])
        {
            GameContext.EnemyPlayer.Sex = PlayerSexes.Male;
        }
        else
        {
            GameContext.EnemyPlayer.Sex = PlayerSexes.Female;
        }
        GameContext.EnemyPlayer.Class = (PlayerClasses)Convert.ToInt32(value["OpponentClass"]);
        GameContext.EnemyPlayer.Title = (PlayerTitles)Convert.ToInt32(value["OpponentTitle"]);
        GameContext.IsEnemyPlayerHuman = true;
        GameContext.IsMatchServer = (value["ServerPlayer"].ToString() == UserProfile.LocalPlayer.Name);

        //Robots
        GameContext.EnemyActiveTeam = new Team();
        GameContext.Enemy_RobotsConfiguration = new Dictionary<int, RobotConfiguration>();
        List<object> robots = (List<object>)value["Robots"];
        foreach (Dictionary<string, object> robot in robots)
        {
            RobotConfiguration config = new RobotConfiguration(Convert.ToInt32(robot["Id"]), true);
            config.ChestCardID = robot["ChestCard"].ToString();
            config.HeadCardID = robot["HeadCard"].ToString();
            config.LeftArmCardID = robot["LeftArmCard"].ToString();
            config.RightArmCardID = robot["RightArmCard"].ToString();
            config.LegsCardID = robot["LegsCard"].ToString();
            config.LeftRingCardID = robot["LeftHandCard"].ToString();
            config.RightRingCardID = robot["RightHandCard"].ToString();
            config.LeftWeaponCardID = robot["LeftShoulderCard"].ToString();
            config.RightWeaponCardID = robot["RightShoulderCard"].ToString();
            GameContext.Enemy_RobotsConfiguration.Add(config.RobotId, config);
            // A zero slot counts as empty. Robots fill slots 1 to 3 in list order, and any robot
            // after the third is configured but not placed on the team.
            if (GameContext.EnemyActiveTeam.Robot1 == 0)
            {
                GameContext.EnemyActiveTeam.Robot1 = config.RobotId;
            }
            else if (GameContext.EnemyActiveTeam.Robot2 == 0)
            {
                GameContext.EnemyActiveTeam.Robot2 = config.RobotId;
            }
            else if (GameContext.EnemyActiveTeam.Robot3 == 0)
            {
                GameContext.EnemyActiveTeam.Robot3 = config.RobotId;
            }
        }

        //Cards
        GameContext.Enemy_Cards = new Dictionary<string, InventoryCard>();
        List<object> cards = (List<object>)value["Cards"];
        foreach (Dictionary<string, object> card in cards)
        {
            InventoryCard carta = new InventoryCard();
            carta.Id = card["Id"].ToString();
            carta.TypeId = Convert.ToInt32(card["CardId"]);
            carta.Rarity = (Rarities)Convert.ToInt32(card["Rarity"]);
            carta.Slot = (SlotTypes)Convert.ToInt32(card["Slot"]);
            carta.PartProperties = new Dictionary<string, int>();
            if (card["PartProperties"] != null)
            {
                // Expects "key:value" pairs separated by commas, trimmed on both sides. For
                // example, "a: 5, b:2" gives {a=5, b=2}.
                string[] properties = card["PartProperties"].ToString().Split(',');
                foreach (string prop in properties)
                {
                    string[] keyValue = prop.Split(':');
                    carta.PartProperties.Add(keyValue[0].Trim(), int.Parse(keyValue[1].Trim()));
                }
            }
            GameContext.Enemy_Cards.Add(carta.Id, carta);
        }
    }

    /// <summary>
    /// Cancel button handler. The leave runs as a coroutine because it waits on the server.
    /// </summary>
    public void CancelButton_Pressed()
    {
        StartCoroutine(LeaveMatch());
    }

    /// <summary>
    /// When logged in, it shows an exiting popup and waits for the server leave. In both cases it
    /// then returns to the "hub" scene.
    /// </summary>
    IEnumerator LeaveMatch()
    {
        if (SessionManager.Logged)
        {
            string popupMessage = ScriptLocalization.Get("Exiting");
            Utilities.CreateCenterPopup(popupMessage, PopupMessage.Type.MESSAGE_WITHOUT_BUTTON, PopupMessage.InfoType.SUCCESS);
            ServerManager server = new ServerManager();
            yield return server.LeaveMatch();
        } 
        LoadLevelManager.LoadScene(true, "hub");
    }
}
