/*
 * Plays the effect of a card movement in battle and chooses the path by the card's type id. Some
 * ids change the climate before the standard attack effect runs. Others save a robot status,
 * replace it, and schedule pending actions or movements on the sender that restore it in a later
 * round. Any id without its own case falls back to the attack or item effect, chosen by movement
 * type. After every case, a climate carried in the sender's latest round result overrides whatever
 * climate the card set.
 */
using UnityEngine;

public class CardRulesManager : MonoBehaviour
{
    /// <summary>
    /// The method is static and uses the BattleManager passed in for every effect, so it needs no
    /// instance of this component.
    /// </summary>
    public static void ExecuteCardRule(BattleManager batteManager, MovementContainer movement)
    {
        int cardID = movement.Card.TypeProperties.Id;
        Robot sender = movement.SenderRobot;
        Robot opponent = movement.GetOpponent();

        switch (cardID)
        {
            case 311:	//Distant Ice
                batteManager.DoAttackEffect(movement);
                batteManager.DoSystemEffect(movement.GetOpponent(), EffectTypes.DoDistantIce, AttackTypes.OPPONENT, 1f);
                break;
            case 359:	//Energizer
                string label = "Energizer_Effect";
                DamageLabelManager.Instance.AddLabel(movement.SenderRobot, label, Color.green, DamageLabel.Directions.NONE);
                {
                    RobotStatus primaryStatus = movement.SenderRobot.PrimaryStatus;
                    movement.SenderRobot.PrimaryStatus = RobotStatus.Off;

                    // The restore amount is 10% of MaxEnergy, truncated by the int cast. For
                    // example, MaxEnergy 255 gives 25.5, which becomes 25.
                    int restoreEnergy = (int)(movement.SenderRobot.Properties.MaxEnergy * 0.1f);
                    movement.SenderRobot.AddPendingAction(movement.SenderRobot.Rounds + 1, "primary_status:" + (int)primaryStatus);
                    movement.SenderRobot.AddPendingAction(movement.SenderRobot.Rounds, "restore_energy:" + restoreEnergy);
                    movement.SenderRobot.AddPendingAction(movement.SenderRobot.Rounds + 1, "restore_energy:" + restoreEnergy);
                }
                break;
            case 382:	//Heavy Rain
                ClimateManager.Instance.Current = Climates.RAIN_STORM;
                batteManager.DoAttackEffect(movement);
                break;
            case 390:	//Highest Altitude
                {
                    string effectLabel = "Highest_Altitude_Effect";
                    // The previous secondary status is captured before it is replaced with
                    // OutOfField, and a pending action restores it in the current round. The same
                    // movement is queued again for that round under this effect's label.
                    RobotStatus secondaryStatus = movement.SenderRobot.SecondaryStatus;

                    movement.SenderRobot.SecondaryStatus = RobotStatus.OutOfField;
                    batteManager.DoSystemEffect(movement.SenderRobot, movement.EffectType, AttackTypes.SELF);
                    DamageLabelManager.Instance.AddLabel(movement.SenderRobot, effectLabel, Color.green, DamageLabel.Directions.NONE);

                    movement.SenderRobot.AddPendingAction(movement.SenderRobot.Rounds, "secondary_status:" + (int)secondaryStatus);
                    movement.SenderRobot.AddPendingMovement(movement.SenderRobot.Rounds, movement, effectLabel);
                }
                break;
            case 391:	//Giant Whirlpool	
                {
                    string effectLabel = "Giant_Whirlpool_Effect";

                    batteManager.DoSystemEffect(movement.SenderRobot, movement.EffectType, AttackTypes.SELF);
                    DamageLabelManager.Instance.AddLabel(movement.SenderRobot, effectLabel, Color.green, DamageLabel.Directions.NONE);
                    movement.SenderRobot.AddPendingMovement(movement.SenderRobot.Rounds, movement, effectLabel);
                }
                break;
            case 400:	// Meteor	
            case 332:	// Volcanic Eruption	
                CameraEffects.Instance.DoLightEffect(0.25f);
                batteManager.DoAttackEffect(movement);
                break;

            case 404:	// Clear Sky	
                ClimateManager.Instance.Current = Climates.SUNNY;
                batteManager.DoAttackEffect(movement);
                break;
            case 405:	//Golden Sword
                string effectLabel_goldenSword = "Golden_Sword_Effect";
                // This follows the same save, replace and schedule pattern as the case above, but
                // uses ConcentratingPower and a fixed yellow runic shadow effect in place of the
                // movement's own effect type.
                RobotStatus secondaryStatus_goldenSword = movement.SenderRobot.SecondaryStatus;

                movement.SenderRobot.SecondaryStatus = RobotStatus.ConcentratingPower;
                batteManager.DoSystemEffect(movement.SenderRobot, EffectTypes.DoRunicShadow_Yellow, AttackTypes.SELF);
                DamageLabelManager.Instance.AddLabel(movement.SenderRobot, effectLabel_goldenSword, Color.green, DamageLabel.Directions.NONE);

                movement.SenderRobot.AddPendingAction(movement.SenderRobot.Rounds, "secondary_status:" + (int)secondaryStatus_goldenSword);
                movement.SenderRobot.AddPendingMovement(movement.SenderRobot.Rounds, movement, effectLabel_goldenSword);
                break;

            case 429:	// Thunder Storm		
                ClimateManager.Instance.Current = Climates.THUNDER_STORM;
                batteManager.DoAttackEffect(movement);
                break;

            case 483:	// Skill: Area Attack		
                // The default label shares Ragnar's branch, so any sender name not listed gets the
                // area skill effect. The effect type is written into movement.Attack before
                // DoAttackEffect reads the movement.
                switch (sender.Name)
                {
                    default:
                    case RobotNames.Ragnar:
                        movement.Attack.EffectType = EffectTypes.DoAreaSkill;
                        break;
                    case RobotNames.Aslaug:
                        movement.Attack.EffectType = EffectTypes.DoDistantVirus;
                        break;
                    case RobotNames.Sigurd:
                        movement.Attack.EffectType = EffectTypes.DoDistantFire;
                        break;
                    case RobotNames.Freya:
                        movement.Attack.EffectType = EffectTypes.DoDistantIce;
                        break;
                }
                batteManager.DoAttackEffect(movement);
                break;
            case 485:	// Skill: Critical Attack		
                // As above, unlisted sender names fall back to Ragnar's critical hit effect.
                switch (sender.Name)
                {
                    default:
                    case RobotNames.Ragnar:
                        movement.Attack.EffectType = EffectTypes.DoCriticalHit_Default;
                        break;
                    case RobotNames.Aslaug:
                        movement.Attack.EffectType = EffectTypes.DoVirusHit;
                        break;
                    case RobotNames.Sigurd:
                        movement.Attack.EffectType = EffectTypes.DoFireHit;
                        break;
                    case RobotNames.Freya:
                        movement.Attack.EffectType = EffectTypes.DoIceHit;
                        break;
                }
                batteManager.DoAttackEffect(movement);
                break;

            default:
                // Only ATTACK and ITEM movements produce an effect here; any other movement type
                // does nothing.
                switch (movement.Type)
                {
                    case MovementContainer.MovementTypes.ATTACK:
                        batteManager.DoAttackEffect(movement);
                        break;
                    case MovementContainer.MovementTypes.ITEM:
                        batteManager.DoItemEffect(movement);
                        break;
                }
                break;
        }

        // This runs after the switch, so a climate from the round result wins over one set by
        // Heavy Rain, Clear Sky or Thunder Storm.
        if (sender.LatestRoundResult.NewClimate != null)
        {
            ClimateManager.Instance.Current = sender.LatestRoundResult.NewClimate.Value;
        }
    }
}
