/*
 * Shows one battle team in the HUD: the active robot's avatar, name, life bar and two rune icons
 * with localized tooltips, plus the avatars and life bars of two reserve robots. Once myTeam is
 * assigned, Init subscribes SetMovementState to the team's movement-state event. That handler
 * toggles the ready and waiting labels and drops the subscription when the team loses.
 * SetRobotsTeamInHUD refreshes every widget and passes the active robot to BattleManagerGUI for
 * its state and buff displays.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class HUDTeamManager : MonoBehaviour 
{
	[HideInInspector]
	public BattleTeamManager myTeam;
	
	public BattleManager BattleManager;//Referência para a instancia do gerenciador de batalha.
	public UI2DSprite currentRobotAvatarSprite;
	public UILabel currentRobotNameLabel;
	public UISlider currentRobotLifebar;
	public UI2DSprite currentRobotAttackTypeASprite;
	public UI2DSprite currentRobotAttackTypeBSprite;

	public UI2DSprite firstReserveRobotAvatarSprite;
	public UISlider firstReserveRobotLifebar;

	public UI2DSprite secondReserveRobotAvatarSprite;
	public UISlider secondReserveRobotLifebar;

	public UILabel readyLabel;
	public UILabel waitingLabel;

	private BattleManagerGUI _bmGuiInstance;

	#region Methods
	//Initialize and subscribe to team events.
	public void Init()
	{
		SubscribeEvents();
	}

	#region Events
	void SubscribeEvents()
	{
        myTeam.OnMovementStateChange += SetMovementState;
    }

    void UnsubscribeEvents()
    {
    	myTeam.OnMovementStateChange -= SetMovementState;
    }
	#endregion
	
	/// <summary>
	/// Looks up BattleManagerGUI on the BattleManager object on first read and then reuses the
	/// cached component, so BattleManager must be set before the first HUD refresh.
	/// </summary>
	BattleManagerGUI BattleManagerGUIInstance
	{
		get
		{
			if(_bmGuiInstance == null)
			{
				_bmGuiInstance = BattleManager.GetComponent<BattleManagerGUI>();
			}
			return _bmGuiInstance;
		}
	}
	#endregion
	#region SetMethods

	#region InicializationSetMethods
	/// <summary>
	/// Expects at least three entries. Index 0 fills the active-robot widgets, and 1 and 2 fill the
	/// first and second reserve slots. A null at 1 or 2 empties that slot, with no sprite and the
	/// bar at 0. Dead robots are drawn in grayscale.
	/// </summary>
	public void SetRobotsTeamInHUD(List<Robot> robots)
	{
		Robot firstRobot = robots[0];
		Robot secondRobot = robots[1];
		Robot thirdRobot = robots[2];

		currentRobotAvatarSprite.sprite2D = firstRobot.AvatarSprite;
        currentRobotAvatarSprite.gameObject.SetGrayscale (firstRobot.IsDead);
		currentRobotNameLabel.text = firstRobot.Properties.Name.ToString(); 
		currentRobotLifebar.GetComponent<UISliderTweener>().TweenSliderValue(firstRobot.NormalizedEnergy);

		currentRobotAttackTypeASprite.sprite2D = RunesList.Instance.GetRuneSprite(firstRobot.Properties.Rune_Main);
        string runeNameTerm = "Rune_" + firstRobot.Properties.Rune_Main.ToString().ToPascalCase();
        // The term is set on the Localize component so the title follows later language changes,
        // and the text is also written at once. A Rune_Main value rendered in Pascal case as
        // XyzAbc yields the term Rune_XyzAbc.
        currentRobotAttackTypeASprite.GetComponent<InfoController>().tooltip.GetComponent<CommonTooltip>().title_label.GetComponent<Localize>().SetTerm(runeNameTerm, null);
        currentRobotAttackTypeASprite.GetComponent<InfoController>().tooltip.GetComponent<CommonTooltip>().title_label.text = ScriptLocalization.Get(runeNameTerm);

		currentRobotAttackTypeBSprite.sprite2D = RunesList.Instance.GetRuneSprite(firstRobot.Properties.Rune_Secondary);
        string secondaryRuneNameTerm = "Rune_" + firstRobot.Properties.Rune_Secondary.ToString().ToPascalCase();
        currentRobotAttackTypeBSprite.GetComponent<InfoController>().tooltip.GetComponent<CommonTooltip>().title_label.GetComponent<Localize>().SetTerm(secondaryRuneNameTerm, null);
        currentRobotAttackTypeBSprite.GetComponent<InfoController>().tooltip.GetComponent<CommonTooltip>().title_label.text = ScriptLocalization.Get(secondaryRuneNameTerm);

        BattleManagerGUIInstance.UpdateRobotState (firstRobot);
        BattleManagerGUIInstance.UpdateRobotBuffs (firstRobot);

		if (secondRobot != null) 
		{
			firstReserveRobotAvatarSprite.sprite2D = secondRobot.AvatarSprite;
            firstReserveRobotAvatarSprite.gameObject.SetGrayscale(secondRobot.IsDead);
			// Reserve bars are assigned the energy directly and then also handed to the tweener;
			// the active-robot bar above is only tweened.
			firstReserveRobotLifebar.value = secondRobot.NormalizedEnergy;
			firstReserveRobotLifebar.GetComponent<UISliderTweener>().TweenSliderValue(secondRobot.NormalizedEnergy);
		} else {
			firstReserveRobotAvatarSprite.sprite2D = null; 
			firstReserveRobotLifebar.value = 0;
		}

		if (thirdRobot != null) 
		{
			secondReserveRobotAvatarSprite.sprite2D = thirdRobot.AvatarSprite;
            secondReserveRobotAvatarSprite.gameObject.SetGrayscale(thirdRobot.IsDead);
			secondReserveRobotLifebar.value = thirdRobot.NormalizedEnergy;
			secondReserveRobotLifebar.GetComponent<UISliderTweener>().TweenSliderValue(thirdRobot.NormalizedEnergy);
		} else {
			secondReserveRobotAvatarSprite.sprite2D = null; 	 
			secondReserveRobotLifebar.value = 0; 
		}
	}
	#endregion

	#region BattleSetMethods
    /// <summary>
    /// Handler for the team's movement-state event. At most one of the ready and waiting labels
    /// ends up visible, and states not listed here leave both labels unchanged.
    /// </summary>
    public void SetMovementState(BattleTeamManager.MovementStates state)
	{
		switch(state)
		{
			case BattleTeamManager.MovementStates.WAITING:
			{
                waitingLabel.gameObject.SetActive(true);
                readyLabel.gameObject.SetActive(false);
				break;
			}
			case BattleTeamManager.MovementStates.READY:
			{
                readyLabel.gameObject.SetActive(true);
                waitingLabel.gameObject.SetActive(false);
				break;
			}
			case BattleTeamManager.MovementStates.RUNING_MOVEMENT:
			{
                readyLabel.gameObject.SetActive(false);
                waitingLabel.gameObject.SetActive(false);
				break;
			}
			case BattleTeamManager.MovementStates.TEAM_LOSE:
			{
				// The team is out of the battle, so the handler detaches itself and no later state
				// change reaches this HUD.
				UnsubscribeEvents ();
                readyLabel.gameObject.SetActive(false);
                waitingLabel.gameObject.SetActive(false);
				break;	
			}
		}

	}
	#endregion

	#endregion

}
