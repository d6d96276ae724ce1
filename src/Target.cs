/*
 * Marks one slot of a target robot on screen and keeps it over that part each frame by projecting
 * the part's 3D position into a 1920x1080 UI space. Hovering shows this target's confirmation
 * object, and TargetsManager's list lets only one show at a time. AttackNow fills in the current
 * attack with this robot and slot, posts it, and takes the charge from the source part's battery.
 */
using UnityEngine;
using I2.Loc;

public class Target : MonoBehaviour
{
	public SlotTypes type;
	public GameObject confirmationObj;
	public UILabel targetTypeLabel;
	public UISlider lifebarSlider;
	public UIFocusState targetButton;
	public BattleManager BattleManager;
	
	[HideInInspector]
	public Robot targetRobot;
	[HideInInspector]
	public Transform myTransform;

	void Update()
	{
		if (myTransform != null)
		{
			Vector3 screenPos = Camera.main.WorldToScreenPoint(myTransform.position);
			
			// Example: on a 1280-wide area, after the offset, screen x 640 becomes 640 × 1.5 = 960
			// in UI units.
			float xCorrectionFactor = 1920.0f / AspectRatioUtility.screenWidth;
			float yCorrectionFactor = 1080.0f / AspectRatioUtility.screenHeight;
			
			// The offsets are removed before scaling, so positions are measured from the corner of
			// the game area.
			screenPos.x -= AspectRatioUtility.xOffset;
			screenPos.y -= AspectRatioUtility.yOffset;
			screenPos.x *= xCorrectionFactor;
			screenPos.y *= yCorrectionFactor;
			
			screenPos.z = 0;
			
			transform.localPosition = screenPos;
		}
	}
	
	public void Create(Robot robot, SlotTypes pieceType)
	{
		this.type = pieceType;
		this.targetRobot = robot;
		targetTypeLabel.text = I2.Loc.ScriptLocalization.Get(pieceType.ToString());
		RobotPart piece = robot.GetRobotPart(pieceType);
		if (piece != null)
		{
			SetRobotPartLife(piece.NormalizedDurability);
		}

		confirmationObj.SetActive(false);
	}
	
	public void SetRobotPartLife(float value)
	{
		lifebarSlider.value = value;
		lifebarSlider.GetComponent<UISliderTweener>().SetColor();
	}
	
	public void OnTargetButtonOver()
	{
		SetConfirmationActive(true);
	}
	
	public void OnTargetButtonOut()
	{
		// Leaving the button while the confirmation is open only drops the highlight; hovering the
		// confirm button brings it back.
		if (confirmationObj.activeInHierarchy)
		{
			targetButton.SetState(UIFocusState.States.NORMAL);
		}
	}
	
	public void OnConfirmButtonOver()
	{
		targetButton.SetState(UIFocusState.States.HOVER);
	}
	
	public void OnConfirmButtonOut()
	{
		SetConfirmationActive(false);
	}
	
	public void SetConfirmationActive(bool value)
	{
		// Every target, this one included, is cleared first, so at most one confirmation is
		// visible.
		foreach (Target target in TargetsManager.Instance.allTargetsList)
		{
			target.confirmationObj.SetActive(false);
			target.targetButton.SetState(UIFocusState.States.NORMAL);
		}
		confirmationObj.SetActive(value);
		targetButton.SetState(value ? UIFocusState.States.HOVER : UIFocusState.States.NORMAL);
	}
	
	public void AttackNow ()
	{
		// Raises the tutorial step to at least 12 and never lowers it.
		if (UserProfile.TutorialStep < 12)
		{
			UserProfile.TutorialStep = 12;
		}
		SetConfirmationActive(false);
		TargetsManager.Instance.SetAllTargetsDisabled();
		
		BattleManager.CurrentMovement.SenderRobot = BattleManager.localTeam.currentRobot;
		BattleManager.CurrentMovement.Attack.Receiver = targetRobot;
		BattleManager.CurrentMovement.Attack.TargetSlot = type;
		BattleManager.PostLocalMovementToServer(BattleManager.CurrentMovement);
		
		// Runs after the move is posted and subtracts the source part's current skill charge from
		// its battery.
		BattleManager.CurrentMovement.Attack.SourcePart.CurrentBatery -= BattleManager.CurrentMovement.Attack.SourcePart.CurrentSkillCharge;
	}
}
