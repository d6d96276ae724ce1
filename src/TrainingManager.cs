/*
 * Runs the training scene. It manages the player's robots in Robots, shown one at a time, a
 * randomly built enemy under enemyOffset, and a card preview chosen by ID. Start builds fresh
 * robot configurations, initialises and hides every robot, creates the enemy and then shows the
 * robot at _activeRobot. UseCurrentCard plays the previewed card from the active robot against the
 * enemy by filling the BattleManager on this object and calling CardRulesManager.ExecuteCardRule.
 * The remaining public methods are button hooks for statuses, damage, animations and card
 * browsing. The static Instance lets other test panels reach the robots and the enemy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TrainingManager : MonoBehaviour {
    public Transform enemyOffset;
    public Robot enemyRobot;
    public List<GameObject> Robots;
    public UILabel RobotNameLabel;

    /// <summary>
    /// Index into Robots of the shown robot; change it through ActiveRobot so that the old robot is
    /// hidden first.
    /// </summary>
    int _activeRobot;

    GameObject _activeRobotObject;
    UIFollow3dObject circlesFollowRobot;
    CardsDatabase cardsLocalDatabase;
    BattleManager battleManager;

    /// <summary>
    /// Index of the next AnimatorParameters value that NextAnimation plays.
    /// </summary>
    int animIndex;

    public UIInput inputField;
    public Transform cardOffset;

    /// <summary>
    /// Last typed or stepped card ID; LoadCard stores it even when no such card exists.
    /// </summary>
    int currentCardID;

    Card currentCard;

    /// <summary>
    /// Set in Awake, so it is null before then, and the last TrainingManager to wake replaces any
    /// earlier one.
    /// </summary>
    public static TrainingManager Instance {
        set;
        get;
    }

    void Awake() {
        Instance = this;
    }

    void Start() {
        string myName = UserProfile.LocalPlayer.Name;
        cardsLocalDatabase = DatabaseList.Instance.itemsDatabase;
        battleManager = GetComponent<BattleManager>();
        circlesFollowRobot = (UIFollow3dObject)FindObjectOfType(typeof(UIFollow3dObject));
        // Flips the circles' current state, so circles that are active in the scene start hidden.
        ToggleCircles();

        CreateNewEnemy();

		// Replaced on each Start, so any profile robot configurations from before are dropped.
		UserProfile.RobotsConfiguration = new Dictionary<int, RobotConfiguration>();

        foreach (GameObject robotObject in Robots) {
            Robot rob = robotObject.GetComponent<Robot>();
			rob.Properties = DatabaseList.Instance.robotsDatabase.GetRobotByName(rob.Name);
			RobotConfiguration robotconf = new RobotConfiguration(rob.Properties.RobotId, false);
			// Robots that share a RobotId keep the configuration written last.
			if(UserProfile.RobotsConfiguration.ContainsKey(robotconf.RobotId))
				UserProfile.RobotsConfiguration[robotconf.RobotId] = robotconf;
			else
				UserProfile.RobotsConfiguration.Add(robotconf.RobotId, robotconf);

            // Each robot is initialised and hidden along with its shadow; SetCurrentRobotActive
            // then shows only the one at _activeRobot.
            rob.Init(false);
            rob.shadowManager.SetMyShadowActive(false);
            robotObject.SetActive(false);
        }
        SetCurrentRobotActive(true);
    }

    /// <summary>
    /// Replaces any existing enemy. Its shadow is destroyed separately because it is its own
    /// object. A random robot name from Robots (index 0 to Count−1) is then instantiated with a
    /// freshly built configuration.
    /// </summary>
    public void CreateNewEnemy() {

		if(enemyRobot != null){
			if(enemyRobot.shadowManager != null)
				Destroy(enemyRobot.shadowManager.myShadow.gameObject);
			Destroy(enemyRobot.gameObject);
		}

		int enemyIndex = Random.Range(0, Robots.Count);
		var offRobotName = Robots[enemyIndex].GetComponent<Robot>().Name;
		var offRobotProperties = DatabaseList.Instance.robotsDatabase.GetRobotByName(offRobotName);

		// Must be reset before the Create calls below, which add their cards to it.
		GameContext.Enemy_Cards = new Dictionary<string, InventoryCard>();

		RobotConfiguration offensiveRobotConf = new RobotConfiguration(offRobotProperties.RobotId, true);
		// Four fixed skill cards, 482 to 485, fill the head, chest and arm slots; only the legs
		// card is random.
		offensiveRobotConf.ChestCardID = CreateSkillCard(482, SlotTypes.CHEST).Id;
		offensiveRobotConf.HeadCardID = CreateSkillCard(483, SlotTypes.HEAD).Id;
		offensiveRobotConf.LeftArmCardID = CreateSkillCard(484, SlotTypes.ARM_LEFT).Id;
		offensiveRobotConf.RightArmCardID = CreateSkillCard(485, SlotTypes.ARM_RIGHT).Id;
		offensiveRobotConf.LegsCardID = CreateRandomCard(CardTypes.DEVICE, SlotTypes.LEGS).Id;

		GameContext.Enemy_RobotsConfiguration = new Dictionary<int, RobotConfiguration>();
		GameContext.Enemy_RobotsConfiguration.Add(offRobotProperties.RobotId, offensiveRobotConf);

		enemyRobot = PrefabsInstantiator.Instance.NewRobot(offRobotName);
		enemyRobot.transform.SetParent(enemyOffset);
		// Keeps the prefab's own height but centres it on the offset in X and Z.
		enemyRobot.transform.localPosition = new Vector3(0f, enemyRobot.transform.localPosition.y, 0f);
		enemyRobot.transform.localScale = Vector3.one;
		enemyRobot.Properties = offRobotProperties;
		
		// Init runs after Properties is set, and by then the configuration above is already in
		// GameContext.
		enemyRobot.Init(true);
    }

	/// <summary>
	/// Builds a card of the given type with all six part stats set to 1. TypeProperties is read
	/// from TypeId, so TypeId is set before Rarity is copied. The card goes into
	/// GameContext.Enemy_Cards, including cards that UseCurrentCard gives to the player's robot.
	/// </summary>
	InventoryCard CreateSkillCard(int type, SlotTypes slot = SlotTypes.NONE) {		
		var inventoryCard = new InventoryCard() {
			Id = System.Guid.NewGuid().ToString(),
			TypeId = type,
			PartProperties = new Dictionary<string, int>(){
				{"atk", 1},
				{"def", 1},
				{"rdef", 1},
				{"ratk", 1},
				{"mob", 1},
				{"eng", 1}
			}
		};
		inventoryCard.Rarity = inventoryCard.TypeProperties.Rarity;
		inventoryCard.Slot = slot;
		
		GameContext.Enemy_Cards.Add(inventoryCard.Id, inventoryCard);
		return inventoryCard;
	}

	/// <summary>
	/// Works like CreateSkillCard but sets no part stats, and stores the card in UserProfile.Cards
	/// instead of the enemy's cards.
	/// </summary>
	InventoryCard CreateItemCard(int type, SlotTypes slot = SlotTypes.NONE) {		
		var inventoryCard = new InventoryCard() {
			Id = System.Guid.NewGuid().ToString(),
			TypeId = type
		};
		inventoryCard.Rarity = inventoryCard.TypeProperties.Rarity;
		inventoryCard.Slot = slot;

		UserProfile.Cards.Add(inventoryCard.Id, inventoryCard);
		return inventoryCard;
	}

	/// <summary>
	/// Rolls type IDs within the range for the card type until TypeProperties reports one as
	/// Implemented. The int ranges exclude their upper bound, so DEVICE yields 1500 to 1527.
	/// </summary>
	InventoryCard CreateRandomCard(CardTypes type, SlotTypes slot = SlotTypes.NONE) {

		var inventoryCard = new InventoryCard() { Id = System.Guid.NewGuid().ToString() };
		bool validType = false;
		while(!validType){
			switch(type){
			case CardTypes.ITEM:
				inventoryCard.TypeId = Random.Range(100, 135);
				break;
			case CardTypes.RING:
				inventoryCard.TypeId = Random.Range(1, 28);
				break;
			case CardTypes.SKILL:
				inventoryCard.TypeId = Random.Range(300, 486);
				inventoryCard.PartProperties = new Dictionary<string, int>(){
					{"atk", 1},
					{"def", 1},
					{"rdef", 1},
					{"ratk", 1},
					{"mob", 1},
					{"eng", 1}
				};
				break;
			case CardTypes.WEAPON:
				inventoryCard.TypeId = Random.Range(50, 70);
				break;
			case CardTypes.DEVICE:
				inventoryCard.TypeId = Random.Range(1500, 1528);
				inventoryCard.PartProperties = new Dictionary<string, int>(){
					{"atk", 1},
					{"def", 1},
					{"rdef", 1},
					{"ratk", 1},
					{"mob", 1},
					{"eng", 1}
				};
				break;
			default: Debug.LogError("Invalid type card to create");
				break;
			}

			validType = inventoryCard.TypeProperties.Implemented;
		}

        // Failures here, such as a duplicate key or a missing enemy dictionary, are logged with
        // the TypeId. The card is returned anyway, possibly without Rarity, Slot or registration.
        try {
            inventoryCard.Rarity = inventoryCard.TypeProperties.Rarity;
            inventoryCard.Slot = slot;
            GameContext.Enemy_Cards.Add(inventoryCard.Id, inventoryCard);
        }
        catch (System.Exception ex) {
            Debug.LogError(ex.Message);
            Debug.LogError("Card Type ID:" + inventoryCard.TypeId);
        }
		return inventoryCard;
	}
	
	/// <summary>
	/// Shows or hides the robot at _activeRobot together with its shadow. Showing also updates the
	/// name label and points the circles at the robot's centre.
	/// </summary>
	void SetCurrentRobotActive(bool value) {
        _activeRobotObject = Robots[_activeRobot];
        Robot currentRobot = _activeRobotObject.GetComponent<Robot>();
        currentRobot.shadowManager.SetMyShadowActive(value);
        _activeRobotObject.SetActive(value);

        if (value) {

            RobotNameLabel.text = currentRobot.Name.ToString();
            if (circlesFollowRobot != null)
                circlesFollowRobot.myTransform = currentRobot.centerTransform;
        }
    }

    public void PreviousRobot() {
        // Wraps: from index 0 the last robot is shown, and NextRobot wraps the other way.
        if (_activeRobot == 0) ActiveRobot = Robots.Count - 1;
        else ActiveRobot--;
    }

    public void NextRobot() {
        if (_activeRobot == Robots.Count - 1) ActiveRobot = 0;
        else ActiveRobot++;
    }

    public int ActiveRobot {
        get { return _activeRobot; }
        set {
            // Hides the robot before the index changes and shows the new one after, so setting the
            // same value shows the same robot again.
            SetCurrentRobotActive(false);
            _activeRobot = value;
            SetCurrentRobotActive(true);
        }
    }

    /// <summary>
    /// Plays the card with currentCardID from the active robot at the enemy. A skill picks a random
    /// target slot and a separate random source slot, both 1 to 5, and gives the sender's part in
    /// the source slot a fresh skill card. An item becomes a backpack card in UserProfile.Cards.
    /// Other card types run no rule but still clear the preview, and an unknown ID only marks the
    /// label.
    /// </summary>
    public void UseCurrentCard()
    {
        CardProperties cardProp = cardsLocalDatabase.GetItemByID(currentCardID);
		if(cardProp != null){
        Robot senderRobot = Robots[ActiveRobot].GetComponent<Robot>();

			Debug.Log("senderRobot: " + senderRobot.name);

		Robot target = enemyRobot;

		switch(cardProp.Type){
		case CardTypes.SKILL:

			SlotTypes targetSlot = (SlotTypes)Random.Range(1, 6);
			RobotPart targetPart = target.GetRobotPart(targetSlot);
			// The enemy part in the target slot is initialised before the attack is built.
			targetPart.Init(target, targetSlot);
			
			
			SlotTypes sourceSlot = (SlotTypes)Random.Range(1, 6);
			RobotPart sourcePart = senderRobot.GetRobotPart(sourceSlot);
			var sourceInventoryCard = CreateSkillCard(cardProp.Id, sourceSlot);
            sourceInventoryCard.PartProperties = new Dictionary<string, int>(){
				{"atk", 1},
				{"def", 1},
				{"rdef", 1},
				{"ratk", 1},
				{"mob", 1},
				{"eng", 1}
			};
			sourcePart.Configuration = new PartConfiguration(sourceSlot, sourceInventoryCard);

            battleManager.CurrentMovement = new MovementContainer() { Type = MovementContainer.MovementTypes.ATTACK, SenderRobot = senderRobot };
            // ComboHits is passed on here from the database entry.
            battleManager.CurrentMovement.Attack = new AttackContainer() { Name = cardProp.Name, ComboHits = cardProp.comboHits, EffectType = cardProp.Effect, Receiver = target, SourcePart = sourcePart, TargetSlot = targetSlot };
            CardRulesManager.ExecuteCardRule(battleManager, battleManager.CurrentMovement);
			break;
		case CardTypes.ITEM:
			InventoryCard inventoryCard = CreateItemCard(cardProp.Id, SlotTypes.BACKPACK_1);
			battleManager.CurrentMovement = new MovementContainer() { Type = MovementContainer.MovementTypes.ITEM, SenderRobot = senderRobot };
			battleManager.CurrentMovement.Item = new ItemContainer() { Name = cardProp.Name, CardId = inventoryCard.Id, EffectType = cardProp.Effect, Receiver = target };
			CardRulesManager.ExecuteCardRule(battleManager, battleManager.CurrentMovement);
			break;
		}

		if (currentCard != null) {
			Destroy(currentCard.gameObject);
		}

	}else {
			inputField.label.text = currentCardID + " = NULL";
		}
    }

    /// <summary>
    /// These hooks act on _activeRobotObject, which SetCurrentRobotActive sets during Start, so
    /// they need Start to have run.
    /// </summary>
    public void Death() {
        _activeRobotObject.GetComponent<Robot>().SetRobotDied();
    }

    public void Damage() {
        // Applies a fixed 50 damage per press.
        _activeRobotObject.GetComponent<Robot>().ApplyDamage(50);
    }

    public void Heath() {
        _activeRobotObject.GetComponent<Robot>().PrimaryStatus = RobotStatus.Overheated;
    }

    public void Frozen() {
        _activeRobotObject.GetComponent<Robot>().PrimaryStatus = RobotStatus.Frozen;
    }

    public void Paralized() {
        _activeRobotObject.GetComponent<Robot>().PrimaryStatus = RobotStatus.Paralyzed;
    }

    public void Paused() {
        _activeRobotObject.GetComponent<Robot>().PrimaryStatus = RobotStatus.Paused;
    }

    public void Chilled() {
        _activeRobotObject.GetComponent<Robot>().PrimaryStatus = RobotStatus.Chilled;
    }

    public void Infected() {
        _activeRobotObject.GetComponent<Robot>().PrimaryStatus = RobotStatus.Infected;
    }

    public void BadlyInfected()
    {
        _activeRobotObject.GetComponent<Robot>().PrimaryStatus = RobotStatus.BadlyInfected;
    }

    public void OilLeaking()
    {
        _activeRobotObject.GetComponent<Robot>().PrimaryStatus = RobotStatus.OilLeaking;
    }

    public void Off() {
        _activeRobotObject.GetComponent<Robot>().PrimaryStatus = RobotStatus.Off;
    }

    public void ResetRobot() {
        _activeRobotObject.GetComponent<Robot>().ResetRobot();
    }

    public void ToggleCircles() {
        if (circlesFollowRobot != null)
            circlesFollowRobot.gameObject.SetActive(!circlesFollowRobot.gameObject.activeSelf);
    }

    public void NextAnimation() {
        // The status is cleared first and then the parameter at animIndex is played, so the first
        // press plays enum value 0. The cycle matches the enum only while its values run from 0 to
        // count−1.
        _activeRobotObject.GetComponent<Robot>().PrimaryStatus = RobotStatus.None;
        _activeRobotObject.GetComponent<Robot>().robotAnimation.PlayTransitionAnimation(((AnimatorParameters)(animIndex)).ToString());

        animIndex++;
        animIndex = animIndex % System.Enum.GetValues(typeof(AnimatorParameters)).Length;
    }

    public void LoadCard() {
        int val = 0;
        if (int.TryParse(inputField.value, out val)) {
            currentCardID = val;
            // An ID that parses but is missing clears the preview and marks the label; text that
            // does not parse is ignored.
            if (cardsLocalDatabase.ContainsItemID(val)) {
                currentCardID = val;
                LoadCardByID(val);
            }
            else {
                inputField.label.text = val + " = NULL";
                if (currentCard != null) {
                    Destroy(currentCard.gameObject);
                }
            }
        }
    }

    public void LoadNextCard() {
        currentCardID++;
        while (!cardsLocalDatabase.ContainsItemID(currentCardID)) {
            currentCardID++;
            // Wraps past the last entry's Id back to 1, as in LoadCardTest.
            currentCardID = currentCardID % (cardsLocalDatabase.content[cardsLocalDatabase.content.Count - 1].Id + 1);
        }

		// Written to the field so that LoadCard reads it again, keeping a single load path.
		inputField.value = currentCardID.ToString();
        LoadCard();
    }

    public void LoadPreviousCard() {
        currentCardID--;
        // Example: from 1, ID 0 fails, then −1 is below 1 and becomes the last entry's Id.
        while (!cardsLocalDatabase.ContainsItemID(currentCardID)) {
            currentCardID--;
            currentCardID = currentCardID < 1 ? cardsLocalDatabase.content[cardsLocalDatabase.content.Count - 1].Id : currentCardID;
        }

        inputField.value = currentCardID.ToString();
        LoadCard();
    }

    /// <summary>
    /// Replaces the preview with a new card parented to cardOffset at its origin with unit scale,
    /// then scales and fades it in as LoadCardTest does.
    /// </summary>
    void LoadCardByID(int itemId) {
        if (currentCard != null) {
            Destroy(currentCard.gameObject);
        }
        currentCard = PrefabsInstantiator.Instance.NewCard_LocalDatabase(itemId, true);
        currentCard.transform.SetParent(cardOffset);
        currentCard.transform.localPosition = Vector3.zero;
        currentCard.transform.localScale = Vector3.one;
        iTween.ScaleFrom(currentCard.gameObject, Vector3.one * .9f, .5f);
		TweenAlpha ta = UITweener.Begin<TweenAlpha>(currentCard.gameObject, .5f);
		ta.from = 0;
		ta.to = 1;
    }
}
