/*
 * Shows the stats of one body part of a robot: Init binds the button to a robot id and enables
 * clicking and its sound only for owned robots, and a click passes that part's inventory card to
 * the details HUD.
 */
using UnityEngine;


public class PieceButton : MonoBehaviour
{
	
	public SlotTypes pieceType;
	private RobotNames robotName;
	private bool playerOwns;
	private LcdButtonNGUI buttonComponent;
	private UIPlaySound audioComponent;
	private InventoryCard _card;
	private int _robotId;
	
	// Use this for initialization
	private void Awake()
	{
		buttonComponent = GetComponent<LcdButtonNGUI>();
		audioComponent = GetComponent<UIPlaySound>();
	}
	
	public void Init(int robotId, bool playerOwns)
	{
		_robotId = robotId;
		_card = null;
		robotName = DatabaseList.Instance.robotsDatabase.GetRobotByID(robotId).Name;
		this.playerOwns = playerOwns;
		// Unowned robots get a disabled button and no sound.
		buttonComponent.enabled = playerOwns;
		audioComponent.enabled = playerOwns;
	} 

	public void OnClick()
	{
		if (!playerOwns) return;
	    // The card is looked up once and cached until Init sets another robot.
	    if (_card == null)
	    {
	        // The card comes from the user's configuration for this robot, keyed by the robot id,
	        // for this button's part type.
	        var robotConfiguration = UserProfile.RobotsConfiguration[_robotId];
	        _card = robotConfiguration.GetCard(pieceType);
	    }
		SelectedRobotDetailsHUD.Instance.SetPieceDetails(robotName, _card);
	}
}
