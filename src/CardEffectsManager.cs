/*
 * Lets a tester pick any EffectTypes value, by stepping through the enum or by typing its number,
 * and fire it as a card against the training enemy. Start fills effectsList from the enum and
 * selects its first entry. PreviousEffect and NextEffect only move the selection and refresh the
 * UI; LoadEffectID is the only path that runs the effect. UseCurrentEffect builds a one-off
 * InventoryCard and picks its card type from the ID band. It then stores a MovementContainer in
 * the scene's BattleManager and hands it to CardRulesManager.ExecuteCardRule. Sender and receiver
 * come from TrainingManager.Instance, so that component must exist in the scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CardEffectsManager : MonoBehaviour {
    public UIInput inputField;
    public UILabel effectNameLabel;

    /// <summary>
    /// Holds the numeric value of the selected enum member, which is what the input field shows.
    /// effectsListIndex is its position in effectsList, and every method that changes one also
    /// changes the other.
    /// </summary>
    int currentEffectID;
    int effectsListIndex;
    List<EffectTypes> effectsList;

    BattleManager _bmInstance;
    /// <summary>
    /// Found on first use and then cached, so the scene is searched once unless the object is
    /// destroyed.
    /// </summary>
    BattleManager BattleManagerInstance {
        get {
            if (_bmInstance == null)
                _bmInstance = (BattleManager)FindObjectOfType(typeof(BattleManager));
            return _bmInstance;
        }
    }

    void Start() {
        EffectTypes[] effectsList_temp = (EffectTypes[]) Enum.GetValues(typeof(EffectTypes));
        effectsList = effectsList_temp.ToList<EffectTypes>();

        // effectsListIndex defaults to 0, so the first value returned by Enum.GetValues is
        // selected at start.
        currentEffectID = (int)effectsList[effectsListIndex];

        UpdateInputField();
    }

    public void PreviousEffect() {
        effectsListIndex--;
        // Wraps below the start: from index 0 the selection moves to the last entry.
        effectsListIndex = effectsListIndex < 0 ? effectsList.Count - 1 : effectsListIndex;
        currentEffectID = (int)effectsList[effectsListIndex];

        UpdateInputField();
    }

    public void NextEffect() {
        effectsListIndex++;
        // Wraps past the end: with 5 entries, index 4 becomes 5 % 5 = 0.
        effectsListIndex = effectsListIndex % effectsList.Count;
        currentEffectID = (int)effectsList[effectsListIndex];

        UpdateInputField();
    }

    public void LoadEffectID() {
        int val = 0;
        // Text that does not parse as an int is ignored, and the current selection is kept.
        if (Int32.TryParse(inputField.value, out val)) {
            // Casting any int to an enum succeeds, so Contains is what rejects numbers that are
            // not declared values.
            if (effectsList.Contains((EffectTypes)val)) {
                currentEffectID = val;
                // Keeps the list position in step, so later Next and Previous presses continue
                // from the typed effect.
                effectsListIndex = effectsList.IndexOf((EffectTypes)currentEffectID);
                UseCurrentEffect();
                UpdateInputField();
            }
            else {
                inputField.label.text = val + " = NULL";
                effectNameLabel.text = "None";
            }
        }
    }

    void UpdateInputField() {
        inputField.value = currentEffectID.ToString();
        effectNameLabel.text = ((EffectTypes)currentEffectID).ToString();
    }

    void UseCurrentEffect() {
        EffectTypes effectType = (EffectTypes)currentEffectID;
        // The movement reads its card's properties through an inventory card, so they are that
        // card's own copy of a database entry, with Id 0 so that no card rule of its own applies.
        InventoryCard card = new InventoryCard() { Id = Guid.NewGuid().ToString(), TypeId = DatabaseList.Instance.itemsDatabase.content[0].Id, PartProperties = new Dictionary<string, int>() };
        CardProperties cardProperties = card.TypeProperties;
        cardProperties.Id = 0;
        cardProperties.Effect = effectType;
        // Example: ID 150 falls in 101–199 and becomes an OPPONENT skill. The round hundreds (100,
        // 200, ...) fall in no band.
        if (currentEffectID >= 1 && currentEffectID <= 99) {
            cardProperties.Type = CardTypes.SKILL;
            cardProperties.AttackType = AttackTypes.SHOOTER;
        }
        else if (currentEffectID >= 101 && currentEffectID <= 199) {
            cardProperties.Type = CardTypes.SKILL;
            cardProperties.AttackType = AttackTypes.OPPONENT;
        }
        else if (currentEffectID >= 201 && currentEffectID <= 299) {
            cardProperties.Type = CardTypes.SKILL;
            cardProperties.AttackType = AttackTypes.MELEE;
        }
        else if (currentEffectID >= 301 && currentEffectID <= 399) {
            cardProperties.Type = CardTypes.MATRIX;
        }
        else if (currentEffectID >= 401 && currentEffectID <= 499) {
            cardProperties.Type = CardTypes.ITEM;
        }
        else if (currentEffectID >= 501 && currentEffectID <= 599) {
            cardProperties.Type = CardTypes.MATRIX;
        }
        // ID 0 is never executed; IDs outside every band keep the type of the copied database
        // entry and take the item path unless it is a skill.
        if (effectType != EffectTypes.None) {
            if (cardProperties.Type == CardTypes.SKILL) {
                // Random.Range with ints excludes the upper bound, so the slot value is 1 to 5.
                SlotTypes target = (SlotTypes)UnityEngine.Random.Range(1, 6);
                BattleManagerInstance.CurrentMovement = new MovementContainer() { Type = MovementContainer.MovementTypes.ATTACK, SenderRobot = TrainingManager.Instance.Robots[TrainingManager.Instance.ActiveRobot].GetComponent<Robot>() };
                // The card is carried by the sender's part of the same slot, as in TrainingManager.
                RobotPart sourcePart = BattleManagerInstance.CurrentMovement.SenderRobot.GetRobotPart(target);
                // Overwrites the configuration of the sender's part in that slot with the
                // temporary card.
                sourcePart.Configuration = new PartConfiguration(target, card);
                BattleManagerInstance.CurrentMovement.Attack = new AttackContainer() { Name = cardProperties.Name, EffectType = cardProperties.Effect, Receiver = TrainingManager.Instance.enemyRobot, SourcePart = sourcePart, TargetSlot = target };
                CardRulesManager.ExecuteCardRule(BattleManagerInstance, BattleManagerInstance.CurrentMovement);
            }
            else {
                BattleManagerInstance.CurrentMovement = new MovementContainer() { Type = MovementContainer.MovementTypes.ITEM };
                // ItemContainer carries only CardId, so the card itself is put into
                // UserProfile.Cards under its new Guid.
                UserProfile.Cards.Add(card.Id, card);
                BattleManagerInstance.CurrentMovement.Item = new ItemContainer() { Name = cardProperties.Name, CardId = card.Id, EffectType = cardProperties.Effect, Receiver = TrainingManager.Instance.enemyRobot };
                BattleManagerInstance.CurrentMovement.SenderRobot = TrainingManager.Instance.Robots[TrainingManager.Instance.ActiveRobot].GetComponent<Robot>();
                CardRulesManager.ExecuteCardRule(BattleManagerInstance, BattleManagerInstance.CurrentMovement);
            }
        }
        else {
            inputField.label.text = currentEffectID + " = NULL";
            effectNameLabel.text = "None";
        }
    }
}
