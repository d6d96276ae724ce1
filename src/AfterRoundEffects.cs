/*
 * Applies the current climate's end-of-round effect to the two active robots and reports whether
 * any climate acted. Sand storm queues a durability loss on each side's current robot. Snow storm
 * rolls a freeze or a thaw for each team's current robot. Thunder storm picks one of the two
 * robots and may strike it with a system attack through the BattleManager. Durability and status
 * changes are not applied here: they are queued as "name:value" pending actions keyed by the
 * robot's Rounds counter, which Calculator.DoRobotPendingActions later reads back.
 */
using System;
using UnityEngine;

/// <summary> Logical Class of Battle Mode, used to apply climate effects after a round.
/// <para>Support Class of Calculator.cs
/// </para></summary>
public class AfterRoundEffects
{
    private static BattleManager _bmInstance;

    /// <summary>
    /// The BattleManager is looked up with FindObjectOfType on first use and then cached. It is
    /// looked up again only while the cached reference reads as null, for example after the scene
    /// object is destroyed.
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
    /// The dice are rolled for the robots of the team that moved first, then of the second, which both
    /// games of a match between players name alike.
    /// </summary>
    public static bool DoClimateEffects(BattleTeamManager firstTeam, BattleTeamManager secondTeam)
    {
        // Only sand, snow and thunder storm set the result to true. Any other climate returns
        // false with nothing queued.
        bool hasEffectApplied = false;



        if (ClimateManager.Instance.Current == Climates.SAND_STORM)
        {
            // Sand storm reads its two robots from the BattleManager's local and enemy teams. Each
            // gets one sixteenth of its BuffDurability queued as a negative "dur" entry for its
            // current round: BuffDurability 40 gives 2.5, queued as "dur:-2.5".
            var targetRobot = BattleManagerInstance.localTeam.currentRobot;
            var amount = targetRobot.BuffDurability * 0.0625f;
            targetRobot.AddPendingAction(targetRobot.Rounds, string.Format("{0}:{1}", "dur", -amount));
            targetRobot = BattleManagerInstance.enemyTeam.currentRobot;
            amount = targetRobot.BuffDurability * 0.0625f;
            targetRobot.AddPendingAction(targetRobot.Rounds, string.Format("{0}:{1}", "dur", -amount));
            hasEffectApplied = true;
        }

        if (ClimateManager.Instance.Current == Climates.SNOW_STORM)
        {
            var targetRobot = firstTeam.currentRobot;
            SetFreezeEffect(targetRobot);

            targetRobot = secondTeam.currentRobot;
            SetFreezeEffect(targetRobot);

            hasEffectApplied = true;
        }

        if (ClimateManager.Instance.Current == Climates.THUNDER_STORM)
        {
            // With int arguments Range(0, 10) returns 0 to 9, so five even values pick the first
            // team's robot and five odd values pick the second's, an even chance each.
            var randomRobot = UnityEngine.Random.Range(0, 10);
            if (randomRobot % 2 == 0)
            {
                var targetRobot = firstTeam.currentRobot;
                SetThunderEffect(targetRobot);
            }
            else
            {
                var targetRobot = secondTeam.currentRobot;
                SetThunderEffect(targetRobot);
            }

            hasEffectApplied = true;
        }

        return hasEffectApplied;
    }

    private static void SetFreezeEffect(Robot targetRobot)
    {
        // Random.Range(0f, 1f) can return either end, so a roll of 0.25 or less (about a quarter
        // of the time) freezes a robot that is not frozen yet. A robot that is already frozen is
        // queued back to OK whatever the roll.
        float probabilityOfAction = UnityEngine.Random.Range(0f, 1f);

        bool isAbleToFreeze = probabilityOfAction <= 0.25f;

        if (isAbleToFreeze && targetRobot.PrimaryStatus != RobotStatus.Frozen)
        {
            targetRobot.AddPendingAction(targetRobot.Rounds, string.Format("{0}:{1}", "primary_status", (int)RobotStatus.Frozen));

        }
        else if (targetRobot.PrimaryStatus == RobotStatus.Frozen)
        {
            targetRobot.AddPendingAction(targetRobot.Rounds, string.Format("{0}:{1}", "primary_status", (int)RobotStatus.OK));
        }
    }

    private static void SetThunderEffect(Robot targetRobot)
    {
        float probabilityOfAction = UnityEngine.Random.Range(0f, 1f);

        // The same one-in-four roll decides whether lightning strikes; on a miss nothing is queued
        // or attacked.
        bool isAbleToDamage = probabilityOfAction <= 0.25f;

        if (isAbleToDamage)
        {
            var minValue = 30;
            var maxValue = 120;

            // The int Range excludes its upper bound, hence maxValue + 1, so the attack value is
            // one of 30 to 120 inclusive.
            var valueOfAttack = UnityEngine.Random.Range(minValue, maxValue + 1);

            // The strike is wrapped as an ATTACK movement without a SenderRobot, whose
            // AttackContainer names the target as Receiver. It is handed to
            // BattleManager.DoSystemAttack together with the rolled value.
            MovementContainer myMovement = new MovementContainer()
            {
                Type = MovementContainer.MovementTypes.ATTACK
            };
            myMovement.Attack = new AttackContainer()
            {
                Name = "Climate Effect",
                EffectType = EffectTypes.DoDistantElectricAttack_Big,
                Receiver = targetRobot
            };
            BattleManagerInstance.DoSystemAttack(myMovement, valueOfAttack);


        }


    }
}
