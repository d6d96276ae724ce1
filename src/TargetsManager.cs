/*
 * Owns every Target made through CreateNewTargetInTheScene, each hidden when made, and also the
 * selection circle, back button and target info labels. Given a robot, SetSelectionCircleActive
 * moves the circle to the robot's centre, shows the English or Portuguese attack info, and fills
 * the name, system and status labels. The circle and back button then follow the value passed in.
 */
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;

public class TargetsManager : MonoBehaviour
{
	public GameObject targetPrefab;
	public GameObject backButtonObj;
	public GameObject selectionCircles;
	
	public GameObject attackInfoEnglishObj;
	public GameObject attackInfoPortugueseObj;
	
	public UILabel targetNameLabel;
	public UILabel targetStatusLabel;
	public UILabel targetSystemLabel;
	public BattleManager BattleManager;
	
	[HideInInspector]
	public List<Target> allTargetsList = new List<Target>();
	
	public static TargetsManager Instance{ get; set; }
	
	void Awake()
	{
		Instance = this;
	}
	
	void Start()
	{
		SetAllTargetsDisabled();
	}
	
	void Update()
	{
	}
	
	public void BackToMainMenu()
	{
		SetAllTargetsDisabled();
		UserMenuManager.Instance.SetUserMenusActive(true);
	}
	
	public void SetAllTargetsDisabled()
	{
		foreach (Target target in allTargetsList)
		{
			target.gameObject.SetActive(false);
		}
		SetSelectionCircleActive(false);
	}
	
	public void SetSelectionCircleActive(bool value, Robot robot = null)
	{
		if (robot != null && robot.centerTransform != null)
		{
			selectionCircles.GetComponent<UIFollow3dObject>().myTransform = robot.centerTransform;
			// Calling Update directly snaps the circle onto the robot within this frame, before it
			// is shown.
			selectionCircles.GetComponent<UIFollow3dObject>().Update();
			switch (LocalizationManager.CurrentLanguage)
			{
			// Any language other than Portuguese shows the English panel.
			default:
			case "English":
				attackInfoEnglishObj.SetActive (true);
				attackInfoPortugueseObj.SetActive (false);
				break;
				
			case "Portuguese":
				attackInfoPortugueseObj.SetActive (true);
				attackInfoEnglishObj.SetActive (false);
				break;
			}
			
			targetNameLabel.text = I2.Loc.ScriptLocalization.Get ("TARGET NAME").ToUpper () + ": " + robot.Properties.Name.ToString ().ToUpper ();
			// The lookup keys are built from a prefix plus the status value, such as "Status_" +
			// PrimaryStatus.
			targetSystemLabel.text = I2.Loc.ScriptLocalization.Get ("SYSTEM").ToUpper () + ":" + I2.Loc.ScriptLocalization.Get ("SecondaryStatus_" + robot.SecondaryStatus).ToUpper ();
			targetStatusLabel.text = I2.Loc.ScriptLocalization.Get ("STATUS").ToUpper () + ":" + I2.Loc.ScriptLocalization.Get ("Status_" + robot.PrimaryStatus).ToUpper ();
		}
		
		selectionCircles.gameObject.SetActive(value);
		backButtonObj.SetActive(value);
	}
	
	public Target CreateNewTargetInTheScene (RobotPart robotPiece, Transform pieceTransform, SlotTypes pieceType)
	{
		Target clone = Instantiate(targetPrefab).GetComponent<Target>();
		clone.transform.parent = this.transform;
		clone.transform.localScale = Vector3.one;
		clone.BattleManager = this.BattleManager;
		clone.myTransform = pieceTransform;
		clone.Create(robotPiece.MyRobot, pieceType);
		
		allTargetsList.Add(clone);
		// Registered first, then hidden until something activates it.
		clone.gameObject.SetActive(false);
		
		return clone;
	}
}
