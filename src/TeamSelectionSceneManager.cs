/*
 * Drives the team selection scene. Medals are registered through SetNewMedal under their disc slot
 * index, and each gets a hidden robot model and a flag for whether the player owns it. Choosing a
 * medal tweens the disc toward it in the direction MedalSelectedIsFromDownSide picks. When the
 * tween ends, the medal enters the scouter and its robot and details are shown. A team slot counts
 * as filled when a Medal sits under it; selection events recompute whether the team is done, and
 * OK writes the robot ids into the active team, sends the teams to the server and returns to the
 * hub. TutorialStep gates navigation and several transitions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

public class TeamSelectionSceneManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the most recently awakened instance is the one used.
	/// </summary>
	public static TeamSelectionSceneManager Instance { get; set; }

	public enum DiscStates {STOPED = 0, ROTATING = 1};

	public RobotsDatabase robotsDatabase;
	
	public DiscStates discState = DiscStates.STOPED;
	
	public Transform selectionDisc;
	public Animator triggerDiscAnimator;
	public Transform scouterSlot;
	/// <summary>
	/// Disc angle reached by the last rotation, used as the start of the next tween.
	/// </summary>
	public float lastToAngle;
	public UIWidget[] teamSlots;
	
	bool teamIsDone = false;
	[HideInInspector]
	public Medal currentMedalInScouter;
	public Transform visualRobotsParent;

	/// <summary>
	/// Keyed by disc slot index. Navigation wraps modulo Count, so the keys must run from 0 to
	/// Count-1 with no gaps.
	/// </summary>
	public Dictionary<int, Medal> medalsDict = new Dictionary<int, Medal>();

	void Awake ()
	{
		Instance = this;
	}

	void Start()
	{
		FadeManager.FadeIn(0.5f, Color.black);
		SetTeamAsDone( false );
	}

	#region Robot Selection - Carousel and scouter
	
	public void SetNextRobotSkin()
	{
		
	}
	
	public void SetPreviousRobotSkin()
	{
		
	}
	
	/// <summary>
	/// Up and down navigation only works after tutorial step 10.
	/// </summary>
	public void GoToUpMedal()
	{
		if ( UserProfile.TutorialStep > 10 )
			GoToNextMedal( false );
	}
	
	public void GoToDownMedal()
	{
		if ( UserProfile.TutorialStep > 10 )
			GoToPreviousMedal( false );
	}
	
	public void GoToNextActiveMedal()
	{
		GoToNextMedal( true );
	}
	
	public void GoToPreviousActiveMedal()
	{
		GoToPreviousMedal( true );
	}
	
	/// <summary>
	/// Requires currentMedalInScouter to be set. For example, with 8 medals and the scouter on slot
	/// 7, the search starts at slot 0.
	/// </summary>
	void GoToNextMedal( bool onlyActive )
	{
		bool readyForScouter = false;
		// Steps forward around the disc with wrap-around; it skips medals already in the team and,
		// when onlyActive is set, medals the player does not own. If none qualifies, the search
		// stops back at the current medal and nothing moves.
		int nextMedalIndex = (currentMedalInScouter.myDiscSlotIndex + 1) % medalsDict.Count;
		readyForScouter = medalsDict[ nextMedalIndex ].state != Medal.States.IN_TEAM_SELECTION ;
		
		while ( ( !readyForScouter || ( onlyActive && !medalsDict[ nextMedalIndex ].playerOwns ) ) && nextMedalIndex != currentMedalInScouter.myDiscSlotIndex )
		{
			nextMedalIndex = ( nextMedalIndex + 1 ) % medalsDict.Count ;
			readyForScouter = medalsDict[ nextMedalIndex ].state != Medal.States.IN_TEAM_SELECTION ;
		}
		
		if ( nextMedalIndex != currentMedalInScouter.myDiscSlotIndex )
			medalsDict[ nextMedalIndex ].GoToScouter();
	}

	/// <summary>
	/// Mirrors GoToNextMedal but steps backwards, with slot 0 wrapping to Count-1. For example,
	/// with 8 medals and the scouter on slot 0, the search starts at slot 7.
	/// </summary>
	void GoToPreviousMedal( bool onlyActive )
	{
		bool readyForScouter = false;
		int previousMedalIndex = (currentMedalInScouter.myDiscSlotIndex == 0 ? medalsDict.Count - 1 : currentMedalInScouter.myDiscSlotIndex - 1) ;
		readyForScouter = medalsDict[ previousMedalIndex ].state != Medal.States.IN_TEAM_SELECTION ;
		
		while ( ( !readyForScouter || ( onlyActive && !medalsDict[ previousMedalIndex ].playerOwns ) ) && previousMedalIndex != currentMedalInScouter.myDiscSlotIndex )
		{
			previousMedalIndex = ( previousMedalIndex == 0 ? medalsDict.Count - 1 : previousMedalIndex - 1 );
			readyForScouter = medalsDict[ previousMedalIndex ].state != Medal.States.IN_TEAM_SELECTION ;
		}
		
		if ( previousMedalIndex != currentMedalInScouter.myDiscSlotIndex )
			medalsDict[ previousMedalIndex ].GoToScouter();
	}
	
	/// <summary>
	/// Dictionary.Add throws on a duplicate slot index. The robot is instantiated, given its
	/// database properties, placed under visualRobotsParent at the medal's position and scale, and
	/// kept hidden until its medal is focused in the scouter.
	/// </summary>
	public void SetNewMedal( Medal newMedal )
	{
		medalsDict.Add( newMedal.myDiscSlotIndex, newMedal );
		
		#region Add it to DatabaseList and Robot Selection visualization
        Robot tmpMyRobot = PrefabsInstantiator.Instance.NewRobot(newMedal.RobotName);
        tmpMyRobot.Properties = DatabaseList.Instance.robotsDatabase.GetRobotByName(tmpMyRobot.Name);

        newMedal.myRobot = tmpMyRobot;
		newMedal.myRobot.transform.parent = visualRobotsParent.transform;
		newMedal.myRobot.transform.localPosition = newMedal.myRobotPosition;
		newMedal.myRobot.transform.localScale = newMedal.myRobotScale;
			
		//Robot is buyed check code
		newMedal.SetMedalAsPlayerOwns(UserProfile.RobotsConfiguration.ContainsKey((int)newMedal.RobotName));
		
		newMedal.myRobot.gameObject.SetActive( false );
		#endregion
	}

	/// <summary>
	/// Before tutorial step 10, only Aslaug can be chosen. Calls made while the disc is turning are
	/// ignored until OnMedalFocusedInScouter resets the state. The target is the negative of the
	/// slot's z angle, shifted by 360 so that the tween turns in the chosen direction. Example:
	/// with lastToAngle 0 and a slot at 45 degrees on the up side, toAngle goes from -45 to 315,
	/// and the tween runs from 0 to 315.
	/// </summary>
	public void RotateDiscToMedalPosition( Medal selectedMedal )
	{
        if (UserProfile.TutorialStep < 10 && selectedMedal.myRobot.Name != RobotNames.Aslaug) return;

		if ( discState == DiscStates.ROTATING ) return;
		discState = DiscStates.ROTATING;
		
		float toAngle = -selectedMedal.myDiscSlot.localEulerAngles.z; 
		bool fromDownSide = MedalSelectedIsFromDownSide( currentMedalInScouter.myDiscSlotIndex, selectedMedal.myDiscSlotIndex );
		
		if ( !fromDownSide && lastToAngle > toAngle )
			toAngle = 360f + toAngle;
		
		if ( !fromDownSide && lastToAngle > toAngle )
			lastToAngle = lastToAngle - 360f;
		
		if ( fromDownSide && toAngle > lastToAngle )
			lastToAngle = lastToAngle + 360f ;
		
		if ( fromDownSide && Mathf.Abs( lastToAngle - toAngle ) > 180 )
			toAngle = toAngle + 360 ;
		
		if ( toAngle == 360 && 360 - lastToAngle > 180 )
			toAngle = 0 ;
		
		if ( lastToAngle == 360 )
			lastToAngle = 0;
		
		Vector3 FromAngGO = Vector3.forward * lastToAngle;
		Vector3 toAngGO = Vector3.forward * toAngle;
		
		if ( fromDownSide )
			triggerDiscAnimator.Play( "Right" );
		else
			triggerDiscAnimator.Play( "Left" );
		
		// Stored before the tween runs, so the next rotation starts from this target.
		lastToAngle = toAngGO.z;
		
		int slotsPassed = IndexDifference( currentMedalInScouter.myDiscSlotIndex, selectedMedal.myDiscSlotIndex, fromDownSide );
		float tweenDuration = 0.1f;
		
		// Takes 0.1 s per slot passed; for example, 3 slots take 0.3 s.
		TweenRotation tween = UITweener.Begin<TweenRotation>( selectionDisc.gameObject, slotsPassed * tweenDuration );
		tween.from = FromAngGO;
		tween.to = toAngGO;
		
		if ( currentMedalInScouter != null )
			currentMedalInScouter.SetVisualRobotActive( false );
		
		// Added as a one-shot callback. When the tween finishes, the trigger animation goes back
		// to neutral and the medal is focused.
		EventDelegate.Add( tween.onFinished, delegate{ 
			triggerDiscAnimator.Play( "Neutral" ); 
			OnMedalFocusedInScouter( selectedMedal );
		}, true);
	}
	
	/// <summary>
	/// Counts the slots passed in the given direction. Example with 8 medals: going up from 6 to 1
	/// gives 8 - 6 + 1 = 3, and going down from 2 to 5 gives 8 - 5 + 2 = 5.
	/// </summary>
	int IndexDifference( int current, int selected, bool downClicked )
	{
		int total = medalsDict.Count;
		
		if ( downClicked )
		{
			if ( selected < current )
				return current - selected;
			//Else upper is selected
			return total - selected + current;
		}
		//Else up button clicked
		
		if ( selected > current )
			return selected - current;
		//Else downer one is selected
		
		return total - current + selected;
	}
	
	/// <summary>
	/// Example with 8 medals (half is 4): from slot 1, slots 2 to 4 are up and all others are down;
	/// from slot 6, slots 3 to 5 are down and all others are up.
	/// </summary>
	bool MedalSelectedIsFromDownSide( int current, int selected )
	{
		int total = medalsDict.Count;
		int halfTotal = total / 2;
		
		if ( current < halfTotal )
		{
			if ( selected > current && selected < current + halfTotal )
				return false;
			return true;
		}
		
		//Else upper medals
		if ( selected < current && selected > current - halfTotal )
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Runs when the rotation tween ends, and clears the rotating state so the next rotation is
	/// accepted.
	/// </summary>
	public void OnMedalFocusedInScouter( Medal selectedMedal )
	{
		discState = DiscStates.STOPED;
		selectedMedal.SetInScouter();
		selectedMedal.SetVisualRobotActive( true );
		
		SelectedRobotDetailsHUD.Instance.SetRobotDetails( selectedMedal.myRobot, selectedMedal.playerOwns );
		
		currentMedalInScouter = selectedMedal;
	}
	#endregion
	
	#region Team Selection

	public bool TeamSlotIsOccupied( int slotIndex )
	{
		return teamSlots[slotIndex].GetComponentInChildren<Medal>() != null;
	}
	
	public bool TeamIsDone()
	{
		int currentOccupiedSlots = 0;
		for (int i=0; i<teamSlots.Length; ++i)
		{
			if ( TeamSlotIsOccupied( i ) ) currentOccupiedSlots++;
		}
		// True only when every team slot holds a medal.
		return currentOccupiedSlots >= teamSlots.Length; 
	}

	/// <summary>
	/// Moves tutorial step 5 to 6 when Aslaug sits in any slot. A player who owns fewer than three
	/// robots counts as done even with empty slots.
	/// </summary>
	public void OnRobotSelected()
	{
        for (int i = 0; i < teamSlots.Length; ++i)
        {
            Medal selectedMedal = teamSlots[i].GetComponentInChildren<Medal>();
            if (selectedMedal != null && selectedMedal.myRobot.Name == RobotNames.Aslaug && UserProfile.TutorialStep == 5)
            {
                UserProfile.TutorialStep = 6;
            }
        }

        if (UserProfile.RobotsConfiguration.Count >= 3)
        {
            SetTeamAsDone(TeamIsDone());
        }
        else
        {
            SetTeamAsDone(true);
        }
	}
    
	public void OnRobotUnselected()
	{
		SetTeamAsDone( false );
	}
	
	public void SetTeamAsDone( bool value )
	{
		teamIsDone = value;
		SelectedRobotDetailsHUD.Instance.OnTeamMedalsChange( value );
	}
	
	
	/// <summary>
	/// Slot 0 must be occupied; empty slots 1 and 2 are written as 0. On failure, the scene stays
	/// open and shows an error popup.
	/// </summary>
	IEnumerator SaveAndClose()
	{
		int robot_01 = teamSlots[0].GetComponentInChildren<Medal>().myRobot.Properties.RobotId;
		int robot_02 = TeamSlotIsOccupied(1) ? teamSlots[1].GetComponentInChildren<Medal>().myRobot.Properties.RobotId : 0;
		int robot_03 = TeamSlotIsOccupied(2) ? teamSlots[2].GetComponentInChildren<Medal>().myRobot.Properties.RobotId : 0;

        UserProfile.ActiveTeam.Robot1 = robot_01;
        UserProfile.ActiveTeam.Robot2 = robot_02;
        UserProfile.ActiveTeam.Robot3 = robot_03;

        PopupMessage popup = Utilities.CreateCenterPopup(ScriptLocalization.Get("Saving"), PopupMessage.Type.MESSAGE_WITHOUT_BUTTON, PopupMessage.InfoType.SUCCESS);
        ServerManager server = new ServerManager();
        yield return StartCoroutine(server.SetUserTeams(UserProfile.ActiveTeamName, UserProfile.Teams));
        popup.DisablePopup();

        if (server.ServerOk && server.Result.ErrorCode == ErrorCodes.OK)
        {
            LoadLevelManager.LoadScene(true, "hub", 0.5f);
        }
        else
        {
            popup = Utilities.CreateCenterPopup(ScriptLocalization.Get("Error"), PopupMessage.Type.MESSAGE_OK_BUTTON, PopupMessage.InfoType.FAIL);
        }
	}
    
	#endregion
	
	public void OpenStore()
	{
        LoadLevelManager.LoadScene(true, "hub_stores", 0.5f);
    }
	
	public void OnCancelButtonClick()
	{
        LoadLevelManager.LoadScene(true, "hub", 0.5f);
    }

    /// <summary>
    /// Before saving, tutorial steps below 8 jump to 8, and step 18 moves to 19.
    /// </summary>
    public void OnOkButtonClick()
    {
		if( teamIsDone )
		{
            if (UserProfile.TutorialStep < 8 )
            {
                UserProfile.TutorialStep = 8;
            }
            else if (UserProfile.TutorialStep == 18)
            {
                UserProfile.TutorialStep = 19;
            }

            StartCoroutine( SaveAndClose() );
		}
		else
		{			
			Utilities.CreateLCDPopup( ScriptLocalization.Get("Select_three_robots"), PopupMessage.Type.MESSAGE_OK_BUTTON, PopupMessage.InfoType.FAIL, PopupMessage.IconType.EXCLAMATION ) ;
		}
	}
}
