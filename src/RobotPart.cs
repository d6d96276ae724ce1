/*
 * Holds one robot part's live combat stats, seeded from a PartConfiguration and changed by damage,
 * climate and the robot's device card. Init links the part to its robot, loads that slot's
 * configuration through the Configuration setter and registers a scene target. ApplyDamage then
 * lowers durability until the part is marked danified. The skill base is stored raw, and the
 * climate and device bonuses are added each time it is read.
 */
using System.Text;

using UnityEngine;

[System.Serializable]
public class RobotPart
{
	public Transform myTransform;

	/// <summary>
	/// Raw skill base without bonuses; CurrentSkillBase returns the adjusted value.
	/// </summary>
	private float _currentSkillBase = 0;
    private PartConfiguration _config;

	public SlotTypes partType { get; private set; }
	public Robot MyRobot { get; set; }

	public Target Target { get; set; }

	public float CurrentEnergy { get; set; }
	
	public float CurrentBatery { get; set; }
	public float NormalizedBatery => CurrentBatery / 100;
	public bool IsDanified { get; set; }
	
	public float CurrentDurability { get; set; }
	public float NormalizedDurability => CurrentDurability / Configuration.MaxDurability;
	
	public float CurrentMobility { get; set; }
    public float CurrentPAttack { get; set; }
    public float CurrentPDefense { get; set; }
    public float CurrentRAttack { get; set; }
    public float CurrentRDefense { get; set; }
    public float CurrentSkillPriority { get; set; }
	/// <summary>
	/// Both bonuses are computed from the raw value and added, not chained. A Fire skill with base
	/// 10 in RAIN_STORM gets -5 and no device bonus, giving 5. A Guardian skill with device 1500
	/// and base 10 gets +2, giving 12.
	/// </summary>
	public float CurrentSkillBase {
		get
		{
			float climateEffect = CalculateClimateEffectOnSkillBase(_currentSkillBase);
			float deviceEffect = CalculateDeviceEffectOnSkillBase(_currentSkillBase);
			return _currentSkillBase + climateEffect + deviceEffect;
		}
		
		set { _currentSkillBase = value; }
		}


	/// <summary>
	/// Adds 20% of the base for skill cards whose main rune matches the robot's device card id.
	/// &amp;&amp; binds tighter than ||, so each line is one rune-and-device pair.
	/// </summary>
	float CalculateDeviceEffectOnSkillBase(float value)
	{
		if(Configuration.Card.TypeProperties.Type != CardTypes.SKILL) return 0f;

		bool useDevice = Configuration.Card.TypeProperties.RuneMain == Runes.Guardian && MyRobot.DeviceCardId == 1500
		|| (Configuration.Card.TypeProperties.RuneMain == Runes.Earth || Configuration.Card.TypeProperties.RuneMain == Runes.Knight) && MyRobot.DeviceCardId == 1537
		|| (Configuration.Card.TypeProperties.RuneMain == Runes.Aegis || Configuration.Card.TypeProperties.RuneMain == Runes.Wind) && MyRobot.DeviceCardId == 1538;

		return useDevice? value * 0.2f : 0f;
	}
	/// <summary>
	/// RAIN_STORM and VOLCANIC_STORM both give Water skills +50% and Fire skills -50%, and
	/// THUNDER_STORM gives Thunder skills +50%; anything else adds 0.
	/// </summary>
	float CalculateClimateEffectOnSkillBase(float value)
	{
		if(ClimateManager.Instance.Current == Climates.RAIN_STORM && Configuration.Card.TypeProperties.Type == CardTypes.SKILL)
		{
			if(Configuration.Card.TypeProperties.RuneMain == Runes.Water)
			{
				return value * 0.5f;
			}
			else if(Configuration.Card.TypeProperties.RuneMain == Runes.Fire)
			{
				return value * -0.5f;
			}
		}
		if(ClimateManager.Instance.Current == Climates.VOLCANIC_STORM && Configuration.Card.TypeProperties.Type == CardTypes.SKILL)
		{
			if(Configuration.Card.TypeProperties.RuneMain == Runes.Water)
			{
				return value * 0.5f;
			}
			else if(Configuration.Card.TypeProperties.RuneMain == Runes.Fire)
			{
				return value * -0.5f;
			}
		}
		if(ClimateManager.Instance.Current == Climates.THUNDER_STORM && Configuration.Card.TypeProperties.Type == CardTypes.SKILL)
		{
			if(Configuration.Card.TypeProperties.RuneMain == Runes.Thunder)
			{
				return value * 0.5f;
			}
		}

		return 0f;
	}
	public float CurrentSkillCharge { get; set; }
    
    public PartConfiguration Configuration
    {
        get { return _config; }
        // Every current stat is reset to its configured maximum and the battery to 100, so
        // assigning a configuration mid-fight refills the part.
        set {
            _config = value;
            CurrentDurability = _config.MaxDurability;
            CurrentEnergy = _config.MaxEnergy;
            CurrentMobility = _config.MaxMobility;
            CurrentPAttack = _config.MaxPAttack;
            CurrentPDefense = _config.MaxPDefense;
            CurrentRAttack = _config.MaxRAttack;
            CurrentRDefense = _config.MaxRDefense;
            CurrentSkillPriority = _config.Card.TypeProperties.SkillPriority;
            CurrentSkillBase = _config.Card.TypeProperties.SkillBase;
            CurrentSkillCharge = _config.Card.TypeProperties.SkillCharge;
			CurrentBatery = 100;
        }
    }
	
	/// <summary>
	/// The robot's configuration must already be set, since GetPart reads from it.
	/// </summary>
	public void Init(Robot robot, SlotTypes type)
	{		
		partType = type;
		MyRobot = robot;
        Configuration = robot.Configuration.GetPart(type);
        Target = TargetsManager.Instance.CreateNewTargetInTheScene(this, myTransform, partType);
		MyRobot.Targets.Add (Target);
	}
	
	/// <summary>
	/// Durability drops by a tenth of the damage, so 50 damage removes 5. Nothing changes once the
	/// robot is dead. Durability can go below zero, and every hit at or below zero marks the part
	/// again.
	/// </summary>
	public void ApplyDamage(float damage)
	{
		if (MyRobot.IsDead)
			return;

		CurrentDurability -= damage * 0.1f;
		if (MyRobot.Configuration.IsEnemy)
			Target.SetRobotPartLife(NormalizedDurability);

		if (CurrentDurability <= 0)
		{
			SetPartDanified();
		}
	}

    public override string ToString()
    {
		var stringBuilder = new StringBuilder();
		stringBuilder.Append(Configuration.Card.TypeProperties.Name);
		stringBuilder.Append(":");
		stringBuilder.Append(Configuration.ToString());
		stringBuilder.Append("[Prop]");
		// CurrentSkillBase here already includes the climate and device bonuses.
		stringBuilder.Append($"dur:{CurrentDurability},eng:{CurrentEnergy},mob{CurrentMobility},atk:{CurrentPAttack}," +
			$"def:{CurrentPDefense},ratk{CurrentRAttack},rdef{CurrentRDefense},prio:{CurrentSkillPriority}," +
			$"skb:{CurrentSkillBase},sch:{CurrentSkillCharge},bat:{CurrentBatery}");

		return stringBuilder.ToString();
    }

	public void SetPartDanified()
	{
		IsDanified = true;

	}
}
