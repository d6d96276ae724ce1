/*
 * Turns one robot's card play into a RoundResult for a battle round. DoAttack is the entry point.
 * Physical and runic cards go through CalculateAttackResults, which may stop early on a status or
 * a miss and otherwise builds damage from stats, runes, a critical roll, a random spread and
 * TronPowerCard checks on both robots. Other cards go through CalculateNonAttackResults for
 * climate and boost effects. Either result then passes to DoSecondaryEffect, which rolls the
 * card's secondary accuracy and adds statuses, boosts or doubled damage. Each path stores a fresh
 * result on the sender's LatestRoundResult, and every roll uses UnityEngine.Random.
 */
using System;
using UnityEngine;

public class DamageCalculator
{
    /// <summary>
    /// Returns true for a miss. The card's SkillAccuracy is scaled by the sender's accuracy over
    /// the opponent's avoidance, and an integer roll from 0 to 99 misses only when it is above that
    /// value. With 90 base and equal accuracy and avoidance, rolls 91 to 99 miss, 9 in 100, and a
    /// value of 100 or more never misses.
    /// </summary>
    private static bool Miss(MovementContainer movement)
    {
        float baseAccuracy = movement.Attack.SourcePart.Configuration.Card.TypeProperties.SkillAccuracy;
        float myAccuracy = movement.SenderRobot.CurrentAccuracy;
        // A receiver whose TronPowerCard is 604 takes a flat 1 from the sender's accuracy before
        // the ratio; with accuracy 2 and avoidance 2 the ratio falls from 1 to 0.5, halving the
        // hit value.
        if (movement.Attack.Receiver.Configuration.Properties.TronPowerCard == 604)
        {
            myAccuracy -= 1;
        }
        float finalAccuracy = baseAccuracy * (myAccuracy / movement.GetOpponent().CurrentAvoidance);
        int roll = UnityEngine.Random.Range(0, 100);
        return roll > finalAccuracy;
    }

    /// <summary>
    /// Builds the result of a physical or runic card. The steps run in a fixed order: status check,
    /// miss roll, attack and defense stats, rune bonus, critical roll, spread, skill base, the
    /// damage formula, climate, then receiver-card overrides. Later steps scale or replace what
    /// earlier ones produced, so moving a step changes the outcome.
    /// </summary>
    private static RoundResult CalculateAttackResults(MovementContainer movement)
    {
        // A new result replaces the sender's previous one, so the early returns below still leave
        // the sender holding a result with IsAttack set.
        movement.SenderRobot.LatestRoundResult = new RoundResult();
        movement.SenderRobot.LatestRoundResult.IsAttack = true;
        switch (movement.SenderRobot.PrimaryStatus)
        {
            case RobotStatus.Paralyzed:
                // Paralysis skips the turn on rolls 0 to 32, 33 in 100; on any other roll the
                // attack goes on as normal.
                int chance = UnityEngine.Random.Range(0, 100);
                if (chance < 33)
                {
                    movement.SenderRobot.LatestRoundResult.ReasonNotMove = RobotStatus.Paralyzed;
                    return movement.SenderRobot.LatestRoundResult;
                }
                break;
            case RobotStatus.Frozen:
            // Frozen and Off always skip the turn, and the status itself is reported as the
            // reason.
            case RobotStatus.Off:
                movement.SenderRobot.LatestRoundResult.ReasonNotMove = movement.SenderRobot.PrimaryStatus;
                return movement.SenderRobot.LatestRoundResult;
            default:
                break;
        }

        if (Miss(movement))
        {
            // -1 marks a miss; the doubling cases in DoSecondaryEffect test Damage > 0, so a miss
            // is never doubled.
            movement.SenderRobot.LatestRoundResult.Damage = -1F;
            return movement.SenderRobot.LatestRoundResult;
        }

        // Physical skills use the sender's attack power and any other category its runic attack
        // power; the category is read from the source part's card.
        float attack;
        if (movement.Attack.SourcePart.Configuration.Card.TypeProperties.SkillCategory == SkillCategories.Physical)
        {
            attack = movement.SenderRobot.CurrentAttackPower;
            // Receiver card 613 takes 1 from the attack stat, then Overheated removes a third of
            // what remains: 31 becomes 30, then 20.
            if (movement.Attack.Receiver.Configuration.Properties.TronPowerCard == 613)
            {
                attack--;
            }
            if (movement.SenderRobot.PrimaryStatus == RobotStatus.Overheated)
            {
                attack = attack - (attack * .33F);
            }
        }
        else
        {
            attack = movement.SenderRobot.CurrentRunicAttackPower;
        }

        // A sand storm cuts attack by 10% unless the sender has Earth as its main or secondary
        // rune: 50 becomes 45.
        if (ClimateManager.Instance.Current == Climates.SAND_STORM
            && movement.SenderRobot.Properties.Rune_Main != Runes.Earth && movement.SenderRobot.Properties.Rune_Secondary != Runes.Earth)
        {
            attack = attack - (attack * 0.1F);
        }

        float defense;
        // Defense is picked by the target part's card category, not the attacking card's, so a
        // physical attack on a part with a runic card meets runic defense.
        if (movement.Attack.TargetPart.Configuration.Card.TypeProperties.SkillCategory == SkillCategories.Physical)
        {
            defense = movement.Attack.Receiver.CurrentDefensePower;
        }
        else
        {
            defense = movement.Attack.Receiver.CurrentRunicDefensePower;
        }

        Runes skillRune = movement.Attack.SourcePart.Configuration.Card.TypeProperties.RuneMain;
        // A Mystery skill takes the sender's main rune, and this rune feeds both the bonus below
        // and RunePowerMatrix.
        if (movement.Attack.SourcePart.Configuration.Card.TypeProperties.RuneMain == Runes.Mystery)
        {
            skillRune = movement.SenderRobot.Properties.Rune_Main;
        }
        float stab = 1F;
        // Gives 1.5x when either of the skill's two runes matches either of the receiver's runes;
        // the secondary rune is checked as written on the card, with no Mystery substitution.
        if (skillRune == movement.Attack.Receiver.Configuration.Properties.Rune_Main || skillRune == movement.Attack.Receiver.Configuration.Properties.Rune_Secondary
            || movement.Attack.SourcePart.Configuration.Card.TypeProperties.RuneSecondary == movement.Attack.Receiver.Configuration.Properties.Rune_Main
            || movement.Attack.SourcePart.Configuration.Card.TypeProperties.RuneSecondary == movement.Attack.Receiver.Configuration.Properties.Rune_Secondary)
        {
            stab = 1.5F;
        }

        int criticalHit = 1;
        // The crit rate is 5 plus 5 per critical-hit buff, and the roll hits on values up to and
        // including the rate, so 5 gives 6 in 100 and one buff gives 11 in 100.
        int baseCriticalRate = 5 + (5 * movement.SenderRobot.BuffCriticalHit);
        int criticalRoll = UnityEngine.Random.Range(0, 100);
        if (criticalRoll <= baseCriticalRate)
        {
            criticalHit = 2;
        }

        movement.SenderRobot.LatestRoundResult.CriticalHit = criticalHit == 2;

        // The float overload of Range includes both ends, so the spread is from 0.85 to 1 times.
        float spread = UnityEngine.Random.Range(0.85F, 1F);
        float runePower = RunePowerMatrix.CalculatePower(skillRune, movement.Attack.Receiver.Configuration.Properties.Rune_Main, movement.Attack.Receiver.Configuration.Properties.Rune_Secondary);
        float attackBase = movement.Attack.SourcePart.CurrentSkillBase;

        // The four sender-card checks compare the same TronPowerCard value, so at most one of them
        // applies: melee minus 30%, a main-rune match plus 20%, common rarity plus 20%, or double.
        if (movement.SenderRobot.Configuration.Properties.TronPowerCard == 614
            && movement.Attack.SourcePart.Configuration.Card.TypeProperties.AttackType == AttackTypes.MELEE)
        {
            attackBase = attackBase - (attackBase * 0.3F);
        }
        if (movement.SenderRobot.Configuration.Properties.TronPowerCard == 618
            && movement.Attack.SourcePart.Configuration.Card.TypeProperties.RuneMain == movement.SenderRobot.Configuration.Properties.Rune_Main)
        {
            attackBase = attackBase + (attackBase * 0.2F);
        }
        if (movement.SenderRobot.Configuration.Properties.TronPowerCard == 620
            && movement.Attack.SourcePart.Configuration.Card.TypeProperties.Rarity == Rarities.Common)
        {
            attackBase = attackBase + (attackBase * 0.2F);
        }
        if (movement.SenderRobot.Configuration.Properties.TronPowerCard == 626)
        {
            attackBase *= 2;
        }

        // The level term comes from PowerLink for the sender's side. Worked example: value 60
        // gives 2*12+2 = 26; with attack 50, skill base 40 and defense 50, 26*50*40/50/50 = 20.8,
        // plus 2 is 22.8. With a 1.5 rune bonus, no crit, spread 0.9 and rune power 1, the next
        // line gives 30.78.
        float damage = (((((2F * ((float)PowerLink.GetValue(movement.SenderRobot.Configuration.IsEnemy) / 5F)) + 2F) * attack * attackBase) / defense) / 50F) + 2F;
        damage = damage * stab * criticalHit * spread * runePower;

        // Climate is applied after the multipliers and before the card checks, so a 0 set below
        // still overrides it.
        damage = ApplyClimateEffect(movement, damage);

        // Card 1541 adds 10% only when rune power is exactly 2.
        if (runePower == 2F && movement.Card.TypeId == 1541)
        {
            damage = damage + (0.1F * damage);
        }

        // The receiver-card checks run last. 621 against Fire and 646 against Ice set damage to 0
        // whatever came before; 621 also records a "bmob" of 1 in OpponentChangedProperties, and
        // 646 queues "bdef:1" on the receiver for its current round number.
        if (movement.Attack.Receiver.Configuration.Properties.TronPowerCard == 621
            && movement.Attack.SourcePart.Configuration.Card.TypeProperties.RuneMain == Runes.Fire)
        {
            damage = 0;
            movement.SenderRobot.LatestRoundResult.OpponentChangedProperties.Add("bmob", 1);
        }
        // Receiver card 606 against Light leaves damage alone. It queues a restore of 20% of the
        // receiver's current energy for its next round, and the amount is formatted into the
        // action string now: 80 energy queues 16.
        if (movement.Attack.Receiver.Properties.TronPowerCard == 606 && movement.Attack.SourcePart.Configuration.Card.TypeProperties.RuneMain == Runes.Light)
        {
            movement.Attack.Receiver.AddPendingAction(movement.Attack.Receiver.Rounds + 1, "restore_energy:" + (movement.Attack.Receiver.CurrentEnergy * 0.2F).ToString());
        }
        if (movement.Attack.Receiver.Properties.TronPowerCard == 646 && movement.Attack.SourcePart.Configuration.Card.TypeProperties.RuneMain == Runes.Ice)
        {
            damage = 0;
            movement.Attack.Receiver.AddPendingAction(movement.Attack.Receiver.Rounds, "bdef:1");
        }
        // These checks read the crit flag already stored. Under 610 a critical hit is halved,
        // which gives the same value as that hit without the crit, since the 2x is a plain
        // multiplier; under 607 a critical hit deals 0.
        if (movement.SenderRobot.LatestRoundResult.CriticalHit && movement.Attack.Receiver.Configuration.Properties.TronPowerCard == 610)
        {
            damage = damage / 2;
        }
        if (movement.SenderRobot.LatestRoundResult.CriticalHit && movement.Attack.Receiver.Configuration.Properties.TronPowerCard == 607)
        {
            damage = 0;
        }

        movement.SenderRobot.LatestRoundResult.Damage = damage;

        return movement.SenderRobot.LatestRoundResult;
    }

    /// <summary>
    /// Adds 10% for a physical card in sunny climate or for a runic card in moonlight, judged by
    /// movement.Card's category; in any other case the damage is returned unchanged.
    /// </summary>
    private static float ApplyClimateEffect(MovementContainer movement, float damage)
    {
        if (ClimateManager.Instance.Current == Climates.SUNNY && movement.Card.TypeProperties.SkillCategory == SkillCategories.Physical)
        {
            damage = damage + (damage * 0.1F);
        }
        if (ClimateManager.Instance.Current == Climates.MOONLIGHT && movement.Card.TypeProperties.SkillCategory == SkillCategories.Runic)
        {
            damage = damage + (damage * 0.1F);
        }
        return damage;
    }

    /// <summary>
    /// Entry point for a played card. The Physical and Runic categories count as attacks and any
    /// other category goes to the non-attack path. Both results then get secondary effects, which
    /// may change Damage or add statuses in place.
    /// </summary>
    public static void DoAttack(MovementContainer movement)
    {
        RoundResult results;
        if (movement.Card.TypeProperties.SkillCategory == SkillCategories.Physical || movement.Card.TypeProperties.SkillCategory == SkillCategories.Runic)
        {
            results = CalculateAttackResults(movement);
        }
        else
        {
            results = CalculateNonAttackResults(movement);
        }
        DoSecondaryEffect(movement, results);
    }

    /// <summary>
    /// Handles cards that deal no damage. The result is built fresh with IsAttack false and Damage
    /// 0. None of the ids here appear in DoSecondaryEffect's switch, so their effects come only
    /// from this method.
    /// </summary>
    private static RoundResult CalculateNonAttackResults(MovementContainer movement)
    {
        movement.SenderRobot.LatestRoundResult = new RoundResult();
        // Cards not listed here leave the result empty.
        switch (movement.Card.TypeId)
        {
            case 333:
                movement.SenderRobot.LatestRoundResult.NewClimate = Climates.VOLCANIC_STORM;
                break;
            case 349:
                // A secondary roll passes when the 0 to 99 roll is at most SkillSecondaryAccuracy,
                // so accuracy 30 passes 31 in 100.
                if (UnityEngine.Random.Range(0, 100) <= movement.Card.TypeProperties.SkillSecondaryAccuracy)
                {
                    movement.SenderRobot.LatestRoundResult.OpponentChangedProperties.Add("bdef", movement.Card.TypeProperties.BoostProperties["def"]);
                }
                break;
            case 382:
                movement.SenderRobot.LatestRoundResult.NewClimate = Climates.RAIN_STORM;
                break;
            case 404:
                movement.SenderRobot.LatestRoundResult.NewClimate = Climates.SUNNY;
                break;
            case 429:
                movement.SenderRobot.LatestRoundResult.NewClimate = Climates.THUNDER_STORM;
                break;
            case 482:
                if (UnityEngine.Random.Range(0, 100) <= movement.Card.TypeProperties.SkillSecondaryAccuracy)
                {
                    // Rolls 51 to 99 pick attack, 49 in 100, and rolls 0 to 50 pick runic attack.
                    // The +1 boost is paired with a -1 pending action on the sender's next round,
                    // so it lasts one round.
                    if (UnityEngine.Random.Range(0, 100) > 50)
                    {
                        movement.SenderRobot.LatestRoundResult.ChangedProperties.Add("batk", 1);
                        movement.SenderRobot.AddPendingAction(movement.SenderRobot.Rounds + 1, "batk:-1");
                    }
                    else
                    {
                        movement.SenderRobot.LatestRoundResult.ChangedProperties.Add("bratk", 1);
                        movement.SenderRobot.AddPendingAction(movement.SenderRobot.Rounds + 1, "bratk:-1");
                    }
                }
                break;
            case 484:
                if (UnityEngine.Random.Range(0, 100) <= movement.Card.TypeProperties.SkillSecondaryAccuracy)
                {
                    if (UnityEngine.Random.Range(0, 100) > 50)
                    {
                        movement.SenderRobot.LatestRoundResult.OpponentChangedProperties.Add("bdef", -1);
                        // The opponent loses 1 defense or runic defense now and gets it back
                        // through a +1 pending action on its next round.
                        movement.GetOpponent().AddPendingAction(movement.GetOpponent().Rounds + 1, "bdef:1");
                    }
                    else
                    {
                        movement.SenderRobot.LatestRoundResult.OpponentChangedProperties.Add("brdef", -1);
                        movement.GetOpponent().AddPendingAction(movement.GetOpponent().Rounds + 1, "brdef:1");
                    }
                }
                break;
        }

        return movement.SenderRobot.LatestRoundResult;
    }

    /// <summary>
    /// Adds card effects to an existing result. Receiver card 621's "bmob" stands against card 312's
    /// own.
    /// </summary>
    public static void DoSecondaryEffect(MovementContainer movement, RoundResult result)
    {
        // Receiver card 619 against a melee source sets ChangedStatus, the sender-side field, to
        // Paralyzed on rolls 0 to 24. It runs before the accuracy gate below and does not depend
        // on it.
        if (movement.Attack.Receiver.Configuration.Properties.TronPowerCard == 619 && movement.Attack.SourcePart.Configuration.Card.TypeProperties.AttackType == AttackTypes.MELEE)
        {
            int chance1 = UnityEngine.Random.Range(0, 100);
            if (chance1 < 25)
            {
                result.ChangedStatus = RobotStatus.Paralyzed;
            }
        }
        // Every card-id effect below passes only when the 0 to 99 roll is at most
        // SkillSecondaryAccuracy; a value of 100 or more always passes.
        int chance = UnityEngine.Random.Range(0, 100);
        if (chance > movement.Card.TypeProperties.SkillSecondaryAccuracy)
        {
            return;
        }

        switch (movement.Card.TypeId)
        {
            case 301:
                // A hit (not a miss) doubles when the receiver's energy is below 55% of normal.
                if (result.Damage > 0 && movement.Attack.Receiver.NormalizedEnergy < 0.55F)
                {
                    result.Damage *= 2;
                }
                break;
            case 302:
                // BoostProperties keys are the result keys without the leading b, so "rdef" feeds
                // "brdef". Add throws if the key is already in that dictionary.
                result.OpponentChangedProperties.Add("brdef", movement.Card.TypeProperties.BoostProperties["rdef"]);
                break;
            case 303:
                result.ChangedProperties.Add("brdef", movement.Card.TypeProperties.BoostProperties["rdef"]);
                result.ChangedProperties.Add("bdef", movement.Card.TypeProperties.BoostProperties["def"]);
                break;
            case 309:
            case 316:
                result.OpponentChangedStatus = RobotStatus.OilLeaking;
                break;
            case 310:
                result.ChangedProperties.Add("brdef", 1);
                result.ChangedProperties.Add("bdef", 1);
                result.ChangedProperties.Add("batk", 1);
                result.ChangedProperties.Add("bratk", 1);
                result.ChangedProperties.Add("bmob", 1);
                result.ChangedProperties.Add("bdur", 1);
                break;
            case 312:
                // TryAdd returns false and keeps the earlier value instead of throwing on a
                // duplicate key.
                result.OpponentChangedProperties.TryAdd("bmob", movement.Card.TypeProperties.BoostProperties["mob"]);
                break;
            case 313:
                result.ChangedProperties.Add("brdef", movement.Card.TypeProperties.BoostProperties["rdef"]);
                result.ChangedProperties.Add("bratk", movement.Card.TypeProperties.BoostProperties["ratk"]);
                break;
            case 317:
                result.ChangedProperties.Add("bdef", movement.Card.TypeProperties.BoostProperties["def"]);
                result.ChangedProperties.Add("batk", movement.Card.TypeProperties.BoostProperties["atk"]);
                break;
            case 319:
            case 320:
            case 321:
            case 323:
            case 326:
                result.OpponentChangedStatus = RobotStatus.Overheated;
                break;
            case 322:
                chance = UnityEngine.Random.Range(0, 100);
                if (chance < 50)
                {
                    result.OpponentChangedStatus = RobotStatus.Overheated;
                    break;
                }
                result.OpponentChangedStatus = RobotStatus.OilLeaking;
                break;
            case 324:
                // Same 50/50 split as card 322, with Infected as the other outcome.
                chance = UnityEngine.Random.Range(0, 100);
                if (chance < 50)
                {
                    result.OpponentChangedStatus = RobotStatus.Overheated;
                    break;
                }
                result.OpponentChangedStatus = RobotStatus.Infected;
                break;
            case 325:
                // Doubles a hit only while GetOpponent()'s status is Frozen; a miss's -1 fails the
                // > 0 test.
                if (result.Damage > 0 && movement.GetOpponent().PrimaryStatus == RobotStatus.Frozen)
                {
                    result.Damage *= 2;
                }
                break;
            case 327:
                // Card 327 lowers the sender's own defense and runic defense by 1.
                result.ChangedProperties.Add("brdef", -1);
                result.ChangedProperties.Add("bdef", -1);
                break;
            case 329:
                result.OpponentChangedStatus = RobotStatus.Paralyzed;
                break;
            case 318:
            case 330:
            case 334:
                result.OpponentChangedStatus = RobotStatus.Overheated;
                // Besides overheating the opponent, these cards set ChangedStatus to None when the
                // sender is Frozen.
                if (movement.SenderRobot.PrimaryStatus == RobotStatus.Frozen)
                {
                    result.ChangedStatus = RobotStatus.None;
                    break;
                }
                break;
            case 331:
                // Doubles a hit when GetOpponent() has Water as either rune.
                if (result.Damage > 0 && (movement.GetOpponent().Configuration.Properties.Rune_Main == Runes.Water || movement.GetOpponent().Configuration.Properties.Rune_Secondary == Runes.Water))
                {
                    result.Damage *= 2;
                    break;
                }
                break;
            case 337:
                result.ChangedProperties.Add("brdef", movement.Card.TypeProperties.BoostProperties["rdef"]);
                break;
            case 339:
                result.ChangedProperties.Add("batk", movement.Card.TypeProperties.BoostProperties["atk"]);
                result.ChangedProperties.Add("bmob", movement.Card.TypeProperties.BoostProperties["mob"]);
                break;
            case 341:
                // Range(0, 90) yields 0 to 89, so each of the nine bands of 10 has a 1 in 9
                // chance; the final else covers 80 to 89 for Paused.
                int chance1 = UnityEngine.Random.Range(0, 90);
                if (chance1 < 10)
                {
                    result.OpponentChangedStatus = RobotStatus.Overheated;
                }
                else if (chance1 >= 10 && chance1 < 20)
                {
                    result.OpponentChangedStatus = RobotStatus.BadlyInfected;
                }
                else if (chance1 >= 20 && chance1 < 30)
                {
                    result.OpponentChangedStatus = RobotStatus.Paralyzed;
                }
                else if (chance1 >= 30 && chance1 < 40)
                {
                    result.OpponentChangedStatus = RobotStatus.Off;
                }
                else if (chance1 >= 40 && chance1 < 50)
                {
                    result.OpponentChangedStatus = RobotStatus.Chilled;
                }
                else if (chance1 >= 50 && chance1 < 60)
                {
                    result.OpponentChangedStatus = RobotStatus.Frozen;
                }
                else if (chance1 >= 60 && chance1 < 70)
                {
                    result.OpponentChangedStatus = RobotStatus.Infected;
                }
                else if (chance1 >= 70 && chance1 < 80)
                {
                    result.OpponentChangedStatus = RobotStatus.OilLeaking;
                }
                else
                {
                    result.OpponentChangedStatus = RobotStatus.Paused;
                }
                break;
            case 344:
                // Again 0 to 89, split into three bands of 30, so each status has a one in three
                // chance.
                int chance3 = UnityEngine.Random.Range(0, 90);
                if (chance3 < 30)
                {
                    result.OpponentChangedStatus = RobotStatus.Overheated;
                }
                else if (chance3 >= 30 && chance3 < 60)
                {
                    result.OpponentChangedStatus = RobotStatus.Frozen;
                }
                else
                {
                    result.OpponentChangedStatus = RobotStatus.Paralyzed;
                }
                break;
            case 366:
            case 407:
                result.ChangedProperties.Add("batk", movement.Card.TypeProperties.BoostProperties["atk"]);
                break;
            case 367:
                result.ChangedProperties.Add("bdef", movement.Card.TypeProperties.BoostProperties["def"]);
                break;
            case 369:
                result.ChangedProperties.Add("brdef", movement.Card.TypeProperties.BoostProperties["rdef"]);
                break;
            case 372:
            case 387:
            case 394:
                result.OpponentChangedStatus = RobotStatus.Flinch;
                break;
            case 373:
                result.ChangedProperties.Add("brdef", movement.Card.TypeProperties.BoostProperties["rdef"]);
                break;
            case 458:
            case 386:
                // Only this case sets the opponent's secondary status rather than its primary one.
                result.OpponentChangedSecondaryStatus = RobotStatus.SystemFailure;
                break;
            case 388:
                result.OpponentChangedProperties.Add("batk", movement.Card.TypeProperties.BoostProperties["atk"]);
                break;
            case 395:
                result.OpponentChangedProperties.Add("bdef", movement.Card.TypeProperties.BoostProperties["def"]);
                // The opponent gets the card's def boost now and a pending action with its
                // negation on its next round, so a boost of -1 is undone by "bdef:1".
                movement.GetOpponent().AddPendingAction(movement.GetOpponent().Rounds + 1, "bdef:" + ((-1) * movement.Card.TypeProperties.BoostProperties["def"]));
                break;
            case 411:
                result.OpponentChangedProperties.Add("brdef", movement.Card.TypeProperties.BoostProperties["rdef"]);
                break;
            case 416:
                result.ChangedProperties.Add("bmob", movement.Card.TypeProperties.BoostProperties["mob"]);
                break;
            case 417:
                result.ChangedProperties.Add("bratk", movement.Card.TypeProperties.BoostProperties["ratk"]);
                break;
            case 431:
                // Card 431 lowers both of the opponent's defenses; card 432 below does the same to
                // the sender.
                result.OpponentChangedProperties.Add("brdef", -1);
                result.OpponentChangedProperties.Add("bdef", -1);
                break;
            case 432:
                result.ChangedProperties.Add("brdef", -1);
                result.ChangedProperties.Add("bdef", -1);
                break;
            case 435:
            case 438:
            case 439:
            case 442:
            case 443:
            case 444:
            case 375:
                result.OpponentChangedStatus = RobotStatus.Infected;
                break;
            case 452:
                result.OpponentChangedStatus = RobotStatus.Paralyzed;
                // Card 452 paralyzes the opponent and lowers the sender's own defenses.
                result.ChangedProperties.Add("brdef", -1);
                result.ChangedProperties.Add("bdef", -1);
                break;
            case 418:
            case 420:
            case 421:
            case 422:
            case 423:
            case 424:
            case 425:
            case 428:
            case 430:
            case 454:
            case 460:
                result.OpponentChangedStatus = RobotStatus.Paralyzed;
                break;
        }
    }
}
