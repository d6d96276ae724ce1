/*
 * Represents one battle robot as a Unity component. Init loads the robot's configuration for the
 * local or remote side, initialises each body part whose slot has a card, records the first device
 * card, and sums weapon and ring boosts into per-stat dictionaries. The Current* properties
 * combine these into the effective stats read during combat, using the configuration values,
 * equipment boosts, buff levels looked up in BuffTables, climate and status. Properties must be
 * assigned before Init, because InitVariables reads Properties.RobotId and every buff setter reads
 * Properties.TronPowerCard. ApplyDamage lowers energy and calls SetRobotDied at zero, and
 * ResetRobot undoes the death state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity adds these three components automatically, so the GetComponent calls in Init and the
/// StatusManager getter find them.
/// </summary>
[RequireComponent(typeof(RobotShadowManager)), RequireComponent(typeof(RobotAnimation)), RequireComponent(typeof(RobotStatusManager))]
public class Robot : MonoBehaviour
{
    /// <summary>
    /// Assigned by Init, not in the inspector.
    /// </summary>
    [HideInInspector]
    public RobotShadowManager shadowManager;

    [HideInInspector]
    public RobotAnimation robotAnimation;

    /// <summary>
    /// Filled on first access by the StatusManager getter. Use that getter rather than this field.
    /// </summary>
    [HideInInspector]
    public RobotStatusManager _statusManager;

    public RobotNames Name;
    public bool isFlyer;
    public AudioClip selectSound;
    public AudioClip deadSound;
    public Sprite AvatarSprite;

    /// <summary>
    /// Created on demand by LatestRoundResult, so readers never see null.
    /// </summary>
    private RoundResult _latestRoundResult;

    public Transform attackTransform;
    public Transform damageTransform;
    public Transform bottomTransform;
    public Transform centerTransform;
    public Transform shooterTransform;

    /// <summary>
    /// Assigned in the inspector. InitVariables calls Init on a part only when its slot has a card
    /// ID, and the methods below check each part's Configuration for null before reading its card.
    /// </summary>
    public RobotPart headPart, chestPart, leftArmPart, rightArmPart, legsPart;
    [HideInInspector]
    public List<Target> Targets = new List<Target>();

    /// <summary>
    /// Keyed by round number. AddPendingAction joins several command strings for the same round
    /// with semicolons.
    /// </summary>
    private Dictionary<int, string> _pendingActions;
    /// <summary>
    /// Keyed by round number. AddPendingMovement uses Dictionary.Add, so a second movement for the
    /// same round throws.
    /// </summary>
    private Dictionary<int, MovementContainer> _pendingMovements;

    /// <summary>
    /// Backing fields for buff levels. The public setters keep each of them within -6..6.
    /// </summary>
    private int _buffAttack;
    private int _buffRunicAttack;
    private int _buffDefense;
    private int _buffRunicDefense;
    private int _buffCriticalHit;

    /// <summary>
    /// Created in GetEquipmentStats with seven fixed keys. The stat getters index these
    /// dictionaries, so they can only be read after InitVariables has run.
    /// </summary>
    private Dictionary<string, int> _weaponStats;
    /// <summary>
    /// Ring boosts are floats and are not capped, unlike weapon boosts, which are capped at 64 per
    /// key.
    /// </summary>
    private Dictionary<string, float> _ringStats;

    /// <summary>
    /// Unbuffed base values. Accuracy and avoidance are set to 100 in InitVariables, and mobility
    /// is set from Properties.MaxMobility whenever Properties is assigned.
    /// </summary>
    private float _currentAccuracy;
    private float _currentAvoidance;
    private float _currentMobility;
    
    private RobotProperties _properties;
    private RobotConfiguration _configuration;

    public BattleTeamManager MyTeam { get; set; }

    /// <summary>
    /// Assigning null makes the next read create a fresh empty RoundResult.
    /// </summary>
    public RoundResult LatestRoundResult
    {
        get
        {
            if (_latestRoundResult == null)
            {
                _latestRoundResult = new RoundResult();
            }
            return _latestRoundResult;
        }
        set
        {
            _latestRoundResult = value;
        }
    }

    /// <summary>
    /// Set true only by SetRobotDied and false by ResetRobot. ApplyDamage and the PrimaryStatus
    /// setter ignore calls while it is true.
    /// </summary>
    public bool IsDead { get; private set; }

    public int Rounds { get; set; }

    /// <summary>
    /// Created on first read, so ResetBuffs and AddPendingAction can use it without a null check.
    /// </summary>
    public Dictionary<int, string> PendingActions
    {
        get
        {
            if(_pendingActions == null)
            {
                _pendingActions = new Dictionary<int, string>();
            }
            return _pendingActions;
        }
        private set
        {
            _pendingActions = value;
        }
    }

    public Dictionary<int, MovementContainer> PendingMovements
    {
        get
        {
            if (_pendingMovements == null)
            {
                _pendingMovements = new Dictionary<int, MovementContainer>();
            }
            return _pendingMovements;
        }
        private set
        {
            _pendingMovements = value;
        }
    }

    private float _buffDurability { get; set; }

    /// <summary>
    /// A positive value is doubled when TronPowerCard equals 601, then clamped to -6..6. For
    /// example, with that card, assigning 4 becomes 8 and stores 6. Assigning -4 stores -4
    /// unchanged.
    /// </summary>
    public float BuffDurability
    {
        get
        {
            return _buffDurability;
        }
        set
        {
            if (Properties.TronPowerCard == 601 && value > 0)
            {
                value *= 2;
            }
            _buffDurability = value;
            if (_buffDurability > 6f)
            {
                _buffDurability = 6f;
            }
            if (_buffDurability < -6f)
            {
                _buffDurability = -6f;
            }
        }
    }

    private int _buffMobility { get; set; }

    /// <summary>
    /// Same rule as BuffDurability: positive values are doubled when TronPowerCard equals 601, then
    /// clamped to -6..6.
    /// </summary>
    public int BuffMobility
    {
        get
        {
            return _buffMobility;
        }
        set
        {
            if (Properties.TronPowerCard == 601 && value > 0)
            {
                value *= 2;
            }
            _buffMobility = value;
            if (_buffMobility > 6)
            {
                _buffMobility = 6;
            }
            if (_buffMobility < -6)
            {
                _buffMobility = -6;
            }
        }
    }

    /// <summary>
    /// The doubling applies to the whole assigned value, not to the increment. So with
    /// TronPowerCard 601, BuffAttack += 1 starting from 2 assigns 3, doubles it to 6 and stores 6.
    /// </summary>
    public int BuffAttack
    {
        get
        {
            return _buffAttack;
        }
        set
        {
            if (Properties.TronPowerCard == 601 && value > 0)
            {
                value *= 2;
            }
            _buffAttack = value;
            if (_buffAttack > 6)
            {
                _buffAttack = 6;
            }
            if (_buffAttack < -6)
            {
                _buffAttack = -6;
            }
        }
    }

    /// <summary>
    /// Same doubling under TronPowerCard 601 and the same -6..6 clamp as BuffAttack.
    /// </summary>
    public int BuffRunicAttack
    {
        get
        {
            return _buffRunicAttack;
        }
        set
        {
            if (Properties.TronPowerCard == 601 && value > 0)
            {
                value *= 2;
            }
            _buffRunicAttack = value;
            if (_buffRunicAttack > 6)
            {
                _buffRunicAttack = 6;
            }
            if (_buffRunicAttack < -6)
            {
                _buffRunicAttack = -6;
            }
        }
    }

    /// <summary>
    /// Same doubling under TronPowerCard 601 and the same -6..6 clamp as BuffAttack.
    /// </summary>
    public int BuffDefense
    {
        get
        {
            return _buffDefense;
        }
        set
        {
            if (Properties.TronPowerCard == 601 && value > 0)
            {
                value *= 2;
            }
            _buffDefense = value;
            if (_buffDefense > 6)
            {
                _buffDefense = 6;
            }
            if (_buffDefense < -6)
            {
                _buffDefense = -6;
            }
        }
    }

    /// <summary>
    /// Same doubling under TronPowerCard 601 and the same -6..6 clamp as BuffAttack.
    /// </summary>
    public int BuffRunicDefense
    {
        get
        {
            return _buffRunicDefense;
        }
        set
        {
            if (Properties.TronPowerCard == 601 && value > 0)
            {
                value *= 2;
            }
            _buffRunicDefense = value;
            if (_buffRunicDefense > 6)
            {
                _buffRunicDefense = 6;
            }
            if (_buffRunicDefense < -6)
            {
                _buffRunicDefense = -6;
            }
        }
    }

    /// <summary>
    /// These two are stored with no doubling or clamping. The value is used directly as an index
    /// into BuffTables.AccuracyBuffTable, or, when negative, negated to index AccuracyDeBuffTable.
    /// </summary>
    public int BuffAccuracy { get; set; }

    public int BuffAvoidance { get; set; }

    /// <summary>
    /// Any value is forced into 1..20, so assigning 0 or a negative number stores 1.
    /// </summary>
    public int BuffCriticalHit
    {
        get
        {
            return _buffCriticalHit;
        }
        set
        {
            _buffCriticalHit = Mathf.Clamp(value, 1, 20);
        }
    }

    /// <summary>
    /// Set by FindDeviceCard. It keeps its previous value, 0 at first, when no part holds a device
    /// card.
    /// </summary>
    public int DeviceCardId { get; private set; }

    /// <summary>
    /// Adds the weapon and ring boosts to the configured attack. The total is then scaled by the
    /// table entry for the buff level: a positive level indexes SkillsBuffTable, and a negative
    /// level is negated to index SkillsDeBuffTable. Finally 30% is taken off while paralyzed.
    /// Example: base 50 plus weapon 10 plus ring 5 gives 65. A table entry of 0.2 raises that to
    /// 78, and paralysis then leaves 54.6.
    /// </summary>
    public float CurrentAttackPower
    {
        get
        {
            float attack = Configuration.AttackPower;
            attack += _weaponStats["atk"];
            attack += _ringStats["atk"];

            if (BuffAttack > 0)
            {
                attack += (attack * BuffTables.SkillsBuffTable[BuffAttack]);
            }
            else if (BuffAttack < 0)
            {
                attack -= (attack * BuffTables.SkillsDeBuffTable[-1 * BuffAttack]);
            }

            // This comes after the buff, so the 30% cut is taken from the already buffed value.
            if (PrimaryStatus == RobotStatus.Paralyzed)
            {
                attack -= attack * 0.3f;
            }

            return attack;
        }
    }

    /// <summary>
    /// Uses the same sum and buff scaling as CurrentAttackPower but has no paralysis penalty. Each
    /// buff branch returns immediately.
    /// </summary>
    public float CurrentRunicAttackPower
    {
        get
        {
            float runicAttack = Configuration.RunicAttackPower;
            runicAttack += _weaponStats["ratk"];
            runicAttack += _ringStats["ratk"];

            if (BuffRunicAttack > 0)
            {
                return runicAttack += runicAttack * BuffTables.SkillsBuffTable[BuffRunicAttack];
            }
            else if (BuffRunicAttack < 0)
            {
                return runicAttack - runicAttack * BuffTables.SkillsDeBuffTable[-1 * BuffRunicAttack];
            }
            return runicAttack;
        }
    }

    /// <summary>
    /// Configured defense plus equipment boosts, scaled by the defense buff level through the same
    /// skill tables.
    /// </summary>
    public float CurrentDefensePower
    {
        get
        {
            float defense = Configuration.DefensePower;
            defense += _weaponStats["def"];
            defense += _ringStats["def"];

            if (BuffDefense > 0)
            {
                return defense += defense * BuffTables.SkillsBuffTable[BuffDefense];
            }
            else if (BuffDefense < 0)
            {
                return defense - defense * BuffTables.SkillsDeBuffTable[-1 * BuffDefense];
            }
            return defense;
        }
    }

    /// <summary>
    /// Configured runic defense plus equipment boosts, scaled by the runic defense buff level
    /// through the same skill tables.
    /// </summary>
    public float CurrentRunicDefensePower
    {
        get
        {
            float runicDefense = Configuration.RunicDefensePower;
            runicDefense += _weaponStats["rdef"];
            runicDefense += _ringStats["rdef"];

            if (BuffRunicDefense > 0)
            {
                return runicDefense += runicDefense * BuffTables.SkillsBuffTable[BuffRunicDefense];
            }
            else if (BuffRunicDefense < 0)
            {
                return runicDefense - runicDefense * BuffTables.SkillsDeBuffTable[-1 * BuffRunicDefense];
            }
            return runicDefense;
        }
    }

    /// <summary>
    /// Starts from the unbuffed base, which is 100 after InitVariables. The card bonus is applied
    /// before the buff table, so the buff scales the boosted figure. For example, 100 becomes 130
    /// with card 600, and an entry of 0.1 then gives 143. TronPowerCard is read through
    /// Configuration.Properties here, while the buff setters use Properties.
    /// </summary>
    public float CurrentAccuracy
    {
        get
        {
            float accuracy = _currentAccuracy;

            if (Configuration.Properties.TronPowerCard == 600) //Aumenta acuracia em 30%
            {
                accuracy += accuracy * 0.3f;
            }

            if (BuffAccuracy > 0)
            {
                accuracy += (accuracy) * BuffTables.AccuracyBuffTable[BuffAccuracy];
            }
            else if (BuffAccuracy < 0)
            {
                accuracy = accuracy - (accuracy * BuffTables.AccuracyDeBuffTable[-1 * BuffAccuracy]);
            }

            return accuracy;
        }
        // Stores only the base value. The getter returns base plus card and buff effects, so
        // assigning CurrentAccuracy = CurrentAccuracy would fold those effects into the base.
        set
        {
            _currentAccuracy = value;
        }
    }

    /// <summary>
    /// Only the avoidance buff level changes the base here. The setter stores the base, in the same
    /// way as CurrentAccuracy.
    /// </summary>
    public float CurrentAvoidance
    {
        get
        {
            if (BuffAvoidance > 0)
            {
                return _currentAvoidance + (_currentAvoidance) * BuffTables.AccuracyBuffTable[BuffAvoidance];
            }
            else if (BuffAvoidance < 0)
            {
                return _currentAvoidance - _currentAvoidance * BuffTables.AccuracyDeBuffTable[-1 * BuffAvoidance];
            }
            return _currentAvoidance;
        }
        set
        {
            _currentAvoidance = value;
        }
    }

    /// <summary>
    /// Current energy as a fraction of configured maximum energy. For example, 30 of 120 gives
    /// 0.25. It can drop below 0 because ApplyDamage does not floor energy.
    /// </summary>
    public float NormalizedEnergy
    {
        get
        {
            return CurrentEnergy / Configuration.MaxEnergy;
        }
    }

    /// <summary>
    /// Reset to Configuration.MaxEnergy whenever Configuration is assigned, and lowered by
    /// ApplyDamage with no lower bound.
    /// </summary>
    public float CurrentEnergy { get; set; }

    /// <summary>
    /// The steps apply in this order: base plus equipment, the snow-storm cut, buff scaling, then
    /// status. Example: base 40 plus weapon 4 gives 44. A snow storm without ice runes lowers that
    /// to 39.6, and paralysis halves it to 19.8. Paralyzed and Frozen are both PrimaryStatus
    /// values, so only one of the two status cuts applies at a time.
    /// </summary>
    public float CurrentMobility
    {
        get
        {
            float mobility = _currentMobility;
            mobility += _weaponStats["mob"];
            mobility += _ringStats["mob"];

            if (ClimateManager.Instance.Current == Climates.SNOW_STORM)
            {
                if (Properties.Rune_Main != Runes.Ice && Properties.Rune_Secondary != Runes.Ice)
                {
                    mobility -= mobility * 0.1f; //Se nao tiver runas de gelo como principal ou secundaria, tem mobilidade em decrescimo em 10% durante tormenta de neve
                }
            }

            if (BuffMobility > 0)
            {
                mobility += mobility * BuffTables.SkillsBuffTable[BuffMobility];
            }
            else if (BuffMobility < 0)
            {
                mobility -= mobility * BuffTables.SkillsDeBuffTable[-1 * BuffMobility];
            }

            if (PrimaryStatus == RobotStatus.Paralyzed)
            {
                mobility *= 0.5f;
            }

            if (PrimaryStatus == RobotStatus.Frozen) //Congelado reduz em 33%
            {
                mobility -= mobility * 0.33f;
            }

            return mobility;
        }
        set
        {
            _currentMobility = value;
        }
    }

    /// <summary>
    /// Gives every child SpriteRenderer a white tint and one shared new Sprites/Default material.
    /// ResetRobot repeats this for sprites that carry the disintegration effect.
    /// </summary>
    private void Awake()
    {
        Material defaultMaterial = new Material(Shader.Find("Sprites/Default"));
        SpriteRenderer[] sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();

        foreach (SpriteRenderer spriteRenderer in sprites)
        {
            spriteRenderer.GetComponent<SpriteRenderer>().color =  Color.white;
            spriteRenderer.GetComponent<SpriteRenderer>().material = defaultMaterial;

        }
    }

    /// <summary>
    /// Must run after Properties and MyTeam are assigned. InitVariables needs Properties, and
    /// SubscribeEvents subscribes only if MyTeam is already set. Each call adds another event
    /// handler.
    /// </summary>
    public void Init(bool p_isRemote)
    {
        InitVariables(p_isRemote);

        shadowManager = GetComponent<RobotShadowManager>();
        shadowManager.Init();

        robotAnimation = GetComponent<RobotAnimation>();

        SubscribeEvents();
    }

    /// <summary>
    /// Formats six of the seven weapon keys; "dur" is not included. Reading it before InitVariables
    /// throws, because the dictionary does not exist yet.
    /// </summary>
    public string WeaponStats
    {
        get
        {
            return string.Format("atk:{0},def:{1},ratk:{2},rdef:{3},eng:{4},mob:{5}", _weaponStats["atk"], _weaponStats["def"],
                _weaponStats["ratk"], _weaponStats["rdef"], _weaponStats["eng"], _weaponStats["mob"]);
        }
    }

    /// <summary>
    /// Same six-key layout as WeaponStats, read from the ring totals.
    /// </summary>
    public string RingStats
    {
        get
        {
            return string.Format("atk:{0},def:{1},ratk:{2},rdef:{3},eng:{4},mob:{5}", _ringStats["atk"], _ringStats["def"],
                _ringStats["ratk"], _ringStats["rdef"], _ringStats["eng"], _ringStats["mob"]);
        }
    }

    /// <summary>
    /// Multi-line summary of buffs, equipment and effective stats, followed by each configured
    /// part's own text. Accuracy and avoidance are shown against a fixed 100.
    /// </summary>
    public override string ToString()
    {

        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append("Name:");
        builder.Append(Name.ToString());
        builder.Append("    Rounds:");
        builder.Append(Rounds.ToString());
        builder.Append("    Pending Actions:");
        builder.AppendLine(PendingActions.Count.ToString());
        builder.AppendLine(string.Format("[buffs] atk:{0},def:{1},ratk:{2},rdef:{3},acu:{4},avo:{5}", BuffAttack, BuffDefense, BuffRunicAttack, BuffRunicDefense, BuffAccuracy, BuffAvoidance));

        builder.AppendLine(string.Format("[weapon] atk:{0},def:{1},ratk:{2},rdef:{3},eng:{4},mob:{5}", _weaponStats["atk"], _weaponStats["def"], _weaponStats["ratk"], _weaponStats["rdef"], _weaponStats["eng"], _weaponStats["mob"]));
        builder.AppendLine(string.Format("[rings] atk:{0},def:{1},ratk:{2},rdef:{3},eng:{4},mob:{5}", _ringStats["atk"], _ringStats["def"], _ringStats["ratk"], _ringStats["rdef"], _ringStats["eng"], _ringStats["mob"]));
        builder.AppendLine(string.Format("[total] eng:{0}[{1}],mob:{2}[{3}],atk:{4}[{5}],def:{6}[{7}],ratk:{8}[{9}],rdef:{10}[{11}],acu:{12}[{13}],avo:{14}[{15}]",
            CurrentEnergy, Properties.MaxEnergy,
            CurrentMobility, Properties.MaxMobility,
            CurrentAttackPower, Properties.MaxAttack,
            CurrentDefensePower, Properties.MaxDefense,
            CurrentRunicAttackPower, Properties.MaxRAttack,
            CurrentRunicDefensePower, Properties.MaxRDefense,
            CurrentAccuracy, 100,
            CurrentAvoidance, 100));

        builder.AppendLine();
        if (headPart.Configuration != null)
        {
            builder.Append(headPart.ToString());
        }
        if (chestPart.Configuration != null)
        {
            builder.Append(chestPart.ToString());
        }
        if (leftArmPart.Configuration != null)
        {
            builder.Append(leftArmPart.ToString());
        }
        if (rightArmPart.Configuration != null)
        {
            builder.Append(rightArmPart.ToString());
        }
        if (legsPart.Configuration != null)
        {
            builder.Append(legsPart.ToString());
        }
        return builder.ToString();
    }

    /// <summary>
    /// Rebuilds both dictionaries at zero before adding, so repeated calls do not accumulate. Only
    /// these seven keys exist, so a card boost with any other key would throw KeyNotFoundException
    /// in GetWeaponStats or GetRingStats.
    /// </summary>
    private void GetEquipmentStats()
    {
        _weaponStats = new Dictionary<string, int>() {
            { "atk", 0 },
            { "def", 0 },
            { "dur", 0 },
            { "eng", 0 },
            { "mob", 0 },
            { "ratk", 0 },
            { "rdef", 0 }
        };

        _ringStats = new Dictionary<string, float>() {
            { "atk", 0 },
            { "def", 0 },
            { "dur", 0 },
            { "eng", 0 },
            { "mob", 0 },
            { "ratk", 0 },
            { "rdef", 0 }
        };

        GetWeaponStats(Configuration.LeftWeaponCardID);
        GetWeaponStats(Configuration.RightWeaponCardID);

        GetRingStats(Configuration.RightRingCardID);
        GetRingStats(Configuration.LeftRingCardID);
    }

    /// <summary>
    /// Looks the card up in the player's or the enemy's card collection and ignores cards that are
    /// not weapons. Each stat is capped at 64 after every addition. For example, two weapons with
    /// 40 attack each reach 80, and 64 is stored.
    /// </summary>
    private void GetWeaponStats(string cardId)
    {
        if (string.IsNullOrEmpty(cardId)) return;
        InventoryCard card;

        // Chosen by Configuration.IsEnemy, which is separate from the p_isRemote flag passed to
        // InitVariables.
        if (!Configuration.IsEnemy)
        {
            card = UserProfile.Cards[cardId];
        }
        else
        {
            card = GameContext.Enemy_Cards[cardId];
        }
         
        
        if (card.TypeProperties.Type == CardTypes.WEAPON)
        {
            foreach (string boostType in card.TypeProperties.BoostProperties.Keys)
            {
                _weaponStats[boostType] += card.TypeProperties.BoostProperties[boostType];
                if (_weaponStats[boostType] > 64)
                {
                    _weaponStats[boostType] = 64;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same card lookup as GetWeaponStats and accepts only RING cards. Both ring slots add
    /// up with no cap.
    /// </summary>
    private void GetRingStats(string cardId)
    {
        if (string.IsNullOrEmpty(cardId)) return;
        InventoryCard card;

        if (!Configuration.IsEnemy)
        {
            card = UserProfile.Cards[cardId];
        }
        else
        {
            card = GameContext.Enemy_Cards[cardId];
        }
       
        if (card.TypeProperties.Type == CardTypes.RING)
        {
            foreach (string boostType in card.TypeProperties.BoostProperties.Keys)
            {
                _ringStats[boostType] += card.TypeProperties.BoostProperties[boostType];
            }
        }
    }

    /// <summary>
    /// Every assignment resets base mobility to MaxMobility, so assigning Properties mid-battle
    /// discards any earlier mobility change.
    /// </summary>
    public RobotProperties Properties
    {
        get
        {
            return _properties;
        }
        set
        {
            _properties = value;
            CurrentMobility = _properties.MaxMobility;
        }
    }
    /// <summary>
    /// Assigning a configuration refills energy to its MaxEnergy.
    /// </summary>
    public RobotConfiguration Configuration
    {
        get
        {
            return _configuration;
        }
        private set
        {
            _configuration = value;
            CurrentEnergy = _configuration.MaxEnergy;
        }
    }

    /// <summary>
    /// p_isRemote selects the player's or the enemy's robot configuration, looked up by
    /// Properties.RobotId. Parts are initialised before FindDeviceCard because that method reads
    /// the parts' configurations. Equipment stats come next, and then the accuracy and avoidance
    /// bases.
    /// </summary>
    public void InitVariables(bool p_isRemote)
    {
        if (!p_isRemote)
        {
            Configuration = UserProfile.RobotsConfiguration[Properties.RobotId];
        }
        else
        {
            Configuration = GameContext.Enemy_RobotsConfiguration[Properties.RobotId];
        }
        
        if (!string.IsNullOrEmpty(Configuration.HeadCardID))
        {
            headPart.Init(this, SlotTypes.HEAD);
        }
        if (!string.IsNullOrEmpty(Configuration.ChestCardID))
        {
            chestPart.Init(this, SlotTypes.CHEST);
        }
        if (!string.IsNullOrEmpty(Configuration.LeftArmCardID))
        {
            leftArmPart.Init(this, SlotTypes.ARM_LEFT);
        }
        if (!string.IsNullOrEmpty(Configuration.RightArmCardID))
        {
            rightArmPart.Init(this, SlotTypes.ARM_RIGHT);
        }
        if (!string.IsNullOrEmpty(Configuration.LegsCardID))
        {
            legsPart.Init(this, SlotTypes.LEGS);
        }

        FindDeviceCard();

        GetEquipmentStats();

        CurrentAccuracy = 100f;
        CurrentAvoidance = 100f;
    }

    /// <summary>
    /// Checks parts in the order head, chest, left arm, right arm, legs. The first DEVICE card
    /// found wins, and later ones are ignored.
    /// </summary>
    private void FindDeviceCard()
    {
        if (headPart.Configuration != null && headPart.Configuration.Card.TypeProperties.Type == CardTypes.DEVICE)
        {
            DeviceCardId = headPart.Configuration.Card.TypeId;
        }
        else if (chestPart.Configuration != null && chestPart.Configuration.Card.TypeProperties.Type == CardTypes.DEVICE)
        {
            DeviceCardId = chestPart.Configuration.Card.TypeId;
        }
        else if (leftArmPart.Configuration != null && leftArmPart.Configuration.Card.TypeProperties.Type == CardTypes.DEVICE)
        {
            DeviceCardId = leftArmPart.Configuration.Card.TypeId;
        }
        else if (rightArmPart.Configuration != null && rightArmPart.Configuration.Card.TypeProperties.Type == CardTypes.DEVICE)
        {
            DeviceCardId = rightArmPart.Configuration.Card.TypeId;
        }
        else if (legsPart.Configuration != null && legsPart.Configuration.Card.TypeProperties.Type == CardTypes.DEVICE)
        {
            DeviceCardId = legsPart.Configuration.Card.TypeId;
        }
    }

    /// <summary>
    /// Compares typeCardId with the card TypeId of each configured body part and returns on the
    /// first match. Weapon and ring card IDs are not part of this check.
    /// </summary>
    public bool ContainsCard(int typeCardId)
    {
        if(headPart.Configuration != null && headPart.Configuration.Card.TypeId == typeCardId)
        {
            return true; 
        }
        if (chestPart.Configuration != null && chestPart.Configuration.Card.TypeId == typeCardId)
        {
            return true;
        }
        if (leftArmPart.Configuration != null && leftArmPart.Configuration.Card.TypeId == typeCardId)
        {
            return true;
        }
        if (rightArmPart.Configuration != null && rightArmPart.Configuration.Card.TypeId == typeCardId)
        {
            return true;
        }
        if (legsPart.Configuration != null && legsPart.Configuration.Card.TypeId == typeCardId)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Does nothing when MyTeam is still null at Init time.
    /// </summary>
    private void SubscribeEvents()
    {
        if (MyTeam != null)
        {
            MyTeam.OnMovementStateChange += SetMovementState;
        }
    }

    /// <summary>
    /// Plays selectSound through the object's AudioSource, and does nothing if there is none.
    /// </summary>
    public void PlaySelectSound()
    {
        if (GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().clip = selectSound;
            GetComponent<AudioSource>().Play();
        }
    }

    private void SetMovementState(BattleTeamManager.MovementStates state)
    {
        switch (state)
        {
            case BattleTeamManager.MovementStates.WAITING:
                break;
            case BattleTeamManager.MovementStates.READY:
                break;
            case BattleTeamManager.MovementStates.RUNING_MOVEMENT:
                break;
        }
    }

    /// <summary>
    /// Shows or hides every Target object and the selection circle drawn for this robot.
    /// </summary>
    public void SetTargetsActive(bool value)
    {
        foreach (Target target in Targets)
        {
            target.gameObject.SetActive(value);
        }
        TargetsManager.Instance.SetSelectionCircleActive(value, this);
    }

    /// <summary>
    /// Energy is not floored, so 20 energy hit by 35 damage becomes -15 and triggers SetRobotDied.
    /// The IsDead check keeps later hits from repeating the death sequence.
    /// </summary>
    public void ApplyDamage(float damage)
    {
        if (IsDead) return; // no need to apply damagem, already dead

        CurrentEnergy -= damage;

        //Se for diferente de zero, ou seja, tiver algum status ativo, animar dano, do contrario causaria erro por bug na animação
        if (PrimaryStatus != RobotStatus.Off)
        {
            robotAnimation.PlayForcedAnimation(AnimatorParameters.TakeDamage.ToString());
        }
        if (CurrentEnergy <= 0)
        {
            SetRobotDied();
        }
    }

    /// <summary>
    /// The ContextMenu attribute lets this be run from the component's inspector menu.
    /// </summary>
    [ContextMenu("SetDead")]
    public void SetRobotDied()
    {
        if (UserMenuManager.Instance != null)
        {
            UserMenuManager.Instance.SetUserMenusActive(false);
        }

        // Writes to StatusManager directly instead of the PrimaryStatus setter, whose
        // TronPowerCard 615 and sudden-death checks would otherwise reject the Dead status.
        StatusManager.PrimaryStatus = RobotStatus.Dead;
        IsDead = true;
        // The dead sound starts 1.5 seconds after death through a coroutine on this robot. It
        // needs an AudioSource.
        StartCoroutine(PlaySoundAfterSeconds(deadSound, 1.5f));
        robotAnimation.PlayTransitionAnimation(AnimatorParameters.Die.ToString());
        // ResetRobot turns the collider back on.
        GetComponent<Collider2D>().enabled = false;

        if (MyTeam != null)
        {
            // The routine runs on the team's MonoBehaviour, so it keeps going independently of
            // this robot's own coroutines.
            MyTeam.StartCoroutine(MyTeam.RobotDied_Routine(this));
        }

        // The localized template receives the robot's enum name as its only argument.
        string msg = string.Format(I2.Loc.ScriptLocalization.Get("Robot {0} was defeated!"), Name.ToString());
        if (MovementLogsManager.Instance != null)
        {
            MovementLogsManager.Instance.CreateInformationLog(this, msg);
        }
    }

    /// <summary>
    /// Fetches the component on first access and caches it in _statusManager.
    /// </summary>
    public RobotStatusManager StatusManager
    {
        get
        {
            if (_statusManager == null)
            {
                _statusManager = GetComponent<RobotStatusManager>();
            }
            return _statusManager;
        }
    }

    /// <summary>
    /// The setter ignores the change when the robot is dead or the status is unchanged. Under
    /// TronPowerCard 615 or the SUDDEN_DEATH climate it shows a green MISS label and leaves the
    /// status as it was.
    /// </summary>
    public RobotStatus PrimaryStatus
    {
        get
        {          
           return StatusManager.PrimaryStatus;
        }
        set
        {
            if(IsDead || StatusManager.PrimaryStatus == value) return;

            if (Properties.TronPowerCard == 615)
            {
                DamageLabelManager.Instance.AddLabel(this, "MISS", Color.green, DamageLabel.Directions.UP);
                return;
            }

            if (ClimateManager.Instance.Current == Climates.SUDDEN_DEATH)
            {
                DamageLabelManager.Instance.AddLabel(this, "MISS", Color.green, DamageLabel.Directions.UP);
                return;
            }

            StatusManager.PrimaryStatus = value;

        }
    }

    /// <summary>
    /// Only TronPowerCard 615 blocks this setter. Unlike PrimaryStatus, it has no dead,
    /// unchanged-value or climate check.
    /// </summary>
    public RobotStatus SecondaryStatus
    {
        get
        {
            return StatusManager.SecondaryStatus;
        }
        set
        {
            if (Properties.TronPowerCard == 615)
            {
                DamageLabelManager.Instance.AddLabel(this, "MISS", Color.green, DamageLabel.Directions.UP);
                return;
            }

            StatusManager.SecondaryStatus = value;
        }
    }

    /// <summary>
    /// IsDead is cleared first so the PrimaryStatus setter accepts the reset. The method restores
    /// the light, hides the death bubble, turns off disintegration effects and restores their
    /// sprites, resumes animation, cross-fades to Idle over 0.75 seconds and re-enables the
    /// collider. Energy and buffs are left unchanged.
    /// </summary>
    public void ResetRobot()
    {
        IsDead = false;
        PrimaryStatus = RobotStatus.None;
        SecondaryStatus = RobotStatus.None;
        transform.DeepSetActive("robotLight", true);
        transform.ChildSetActive("Offset/DeathBubble", false);

        Material defaultMaterial = new Material(Shader.Find("Sprites/Default"));
        EasySprite_DesintegrationFX[] effects = gameObject.GetComponentsInChildren<EasySprite_DesintegrationFX>();
        foreach (EasySprite_DesintegrationFX effect in effects)
        {
            effect.enabled = false;
            effect.GetComponent<SpriteRenderer>().color = Color.white;
            effect.GetComponent<SpriteRenderer>().material = defaultMaterial;
        }

        SetRobotAsStatic(false);
        robotAnimation.PlayCrossFadeAnimation(AnimatorParameters.Idle.ToString(), 0.75f);
        GetComponent<Collider2D>().enabled = true;
    }

    /// <summary>
    /// true freezes the robot animator at speed 0, slows the shadow animator to 0.3, stops particle
    /// emission and hides fire sprites. false restores all of these.
    /// </summary>
    public void SetRobotAsStatic(bool value)
    {
        if (robotAnimation != null)
        {
            robotAnimation.animator.speed = (value) ? 0 : 1;
        }
        if(shadowManager != null && shadowManager.myShadow != null)
        {
            shadowManager.myShadow.shadowAnimator.speed = (value) ? 0.3f : 1;
        }

        ParticleSystem[] particles = transform.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            particle.enableEmission = !value;
        }

        EasySprite_Fire[] fires = transform.GetComponentsInChildren<EasySprite_Fire>();
        foreach (EasySprite_Fire fire in fires)
        {
            fire.enabled = !value;
            fire.GetComponent<SpriteRenderer>().enabled = !value;
        }
    }

    /// <summary>
    /// Assigns the clip to the AudioSource only after the delay, so any clip playing until then is
    /// not interrupted.
    /// </summary>
    private IEnumerator PlaySoundAfterSeconds(AudioClip clip, float delay)
    {
        yield return new WaitForSeconds(delay);
        GetComponent<AudioSource>().clip = clip;
        GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Maps a slot to its part field. An unknown slot logs an error and returns null.
    /// </summary>
    public RobotPart GetRobotPart(SlotTypes targetType)
    {
        switch (targetType)
        {
            case SlotTypes.HEAD:
                return headPart;
            case SlotTypes.CHEST:
                return chestPart;
            case SlotTypes.ARM_LEFT:
                return leftArmPart;
            case SlotTypes.ARM_RIGHT:
                return rightArmPart;
            case SlotTypes.LEGS:
                return legsPart;
            default:
                Debug.LogError("Invalid target slot: " + targetType);
                return null;
        }
    }

    /// <summary>
    /// Retorna uma lista de partes do robo que possuem a carta de ataque equipada (pAtk, mAtk, multAtk)
    /// </summary>
    /// <returns></returns>
    public List<RobotPart> GetRobotCardsOfAttack()
    {
        // Parts are added in head-to-legs order, and only when they hold a SKILL card. The list is
        // empty when none do.
        List<RobotPart> result = new List<RobotPart>();

        if (headPart.Configuration != null && headPart.Configuration.Card.TypeProperties.Type == CardTypes.SKILL)
        {
            result.Add(headPart);
        }
        if (chestPart.Configuration != null && chestPart.Configuration.Card.TypeProperties.Type == CardTypes.SKILL)
        {
            result.Add(chestPart);
        }
        if (leftArmPart.Configuration != null && leftArmPart.Configuration.Card.TypeProperties.Type == CardTypes.SKILL)
        {
            result.Add(leftArmPart);
        }
        if (rightArmPart.Configuration != null && rightArmPart.Configuration.Card.TypeProperties.Type == CardTypes.SKILL)
        {
            result.Add(rightArmPart);
        }
        if (legsPart.Configuration != null && legsPart.Configuration.Card.TypeProperties.Type == CardTypes.SKILL)
        {
            result.Add(legsPart);
        }

        return result;
    }

    /// <summary>
    /// A positive x scale turns the shooter 180 degrees around y, and any other scale leaves it at
    /// 0. For example, a scale x of -1 gives 0.
    /// </summary>
    public void SetShooterDirection()
    {
        if (shooterTransform != null)
        {
            float angle = transform.localScale.x > 0 ? 180 : 0;
            shooterTransform.localEulerAngles = new Vector3(0, angle, 0);
        }
    }

    /// <summary>
    /// The values go through the setters: 0 is never doubled and lies within -6..6. Pending actions
    /// are cleared, while pending movements and BuffCriticalHit are left as they are.
    /// </summary>
    public void ResetBuffs()
    {
        BuffDurability = 0;
        BuffMobility = 0;
        BuffAttack = 0;
        BuffRunicAttack = 0;
        BuffDefense = 0;
        BuffRunicDefense = 0;
        BuffAccuracy = 0;
        BuffAvoidance = 0;
        PendingActions.Clear();
    }

    /// <summary>
    /// Adding "a" and then "b" for round 3 stores "a;b".
    /// </summary>
    public void AddPendingAction(int round, string commands)
    {
        if (PendingActions.ContainsKey(round))
        {
            PendingActions[round] = PendingActions[round] + ";" + commands;
        }
        else
        {
            PendingActions.Add(round, commands);
        }
    }

    /// <summary>
    /// Overwrites the movement's Name. Add throws ArgumentException if the round already has a
    /// movement.
    /// </summary>
    public void AddPendingMovement(int round, MovementContainer movement, string name)
    {
        movement.Name = name;
        PendingMovements.Add(round, movement);
    }
}
