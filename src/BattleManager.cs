/*
 * Runs one turn-based robot battle in a Unity scene. Start launches StartBattle_Routine, which
 * fades in, sets the scenery, initialises both teams, the timer and the GUI, hooks the lose and
 * time-over events, and starts polling Sync by name. Sync fetches the opponent's move through
 * ServerEmulator and starts DoRound once both teams are READY. DoRound decides the order and
 * results, either locally through Calculator or from the server, plays both movements, rolls
 * after-round effects and restarts polling. ExecuteMovement and the public Do* methods run the
 * animation coroutines that apply damage, status and buff changes, while EndBattle_Routine reports
 * the outcome, refreshes the static UserProfile and leaves the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using I2.Loc;

/// <summary>
/// Unity adds an AudioSource whenever this component is added, so the lazy AudioSource property
/// below always finds one and the READY sound can be played without a null check.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class BattleManager : MonoBehaviour
{
    #region Properties
    /// <summary>
    /// The local team manager and holds the local Robots on the battle.
    /// </summary>
    public BattleTeamManager localTeam;

    /// <summary>
    /// The enemy team manager and holds the enemy Robots on the battle.
    /// </summary>
    public BattleTeamManager enemyTeam;

    /// <summary>
    /// The server emulator.
    /// </summary>
    public ServerEmulator ServerEmulator;

    /// <summary>
    /// The batte timer.
    /// </summary>
    public BattleTimer batteTimer;

    /// <summary>
    /// The current movement.
    /// </summary>
    [HideInInspector]
    public MovementContainer CurrentMovement;

    /// <summary>
    /// The audio to player select a movement.
    /// </summary>
    [Header("Battle Audio")]
    public AudioClip PlayerReady;
    #endregion

    #region Private Properties
    /// <summary>
    /// The audio source of this gameObject.
    /// </summary>
    AudioSource _audioSource;

    /// <summary>
    /// Contains all Robots in battle
    /// </summary>
    List<Robot> _allRobots;
    #endregion

    #region Public Methods
    /// <summary>
    /// Gets the all robots in battle, including local and enemy teams.
    /// </summary>
    /// <value>The all robots.</value>
    public List<Robot> AllRobots
    {
        // Builds the combined list lazily, with local robots first and enemy robots after. Once
        // filled, the list is cached, so robots added to a team later only appear if the list is
        // empty at the time of the call.
        get
        {
            // An empty list is treated like a missing one and rebuilt. This makes the getter retry
            // while both teams still have no robots.
            if(_allRobots == null || _allRobots.Count == 0)
            {
                _allRobots = new List<Robot>();
                _allRobots.AddRange(localTeam.robots);
                _allRobots.AddRange(enemyTeam.robots);
            }
            return _allRobots;
        }
    }

    /// <summary>
    /// Removes the used backpack item.
    /// </summary>
    /// <param name="uniqueID">Unique I.</param>
    public void RemoveUsedBackpackItem(string uniqueID)
    {
        // The card id is dropped from the profile's card collection first. Then the backpack slot
        // that referenced it is blanked, so the used item disappears from both places.
        UserProfile.Cards.Remove(uniqueID);
        // Checks exactly six slots, so UserProfile.Backpack must hold at least six entries or
        // indexing fails.
        for(int i = 0; i < 6; i++)
        {
            if(UserProfile.Backpack[i] == uniqueID)
            {
                UserProfile.Backpack[i] = string.Empty;
                // Only the first slot holding this id is cleared. A duplicate of the same id in a
                // later slot stays in the backpack.
                break;
            }
        }
    }

    /// <summary>
    /// Reset this scene
    /// </summary>
    public void RestartScene()
    {
        //Since the instance of a scene singleton is destroyed, it won't load the player config.
        //But the local players is on the scene memory so it keeps the current config.

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// GameContext is static and outlives scenes, so an enemy movement left from a previous battle
    /// is cleared here. Otherwise it could be read by the first round of this battle.
    /// </summary>
    void Awake()
    {
        GameContext.EnemyPlayerMovement = null;
    }

    void Update()
    {

    }

    /// <summary>
    /// Start battle routine, it initialize the local and enemy teans and prepare the Gui manager.
    /// </summary>
    void Start()
    {
        // The battle only starts itself when no TrainingManager exists in the scene. With one
        // present, nothing in this class starts StartBattle_Routine.
        if(FindObjectOfType(typeof(TrainingManager)) == null)
        {
            StartCoroutine(StartBattle_Routine());   
        }
    }

    /// <summary>
    /// Cache for the BattleManagerGUI component on this same GameObject. It is filled on first use
    /// by the property below.
    /// </summary>
    BattleManagerGUI _bmGuiInstance;
    /// <summary>
    /// The battle manager GUI manager instance.
    /// </summary>
    /// <value>The instance.</value>
    BattleManagerGUI BattleManagerGUIInstance
    {
        get
        {
            // If the component is missing, the field stays null and GetComponent is retried on
            // every access. This is why DoPieceRobotDamage checks the property for null.
            if(_bmGuiInstance == null)
            {
                _bmGuiInstance = gameObject.GetComponent<BattleManagerGUI>();
            }
            return _bmGuiInstance;
        }
    }

    /// <summary>
    /// The order of steps matters. Each team gets this manager before its Init, the timer starts
    /// only after both teams are in, and events plus Sync are hooked only after the GUI is
    /// initialised, so no lose or time-over handler fires before the battle is set up.
    /// </summary>
    IEnumerator StartBattle_Routine()
    {
        FadeManager.FadeIn(1f, Color.black);
        // From here on, every climate state change also updates the climate sprite in the battle
        // GUI.
        ClimateManager.Instance.OnClimateStateChange_Event += BattleManagerGUIInstance.UpdateClimateSprite;
        ScenaryManager.Instance.ChangeToScenary(GameContext.SelectedScenaryName);

        // Gives the 1 second fade-in time to finish before the local team is placed.
        yield return new WaitForSeconds(1.5f);

        localTeam.BattleManager = this;
        localTeam.Init(UserProfile.ActiveTeam);

        // Waits the local team's own changeTime before bringing in the enemy. The enemy's
        // changeTime is then awaited before the timer starts.
        yield return new WaitForSeconds(localTeam.changeTime);

        enemyTeam.BattleManager = this;
        enemyTeam.Init(GameContext.EnemyActiveTeam);

        yield return new WaitForSeconds(enemyTeam.changeTime);

        batteTimer.Init();

        BattleManagerGUIInstance.Init();
        SubscribeEvents();
        // Sync is invoked by name, first after 5 seconds and then every 5 seconds. DoRound cancels
        // it by the same string and restarts it with a 3 second period, so renaming Sync breaks
        // both places.
        InvokeRepeating("Sync", 5, 5);
    }

    /// <summary>
    /// Subscribes the events from the local and enemy robots teams.
    /// </summary>
    void SubscribeEvents()
    {
        // Losing the local team ends the battle as a player loss. Both HUDs switch to TEAM_LOSE
        // first so neither side shows a pending move.
        this.localTeam.OnRobotsTeamLose += delegate ()
        {
            this.enemyTeam.hudManager.SetMovementState(BattleTeamManager.MovementStates.TEAM_LOSE);
            this.localTeam.hudManager.SetMovementState(BattleTeamManager.MovementStates.TEAM_LOSE);
            StartCoroutine(EndBattle_Routine(false));
        };

        // Losing the enemy team ends the battle as a player win, with the same HUD update as
        // above.
        this.enemyTeam.OnRobotsTeamLose += delegate ()
        {
            this.enemyTeam.hudManager.SetMovementState(BattleTeamManager.MovementStates.TEAM_LOSE);
            this.localTeam.hudManager.SetMovementState(BattleTeamManager.MovementStates.TEAM_LOSE);
            StartCoroutine(EndBattle_Routine(true));
        };

        // Running out of time is scored like a player loss. The stored enemy movement is cleared
        // before the end routine starts.
        this.batteTimer.OnTimeOver += delegate ()
        {
            this.enemyTeam.hudManager.SetMovementState(BattleTeamManager.MovementStates.TEAM_LOSE);
            this.localTeam.hudManager.SetMovementState(BattleTeamManager.MovementStates.TEAM_LOSE);

            GameContext.EnemyPlayerMovement = null;

            StartCoroutine(EndBattle_Routine(false));
        };
    }

    /// <summary>
    /// Returns to "castle" only when that was the last loaded level; every other value goes to
    /// "hub", both with a 1 second transition.
    /// </summary>
    public void BackToPreviousScene()
    {
        if(LoadLevelManager.LastLoadedLevel == "castle")
        {
            LoadLevelManager.LoadScene(true, "castle", 1f);
        }
        else
        {
            LoadLevelManager.LoadScene(true, "hub", 1f);
        }

        // Destroying the GameObject also stops every coroutine and repeating Invoke that this
        // component still has running.
        Destroy(gameObject);
    }

    /// <summary>
    /// Reports the result, refreshes the profile, shows the game-over screen with the money earned,
    /// and after 20 seconds returns to the previous scene. Server calls run one after another
    /// because each one is awaited with yield.
    /// </summary>
    IEnumerator EndBattle_Routine(bool playerWin)
    {
        ServerManager server = new ServerManager();
        // Money is sampled before any server call, so the reward is the difference after the
        // refresh. For example, 1200 before and 1450 after shows 250. Without a refresh, this
        // routine leaves GameMoney as it was, so the shown reward is 0 unless other code changed
        // it meanwhile.
        long oldMoney = UserProfile.GameMoney;

        // The tutorial only advances to step 17 on a win and never moves backwards. The local
        // value is set before the server is told.
        if(UserProfile.TutorialStep < 17 && playerWin)
        {
            // Set the tutorial step.
            UserProfile.TutorialStep = 17;
            yield return StartCoroutine(server.SetTutorialStep(17));
        }

        // Castle battles report the mission index as won or lost. The local mission record is then
        // updated with playerWin whatever the server replied.
        if(LoadLevelManager.LastLoadedLevel == "castle")
        {
            int currentMissionIndex = MissionsData.CurrentMissionNormalizedIndex;

            if (!playerWin)
            {
                yield return StartCoroutine(server.LooseMission(currentMissionIndex));
            }
            else
            {
                yield return StartCoroutine(server.WinMission(currentMissionIndex));
            }

            MissionsData.SetMissionCompleted(playerWin);
        }
        else if(SessionManager.Logged)
        {
            // Outside castle missions, match results are only sent for a logged-in session. A
            // guest battle makes no server call at all.
            if(playerWin)
            {
                yield return StartCoroutine(server.WinMatch());
            }
            else
            {
                yield return StartCoroutine(server.LooseMatch());
            }
        }

        // SessionManager.Logged is checked first, so server.Result is only read when a request was
        // actually sent. The result value must be a Dictionary<string, object> for the cast to
        // succeed.
        if(SessionManager.Logged && server.ServerOk && server.Result.ErrorCode == ServerErrorCode.NoError)
        {
            UserProfile.FillWithServerData((Dictionary<string, object>)server.Result.Value);
        }

        // The 2 second pause comes between the profile refresh and the reading of the new money
        // value.
        yield return new WaitForSeconds(2);

        long newMoney = UserProfile.GameMoney;
        long rewardMoney = newMoney - oldMoney;

        BattleManagerGUIInstance.SetGameOverGUI(playerWin, rewardMoney);

        // The game-over GUI stays on screen for 20 seconds before the scene is left automatically.
        yield return new WaitForSeconds(20);

        BackToPreviousScene();
    }

    /// <summary>
    /// Does the round between the local and remote movements.
    /// </summary>
    /// <param name="local">The local movement.</param>
    /// <param name="remote">The remote movement.</param>
    /// <remarks>
    /// If there is no remote movement, it becomes default.
    /// </remarks>
    public IEnumerator DoRound(MovementContainer local, MovementContainer remote)
    {
        // Polling stops while the round runs, so a Sync tick cannot start a second DoRound for the
        // same moves. Polling resumes only at the end of a valid, non-surrender round.
        CancelInvoke("Sync");
        // Set to false when results cannot be registered or fetched. The round then ends by
        // leaving the match instead of playing the moves.
        bool roundValid = true;

		// If the player surrender, the rule is completed
		if(local.Type == MovementContainer.MovementTypes.SURRENDER)
		{
			// A surrender skips all result calculation. The local side is checked first, so if
			// both surrender, only the local surrender is executed.
			ExecuteMovement(local);
		}
		else if(remote.Type == MovementContainer.MovementTypes.SURRENDER)
		{
			ExecuteMovement(remote);
		}
		else
		{
	        // This game computes the round itself when it hosts the match or faces an AI.
	        // Otherwise it acts as a client and waits for the host's results.
	        if(GameContext.IsMatchServer || !GameContext.IsEnemyPlayerHuman)
			{
				// After this call, the code reads each sender robot's LatestRoundResult and
				// Calculator.LocalFirst as the outcome of the round.
				Calculator.RunServerMainRound(local, remote);

				// Against a human, the host publishes its results from its own point of view:
				// ServerIsFirst copies LocalFirst, the server result is the local robot's and the
				// client result is the remote robot's.
				if(GameContext.IsEnemyPlayerHuman)
				{
					ServerCalcResult calcs = new ServerCalcResult();
					calcs.ServerIsFirst = Calculator.LocalFirst;
					calcs.ServerPlayerResult = local.SenderRobot.LatestRoundResult;
					calcs.ClientPlayerResult = remote.SenderRobot.LatestRoundResult;
				
					ServerManager server = new ServerManager();
					yield return StartCoroutine(server.RegisterResult(calcs));

					// Either a failed request or an error code marks the round invalid, so neither
					// game plays moves the other may not have received.
					if(!server.ServerOk || server.Result.ErrorCode != ServerErrorCode.NoError)
	                {
						roundValid = false;
					}
				}

			}
			else
			{
				ServerManager server = new ServerManager();

				// Polls for the host's results. After any error it waits 2 seconds, but it only
				// loops again while the error is ResultsNotSent. Any other error leaves the loop
				// with the round invalid.
				do
				{
					yield return StartCoroutine(server.GetResults());

					if(server.Result.ErrorCode != ServerErrorCode.NoError)
					{
						yield return new WaitForSeconds(2);
					}
				} while (server.Result.ErrorCode == ServerErrorCode.ResultsNotSent);

				roundValid = server.Result.ErrorCode == ServerErrorCode.NoError;

	            if(roundValid)
	            {
					ServerCalcResult calcResult = new ServerCalcResult(server.Result.Value.ToString());
					// The results are swapped into this client's view. The client's own robot
					// takes ClientPlayerResult and the remote robot takes ServerPlayerResult.
					local.SenderRobot.LatestRoundResult = calcResult.ClientPlayerResult;
					remote.SenderRobot.LatestRoundResult = calcResult.ServerPlayerResult;
					// ServerIsFirst describes the host's robot, so it is negated for the local
					// robot. For example, a true value means this client's robot goes second.
					Calculator.RunClientMainRound(local, remote, !calcResult.ServerIsFirst);
	            }
			}

			if(roundValid)
	        {
				MovementContainer first;
				MovementContainer second;

				// Both paths above leave the turn order in Calculator.LocalFirst. From here on,
				// first and second are used in place of local and remote.
				if(Calculator.LocalFirst)
				{
					first = local;
					second = remote;
				}
				else
				{
					first = remote;
					second = local;
				}

				// Plays the first robot attack 
				if(first.HasCard)
				{
					// Combo Card
					if(first.Card.TypeProperties.Id == 308)
					{
						// The combo card gets one extra hit before its card is shown. For example,
						// a ComboHits of 1 becomes 2 here, and MeleeAttack_Routine may add one
						// more, for 2 or 3 hits.
						first.Attack.ComboHits++;
					}

                    // Yielding on the card display makes the movement start only after the used
                    // card has been shown.
                    yield return MovementLogsManager.Instance.ShowUsedCard(first);
		        }

		        // Create a chat message from the log
		        MovementLogsManager.Instance.CreateMovementLog(first);

				// The first movement starts at once. Its animation coroutines keep running during
				// the wait that follows.
				ExecuteMovement(first);

                // The tutorial moves to step 13 after the first move, but never backwards.
                if(UserProfile.TutorialStep < 13)
                {
                    UserProfile.TutorialStep = 13;
                }

				// delaybetweenTurns is 3 seconds, which separates the two movements on screen.
				yield return new WaitForSeconds(delaybetweenTurns);

				// Plays the second robot attack
                if(!second.SenderRobot.IsDead)
                {
                    // While the tutorial is exactly at step 13, the second robot's result is
                    // overwritten to a critical hit for 50 damage. Step 14 is set below, so this
                    // only holds until the second robot acts.
                    if(UserProfile.TutorialStep == 13)
                    {
                        second.SenderRobot.LatestRoundResult.CriticalHit = true;
                        second.SenderRobot.LatestRoundResult.Damage = 50;
                    }

					if(first.Type != MovementContainer.MovementTypes.SURRENDER)
					{
						if(second.HasCard)
						{
	                        yield return MovementLogsManager.Instance.ShowUsedCard(second);
				        }

				        // Create a chat message from the log
				        MovementLogsManager.Instance.CreateMovementLog(second);

                        ExecuteMovement(second);

                        // Step 14 is reached only when the second robot was alive and acted.
                        if(UserProfile.TutorialStep < 14)
                        {
                            UserProfile.TutorialStep = 14;
                        }

						yield return new WaitForSeconds(delaybetweenTurns);
					}
				}

				// The after-round dice (climate, statuses) are rolled by both games of a match between players.
				SeedSharedDice(first.SenderRobot, second.SenderRobot);

				//After round effects
				if (!first.SenderRobot.IsDead)
				{
					// The coroutine is started by name, which passes a single argument. Unity runs
					// it at once up to its first yield, so the status actions and pending actions
					// are applied before the next line. Only its closing delay is not awaited. The
					// first robot is rolled before the second, which keeps the shared dice
					// sequence the same in both games.
					StartCoroutine("RunAfterRound", first);
				}
				if (!second.SenderRobot.IsDead)
				{
					StartCoroutine("RunAfterRound", second);
				}

                //After round Dead Tron Power
                if(second.SenderRobot.IsDead && !first.SenderRobot.IsDead && first.SenderRobot.Configuration.Properties.TronPowerCard == 617)
                {
                    // When one robot died and the survivor's TronPowerCard is 617, the survivor
                    // takes over the dead robot's TronPowerCard value. The two checks exclude each
                    // other because each needs the other robot to be alive.
                    first.SenderRobot.Configuration.Properties.TronPowerCard = second.SenderRobot.Configuration.Properties.TronPowerCard;
                }
                if(first.SenderRobot.IsDead && !second.SenderRobot.IsDead && second.SenderRobot.Configuration.Properties.TronPowerCard == 617)
                {
                    second.SenderRobot.Configuration.Properties.TronPowerCard = first.SenderRobot.Configuration.Properties.TronPowerCard;
                }

                // A 1 second pause happens only when Calculator reports that after-round effects
                // took place.
                if(Calculator.DoAfterRoundEffects(first, second))
                {
                    yield return new WaitForSeconds(1f);
                }

				// Update robot's HUD guis status
				UpdateRobotHud(first.SenderRobot);
				UpdateRobotHud(second.SenderRobot);

				// Both teams go back to WAITING, so the next round needs both of them to become
				// READY again.
				SetLocalPlayerMovementState(BattleTeamManager.MovementStates.WAITING);
				SetRemotePlayerMovementState(BattleTeamManager.MovementStates.WAITING);

				// Disable all logs description
				MovementLogsManager.Instance.DisableLogsDescriptions();

				// Both stored moves are cleared, so the next round is played only with moves
				// chosen after this one.
				GameContext.EnemyPlayerMovement = null;
				GameContext.PlayerMovement = null;

				// Polling restarts immediately and then runs every 3 seconds, faster than the 5
				// seconds used at battle start.
				InvokeRepeating("Sync", 0f, 3f);

			}
			else
			{
				// An invalid round ends the match. The game leaves it on the server and shows a
				// localized popup with the enemy name. Sync is not restarted, so the battle stays
				// frozen until OK sends the player back.
				ServerManager server = new ServerManager();
				yield return StartCoroutine(server.LeaveMatch());
				
				PopupMessage popUp = Utilities.CreateCenterPopup(string.Format(ScriptLocalization.Get("Remote_Disconected"), GameContext.EnemyPlayer.Name), PopupMessage.Type.MESSAGE_OK_BUTTON, PopupMessage.InfoType.FAIL);
				popUp.OnOKEvent += delegate()
	            {
					BackToPreviousScene();
	            };
	        }
		}
	}

	/// <summary>
	/// Against a player both games roll the same dice themselves, so both seed them alike from the
	/// two robots' energies, which they share.
	/// </summary>
	void SeedSharedDice(Robot first, Robot second)
	{
		if (GameContext.IsEnemyPlayerHuman)
		{
			// Both games get the same seed because it depends only on the two shared energies, in
			// first and second order. For example, energies 250 and 120 give 250*1000+120 =
			// 250120. Against an AI the random state is left as it is. The cast to int drops any
			// fraction.
			Random.InitState((int)(first.CurrentEnergy * 1000 + second.CurrentEnergy));
		}
	}

	/// <summary>
	/// Runs the after round moments.
	/// </summary>
	IEnumerator RunAfterRound(MovementContainer movement)
	{
        // Queues the sender's after-round effects as pending actions tagged with its current
        // Rounds value, then processes them through Calculator. Random rolls here use the state
        // seeded by SeedSharedDice.
        bool afterRoundResult = false;

        //After round tron power
        switch(movement.SenderRobot.Configuration.Properties.TronPowerCard)
        {
            // Random.Range with ints excludes its upper bound, so values 0 to 29 out of 0 to 99
            // give this a 30% chance to queue a reset of an existing primary status.
            case 602:
                //Random change status on after round
                if(movement.SenderRobot.PrimaryStatus != RobotStatus.None && Random.Range(0, 100) < 30)
                {
                    movement.SenderRobot.AddPendingAction(movement.SenderRobot.Rounds, "primary_status:" + (int)RobotStatus.None);
                }
                break;
        }

        //After round status
        switch (movement.SenderRobot.PrimaryStatus)
        {
            // Infection changes energy by one eighth of the current energy, truncated toward zero.
            // It is a gain with TronPowerCard 623 and a loss otherwise. For example, 200 energy
            // gives +25 or -25.
            case RobotStatus.Infected:
                if(movement.SenderRobot.Configuration.Properties.TronPowerCard == 623)
                {
                    movement.SenderRobot.AddPendingAction(movement.SenderRobot.Rounds, "restore_energy:" + (int)(movement.SenderRobot.CurrentEnergy * (1f / 8f)));
                }else
                {
                    movement.SenderRobot.AddPendingAction(movement.SenderRobot.Rounds, "restore_energy:" + (int)(-movement.SenderRobot.CurrentEnergy * (1f / 8f)));
                }

                break;
            // A bad infection uses one sixteenth. For example, 200 energy gives 12.5, truncated to
            // +12 or -12.
            case RobotStatus.BadlyInfected:
                if(movement.SenderRobot.Configuration.Properties.TronPowerCard == 623)
                {
                    movement.SenderRobot.AddPendingAction(movement.SenderRobot.Rounds, "restore_energy:" + (int)(movement.SenderRobot.CurrentEnergy * (1f / 16f)));
                }else
                {
                    movement.SenderRobot.AddPendingAction(movement.SenderRobot.Rounds, "restore_energy:" + (int)(-movement.SenderRobot.CurrentEnergy * (1f / 16f)));
                }

                break;
            // Overheating always drains one twentieth. For example, 200 energy queues -10.
            case RobotStatus.Overheated:
                movement.SenderRobot.AddPendingAction(movement.SenderRobot.Rounds, "restore_energy:" + (int)(movement.SenderRobot.CurrentEnergy * (-1f / 20f)));

                break;
            // An oil leak drains 3%. For example, 200 energy queues -6.
            case RobotStatus.OilLeaking:
                movement.SenderRobot.AddPendingAction(movement.SenderRobot.Rounds, "restore_energy:" + (int)(movement.SenderRobot.CurrentEnergy * -0.03f));

                break;
            // 33 of the 100 possible values, so there is a 33% chance to queue the return to no
            // status.
            case RobotStatus.Off:
                if(Random.Range(0, 100) < 33)
                {
                    // Restart
                    movement.SenderRobot.AddPendingAction(movement.SenderRobot.Rounds, "primary_status:" + (int)RobotStatus.None);
                }

                break;
            // Same 33% roll as Off, here for leaving the Frozen status.
            case RobotStatus.Frozen:
                if(Random.Range(0, 100) < 33)
                {
                    // Thaw
                    movement.SenderRobot.AddPendingAction(movement.SenderRobot.Rounds, "primary_status:" + (int)RobotStatus.None);
                }

                break;
        }

        // The pause only happens when Calculator reports that pending actions were processed.
        afterRoundResult = Calculator.DoRobotPendingActions(movement.SenderRobot);

        if(afterRoundResult)
        {
            yield return new WaitForSeconds(delaybetweenTurns);
        }
    }
	#endregion

    /// <summary>
    /// Seconds between the two movements of a round, and after a robot's after-round actions.
    /// </summary>
    float delaybetweenTurns = 3;

    /// <summary>
    /// Run and sync all system pieces.
    /// </summary>
    public void Sync()
    {
        // The opponent's move is only requested while the enemy team still stands. ServerEmulator
        // receives this manager so it can hand the move back.
        if(!enemyTeam.IsDead)
        {
            ServerEmulator.GetOpponentMovements(this);
        }
        else
        {
            GameContext.EnemyPlayerMovement = null;
        }

        // A dead active robot is replaced by another from the team, but only while the local team
        // as a whole is still alive.
        if(localTeam.currentRobot.IsDead && !localTeam.IsDead)
        {
            // Check for other robot to change
            localTeam.GetAGoodRobotOnTheTeam();
        }

        // DoRound runs up to its CancelInvoke synchronously inside StartCoroutine, so further Sync
        // ticks are stopped before they can start a second round.
        if(enemyTeam.CurrentMovementState == BattleTeamManager.MovementStates.READY && localTeam.CurrentMovementState == BattleTeamManager.MovementStates.READY)
        {
            StartCoroutine(DoRound(GameContext.PlayerMovement, GameContext.EnemyPlayerMovement));
        }
    }

    /// <summary>
    /// Sends the local movement to server.
    /// </summary>
    /// <param name="movement">The movement to send.</param>
    public void PostLocalMovementToServer(MovementContainer movement)
    {
        // Hands the chosen local movement to ServerEmulator together with this manager.
        ServerEmulator.SendLocalMovement(this, movement);
    }

    /// <summary>
    /// Gets the audio source.
    /// </summary>
    /// <value>The audio source.</value>
    AudioSource AudioSource
    {
        get
        {
            if(_audioSource == null)
            {
                // RequireComponent guarantees a component is present. The field only caches it
                // after the first lookup.
                _audioSource = GetComponent<AudioSource>();
            }
            return _audioSource;
        }
    }

    /// <summary>
    /// Sets the state of the local player movement and update the gui.
    /// </summary>
    /// <param name="state">The state to set.</param>
    public void SetLocalPlayerMovementState(BattleTeamManager.MovementStates state)
    {
        // In the tutorial, becoming READY at step 9 advances it to step 10.
        if(UserProfile.TutorialStep == 9 && state == BattleTeamManager.MovementStates.READY)
        {
            UserProfile.TutorialStep = 10;
        }

        // The ready sound replaces whatever clip the source held before and restarts it.
        if (state == BattleTeamManager.MovementStates.READY)
        {
        	AudioSource.clip = PlayerReady;
            AudioSource.Play ();
        }
        localTeam.SetMovementState(state);
    }

    /// <summary>
    /// Sets the state of the remote player movement and update the gui.
    /// </summary>
    /// <param name="state">The state to set.</param>
    public void SetRemotePlayerMovementState(BattleTeamManager.MovementStates state)
    {
        // The remote side plays the same ready sound, but has no tutorial step.
        if (state == BattleTeamManager.MovementStates.READY)
        {
            AudioSource.clip = PlayerReady;
            AudioSource.Play ();
        }
        enemyTeam.SetMovementState(state);
    }

    /// <summary>
    /// Executes a movement type.
    /// </summary>
    /// <param name="movement">The movement to be executed.</param>
    public void ExecuteMovement(MovementContainer movement)
    {
		// Plays one movement by type and refreshes the HUD of the sender and, when there is one,
		// of its opponent.
		switch(movement.Type)
		{
            case MovementContainer.MovementTypes.CHAT_MESSAGE:
                // Only remote chat messages are shown as holograms. Local messages do nothing
                // here.
                if(movement.ChatMessage.IsRemoteMessage)
                {
                    ChatManager.Instance.OnHologramMessageReceived(movement.ChatMessage);
                }
                break;
            // An attack has three outcomes: a sender prevented from moving only shows its status,
            // an attack at an opponent that is out of the field shows MISS unless it is a SELF
            // card, and any other attack is handed to the card rules.
            case MovementContainer.MovementTypes.ATTACK:
                //Overheated and Off robots miss their turns
                if(movement.SenderRobot.LatestRoundResult.ReasonNotMove != null)
                {
                    DamageLabelManager.Instance.AddChangeStatusLabel(movement.SenderRobot, movement.SenderRobot.PrimaryStatus);
                }
                else if(movement.GetOpponent().SecondaryStatus == RobotStatus.OutOfField && movement.Card.TypeProperties.AttackType != AttackTypes.SELF)
                {
                    DamageLabelManager.Instance.AddLabel(movement.SenderRobot, "MISS", Color.red, DamageLabel.Directions.NONE);
                }
                else
                {
                    // The receiver is re-read from its team, so an attack aimed at a robot that
                    // was swapped out earlier in the round lands on the robot that is now current.
                    movement.Attack.Receiver = movement.Attack.Receiver.MyTeam.currentRobot;
                    CardRulesManager.ExecuteCardRule(this, movement);
                    localTeam.SetMovementState(BattleTeamManager.MovementStates.RUNING_MOVEMENT);
                    enemyTeam.SetMovementState(BattleTeamManager.MovementStates.RUNING_MOVEMENT);
                }
                break;
            // Items follow the same three outcomes as attacks. A used item leaves the sender's
            // backpack only when the card rule actually ran.
            case MovementContainer.MovementTypes.ITEM:
                //Overheated and Off robots cannot use items
                if(movement.SenderRobot.LatestRoundResult.ReasonNotMove != null)
                {
                    DamageLabelManager.Instance.AddChangeStatusLabel(movement.SenderRobot, movement.SenderRobot.PrimaryStatus);
                }
                else if(movement.GetOpponent().SecondaryStatus == RobotStatus.OutOfField && movement.Card.TypeProperties.AttackType != AttackTypes.SELF)
                {
                    DamageLabelManager.Instance.AddLabel(movement.SenderRobot, "MISS", Color.red, DamageLabel.Directions.NONE);
                }
                else
                {
                    movement.Item.Receiver = movement.Item.Receiver.MyTeam.currentRobot;
                    CardRulesManager.ExecuteCardRule(this, movement);
                    localTeam.SetMovementState(BattleTeamManager.MovementStates.RUNING_MOVEMENT);
                    enemyTeam.SetMovementState(BattleTeamManager.MovementStates.RUNING_MOVEMENT);

                    // A used item is removed from its backpack slot (the player's also from the profile's cards);
                    // a human opponent's game removes its own.
                    if(!movement.SenderRobot.Configuration.IsEnemy)
                        RemoveUsedBackpackItem(movement.Card.Id);
                    else if(!GameContext.IsEnemyPlayerHuman)
                        GameContext.EnemyBackpack = System.Array.ConvertAll(GameContext.EnemyBackpack, id => id == movement.Card.Id ? null : id);
                }                
                break;
            // The change is sent to whichever team owns the sender, chosen by IsEnemy.
            case MovementContainer.MovementTypes.ROBOT_CHANGE:
                //Overheated and Off robots cannot change
                if(movement.SenderRobot.LatestRoundResult.ReasonNotMove != null)
                {
                    DamageLabelManager.Instance.AddChangeStatusLabel(movement.SenderRobot, movement.SenderRobot.PrimaryStatus);
                }
                else
                {
                    // The sender itself is passed to ChangeToReserveRobot.
                    if(movement.SenderRobot.Configuration.IsEnemy)
                        enemyTeam.ChangeToReserveRobot(movement.SenderRobot);
                    else
                        localTeam.ChangeToReserveRobot(movement.SenderRobot);
                    
                    localTeam.SetMovementState(BattleTeamManager.MovementStates.RUNING_MOVEMENT);
                    enemyTeam.SetMovementState(BattleTeamManager.MovementStates.RUNING_MOVEMENT);
                }
                break;
            case MovementContainer.MovementTypes.SURRENDER:
                // Surrendering switches the sender Off. Its IsEnemy flag becomes playerWin, so an
                // enemy surrender is a player win.
                movement.SenderRobot.PrimaryStatus = RobotStatus.Off;
                StartCoroutine(EndBattle_Routine(movement.SenderRobot.Configuration.IsEnemy));
                break;
		}
        UpdateRobotHud(movement.SenderRobot);
        // The opponent's HUD is only refreshed when GetOpponent returns a robot.
        if(movement.GetOpponent() != null)
            UpdateRobotHud(movement.GetOpponent());
	}

    /// <summary>
    /// Updates the robots huds.
    /// </summary>
    /// <param name="robot">Robot to be updated.</param>
    public void UpdateRobotHud(Robot robot)
    {
        // A null robot is ignored. Otherwise name, life bar, state and buffs are all refreshed.
        if(robot != null)
        {
            BattleManagerGUIInstance.UpdateRobotName(robot);
            BattleManagerGUIInstance.UpdateRobotLifebar(robot);
            BattleManagerGUIInstance.UpdateRobotState(robot);
            BattleManagerGUIInstance.UpdateRobotBuffs(robot);

            // Only local robots drive the labels of the circle menu.
            if(!robot.Configuration.IsEnemy)
            {
                UserMenuManager.Instance.UpdateCircleMenuLabels(robot);
            }
        }
    }

    /// <summary>
    /// Check for a new status change message in the robot's latest round result calc and apply to the opponent robot.
    /// </summary>
    /// <example>
    /// When a robot use a card that changes the opponent robot to a invalid state, this round is cancelled.
    /// Ex: robot A use a card that change the robot B to Frozen, so the robot B become Frozen and don't make is rule.
    /// </example>
    void CheckStatusChanges(Robot robot, RobotPart opponentPart)
    {
        //Check for a new status change message in the robot's latest round result calc
        if(robot.LatestRoundResult.OpponentChangedStatus != null)
        {   
            //Set the new state in the opponent robot
            if(opponentPart.MyRobot.PrimaryStatus != robot.LatestRoundResult.OpponentChangedStatus)
            {
                // Each of the three status changes applies only when the result carries a value
                // that differs from the current status. For example, a Frozen change on an already
                // Frozen robot shows no label.
                opponentPart.MyRobot.PrimaryStatus = robot.LatestRoundResult.OpponentChangedStatus.Value;
                BattleManagerGUIInstance.UpdateRobotState(opponentPart.MyRobot);
                DamageLabelManager.Instance.AddChangeStatusLabel(opponentPart.MyRobot, robot.LatestRoundResult.OpponentChangedStatus.Value);
            }
        }

        //Check for a new secondary status change message in the robot's latest round result calc
        if(robot.LatestRoundResult.OpponentChangedSecondaryStatus != null)
        {
            //Set the new secondary state in the opponent robot
            if(opponentPart.MyRobot.SecondaryStatus != robot.LatestRoundResult.OpponentChangedSecondaryStatus)
            {
                // A secondary status change only shows a label. Unlike the primary status, the
                // robot's state in the GUI is not refreshed.
                opponentPart.MyRobot.SecondaryStatus = robot.LatestRoundResult.OpponentChangedSecondaryStatus.Value;
                DamageLabelManager.Instance.AddChangeSecondaryStatusLabel(opponentPart.MyRobot, robot.LatestRoundResult.OpponentChangedSecondaryStatus.Value);
            }
        }

        //Check for a new status change message in the robot's latest round result calc
        if(robot.LatestRoundResult.ChangedStatus != null)
        {
            //Set the new state in the robot itself
            if(robot.PrimaryStatus != robot.LatestRoundResult.ChangedStatus)
            {
                // Changes to the sender's own status are applied last, after both changes to the
                // opponent.
                robot.PrimaryStatus = robot.LatestRoundResult.ChangedStatus.Value; 
                BattleManagerGUIInstance.UpdateRobotState(robot);
                DamageLabelManager.Instance.AddChangeStatusLabel(robot, robot.LatestRoundResult.ChangedStatus.Value);
            }
        }
    }

	/// <summary>
	/// Does the piece robot damage.
	/// </summary>
	public void DoPieceRobotDamage(Robot robot, RobotPart opponentPart)
	{
        // The label is added before the damage is applied, and the status changes follow the
        // damage.
        DamageLabelManager.Instance.AddDamage(robot, opponentPart);
        
        // The damage is applied both to the hit part and to its robot's total; a miss (-1) takes nothing.
        opponentPart.ApplyDamage(System.Math.Max(robot.LatestRoundResult.Damage, 0f));
        opponentPart.MyRobot.ApplyDamage(System.Math.Max(robot.LatestRoundResult.Damage, 0f));
        CheckStatusChanges(robot, opponentPart);

		// The GUI component may be missing, in which case the life bar is not refreshed.
		if(BattleManagerGUIInstance != null)
        {
            BattleManagerGUIInstance.UpdateRobotLifebar(opponentPart.MyRobot);
        }
	}

    public void DoPieceRobotDamage(Robot robot, RobotPart opponentPart, float damage)
    {
        // Exactly 0 is shown as MISS. Any other value, negative included, is shown as a number and
        // applied without clamping.
        string damageText = damage == 0 ? "MISS" : damage.ToString();
        DamageLabelManager.Instance.AddLabel(robot, damageText, Color.red, DamageLabel.Directions.NONE);

        opponentPart.ApplyDamage(damage);
        opponentPart.MyRobot.ApplyDamage(damage);

        if(BattleManagerGUIInstance != null)
        {
            BattleManagerGUIInstance.UpdateRobotLifebar(opponentPart.MyRobot);
        }
    }

    /// <summary>
    /// Instantiates a particle effect on the target position and rotation.
    /// </summary>
    /// <returns>The visual effect.</returns>
    BattleParticleEffect ExecuteVisualEffect(EffectTypes effectType, Transform targetTransform, AttackContainer attack = null)
	{
        // No particle is created for None, and null is returned. ShooterAttack_Routine reads the
        // returned object at once, so shooter cards need an effect other than None.
        if(effectType == EffectTypes.None)
        {
            return null;
        }
        else
        {
            return PrefabsInstantiator.Instance.NewBattleParticleEffect(effectType, targetTransform.position, targetTransform.rotation);
        }
    }

    /// <summary>
    /// Gets the type of the effect position.
    /// </summary>
    /// <returns>The effect position type.</returns>
    BattleParticleEffect.PositionTypes GetEffectPositionType(EffectTypes effectType)
    {
        // Reads the position type from the effect's prefab. None and missing prefabs both fall
        // back to ANY, which sends every caller to its default target.
        if(effectType == EffectTypes.None)
        {
            return BattleParticleEffect.PositionTypes.ANY;
        }
        else
        {
            GameObject effectPrefab = PrefabsInstantiator.Instance.GetParticleEffectPrefab(effectType);

            if(effectPrefab != null)
            {
                return effectPrefab.GetComponent<BattleParticleEffect>().positionType;
            }
            else
            {
                // A missing prefab is logged as an error instead of thrown, so the attack still
                // plays without its effect position.
                Debug.LogError("O efeito " + effectType + " não foi implementado!!");
                return BattleParticleEffect.PositionTypes.ANY;
            }
        }
    }

    /// <summary>
    /// Plays the visual effect of the specified movement, selecting a specific type of routine to run
    /// </summary>
    /// <param name="movement">The movement to handle.</param>
    public void DoAttackEffect(MovementContainer movement, float delay = 0)
    {
        // The receiver is re-read from its team, as in ExecuteMovement. Receivers with no team are
        // left as they are.
        if(movement.Attack.Receiver.MyTeam != null)
        {
            movement.Attack.Receiver = movement.Attack.Receiver.MyTeam.currentRobot;
        }

        // Attack types other than these four start no routine at all.
        switch(movement.Card.TypeProperties.AttackType)
        {
            case AttackTypes.MELEE:
                DoMeleeAttack(movement, delay);
                break;
            case AttackTypes.SELF:
                DoSelfAttack(movement, delay);
                break;
            case AttackTypes.OPPONENT:
                DoOpponentAttack(movement, delay);
                break;
            case AttackTypes.SHOOTER:
                DoShooterAttack(movement, delay);
                break;
        }
    }

	//-----------------------------------------------------------------------------

    /// <summary>
    /// Does the melee attack.
    /// </summary>
    void DoMeleeAttack(MovementContainer movement, float delay)
    {
        StartCoroutine(MeleeAttack_Routine(movement, delay));
    }

    /// <summary>
    /// Melee routine.
    /// </summary>
    IEnumerator MeleeAttack_Routine(MovementContainer movement, float delay)
    {
        yield return new WaitForSeconds(delay);

		// TransformDirection applies only this manager's rotation, not its position or scale. All
		// positions in this routine are therefore rotated alike.
		Vector3 origPosition = transform.TransformDirection(movement.SenderRobot.transform.position);
        // When no slot was chosen, the attack aims at the MIDDLE part.
        SlotTypes targeSlot = (movement.Attack.TargetSlot == SlotTypes.None ? SlotTypes.MIDDLE : movement.Attack.TargetSlot);
        RobotPart targetRobotPiece = movement.Attack.Receiver.GetRobotPart(targeSlot);

		Vector3 targetPosition = transform.TransformDirection(targetRobotPiece.myTransform.position);
		// The offset between the sender's attack point and its root is subtracted, so the attack
		// point, not the root, ends up on the target part. For example, an attack point 1 unit to
		// the right of the root puts the root 1 unit left of the part.
		targetPosition -= transform.TransformDirection(movement.SenderRobot.attackTransform.position) - origPosition;
        Vector3 targetRobotCenter = transform.TransformDirection(movement.Attack.Receiver.centerTransform.position);
		Vector3 centerOffset = transform.TransformDirection(movement.SenderRobot.centerTransform.position) - transform.TransformDirection(movement.SenderRobot.transform.position);
		// Where the sender's center will be once the dash ends, used to frame both robots.
		Vector3 senderRobotCenter = targetPosition + centerOffset;
        
		// The camera closes in on the midpoint between the two robots' centers.
		Vector3 cameraClosePosition = (targetRobotCenter + senderRobotCenter) / 2;

        CameraEffects.Instance.DoCloseEffect(cameraClosePosition);

        BattleParticleEffect.PositionTypes effectPosType = GetEffectPositionType(movement.Card.TypeProperties.Effect);
        
        Transform targetTransform;

        // The effect lands on the receiver's bottom or center when the prefab asks for it, and on
        // the hit part in every other case.
        switch(effectPosType)
        {
            case BattleParticleEffect.PositionTypes.BOTTOM:
                targetTransform = movement.Attack.Receiver.bottomTransform;
                break;

            case BattleParticleEffect.PositionTypes.CENTER:
                targetTransform = movement.Attack.Receiver.centerTransform;
                break;

            default:
                targetTransform = targetRobotPiece.myTransform;
                break;
        }

        int frontSortingOrder = 10;
        // The sender is drawn in front at order 10 during the dash. The returned order is restored
        // at the end of the routine.
        int orginalSortingOrder = Utilities.SetSpritesSortingOrder(movement.SenderRobot.gameObject, frontSortingOrder);

		iTween.MoveTo(movement.SenderRobot.gameObject, targetPosition, 0.5f);
        movement.SenderRobot.robotAnimation.PlayTransitionAnimation(AnimatorParameters.DashToFront.ToString());

        // Hits begin 0.3 seconds into the 0.5 second dash.
        yield return new WaitForSeconds(0.3f);

        int comboHits = movement.Attack.ComboHits;

        //Each attack on combo has 50% chance to hit
        if(movement.Card.TypeProperties.Id == 308)
        {
            SeedSharedDice(movement.SenderRobot, movement.Attack.Receiver);
            // Against a human, the dice are reseeded first so both games add the same 0 or 1 extra
            // hit. Random.Range with ints excludes 2.
            comboHits += Random.Range(0, 2);
        }

        // Plays consecutive AnimatorParameters values from Attack1, one per hit. For example, 3
        // hits play Attack1 and the next two members, so those members must follow Attack1 in
        // order. With 0 hits the loop never runs.
        for(int i = (int)AnimatorParameters.Attack1; i < comboHits + (int)AnimatorParameters.Attack1; i++)
        {
            // Once the receiver dies, the remaining hits are skipped without any wait.
            if(!movement.Attack.Receiver.IsDead)
            {
                AnimatorParameters robotAttackAnimation = (AnimatorParameters)i;
                movement.SenderRobot.robotAnimation.PlayForcedAnimation(robotAttackAnimation.ToString());

                yield return new WaitForSeconds(0.2f);
                
                ExecuteVisualEffect(movement.Card.TypeProperties.Effect, targetTransform);
                
                targetRobotPiece.MyRobot.robotAnimation.PlayForcedAnimation(AnimatorParameters.Idle.ToString());

                yield return null;

                // Each hit applies the full LatestRoundResult.Damage and the property changes
                // again. For example, 3 hits of 40 deal 120.
                DoPieceRobotDamage(movement.SenderRobot, targetRobotPiece);
                DoChangeProperties(movement);
                CameraEffects.Instance.DoShakeEffect(0.3f);

                yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));
            }
        }

        movement.SenderRobot.robotAnimation.PlayForcedAnimation(AnimatorParameters.DashToBack.ToString());

        yield return new WaitForSeconds(0.1f);

		// The return dash takes 1 second, and the wait below lets it finish before the sorting
		// order is restored.
		iTween.MoveTo(movement.SenderRobot.gameObject, origPosition, 1);

        yield return new WaitForSeconds(1f);


        Utilities.SetSpritesSortingOrder(movement.SenderRobot.gameObject, orginalSortingOrder);
    }

    /// <summary>
    /// Does the self attack.
    /// </summary>
    void DoSelfAttack(MovementContainer movement, float delay)
    {
        StartCoroutine(SelfAttack_Routine(movement, delay));
    }

    /// <summary>
    /// Self routine.
    /// </summary>
    IEnumerator SelfAttack_Routine(MovementContainer movement, float delay)
    {
        yield return new WaitForSeconds(delay);

        // A self attack deals no damage. It only plays the effect on the sender and applies
        // property changes.
        CameraEffects.Instance.DoCloseEffect(movement.SenderRobot.centerTransform.position);

        BattleParticleEffect.PositionTypes effectPosType = GetEffectPositionType(movement.Card.TypeProperties.Effect);
        
        Transform targetTransform;

        switch(effectPosType)
        {
            case BattleParticleEffect.PositionTypes.BOTTOM:
                targetTransform = movement.SenderRobot.bottomTransform;
                break;

            default:
                targetTransform = movement.SenderRobot.centerTransform;
                break;
        }

        movement.SenderRobot.robotAnimation.PlayTransitionAnimation(AnimatorParameters.DistantAttack.ToString());

        // Both waits add up to 0.8 seconds between the animation and the effect.
        yield return new WaitForSeconds(0.5f);

        yield return new WaitForSeconds(0.3f);

        ExecuteVisualEffect(movement.Card.TypeProperties.Effect, targetTransform);

        DoChangeProperties(movement);

        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Do the change the robot and Battle GUI properties.
    /// </summary>
    void DoChangeProperties(MovementContainer movement)
    {
        // Applies each change in the sender's result to its own buffs and labels it. The values
        // are truncated to int.
        foreach(string statusName in movement.SenderRobot.LatestRoundResult.ChangedProperties.Keys)
        {
            int changedValue = (int)movement.SenderRobot.LatestRoundResult.ChangedProperties[statusName];

            // With TronPowerCard 609, a negative change to the robot is skipped and shown as MISS.
            if(changedValue < 0 && movement.SenderRobot.Properties.TronPowerCard == 609)
            {
                DamageLabelManager.Instance.AddLabel(movement.SenderRobot, "MISS", Color.green, DamageLabel.Directions.UP);
                continue;
            }

            // Unknown keys change no buff, but still get an up or down label.
            switch(statusName)
            {
                case "batk":
                    movement.SenderRobot.BuffAttack += changedValue;
                    break;
                
                case "bratk":
                    movement.SenderRobot.BuffRunicAttack += changedValue;
                    break;

                case "brdef":
                    movement.SenderRobot.BuffRunicDefense += changedValue;
                    break;

                case "bdef":
                    movement.SenderRobot.BuffDefense += changedValue;
                    break;

                case "bmob":
                    movement.SenderRobot.BuffMobility += changedValue;
                    break;

                case "bdur":
                    movement.SenderRobot.BuffDurability += changedValue;
                    break;
            }

            // A change of 0 gets no label.
            if(changedValue > 0)
            {
                DamageLabelManager.Instance.AddLabel(movement.SenderRobot, "STATUS_UP", Color.green, DamageLabel.Directions.UP);
            }

            if(changedValue < 0)
            {
                DamageLabelManager.Instance.AddLabel(movement.SenderRobot, "STATUS_DOWN", Color.red, DamageLabel.Directions.DOWN);
            }
        }

        // Buffs are refreshed whenever the result has entries, even if all of them were skipped.
        if(movement.SenderRobot.LatestRoundResult.ChangedProperties.Count > 0)
        {
            BattleManagerGUIInstance.UpdateRobotBuffs(movement.SenderRobot);
        }

        // Only defense, runic defense and mobility can be changed on the opponent. The label
        // colours are reversed, so an opponent buff shows red.
        foreach(string statusName in movement.SenderRobot.LatestRoundResult.OpponentChangedProperties.Keys)
        {
            int changedValue = (int)movement.SenderRobot.LatestRoundResult.OpponentChangedProperties[statusName];

            // The opponent's own TronPowerCard 609 blocks negative changes to the opponent.
            if(changedValue < 0 && movement.GetOpponent().Properties.TronPowerCard == 609)
            {
                DamageLabelManager.Instance.AddLabel(movement.GetOpponent(), "MISS", Color.red, DamageLabel.Directions.UP);
                continue;
            }

            switch(statusName)
            {
                case "bdef":
                    movement.GetOpponent().BuffDefense += changedValue;
                    break;

                case "brdef":
                    movement.GetOpponent().BuffRunicDefense += changedValue;
                    break;

                case "bmob":
                    movement.GetOpponent().BuffMobility += changedValue;
                    break;
            }

            if(changedValue > 0)
            {
                DamageLabelManager.Instance.AddLabel(movement.GetOpponent(), "STATUS_UP", Color.red, DamageLabel.Directions.UP);
            }

            if(changedValue < 0)
            {
                DamageLabelManager.Instance.AddLabel(movement.GetOpponent(), "STATUS_DOWN", Color.green, DamageLabel.Directions.DOWN);
            }
        }

        if(movement.SenderRobot.LatestRoundResult.OpponentChangedProperties.Count > 0)
        {
            BattleManagerGUIInstance.UpdateRobotBuffs(movement.GetOpponent());
        }
    }

    /// <summary>
    /// Does the opponent attack.
    /// </summary>
    void DoOpponentAttack(MovementContainer movement, float delay)
    {
        StartCoroutine(OpponentAttack_Routine(movement, delay));
    }

    /// <summary>
    /// Opponent routine.
    /// </summary>
    IEnumerator OpponentAttack_Routine(MovementContainer movement, float delay)
    {
        yield return new WaitForSeconds(delay);

        CameraEffects.Instance.DoCloseEffect(movement.SenderRobot.centerTransform.position);

        // When no slot was chosen, the damage goes to the MIDDLE part.
        SlotTypes targeSlot = (movement.Attack.TargetSlot == SlotTypes.None ? SlotTypes.MIDDLE : movement.Attack.TargetSlot);
        RobotPart targetRobotPiece = movement.Attack.Receiver.GetRobotPart(targeSlot);

        BattleParticleEffect.PositionTypes effectPosType = GetEffectPositionType(movement.Card.TypeProperties.Effect);
        
        Transform targetTransform;

        switch(effectPosType)
        {
            case BattleParticleEffect.PositionTypes.BOTTOM:
                targetTransform = movement.Attack.Receiver.bottomTransform;
                break;

            // SHOOTER effects start at the sender's aimed shooter point instead of on the
            // receiver.
            case BattleParticleEffect.PositionTypes.SHOOTER:
                movement.SenderRobot.SetShooterDirection();
                targetTransform = movement.SenderRobot.shooterTransform;
                break;

            default:
                targetTransform = movement.Attack.Receiver.centerTransform;
                break;
        }

        movement.SenderRobot.robotAnimation.PlayTransitionAnimation(AnimatorParameters.DistantAttack.ToString());

        yield return new WaitForSeconds(0.5f);

        yield return new WaitForSeconds(0.3f);

        ExecuteVisualEffect(movement.Card.TypeProperties.Effect, targetTransform);

        // Only Physical and Runic cards deal damage here. Other categories only change properties.
        if(movement.Card.TypeProperties.SkillCategory == SkillCategories.Physical ||
        movement.Card.TypeProperties.SkillCategory == SkillCategories.Runic)
        {
            DoPieceRobotDamage(movement.SenderRobot, targetRobotPiece);
        }

        DoChangeProperties(movement);

        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Does the shooter attack.
    /// </summary>
    void DoShooterAttack(MovementContainer movement, float delay)
    {
        StartCoroutine(ShooterAttack_Routine(movement, delay));
    }

    /// <summary>
    /// Shooter routine.
    /// </summary>
    IEnumerator ShooterAttack_Routine(MovementContainer movement, float delay)
    {
        yield return new WaitForSeconds(delay);

        CameraEffects.Instance.DoCloseEffect(movement.SenderRobot.centerTransform.position);

        movement.SenderRobot.robotAnimation.PlayTransitionAnimation(AnimatorParameters.ShooterAttack.ToString());

        yield return new WaitForSeconds(0.1f);

        movement.SenderRobot.SetShooterDirection();
        // Spawns the projectile effect at the sender's aimed shooter point.
        BattleParticleEffect effect = ExecuteVisualEffect(movement.Card.TypeProperties.Effect, movement.SenderRobot.shooterTransform, movement.Attack);

        HitOnCollider[] hitOnColliders = effect.transform.GetComponentsInChildren<HitOnCollider>();
        
        // This routine deals no damage itself. Every HitOnCollider under the effect gets the
        // attack, the sender and this manager.
        for(int i = 0; i < hitOnColliders.Length; i++)
        {
            hitOnColliders[i].myAttack = movement.Attack;
            hitOnColliders[i].SenderRobot = movement.SenderRobot;
            hitOnColliders[i].BattleManagerInstance = this;
        }
        
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Do the item effect.
    /// </summary>
    public void DoItemEffect(MovementContainer movement, float delay = 0)
    {
        // The receiver is re-read from its team when it has one, as for attacks.
        if(movement.Item.Receiver.MyTeam != null)
            movement.Item.Receiver = movement.Item.Receiver.MyTeam.currentRobot;
        
        // OPPONENT items play on the receiver. SELF items and every other type play on the sender.
        switch(movement.Card.TypeProperties.AttackType)
        {
            case AttackTypes.OPPONENT:
                StartCoroutine(DebuffItemEffect_Routine(movement, delay));
                break;

            case AttackTypes.SELF:
            default:
                StartCoroutine(BuffItemEffect_Routine(movement, delay));
                break;
        }
    }

    /// <summary>
    /// Item effect routine for over robot.
    /// </summary>
    IEnumerator DebuffItemEffect_Routine(MovementContainer movement, float delay)
    {
        yield return new WaitForSeconds(delay);

        movement.SenderRobot.robotAnimation.PlayTransitionAnimation(AnimatorParameters.RunicAttack.ToString());

        yield return new WaitForSeconds(0.1f);

        // These routines are visual only. They change no stats.
        BattleParticleEffect.PositionTypes effectPosType = GetEffectPositionType(movement.Card.TypeProperties.Effect);
        
        Transform targetTransform;

        switch(effectPosType)
        {
            case BattleParticleEffect.PositionTypes.BOTTOM:
                targetTransform = movement.Item.Receiver.bottomTransform;
                break;

            default:
                targetTransform = movement.Item.Receiver.centerTransform;
                break;
        }

        // The effect appears 0.1 seconds after the runic animation starts.
        ExecuteVisualEffect(movement.Card.TypeProperties.Effect, targetTransform);

        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Item effect routine for self robot.
    /// </summary>
    IEnumerator BuffItemEffect_Routine(MovementContainer movement, float delay)
    {
        yield return new WaitForSeconds(delay);

        movement.SenderRobot.robotAnimation.PlayTransitionAnimation(AnimatorParameters.RunicAttack.ToString());

        yield return new WaitForSeconds(0.1f);

        BattleParticleEffect.PositionTypes effectPosType = GetEffectPositionType(movement.Card.TypeProperties.Effect);
        
        Transform targetTransform;

        switch(effectPosType)
        {
            case BattleParticleEffect.PositionTypes.BOTTOM:
                targetTransform = movement.SenderRobot.bottomTransform;
                break;

            default:
                targetTransform = movement.SenderRobot.centerTransform;
                break;
        }

        // The buff effect appears on the sender's bottom or center.
        ExecuteVisualEffect(movement.Card.TypeProperties.Effect, targetTransform);

        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Does the system attack.
    /// </summary>
    public void DoSystemAttack(MovementContainer movement, float damage)
    {
        StartCoroutine(SystemAttack_Routine(movement, damage));
    }

    /// <summary>
    /// System attack routine.
    /// </summary>
    IEnumerator SystemAttack_Routine(MovementContainer movement, float damage)
    {
        // A system attack needs no sender animation. The camera closes in on the movement's
        // opponent.
        CameraEffects.Instance.DoCloseEffect(movement.GetOpponent().centerTransform.position);

        SlotTypes targeSlot = (movement.Attack.TargetSlot == SlotTypes.None ? SlotTypes.MIDDLE : movement.Attack.TargetSlot);
        // When no slot was chosen, the system attack hits the opponent's MIDDLE part.
        RobotPart targetRobotPiece = movement.GetOpponent().GetRobotPart(targeSlot);

        // Uses the movement's own EffectType, not the card's effect.
        BattleParticleEffect.PositionTypes effectPosType = GetEffectPositionType(movement.EffectType);
        
        Transform targetTransform;

        switch(effectPosType)
        {
        case BattleParticleEffect.PositionTypes.BOTTOM:
            targetTransform = movement.GetOpponent().bottomTransform;
            break;

        case BattleParticleEffect.PositionTypes.SHOOTER:
            movement.SenderRobot.SetShooterDirection();
            targetTransform = movement.SenderRobot.shooterTransform;
            break;

        default:
            targetTransform = movement.GetOpponent().centerTransform;
            break;
        }

        yield return new WaitForSeconds(0.5f);

        ExecuteVisualEffect(movement.EffectType, targetTransform);

        yield return new WaitForSeconds(0.5f);

        // The opponent is passed first, so the damage label appears over the robot that is hit.
        DoPieceRobotDamage(movement.GetOpponent(), targetRobotPiece, damage);

        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Does the system effect.
    /// </summary>
    public void DoSystemEffect(Robot targetRobot, EffectTypes effectType, AttackTypes attackType, float delay = 0)
    {
        StartCoroutine(SystemEffect_Routine(targetRobot, effectType, attackType, delay));
    }

    /// <summary>
    /// System effect routine.
    /// </summary>
    IEnumerator SystemEffect_Routine(Robot targetRobot, EffectTypes effectType, AttackTypes attackType, float delay)
    {
        // Plays an effect on the given robot after the delay, on its bottom or center, and changes
        // no stats.
        yield return new WaitForSeconds(delay);

        BattleParticleEffect.PositionTypes effectPosType = GetEffectPositionType(effectType);
        
        Transform targetTransform;

        switch(effectPosType)
        {
            case BattleParticleEffect.PositionTypes.BOTTOM:
                targetTransform = targetRobot.bottomTransform;
                break;

            default:
                targetTransform = targetRobot.centerTransform;
                break;
        }

        ExecuteVisualEffect(effectType, targetTransform);

        yield return null;
    }
}
