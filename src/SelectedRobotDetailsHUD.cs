/*
 * Fills the details panel for the robot in focus, switching between robot stats and a single
 * part's stats. SetRobotDetails sets the name, the two runes and their hints, binds the five part
 * buttons and fills six stat sliders; SetPieceDetails, called from a part button, shows the part
 * view. OnTeamMedalsChange toggles the OK button when the team fills or empties. Instance is set
 * in Awake.
 */
using UnityEngine;

public class SelectedRobotDetailsHUD : MonoBehaviour
{
	#region Public Fields

	public GameObject robotStatsParent;
	public GameObject pieceStatsParent;			

	public UILabel robotNameLabel;
	public UI2DSprite firstRunaFrame;
	public UI2DSprite secondRunaFrame;

	public PieceButton headButton;
	public PieceButton rightArmButton;
	public PieceButton chestButton;
	public PieceButton leftArmButton;
	public PieceButton legsButton;

	public UILabel robotNameStatsLabel;
	public UISlider hpSlider;
	public UISlider attackSlider;
	public UISlider defenseSlider;
	public UISlider rAttackSlider;
	public UISlider rDefenseSlider;
	public UISlider mobilitySlider;

	public UILabel pieceNameStatsLabel;
	public UISlider pieceDurabilitySlider;
	public UISlider pieceResistenceSlider;
	public UISlider piecePAttackSlider;
	public UISlider piecePDefenseSlider;
	public UISlider pieceRAttackSlider;
	public UISlider pieceRDefenseSlider;
	
	public GameObject teamDoneObj;
	public GameObject teamNotDoneObj;
	public GameObject okButton;
	#endregion

	#region Public Properties

	/// <summary>
	/// Set in Awake; null until this component wakes.
	/// </summary>
	public static SelectedRobotDetailsHUD Instance { get; set; }

	#endregion

	#region Unity Methods

	void Awake()
	{
		Instance = this;
	}
	#endregion

	#region Public Methods

	public void SetRobotDetails(Robot robot, bool playerOwns)
	{
		// Every call shows the robot view first, hiding any part view left open.
		SetRobotStatsActive();
		
		string robotName = robot.Properties.Name.ToString();
		
		robotNameLabel.text = robotName;

		firstRunaFrame.sprite2D = RunesList.Instance.GetRuneSprite(robot.Properties.Rune_Main);
		secondRunaFrame.sprite2D = RunesList.Instance.GetRuneSprite(robot.Properties.Rune_Secondary);

		firstRunaFrame.gameObject.GetComponent<Hint>().SetKey(robot.Properties.Rune_Main);
		secondRunaFrame.gameObject.GetComponent<Hint>().SetKey(robot.Properties.Rune_Secondary);

		// The name label acts as a button with sound only for owned robots.
		robotNameLabel.GetComponent<LcdButtonNGUI>().enabled = playerOwns;
		robotNameLabel.GetComponent<UIPlaySound>().enabled = playerOwns;

		headButton.Init(robot.Properties.RobotId, playerOwns);
		chestButton.Init(robot.Properties.RobotId, playerOwns);
		leftArmButton.Init(robot.Properties.RobotId, playerOwns);
		rightArmButton.Init(robot.Properties.RobotId, playerOwns);
		legsButton.Init(robot.Properties.RobotId, playerOwns);

		// The localization key is used as the format string; ":" is added after translation.
		robotNameStatsLabel.text = string.Format(I2.Loc.ScriptLocalization.Get("{0}'s Stats") + ":", robotName) ;

		// Each stat is divided by a fixed maximum to give the slider fraction, e.g. MaxEnergy 80 /
		// 160 = 0.5.
		hpSlider.value = (float)robot.Properties.MaxEnergy / 160f;
		attackSlider.value = (float)robot.Properties.MaxAttack / 150f;
		defenseSlider.value = (float)robot.Properties.MaxDefense / 230f;
		rAttackSlider.value = (float)robot.Properties.MaxRAttack / 165f;
		rDefenseSlider.value = (float)robot.Properties.MaxRDefense / 130f;
		mobilitySlider.value = (float)robot.Properties.MaxMobility / 135f;
	}

	public void SetRobotStatsActive()
	{
		robotStatsParent.SetActive(true);
		pieceStatsParent.SetActive(false);
	}

	public void SetPieceDetails(RobotNames robotName, InventoryCard card)
	{
		pieceStatsParent.SetActive(true);
		robotStatsParent.SetActive(false);

		var pieceType = I2.Loc.ScriptLocalization.Get(card.Slot.ToString());
		
		pieceNameStatsLabel.text = string.Format(I2.Loc.ScriptLocalization.Get("{0}'s {1} Stats") + ":", robotName.ToString(), pieceType);

		// Part values are read by key and divided by 6, e.g. "atk" 3 gives 0.5; durability reads
		// "eng" and resistance reads "mob".
		pieceDurabilitySlider.value = (float)card.PartProperties["eng"] / 6f;
		pieceResistenceSlider.value = (float)card.PartProperties["mob"] / 6f;
		piecePAttackSlider.value = (float)card.PartProperties["atk"] / 6f;
		piecePDefenseSlider.value = (float)card.PartProperties["def"] / 6f;
		pieceRAttackSlider.value = (float)card.PartProperties["ratk"] / 6f;
		pieceRDefenseSlider.value = (float)card.PartProperties["rdef"] / 6f;
	}

	public void OnTeamMedalsChange(bool teamComplete)
	{
		// The OK button is enabled only when the caller reports a complete team.
		okButton.GetComponent<CustomButtonNGUI>().Enabled = teamComplete;
	}

	#endregion
}
