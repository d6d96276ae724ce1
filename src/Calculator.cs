/*
 * Runs a battle's round logic as static state shared between calls. A round goes through
 * DoPreRound, which settles climate cards into PreRoundResult, then RunServerMainRound or
 * RunClientMainRound, which order the two movements and execute them one after the other.
 * DoAfterRoundEffects and DoRobotPendingActions then apply climate effects and the actions queued
 * for each round. The server decides the order with LocalAtackFirst and stores it in LocalFirst,
 * while the client is given that order. Each executed move advances its sender's Rounds counter,
 * the key under which pending actions and movements are stored and read back.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary> Logical class of Battle Mode.
/// <para>Used to calculate all game's mechanics</para>
/// </summary>
public static class Calculator
{

    private static BattleManager _bmInstance;
    /// <summary> Indicates if the local move is executed first in the current round</summary>
    /// <value><c>true</c> if local first; otherwise, <c>false</c>.</value>
    public static bool LocalFirst;

    /// <summary>Results of the current Round</summary>
    public static PreRoundResult PreRoundResult { get; set; }

    static Dictionary<string, int> listOfFatalErrors;

    /// <summary>
    /// Same lazy scene lookup as in AfterRoundEffects: the BattleManager is found on first use and
    /// cached until the reference reads as null.
    /// </summary>
    private static BattleManager BattleManagerInstance
    {
        get
        {
            if (_bmInstance == null)
            {
                _bmInstance = (BattleManager)UnityEngine.Object.FindObjectOfType(typeof(BattleManager));
            }
            return _bmInstance;
        }
    }

    /// <summary>
    /// Initializes some parameters of the class.
    /// </summary>
    private static void Initialize()
    {
        // Only LocalFirst is reset, and RunServerMainRound overwrites it right after with the
        // computed order.
        LocalFirst = false;
    }

    /// <summary>Compares attack moves to see who will attack first.</summary>
    /// <returns><c>True</c> if local player will attack first; otherwise, <c>false</c>.</returns>
    /// <param name="attack">Attack movement to be compared.</param>
    /// <param name="defense">Defense movement to be compared.</param>

    static bool LocalAtackFirst(MovementContainer attack, MovementContainer defense)
    {
      
        // The checks run in a fixed order and the first one that decides returns. Below tutorial
        // step 17 the local player always moves first.
        if (UserProfile.TutorialStep < 17)
        {
            return true;
        }

        // A card with HasNextTurnEffect puts its attack first. When both moves are attacks, only a
        // difference in the flag decides; when just one side attacks, its flag alone decides. If
        // neither case decides, the later checks do.
        if (attack.Type == MovementContainer.MovementTypes.ATTACK && defense.Type == MovementContainer.MovementTypes.ATTACK)
        {
            if (attack.Card.TypeProperties.HasNextTurnEffect && !defense.Card.TypeProperties.HasNextTurnEffect)
            {
                return true;
            }
            if (defense.Card.TypeProperties.HasNextTurnEffect && !attack.Card.TypeProperties.HasNextTurnEffect)
            {
                return false;
            }
        }
        else if (attack.Type == MovementContainer.MovementTypes.ATTACK && attack.Card.TypeProperties.HasNextTurnEffect)
        {
            return true;
        }
        else if (defense.Type == MovementContainer.MovementTypes.ATTACK && defense.Card.TypeProperties.HasNextTurnEffect)
        {
            return false;
        }

        // TronPowerCard 644 on the sending robot wins next. The local robot is checked before the
        // remote one, so if both have it the local player goes first.
        if (attack.SenderRobot.Configuration.Properties.TronPowerCard == 644)
        {
            return true;
        }

        if (defense.SenderRobot.Configuration.Properties.TronPowerCard == 644)
        {
            return false;
        }

        // Skill priority of the attacking part counts only when both sides attack and the climate
        // is not DARKNESS. Equal priority, or darkness, falls through to mobility.
        if (ClimateManager.Instance.Current != Climates.DARKNESS)
        {
            if (attack.Type == MovementContainer.MovementTypes.ATTACK && defense.Type == MovementContainer.MovementTypes.ATTACK)
            {
                //If both attacks are sued, we compare their priority
                if (attack.Attack.SourcePart.CurrentSkillPriority > defense.Attack.SourcePart.CurrentSkillPriority)
                {
                    return true;
                }
                else if (attack.Attack.SourcePart.CurrentSkillPriority < defense.Attack.SourcePart.CurrentSkillPriority)
                {
                    return false;
                }
            }
        }

        // Between two attacks the sender with the higher CurrentMobility goes first; equal
        // mobility falls through.
        if (attack.Type == MovementContainer.MovementTypes.ATTACK && defense.Type == MovementContainer.MovementTypes.ATTACK)
        {
            if (attack.SenderRobot.CurrentMobility > defense.SenderRobot.CurrentMobility)
            {
                return true;
            }
            if (attack.SenderRobot.CurrentMobility < defense.SenderRobot.CurrentMobility)
            {
                return false;
            }
        }
        //when there is a ITEM, it has priority over ROBOT_CHANGE
        if (attack.Type == MovementContainer.MovementTypes.ITEM || attack.Type == MovementContainer.MovementTypes.ROBOT_CHANGE && defense.Type != MovementContainer.MovementTypes.ITEM)
        {
            // Because && binds tighter than ||, this branch is taken for any local ITEM, even
            // against a remote ITEM, and for a local ROBOT_CHANGE unless the remote move is an
            // ITEM.
            return true;
        }
        else if (defense.Type == MovementContainer.MovementTypes.ITEM || defense.Type == MovementContainer.MovementTypes.ROBOT_CHANGE)
        {
            // Failing that, a remote ITEM or ROBOT_CHANGE goes first.
            return false;
        }

        // The last resort is a coin toss: Range(0, 100) returns 0 to 99 and only 51 to 99 exceed
        // 50, so the local side goes first in 49 of 100 cases.
        return Random.Range(0, 100) > 50;

    }

    #region PreRound

    /// <summary>Method used to do the pre-round mechanics.
    /// <para>This method is used to define if any robot will change the climate. If so,
    ///  these movements will have priority over the round.</para></summary>
    /// <returns>PreRoundResult (To easy comparisions with moves, we transform this method to return a MovementContainer)</returns>
    /// <param name="robot1">Robot 1.</param>
    /// <param name="robot2">Robot 2.</param>
    public static PreRoundResult DoPreRound(Robot robot1, Robot robot2)
    {
        // PreRoundResult is replaced each round before SetClimateToChange writes into it. With no
        // climate card on either robot, it is returned with ClimateChange and both climates left
        // unset.
        PreRoundResult = new PreRoundResult();
        // Climate cards are device ids 1522 to 1527, and 1536.
        var hasWildcard1 = robot1.DeviceCardId >= 1522 && robot1.DeviceCardId <= 1527 || robot1.DeviceCardId == 1536; //card id 1536 = RainStorm
        var hasWildcard2 = robot2.DeviceCardId >= 1522 && robot2.DeviceCardId <= 1527 || robot2.DeviceCardId == 1536; //card id 1536 = RainStorm

        // If one of them has a Climate card, they are used.
        if (hasWildcard1 && !hasWildcard2)
        {
            PreRoundResult.ClimateChange = true;
            SetClimateToChange(robot1);
        }
        else if (hasWildcard2 && !hasWildcard1)
        {
            PreRoundResult.ClimateChange = true;
            SetClimateToChange(robot2);
        }
        else
        {
            if (hasWildcard2 && hasWildcard1)
            {
                PreRoundResult.ClimateChange = true;

                // When both robots carry a climate card, only the slower one (lower
                // CurrentMobility) is recorded. For example, robot1 at mobility 40 against robot2
                // at 55 records robot1's climate, and robot2's card is not recorded this round.
                if (robot2.CurrentMobility < robot1.CurrentMobility)
                {
                    SetClimateToChange(robot2);
                }
                else if (robot1.CurrentMobility < robot2.CurrentMobility)
                {
                    SetClimateToChange(robot1);
                }
                else
                {
                    // On equal mobility the same 51-to-99 roll as in LocalAtackFirst picks robot1
                    // in 49 of 100 cases.
                    if (Random.Range(0, 100) > 50)
                    {
                        SetClimateToChange(robot1);
                    }
                    else
                    {
                        SetClimateToChange(robot2);
                    }
                }
            }

        }

        return PreRoundResult;
    }

    /// <summary>
    /// Writes to EnemyClimate or LocalClimate according to the robot's IsEnemy flag; DoPreRound
    /// calls this at most once, so at most one of the two is set per round.
    /// </summary>
    private static void SetClimateToChange(Robot robot)
    {
        if (robot.Configuration.IsEnemy)
        {
            PreRoundResult.EnemyClimate = CheckChangeClimateCards(robot);
        }
        else
        {
            PreRoundResult.LocalClimate = CheckChangeClimateCards(robot);
        }
    }

    private static Climates CheckChangeClimateCards(Robot robot)
    {
        // Maps a climate card id to its climate. Id 1527 has no case of its own and, like any
        // unlisted id, falls to the default THUNDER_STORM. DoPreRound only calls this for ids 1522
        // to 1527 or 1536.
        switch (robot.DeviceCardId)
        {
            case 1522:
                {
                    return Climates.VOLCANIC_STORM;
                }
            case 1523:
                {
                    return Climates.SAND_STORM;
                }
            case 1524:
                {
                    return Climates.NEUTRAL;
                }
            case 1525:
                {
                    return Climates.MOONLIGHT;
                }
            case 1526:
                {
                    return Climates.SNOW_STORM;
                }
            case 1536:
                {
                    return Climates.RAIN_STORM;
                }
            default:
                {
                    return Climates.THUNDER_STORM;
                }
        }
    }

    #endregion

    #region MainRound

    /// <summary> Main round logical method actived on the client side of the game.</summary>
    /// <param name="local">Local's move.</param>
    /// <param name="remote">Remote's move.</param>
    /// <param name="localFirst">If local move will be executed first.</param>
    public static void RunClientMainRound(MovementContainer local, MovementContainer remote, bool localFirst)
    {
        // The order comes from the caller instead of LocalAtackFirst. It is stored so that code
        // reading LocalFirst sees this round's order.
        LocalFirst = localFirst;

        MovementContainer first, second;

        if (LocalFirst)
        {
            first = local;
            second = remote;
        }
        else
        {
            first = remote;
            second = local;
        }

        // The moves run strictly in order. If the first is a ROBOT_CHANGE and the second move has
        // an opponent, the second gets first.SenderRobot as its receiver before it runs.
        DoClientMove(first);
        if (first.Type == MovementContainer.MovementTypes.ROBOT_CHANGE)
        {
            if (second.GetOpponent() != null)
            {
                second.SetReceiver(first.SenderRobot);
            }
        }
        DoClientMove(second);

    }

    /// <summary> Main round logical method actived on the server side of the game.</summary>
    /// <param name="local">Local's move.</param>
    /// <param name="remote">Remote's move.</param>
    public static void RunServerMainRound(MovementContainer local, MovementContainer remote)
    {
        Initialize();
        LocalFirst = LocalAtackFirst(local, remote);

        MovementContainer first, second;

        if (LocalFirst)
        {
            first = local;
            second = remote;
        }
        else
        {
            first = remote;
            second = local;
        }

        // Same sequence as the client path, but DoServerMove resolves attacks through
        // DamageCalculator and records round results.
        DoServerMove(first);
        if (first.Type == MovementContainer.MovementTypes.ROBOT_CHANGE)
        {
            if (second.GetOpponent() != null)
            {
                second.SetReceiver(first.SenderRobot);
            }
        }
        DoServerMove(second);
    }

    /// <summary>Choose a method of specific movement to be executed on the client side.</summary>
    /// <param name="movement">Movement.</param>
    private static void DoClientMove(MovementContainer movement)
    {
        // The sender's Rounds counter goes up by one for every move, whatever its type, and
        // pending actions and movements are keyed by this value.
        movement.SenderRobot.Rounds++;
        // Movement types other than ITEM and ATTACK, such as ROBOT_CHANGE or SURRENDER, do nothing
        // on the client.
        switch (movement.Type)
        {
            case MovementContainer.MovementTypes.ITEM:
                {
                    ItemCalculator.UseItem(movement);
                    break;
                }
            case MovementContainer.MovementTypes.ATTACK:
                {
                    // The RoundResult the server computed already holds the secondary effects.
                    break;
                }
        }
    }

    /// <summary>Choose a method of specific movement to be executed on the server side.</summary>
    /// <param name="movement">Movement.</param>
    private static void DoServerMove(MovementContainer movement)
    {
        movement.SenderRobot.Rounds++;
        switch (movement.Type)
        {
            case MovementContainer.MovementTypes.ITEM:
                {
                    ItemCalculator.UseItem(movement);
                    break;
                }
            case MovementContainer.MovementTypes.ATTACK:
                {
                    DamageCalculator.DoAttack(movement);
                    break;
                }
            default:
                {
                    // ROBOT_CHANGE, SURRENDER and any other non-item, non-attack type get an empty
                    // RoundResult, so the robot does not keep a result from an earlier round.
                    movement.SenderRobot.LatestRoundResult = new RoundResult();
                    break;
                }
        }
    }

    #endregion

    #region AfterRound

    /// <summary>
    /// Execute climate effects after the round
    /// </summary>
    /// <returns><c>true</c>, if a climate effect is applied<c>false</c> otherwise.</returns>
    /// <param name="first">First Movement used in this round</param>
    /// <param name="second">Second movemement used in this round</param>
    public static bool DoAfterRoundEffects(MovementContainer first, MovementContainer second)
    {
        // Each team comes from the sender of its movement, so the first argument is the team that
        // moved first this round.
        return AfterRoundEffects.DoClimateEffects(first.SenderRobot.MyTeam, second.SenderRobot.MyTeam);
    }

    /// <summary>Do all robot pending actions of an specific robot </summary>
    /// <param name="robot">Robot to get pending actions.</param>
    public static bool DoRobotPendingActions(Robot robot)
    {

        // A robot with TronPowerCard 605 queues +1 mobility on every call while BuffMobility is
        // below 6. Because this is queued before the check below, it also makes the method return
        // true. For example, BuffMobility 5 queues "bmob:1", which raises it to 6 and stops
        // further gains.
        if (robot.Properties.TronPowerCard == 605 && robot.BuffMobility < 6)
        {
            robot.AddPendingAction(robot.Rounds, "bmob:1");
        }

        // Returns false when neither an action nor a movement is queued under the robot's current
        // Rounds value.
        if (!robot.PendingActions.ContainsKey(robot.Rounds) && !robot.PendingMovements.ContainsKey(robot.Rounds))
        {
            return false;
        }

        // Set only by a secondary_status entry, and passed to the queued movement's effect below.
        float delay = 0f;

        if (robot.PendingActions.ContainsKey(robot.Rounds))
        {

            // Entries for one round are separated by ';' and each reads "name:value", for example
            // "bmob:1;batk:-1".
            var effects = robot.PendingActions[robot.Rounds].Split(';');

            foreach (string item in effects)
            {
                var properties = item.Split(':');
                var effectName = properties[0];
                // A fractional value such as "-2.5", which the sand storm can produce, is cut to
                // its whole part.
                var amount = (int)float.Parse(properties[1]);

                // With TronPowerCard 609, every negative value, whatever its name, is skipped and
                // only shown as a MISS label: red for an enemy, green for the local robot.
                if (amount < 0 && robot.Properties.TronPowerCard == 609)
                {
                    if (robot.Configuration.IsEnemy)
                    {
                        DamageLabelManager.Instance.AddLabel(robot, "MISS", Color.red, DamageLabel.Directions.DOWN);
                    }
                    else
                    {
                        DamageLabelManager.Instance.AddLabel(robot, "MISS", Color.green, DamageLabel.Directions.UP);
                    }
                }
                else
                {
                    switch (effectName)
                    {
                        case "bmob":
                            {
                                robot.BuffMobility += amount;
                                ShowChangedStatus(robot, amount);
                                break;
                            }
                        case "batk":
                            {
                                robot.BuffAttack += amount;
                                ShowChangedStatus(robot, amount);
                                break;
                            }
                        case "bratk":
                            {
                                robot.BuffRunicAttack += amount;
                                ShowChangedStatus(robot, amount);
                                break;
                            }
                        case "bdef":
                            {
                                robot.BuffDefense += amount;
                                ShowChangedStatus(robot, amount);
                                break;
                            }
                        case "brdef":
                            {
                                robot.BuffRunicDefense += amount;
                                ShowChangedStatus(robot, amount);
                                break;
                            }
                        case "bdur":
                            {
                                robot.BuffDurability += amount;
                                ShowChangedStatus(robot, amount);
                                break;
                            }
                        case "primary_status":
                            {
                                // The value is a RobotStatus number, as queued by the snow storm's
                                // freeze and thaw.
                                robot.PrimaryStatus = (RobotStatus)amount;
                                DamageLabelManager.Instance.AddChangeStatusLabel(robot, robot.PrimaryStatus);
                                break;
                            }
                        case "secondary_status":
                            {

                                // The delay depends on the status being replaced: leaving
                                // OutOfField or ConcentratingPower gives 1, anything else gives 0.
                                // If a round holds several such entries, only the last one counts.
                                switch (robot.SecondaryStatus)
                                {
                                    case RobotStatus.OutOfField:
                                    case RobotStatus.ConcentratingPower:
                                        delay = 1f;
                                        break;
                                    default:
                                        delay = 0f;
                                        break;
                                }
                                robot.SecondaryStatus = (RobotStatus)amount;
                                DamageLabelManager.Instance.AddChangeSecondaryStatusLabel(robot, robot.SecondaryStatus);
                                break;
                            }

                        case "effect":
                            {
                                // The value is read as an EffectTypes number and run through
                                // BattleManager.DoSystemEffect with AttackTypes.OPPONENT.
                                BattleManagerInstance.DoSystemEffect(robot, (EffectTypes)amount, AttackTypes.OPPONENT, 1f);
                                DamageLabelManager.Instance.AddLabel(robot, I2.Loc.ScriptLocalization.Get("EffectActivated"), Color.blue, DamageLabel.Directions.NONE);
                                break;
                            }
                        case "restore_energy":
                            {
                                robot.CurrentEnergy += amount;
                                BattleManagerInstance.UpdateRobotHud(robot);
                                // The format gives a signed number: 5 shows "+5", -3 shows "-3"
                                // and 0 shows "0". A zero change falls to the red downward label.
                                var energyName = string.Format("{0:+0;-0;0} {1}", amount, I2.Loc.ScriptLocalization.Get("Energy"));
                                if (amount > 0)
                                {
                                    DamageLabelManager.Instance.AddLabel(robot, energyName, Color.cyan, DamageLabel.Directions.UP);
                                }
                                else
                                {
                                    DamageLabelManager.Instance.AddLabel(robot, energyName, Color.red, DamageLabel.Directions.DOWN);
                                }

                                break;
                            }
                    }
                }

            }
            // The round's entry is removed once read, so a second call for the same Rounds value
            // finds no actions.
            robot.PendingActions.Remove(robot.Rounds);

        }

        if (robot.PendingMovements != null && robot.PendingMovements.ContainsKey(robot.Rounds))
        {
            // Only ATTACK and ITEM movements trigger an effect here, but the label with the
            // movement's name is shown for any type.
            var currentMovement = robot.PendingMovements[robot.Rounds];

            switch (currentMovement.Type)
            {
                case MovementContainer.MovementTypes.ATTACK:
                    {

                        BattleManagerInstance.DoAttackEffect(currentMovement, delay);

                        break;
                    }
                case MovementContainer.MovementTypes.ITEM:
                    {
                        BattleManagerInstance.DoItemEffect(currentMovement, delay);
                        break;
                    }
            }
            // The delayed move runs after the status entries, so it sees the delay they set.
            DamageLabelManager.Instance.AddLabel(robot, currentMovement.Name, Color.cyan, DamageLabel.Directions.NONE);
            robot.PendingMovements.Remove(robot.Rounds);
        }


        return true;
    }

    /// <summary>
    /// Colours follow the local player's view: a rise is green for the local robot and red for an
    /// enemy, a fall the other way round. A zero change shows nothing.
    /// </summary>
    private static void ShowChangedStatus(Robot robot, int value)
    {
        if (value > 0)
        {
            if (robot.Configuration.IsEnemy)
            {
                DamageLabelManager.Instance.AddLabel(robot, "STATUS_UP", Color.red, DamageLabel.Directions.UP);
            }
            else
            {
                DamageLabelManager.Instance.AddLabel(robot, "STATUS_UP", Color.green, DamageLabel.Directions.UP);
            }
        }

        if (value < 0)
        {
            if (robot.Configuration.IsEnemy)
            {
                DamageLabelManager.Instance.AddLabel(robot, "STATUS_DOWN", Color.green, DamageLabel.Directions.DOWN);
            }
            else
            {
                DamageLabelManager.Instance.AddLabel(robot, "STATUS_DOWN", Color.red, DamageLabel.Directions.DOWN);
            }
        }
    }
    #endregion
}
