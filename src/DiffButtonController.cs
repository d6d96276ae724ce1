/*
 * A tier button that asks the CastleSceneManager on the object tagged MissionManager to show
 * myDiff, but only when castleLevel is at least myDiff.
 */
using UnityEngine;

public class DiffButtonController : MonoBehaviour {
	public int myDiff;

	CastleSceneManager mm;

	void Start () 
	{
		mm = GameObject.FindGameObjectWithTag( "MissionManager" ).GetComponent<CastleSceneManager>();
	}

	void Update () 
	{
	
	}

	public void CallCheck()
	{
		if( mm.castleLevel >= myDiff )
			mm.CheckLevel( myDiff );
	}
}
