/*
 * Describes one battle move: an attack, item, robot change, surrender, pass turn or chat message,
 * with its matching sub-container. ToString writes the move as a one-letter code plus data, and
 * the string constructor reads that format back. The constructor resolves parts, cards and robots
 * from the opponent's side, meaning the enemy team and GameContext.Enemy_Cards. Card, EffectType,
 * GetOpponent and SetReceiver give uniform access whatever the kind of move.
 */
using System;
using System.Text;
using UnityEngine;
public class MovementContainer
{
    /// <summary>
    /// No member has value 0, so a container whose Type was never set matches none of them.
    /// </summary>
    public enum MovementTypes
    {
        ATTACK = 1,
        ITEM = 2,
        ROBOT_CHANGE = 3,
        SURRENDER = 4,
        PASS_TURN = 5,
        CHAT_MESSAGE = 10
    }

	/// <summary>
	/// Cache behind Card. It is not cleared if Type or the sub-containers change afterwards.
	/// </summary>
	private InventoryCard _card;
	
	public string Name
    {
        get;
        set;
    }

    public Robot SenderRobot
    {
        get;
        set;
    }

    public MovementTypes Type
    {
        get;
        set;
    }

    public AttackContainer Attack
    {
        get;
        set;
    }

    public ItemContainer Item
    {
        get;
        set;
    }

    public ChatMessageContainer ChatMessage
    {
        get;
        set;
    }
	
	public MovementContainer() { }
    
	/// <summary>
	/// Parses the ToString format. Null or empty data, an unknown first letter, or attack, item or
	/// change data that fails to parse all leave Type at 0 and every sub-container null. Receivers
	/// are not set here; SetReceiver can fill them in.
	/// </summary>
	public MovementContainer(string data, BattleManager battleManagerInstance)
	{
        if (string.IsNullOrEmpty(data))
        {
            return;
        }

        switch (data[0])
		{
            case 'A':
                // Example: "A3|1" splits into "3" and "1", giving source slot 3 and target slot 1;
                // any fields after the second are ignored.
                string[] partsData = data.Substring(1).Split(new char[] { '|' });
                int sourceSlot;
                int targetSlot;
                if (partsData.Length < 2 || !int.TryParse(partsData[0], out sourceSlot) || !int.TryParse(partsData[1], out targetSlot))
                {
                    break;
                }
                // The source slot maps to a part of the enemy team's current robot; a value
                // outside the five listed cases yields no part, and the move is dropped.
                RobotPart sourcePart = null;
                switch ((SlotTypes)sourceSlot)
                {
                    case SlotTypes.ARM_LEFT:
                        sourcePart = battleManagerInstance.enemyTeam.currentRobot.leftArmPart;
                        break;
                    case SlotTypes.ARM_RIGHT:
                        sourcePart = battleManagerInstance.enemyTeam.currentRobot.rightArmPart;
                        break;
                    case SlotTypes.CHEST:
                        sourcePart = battleManagerInstance.enemyTeam.currentRobot.chestPart;
                        break;
                    case SlotTypes.HEAD:
                        sourcePart = battleManagerInstance.enemyTeam.currentRobot.headPart;
                        break;
                    case SlotTypes.LEGS:
                        sourcePart = battleManagerInstance.enemyTeam.currentRobot.legsPart;
                        break;
                }
                if (sourcePart == null)
                {
                    break;
                }
                Type = MovementTypes.ATTACK;
                Attack = new AttackContainer();
                Attack.TargetSlot = (SlotTypes)targetSlot;
                Attack.SourcePart = sourcePart;
                Attack.Name = Attack.SourcePart.Configuration.Card.TypeProperties.Name;
                Attack.EffectType = Attack.SourcePart.Configuration.Card.TypeProperties.Effect;
                Attack.ComboHits = Attack.SourcePart.Configuration.Card.TypeProperties.comboHits;
                break;
            case 'I':
                string cardId = data.Substring(1);
                InventoryCard inventoryCard;
                // The card id must be a key of GameContext.Enemy_Cards with a non-null value, or
                // the move is dropped.
                if (!GameContext.Enemy_Cards.TryGetValue(cardId, out inventoryCard) || inventoryCard == null)
                {
                    break;
                }
                Type = MovementTypes.ITEM;
                Item = new ItemContainer();
                Item.CardId = cardId;
                Item.Name = inventoryCard.TypeProperties.Name;
                Item.EffectType = inventoryCard.TypeProperties.Effect;
                break;
            case 'C':
                int robotId;
                if (!int.TryParse(data.Substring(1), out robotId))
                {
                    break;
                }
                // Type is set as soon as the id parses, so if no enemy robot has that RobotId the
                // move stays a ROBOT_CHANGE with a null SenderRobot.
                Type = MovementTypes.ROBOT_CHANGE;
                SenderRobot = null;
                foreach (Robot robot in battleManagerInstance.enemyTeam.robots)
                {
                    if (robot.Configuration.RobotId == robotId)
                    {
                        SenderRobot = robot;
                        break;
                    }
                }
                break;
            case 'X':
                Type = MovementTypes.SURRENDER;
                break;
            case 'P':
                Type = MovementTypes.PASS_TURN;
                break;
            case 'T':
                Type = MovementTypes.CHAT_MESSAGE;
                ChatMessage = new ChatMessageContainer();
                // The whole rest of the string is the message, so it may contain any character,
                // including '|'.
                ChatMessage.Message = data.Substring(1);
                break;
        }
	}
	
	/// <summary>
	/// Writes the code that the string constructor reads. An attack writes its source part type and
	/// target slot as integers joined by '|', an item its card id, and a change the robot id.
	/// Surrender and pass turn write only their letter, and a Type of 0 gives an empty string.
	/// </summary>
	override public string ToString()
	{
		StringBuilder stringbuilder = new StringBuilder();
        switch (Type)
		{
            case MovementTypes.ATTACK:
                stringbuilder.Append("A");
                stringbuilder.Append((int)Attack.SourcePart.partType);
                stringbuilder.Append("|");
                stringbuilder.Append((int)Attack.TargetSlot);
                break;
            case MovementTypes.ITEM:
                stringbuilder.Append("I");
                stringbuilder.Append(Item.CardId);
                break;
            case MovementTypes.ROBOT_CHANGE:
                stringbuilder.Append("C");
                stringbuilder.Append(SenderRobot.Configuration.RobotId);
                break;
            case MovementTypes.SURRENDER:
                stringbuilder.Append("X");
                break;
            case MovementTypes.PASS_TURN:
                stringbuilder.Append("P");
                break;
            case MovementTypes.CHAT_MESSAGE:
                stringbuilder.Append("T");
                stringbuilder.Append(ChatMessage.Message);
                break;
        }
	
		return stringbuilder.ToString();
	}
	/// <summary>
	/// For an attack, returns the source part's card. For an item, looks up the card id in
	/// GameContext.Enemy_Cards when the sender is an enemy robot and in UserProfile.Cards
	/// otherwise. Other types give null, and because null is not cached, the lookup runs again on
	/// every read.
	/// </summary>
	public InventoryCard Card
	{
		get
		{
			if(_card == null)
			{
				switch (Type)
				{
					case MovementTypes.ATTACK:
						_card = Attack.SourcePart.Configuration.Card;
						break;
					case MovementTypes.ITEM:
						if(SenderRobot.Configuration.IsEnemy)
						{
							_card =  GameContext.Enemy_Cards[Item.CardId];
						}
						else
						{
							_card = UserProfile.Cards[Item.CardId];
						}
						break;
				}
			}
			return _card;
		}
	}
	public bool HasCard
	{
		get{return (Card != null);}
	}
	public EffectTypes EffectType
	{
		get
		{
			switch (Type)
			{
				case MovementTypes.ATTACK:
					return Attack.EffectType;
				case MovementTypes.ITEM:
					return Item.EffectType;
				default:
					//Robot change or surrender doesn't have Effectype
					return EffectTypes.None;
			}
		}
	}

    /// <summary>
    /// Only attacks and items have a receiver. Every other type returns null here, and SetReceiver
    /// ignores them the same way.
    /// </summary>
    public Robot GetOpponent()
    {
        switch (Type)
        {
            case MovementTypes.ATTACK:
                return Attack.Receiver;
            case MovementTypes.ITEM:
                return Item.Receiver;
        }
        return null;
    }

    public void SetReceiver(Robot robot)
    {
        switch (Type)
        {
            case MovementTypes.ATTACK:
                Attack.Receiver = robot;
                break;
            case MovementTypes.ITEM:
                Item.Receiver = robot;
                break;
        }
    }
}
