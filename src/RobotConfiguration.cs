/*
 * Describes one robot by the string IDs of the cards in its nine slots, and looks those cards up
 * in the enemy card set or in the player's cards, depending on IsEnemy. Card lookups feed GetPart,
 * which caches one PartConfiguration per body slot, and CalculatePower, which sums card
 * properties, doubles the robot's stat ceilings and scales by PowerLink. The six power values are
 * computed on first read and cached. Every card ID setter clears these cached values through
 * Reset, and the body-part setters also drop their cached part, so later reads recompute from the
 * new cards.
 */
using System;

public class RobotConfiguration
{
	/// <summary>
	/// These five body-slot IDs must all be non-empty for IsValid to hold.
	/// </summary>
	private string _headCardID;
	private string _chestCardID;
	private string _leftArmCardID;
	private string _rightArmCardID;
	private string _legsCardID;

	private string _leftWeaponCardId;
	private string _rightWeaponCardId;
	private string _leftRingCardId;
	private string _rightRingCardId;

	/// <summary>
	/// Parts built lazily by GetPart; each is set to null only by its own card ID setter.
	/// </summary>
	private PartConfiguration _headPiece;
	private PartConfiguration _leftArmPiece;
	private PartConfiguration _rightArmPiece;
	private PartConfiguration _chestPiece;
	private PartConfiguration _legsPiece;

	private RobotProperties _robotProperties;

	/// <summary>
	/// -1 marks a value that is not yet computed; Reset puts every field back to -1.
	/// </summary>
	private float _runic_AttackPower = -1;
	private float _attackPower = -1;
	private float _runic_DefensePower = -1;
	private float _defensePower = -1;
	private float _mobilityPower = -1;
	private float _maxEnergy = -1;

	public RobotConfiguration()
	{
	}

	public RobotConfiguration(int robotId, bool isEnemy)
	{
		RobotId = robotId;
		IsEnemy = isEnemy;
	}

	public int RobotId
	{
		get;
		private set;
	}

	public bool IsValid
	{
		get
		{
			// Valid only when all five body slots hold an ID and at least one of those body cards
			// is a DEVICE; weapon and ring slots are not checked.
			return !String.IsNullOrEmpty(_headCardID)
			&& !String.IsNullOrEmpty(_chestCardID)
			&& !String.IsNullOrEmpty(_leftArmCardID)
			&& !String.IsNullOrEmpty(_rightArmCardID)
			&& !String.IsNullOrEmpty(_legsCardID)
			&& GetDeviceCardSlot() != SlotTypes.NONE;
		}
	}

	public string HeadCardID {
		get {
			return _headCardID;
		}
		set {
			_headCardID = value;
			// Clearing the cached part makes GetPart rebuild it from the newly assigned card.
			_headPiece = null;
			Reset();
		}
	}

	public string ChestCardID {
		get {
			return _chestCardID;
		}
		set {
			_chestCardID = value;
			_chestPiece = null;
			Reset();
		}
	}

	public string LeftArmCardID {
		get {
			return _leftArmCardID;
		}
		set {
			_leftArmCardID = value;
			_leftArmPiece = null;
			Reset();
		}
	}

	public string RightArmCardID {
		get {
			return _rightArmCardID;
		}
		set {
			_rightArmCardID = value;
			_rightArmPiece = null;
			Reset();
		}
	}

	public string LegsCardID {
		get {
			return _legsCardID;
		}
		set {
			_legsCardID = value;
			_legsPiece = null;
			Reset();
		}
	}

	public string LeftWeaponCardID {
		get {
			return _leftWeaponCardId;
		}
		set {
			// Weapon and ring setters have no cached part to clear, so they only reset the powers.
			_leftWeaponCardId = value;
			Reset();
		}
	}

	public string RightWeaponCardID {
		get {
			return _rightWeaponCardId;
		}
		set {
			_rightWeaponCardId = value;
			Reset();
		}
	}

	public string LeftRingCardID {
		get {
			return _leftRingCardId;
		}
		set {
			_leftRingCardId = value;
			Reset();
		}
	}

	public string RightRingCardID {
		get {
			return _rightRingCardId;
		}
		set {
			_rightRingCardId = value;
			Reset();
		}
	}

	public bool IsEnemy {
		get;
		private set;
	}

	/// <summary>
	/// Checks the slots in the order left arm, right arm, chest, head, legs and returns the first
	/// one holding a DEVICE card, so with two devices the earlier slot wins.
	/// </summary>
	public SlotTypes GetDeviceCardSlot() {
		InventoryCard c = GetCard(SlotTypes.ARM_LEFT);
		if (c != null && c.TypeProperties.Type == CardTypes.DEVICE) {
			return SlotTypes.ARM_LEFT;
		}

		c = GetCard(SlotTypes.ARM_RIGHT);
		if (c != null && c.TypeProperties.Type == CardTypes.DEVICE) {
			return SlotTypes.ARM_RIGHT;
		}

		c = GetCard(SlotTypes.CHEST);
		if (c != null && c.TypeProperties.Type == CardTypes.DEVICE) {
			return SlotTypes.CHEST;
		}

		c = GetCard(SlotTypes.HEAD);
		if (c != null && c.TypeProperties.Type == CardTypes.DEVICE) {
			return SlotTypes.HEAD;
		}

		c = GetCard(SlotTypes.LEGS);
		if (c != null && c.TypeProperties.Type == CardTypes.DEVICE) {
			return SlotTypes.LEGS;
		}

		return SlotTypes.NONE;
	}

	/// <summary>
	/// _robotProperties is kept, because it depends only on RobotId, which never changes after
	/// construction.
	/// </summary>
	private void Reset() {
		_runic_AttackPower = -1;
		_attackPower = -1;
		_runic_DefensePower = -1;
		_defensePower = -1;
		_maxEnergy = -1;
		_mobilityPower = -1;
	}

	public RobotProperties Properties {
		get {
			if (_robotProperties == null) {
				// If the database lookup returns null, nothing is cached and the lookup runs again
				// on the next read.
				_robotProperties = DatabaseList.Instance.robotsDatabase.GetRobotByID (RobotId);
			}

			return _robotProperties;
		}
	}

	public InventoryCard GetCard(SlotTypes pieceType) {
		// An empty slot, or a slot type not listed below, gives null; a non-empty ID that is
		// missing from the chosen dictionary makes the indexer throw KeyNotFoundException.
		if (IsEnemy) { 
			switch (pieceType) {
			case SlotTypes.HEAD:
				if (!String.IsNullOrEmpty(HeadCardID)) {
					return GameContext.Enemy_Cards [HeadCardID];
				}
				break;
			case SlotTypes.CHEST:
				if (!String.IsNullOrEmpty(ChestCardID)) {
					return GameContext.Enemy_Cards [ChestCardID];
				}
				break;
			case SlotTypes.ARM_LEFT:
				if (!String.IsNullOrEmpty(LeftArmCardID)) {
					return GameContext.Enemy_Cards [LeftArmCardID];
				}
				break;
			case SlotTypes.ARM_RIGHT:
				if (!String.IsNullOrEmpty(RightArmCardID)) {
					return GameContext.Enemy_Cards [RightArmCardID];
				}
				break;
			case SlotTypes.LEGS:
				if (!String.IsNullOrEmpty(LegsCardID)) {
					return GameContext.Enemy_Cards [LegsCardID];
				}
				break;
			case SlotTypes.RING_LEFT:
				if (!String.IsNullOrEmpty(LeftRingCardID)) {
					return GameContext.Enemy_Cards [LeftRingCardID];
				}
				break;
			case SlotTypes.RING_RIGHT:
				if (!String.IsNullOrEmpty(RightRingCardID)) {
					return GameContext.Enemy_Cards [RightRingCardID];
				}
				break;
			case SlotTypes.WEAPON_LEFT:
				if (!String.IsNullOrEmpty(LeftWeaponCardID)) {
					return GameContext.Enemy_Cards [LeftWeaponCardID];
				}
				break;
			case SlotTypes.WEAPON_RIGHT:
				if (!String.IsNullOrEmpty(RightWeaponCardID)) {
					return GameContext.Enemy_Cards [RightWeaponCardID];
				}
				break;
			}
		} else {
			switch (pieceType) {
			case SlotTypes.HEAD:
				if (!String.IsNullOrEmpty(HeadCardID)) {
					return UserProfile.Cards [HeadCardID];
				}
				break;
			case SlotTypes.CHEST:
				if (!String.IsNullOrEmpty(ChestCardID)) {
					return UserProfile.Cards [ChestCardID];
				}
				break;
			case SlotTypes.ARM_LEFT:
				if (!String.IsNullOrEmpty(LeftArmCardID)) {
					return UserProfile.Cards [LeftArmCardID];
				}
				break;
			case SlotTypes.ARM_RIGHT:
				if (!String.IsNullOrEmpty(RightArmCardID)) {
					return UserProfile.Cards [RightArmCardID];
				}
				break;
			case SlotTypes.LEGS:
				if (!String.IsNullOrEmpty(LegsCardID)) {
					return UserProfile.Cards [LegsCardID];
				}
				break;
			case SlotTypes.RING_LEFT:
				if (!String.IsNullOrEmpty(LeftRingCardID)) {
					return UserProfile.Cards [LeftRingCardID];
				}
				break;
			case SlotTypes.RING_RIGHT:
				if (!String.IsNullOrEmpty(RightRingCardID)) {
					return UserProfile.Cards [RightRingCardID];
				}
				break;
			case SlotTypes.WEAPON_LEFT:
				if (!String.IsNullOrEmpty(LeftWeaponCardID)) {
					return UserProfile.Cards [LeftWeaponCardID];
				}
				break;
			case SlotTypes.WEAPON_RIGHT:
				if (!String.IsNullOrEmpty(RightWeaponCardID)) {
					return UserProfile.Cards [RightWeaponCardID];
				}
				break;
			}
		}
		return null;
	}

	public PartConfiguration GetPart(SlotTypes pieceType) {
		InventoryCard card = GetCard (pieceType);

		// Checking the card first means an empty slot never leaves a cached part behind.
		if (card == null) {
			return null;
		}

		switch (pieceType) {
		case SlotTypes.HEAD:
			if (_headPiece == null) {
				_headPiece = new PartConfiguration (pieceType, card);
			}
			return _headPiece;
		case SlotTypes.CHEST:
			if (_chestPiece == null) {
				_chestPiece = new PartConfiguration (pieceType, card);
			}
			return _chestPiece;
		case SlotTypes.ARM_LEFT:
			if (_leftArmPiece == null) {
				_leftArmPiece = new PartConfiguration (pieceType, card);
			}
			return _leftArmPiece;
		case SlotTypes.ARM_RIGHT:
			if (_rightArmPiece == null) {
				_rightArmPiece = new PartConfiguration (pieceType, card);
			}
			return _rightArmPiece;
		case SlotTypes.LEGS:
			if (_legsPiece == null) {
				_legsPiece = new PartConfiguration (pieceType, card);
			}
			return _legsPiece;
		}

		// Weapon and ring slots have no PartConfiguration, so they reach this point and give null
		// even when a card is assigned.
		return null;
	}

	/// <summary>
	/// The type key picks both the card property that is summed and the robot ceiling that is
	/// doubled; an unknown key gives 0.
	/// </summary>
	private float CalculatePower(string type) {
		// Gather points from cards
		int points = GetCardPropertyValue (SlotTypes.CHEST, type) +
			GetCardPropertyValue (SlotTypes.HEAD, type) +
			GetCardPropertyValue (SlotTypes.LEGS, type) +
			GetCardPropertyValue (SlotTypes.ARM_LEFT, type) +
			GetCardPropertyValue (SlotTypes.ARM_RIGHT, type);

		// Gather maximum points
		int maxPointsAllowed = 0;
		switch (type) {
		case "atk":
			maxPointsAllowed = 2 * Properties.MaxAttack;
			break;
		case "def":
			maxPointsAllowed = 2 * Properties.MaxDefense;
			break;
		case "ratk":
			maxPointsAllowed = 2 * Properties.MaxRAttack;
			break;
		case "rdef":
			maxPointsAllowed = 2 * Properties.MaxRDefense;
			break;
		case "mob":
			maxPointsAllowed = 2 * Properties.MaxMobility;
			break;
		case "eng":
			maxPointsAllowed = 2 * Properties.MaxEnergy;
			break;
		}

		// Gather points from weapons
		int weaponPoints = GetCardPropertyValue (SlotTypes.WEAPON_LEFT, type) +
			GetCardPropertyValue (SlotTypes.WEAPON_RIGHT, type);

		// Find multiplier
		int powerMultiplier = PowerLink.GetValue (IsEnemy);

		// Get ring bonus
		int ringPoints = GetCardPropertyValue (SlotTypes.RING_LEFT, type) + GetCardPropertyValue (SlotTypes.RING_RIGHT, type);

		// Do the magic
		float total = 0;
		switch (type) {
		case "atk":
		case "def":
		case "ratk":
		case "rdef":
		case "mob":
			// The arithmetic is integer, so division by 100 truncates before the result becomes a
			// float. For example, points 10, MaxAttack 20 (so 40), weapons 6 and a multiplier of
			// 50 give 56 * 50 / 100 + 5 = 28 + 5 = 33.
			total = (points + maxPointsAllowed + weaponPoints) * powerMultiplier / 100 + 5;
			break;
		case "eng":
			// Energy adds 10 plus the multiplier itself instead of 5: with the same numbers, 28 +
			// 10 + 50 = 88.
			total = (points + maxPointsAllowed + weaponPoints) * powerMultiplier / 100 + 10 + powerMultiplier;
			break;
		}

		if (ringPoints != 0) {
			// Rings multiply the total rather than add to it: a ring sum of 2 turns 33 into 66,
			// and a sum of 0 leaves the total unchanged.
			total *= ringPoints;
		}

		return total;
	}

	public float AttackPower {
		get {
			// PowerLink and card properties are read only at this point; a later change to either
			// is not seen until a card ID setter calls Reset.
			if (_attackPower == -1) {
				_attackPower = CalculatePower ("atk");
			}

			return _attackPower;
		}
	}

	public float DefensePower {
		get {
			if (_defensePower == -1) {
				_defensePower = CalculatePower ("def");
			}

			return _defensePower;
		}
	}

	public float RunicAttackPower {
		get {
			if (_runic_AttackPower == -1) {
				_runic_AttackPower = CalculatePower ("ratk");
			}

			return _runic_AttackPower;
		}
	}

	public float RunicDefensePower {
		get {
			if (_runic_DefensePower == -1) {
				_runic_DefensePower = CalculatePower ("rdef");
			}

			return _runic_DefensePower;
		}
	}

	public float MobilityPower {
		get {
			if (_mobilityPower == -1) {
				_mobilityPower = CalculatePower ("mob");
			}

			return _mobilityPower;
		}
	}

	public float MaxEnergy {
		get {
			if (_maxEnergy == -1) {
				_maxEnergy = CalculatePower ("eng");
			}

			return _maxEnergy;
		}
	}

	public int GetCardPropertyValue (SlotTypes slot, string item) {
		InventoryCard card = GetCard (slot);

		// A missing card or a missing property key both count as 0, so unset slots add nothing to
		// the sums.
		if (card != null && card.PartProperties.ContainsKey(item)) {
			return card.PartProperties[item];
		}

		return 0;
	}
}
