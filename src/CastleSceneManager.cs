/*
 * Runs a mission-select screen where a row of doors shows the missions of one difficulty tier.
 * Start loads the easy, normal and hard mission lists into missionLinker, restores the last tier
 * and runs SetDiffStart. CheckLevel runs that sequence again when a different tier is picked.
 * SetDiffStart closes the open doors and waits for the slowest one. SetDiffEnd then writes each
 * mission of the tier into a door, and SetDiffOpen opens those doors.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CastleSceneManager : MonoBehaviour
{
	/// <summary>
	/// Copied from UserProfile in Start. DiffButtonController compares it against a tier before it
	/// allows a switch.
	/// </summary>
	public int castleLevel;
	public List<GameObject> doors;
	public GameObject StreakLabel;

	/// <summary>
	/// A 1-based tier, since it always indexes missionLinker as selectedDifficulty - 1: 1 is easy,
	/// 2 is normal and 3 is hard.
	/// </summary>
	private int selectedDifficulty;

	/// <summary>
	/// Entries 0, 1 and 2 hold the easy, normal and hard missions in dictionary value order. Each
	/// inner list's count sets how many doors get filled and opened, so it must not exceed
	/// doors.Count.
	/// </summary>
	public List<List<Mission>> missionLinker;

	void Start()
	{
		FadeManager.FadeIn( 0.5f, Color.black );
		missionLinker = new List<List<Mission>>();

		missionLinker.Add( MissionsData.EasyMissionsDict.Values.ToList() );
		missionLinker.Add( MissionsData.NormalMissionsDict.Values.ToList() );
		missionLinker.Add( MissionsData.HardMissionsDict.Values.ToList() );

		castleLevel = UserProfile.CastleLevel;
		// A stored value of 0, or one above 3, would make missionLinker[selectedDifficulty - 1]
		// throw in SetDiffEnd.
		selectedDifficulty = MissionsData.LastDifficultyOpen;

		// The localized text for this key must keep the {0} placeholder for the streak count.
		StreakLabel.GetComponent<UILabel>().text = string.Format( I2.Loc.ScriptLocalization.Get( "Winning Streak: {0} victories" ), MissionsData.VictoryStreaks );

		// On this first run no door is open yet, so every CloseDoor returns false and the wait is
		// zero.
		StartCoroutine( SetDiffStart() );
	}

	#region Level Check

	public void CheckLevel(int level)
	{
		// Picking the tier already shown does nothing, so the doors are not closed and reopened
		// for no change.
		if( selectedDifficulty != level )
		{
			selectedDifficulty = level;
			StartCoroutine( SetDiffStart() );
		}
	}

	#endregion

	#region Set Difficulty

	IEnumerator SetDiffStart()
	{
		float higherWaitTime = 0;

		foreach( GameObject go in doors )
		{
			DoorController doorController = go.GetComponent<DoorController>();
			// Only doors that were open count toward the wait. A door's full close takes sdDurC -
			// 0.3, then 0.3, then fdDurC, which is fdDurC + sdDurC. For example, 1.0 + 0.8 waits
			// 1.8 s.
			if( doorController.CloseDoor() && doorController.fdDurC +
			        doorController.sdDurC > higherWaitTime )
				higherWaitTime = doorController.fdDurC + doorController.sdDurC;
		}
		yield return new WaitForSeconds( higherWaitTime );

		// Started by its name as a string, so renaming SetDiffEnd breaks this only at run time.
		yield return StartCoroutine( "SetDiffEnd" );
	}

	IEnumerator SetDiffEnd()
	{
		// Doors past the tier's mission count keep whatever mission and labels they had before.
		for( int i = 0; i < missionLinker[ selectedDifficulty - 1 ].Count; i++ )
		{
			GameObject go = doors[ i ];
			DoorController dc = go.GetComponent<DoorController>();

			Mission miss = missionLinker[ selectedDifficulty - 1 ][ i ];

			dc.myMission = miss;
			// A 1-based index, which DoorController passes on to GameContext.StartMission.
			dc.myMissionIndex = i + 1;

			dc.myLabel.GetComponent<UILabel>().text = miss.Scenary.ToString();

			// Slot 0 always gets Robot1. Slots 1 and 2 are cleared when their robot id is 0.
			dc.Enemies[ 0 ].GetComponent<UI2DSprite>().sprite2D = PrefabsInstantiator.Instance.GetRobotAvatar( miss.EnemyTeam.Robot1 );
			if( miss.EnemyTeam.Robot2 != 0 )
				dc.Enemies[ 1 ].GetComponent<UI2DSprite>().sprite2D = PrefabsInstantiator.Instance.GetRobotAvatar( miss.EnemyTeam.Robot2 );
			else
				dc.Enemies[ 1 ].GetComponent<UI2DSprite>().sprite2D = null;
			if( miss.EnemyTeam.Robot3 != 0 )
				dc.Enemies[ 2 ].GetComponent<UI2DSprite>().sprite2D = PrefabsInstantiator.Instance.GetRobotAvatar( miss.EnemyTeam.Robot3 );
			else
				dc.Enemies[ 2 ].GetComponent<UI2DSprite>().sprite2D = null;
		}
		yield return new WaitForSeconds( 0.5f );
		yield return StartCoroutine( "SetDiffOpen" );
	}

	IEnumerator SetDiffOpen()
	{
		float higherWaitTime = 0;

		// Only the first nDoors doors open. OpenDoor ignores a door that is still marked open.
		int nDoors = missionLinker[ selectedDifficulty - 1 ].Count;
		for( int i = 0; i < nDoors; i++ )
		{
			GameObject go = doors[ i ];
			DoorController doorController = go.GetComponent<DoorController>();
			doorController.OpenDoor();

			// The sum of the four phases equals the full opening time, because the 0.3 s trimmed
			// from FirstDoorP2's wait is spent on the overlay fade.
			if( doorController.fdDurP1 +
			    doorController.fdDurP2 +
			    doorController.sdDurP1 +
			    doorController.sdDurP2 > higherWaitTime )
				higherWaitTime = doorController.fdDurP1 +
				doorController.fdDurP2 +
				doorController.sdDurP1 +
				doorController.sdDurP2;
		}
		yield return new WaitForSeconds( higherWaitTime );
	}

	#endregion

	public void OpenStore()
	{
		LoadLevelManager.LoadScene( true, "hub_stores", 0.5f );
	}

	public void BackButton()
	{
		LoadLevelManager.LoadScene( true, "hub", 0.5f );
	}
}
