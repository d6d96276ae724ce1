/*
 * Picks the computer opponent's move for a turn. GetMovement first builds candidate attack, item,
 * robot-change and pass-turn moves through the helper methods. It then chooses one from the
 * climate, the AI robot's status, a random roll and whether the player's robot is out of the
 * field. Items come from the enemy backpack in GameContext and attacks from the AI robot's attack
 * parts, each picked uniformly at random.
 */
using UnityEngine;
using System.Collections.Generic;

public static class IAManager
{
	#region Static Methods
	public static MovementContainer GetMovement(Robot aiRobot, Robot playerRobot)
	{
        MovementContainer attackMovement = Get_AttackMovement(aiRobot, playerRobot);
        MovementContainer itemMovement = Get_ItemMovement(aiRobot, playerRobot);
		MovementContainer changeMovement = Get_ChangeMovement(aiRobot);
		MovementContainer passTurnMovement = Get_PassturnMovement(aiRobot);
		// Integer roll from 0 to 9. A 9 picks a robot change when a living reserve exists, which
		// is one chance in ten. A 7 or 8, or a 9 with no reserve, picks an item when the backpack
		// has one. Every other roll attacks.
		int RANGE_RANDOM = UnityEngine.Random.Range(0,10);

        // Under sudden death the roll and the status checks are skipped, and the attack is
        // returned.
        if(ClimateManager.Instance.Current == Climates.SUDDEN_DEATH)
        {
            return attackMovement;
        }

		// A switched-off robot passes whatever the roll.
		if (aiRobot.PrimaryStatus == RobotStatus.Off)
		{
            return passTurnMovement;
        }

		if(RANGE_RANDOM > 8 && changeMovement != null) 
        { 
			return changeMovement; 
		}
		else 
		{
            if (RANGE_RANDOM > 6 && itemMovement != null)
            {
                // An opponent out of the field cannot be targeted; in that case the turn passes
                // unless the item targets its own sender.
                if(playerRobot.SecondaryStatus == RobotStatus.OutOfField && itemMovement.Card.TypeProperties.AttackType != AttackTypes.SELF)
                {
                    return passTurnMovement;
                }
                return itemMovement;
            }
            else{
                // Same out-of-field rule as for items, applied to the attack card.
                if (playerRobot.SecondaryStatus == RobotStatus.OutOfField && attackMovement.Card.TypeProperties.AttackType != AttackTypes.SELF)
                {
                    return passTurnMovement;
                }
                return attackMovement;
            }
		}
	}

    static MovementContainer Get_ItemMovement(Robot aiRobot, Robot playerRobot)
    {
        // Empty or null backpack slots are skipped; with no filled slot the method returns null,
        // which GetMovement treats as no item available.
        string[] cards = GameContext.EnemyBackpack;
        List<string> filledCards = new List<string>();
        for (int i = 0; i < cards.Length; i++)
        {
            var card = cards[i];
            if (!string.IsNullOrEmpty(card))
            {
                filledCards.Add(card);
            }
        }

        if (filledCards.Count == 0) return null;

        int CHOOSED_CARD_INDEX_RANGE_RANDOM = UnityEngine.Random.Range(0,filledCards.Count);

        string choosenUniqueID = filledCards[CHOOSED_CARD_INDEX_RANGE_RANDOM];
        
        //Variável usada para pegar o tipo de carta de item - necessário para localizar o efeito
        InventoryCard itemCard = GameContext.Enemy_Cards.Values.ToList().Find((card) => card.Id == choosenUniqueID);
        
        // The card's type id selects its properties in the items database, while the card's own id
        // goes into the ItemContainer so the move refers to this exact card.
        CardProperties cardProperties = DatabaseList.Instance.itemsDatabase.GetItemByID(itemCard.TypeId);

        return new MovementContainer
        {
            Type = MovementContainer.MovementTypes.ITEM,
            SenderRobot = aiRobot,
            Item = new ItemContainer
            {
                Name = cardProperties.Name,
                CardId = itemCard.Id,
                EffectType = cardProperties.Effect,
                Receiver = playerRobot
            }
        };
    }

    static MovementContainer Get_AttackMovement(Robot aiRobot, Robot playerRobot)
    {
        // The AI robot needs at least one attack part here, because the random index is drawn over
        // this list's count.
        List<RobotPart> partsCardsOfAttack = aiRobot.GetRobotCardsOfAttack();

        int CHOOSED_ATTACK_INDEX_RANGE_RANDOM = UnityEngine.Random.Range(0, partsCardsOfAttack.Count);

        InventoryCard attackCard = partsCardsOfAttack[CHOOSED_ATTACK_INDEX_RANGE_RANDOM].Configuration.Card;

        MovementContainer movementContainer = new MovementContainer
        {
            Type = MovementContainer.MovementTypes.ATTACK,
            SenderRobot = aiRobot,
            Attack = new AttackContainer
            {
                Name = attackCard.TypeProperties.Name,
                SourcePart = partsCardsOfAttack[CHOOSED_ATTACK_INDEX_RANGE_RANDOM],
                EffectType = attackCard.TypeProperties.Effect,
                Receiver = playerRobot,
                ComboHits = attackCard.TypeProperties.comboHits,
            }
        };

        // A random SlotTypes value from 1 to 5, since the integer overload of Random.Range
        // excludes its upper bound.
        movementContainer.Attack.TargetSlot = (SlotTypes)UnityEngine.Random.Range(1, 6);

        return movementContainer;
    }

    static MovementContainer Get_ChangeMovement(Robot aiRobot)
    {
        // The first reserve is preferred; the second is used only when the first is missing or
        // dead.
        Robot reserveRobot = null;
        if (aiRobot.MyTeam.firstReserveRobot != null && !aiRobot.MyTeam.firstReserveRobot.IsDead)
        {
            reserveRobot = aiRobot.MyTeam.firstReserveRobot;
        }else if (aiRobot.MyTeam.secondReserveRobot != null && !aiRobot.MyTeam.secondReserveRobot.IsDead) {
            reserveRobot = aiRobot.MyTeam.secondReserveRobot;
        }

        if (reserveRobot != null)
        {
            // SenderRobot is the reserve robot that comes in, not the current robot.
            return new MovementContainer
            {
                Type = MovementContainer.MovementTypes.ROBOT_CHANGE,
                SenderRobot = reserveRobot,
            };
        }
        return null;
    }

	static MovementContainer Get_PassturnMovement(Robot aiRobot)
	{
        return new MovementContainer
        {
            Type = MovementContainer.MovementTypes.PASS_TURN,
            SenderRobot = aiRobot,
        };
    }
	#endregion
}
