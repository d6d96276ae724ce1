/*
 * Animates one door made of two panel pairs. The vertical pair (udoor/ddoor) opens first; then,
 * after the sdoor overlay fades out, the horizontal pair (ldoor/rdoor) opens. Closing runs these
 * steps in reverse. Each stage moves the panels with TweenPosition and changes their fill with
 * TweenFill, while named particle emitters play and stop around it. The difficulty collider is
 * shrunk to near zero while the door is closed or moving, and it is restored only when opening
 * finishes, so the door can be clicked only when fully open. CastleSceneManager reads the six
 * jittered durations to time its waits.
 */
using UnityEngine;
using System.Collections;

public class DoorController : MonoBehaviour {
	public GameObject ldoor;
	public GameObject rdoor;
	public GameObject ddoor;
	public GameObject udoor;
	public GameObject sdoor;

	public GameObject downLU;
	public GameObject downRU;
	public GameObject downLD;
	public GameObject downRD;
	public GameObject upLU;
	public GameObject upRU;
	public GameObject upLD;
	public GameObject upRD;
	public GameObject rightU;
	public GameObject rightD;
	public GameObject leftU;
	public GameObject leftD;

	public GameObject myLabel;
	public GameObject difficulty;
	public System.Collections.Generic.List<GameObject> Enemies;


	/// <summary>
	/// Sets how far each duration is randomly shifted, as a fraction of itself. For example, fdDurC
	/// 1.0, openVariance 0.2 and Random.value 0.75 give 1.0 + 0.25 * 2 * 0.2 = 1.1.
	/// </summary>
	public float openVariance;

	/// <summary>
	/// fd* durations time the vertical pair and sd* durations time the horizontal pair. P1 and P2
	/// are the two opening stages, and C is the close.
	/// </summary>
	public float fdDurP1;
	public float fdDurP2;
	public float fdDurC;

	public float sdDurP1;
	public float sdDurP2;
	public float sdDurC;

	/// <summary>
	/// Rest positions captured in Start. Every tween targets these positions or an offset from
	/// them.
	/// </summary>
	Vector3 ildoor, irdoor, iddoor, iudoor;

	/// <summary>
	/// The x/y values are the full opening offsets. ffrac divides them for the first stage and sets
	/// that stage's fill to 1 - 0.9/ffrac; for example, ffrac 3 moves a third of the way with fill
	/// 0.7.
	/// </summary>
	public float xldoor, xrdoor, yddoor, yudoor, ffrac, sfrac;

	/// <summary>
	/// True from the moment opening starts until a close fully finishes. It guards both OpenDoor
	/// and CloseDoor.
	/// </summary>
	bool doorOpen = false;

	Vector2 diffColliderSize;

	public Mission myMission;
	public int myMissionIndex;

	// Use this for initialization
	void Start() 
	{
		ildoor = ldoor.transform.localPosition;
		irdoor = rdoor.transform.localPosition;
		iddoor = ddoor.transform.localPosition;
		iudoor = udoor.transform.localPosition;

		// The real size is saved before shrinking so that OpenDoorPlay can restore it.
		diffColliderSize = difficulty.GetComponent<BoxCollider2D>().size;
		difficulty.GetComponent<BoxCollider2D>().size = new Vector2( 0.001f, 0.001f );

		// The jitter is applied once per door in Start, so each door keeps its own timing for the
		// whole scene.
		fdDurP1 += ( Random.value - 0.5f ) * 2 * (fdDurP1 * openVariance);
		fdDurP2 += ( Random.value - 0.5f ) * 2 * (fdDurP2 * openVariance);
		fdDurC += ( Random.value - 0.5f ) * 2 * (fdDurC * openVariance);
		
		sdDurP1 += ( Random.value - 0.5f ) * 2 * (sdDurP1 * openVariance);
		sdDurP2 += ( Random.value - 0.5f ) * 2 * (sdDurP2 * openVariance);
		sdDurC += ( Random.value - 0.5f ) * 2 * (sdDurC * openVariance);
	}

	public void StartScene()
	{
		GameContext.StartMission( myMission, myMissionIndex );
	}

	IEnumerator FirstDoorP1()
	{
		TweenPosition.Begin( udoor, fdDurP1, iudoor + new Vector3( 0, yudoor / ffrac, 0 ) ).method = UITweener.Method.EaseInOut;
		TweenFill.Begin( udoor, fdDurP1, 1 - ( 0.9f / ffrac ) ).method = UITweener.Method.EaseInOut;

		TweenPosition.Begin( ddoor, fdDurP1, iddoor + new Vector3( 0, yddoor / ffrac, 0 ) ).method = UITweener.Method.EaseInOut;
		TweenFill.Begin( ddoor, fdDurP1, 1 - ( 0.9f / ffrac ) ).method = UITweener.Method.EaseInOut;

		yield return new WaitForSeconds( fdDurP1 );
	}
	
	IEnumerator FirstDoorP2()
	{
		// The wait is 0.3 s shorter than the tween, so the sdoor fade in OpenDoorPlay overlaps the
		// last 0.3 s of the motion.
		TweenPosition.Begin( udoor, fdDurP2, iudoor + new Vector3( 0, yudoor, 0 ) ).method = UITweener.Method.EaseInOut;
		TweenFill.Begin( udoor, fdDurP2, 0.1f ).method = UITweener.Method.EaseInOut;

		TweenPosition.Begin( ddoor, fdDurP2, iddoor + new Vector3( 0, yddoor, 0 ) ).method = UITweener.Method.EaseInOut;
		TweenFill.Begin( ddoor, fdDurP2, 0.1f ).method = UITweener.Method.EaseInOut;

		yield return new WaitForSeconds( fdDurP2 - 0.3f );
	}
	
	IEnumerator FirstDoorC()
	{
		// Closing returns both panels to their rest positions with full fill.
		TweenPosition.Begin( udoor, fdDurC, iudoor ).method = UITweener.Method.EaseInOut;
		TweenFill.Begin( udoor, fdDurC, 1 ).method = UITweener.Method.EaseInOut;

		TweenPosition.Begin( ddoor, fdDurC, iddoor ).method = UITweener.Method.EaseInOut;
		TweenFill.Begin( ddoor, fdDurC, 1 ).method = UITweener.Method.EaseInOut;

		yield return new WaitForSeconds( fdDurC );
	}

	public void OpenDoor()
	{
		if( !doorOpen )
		{
			StartCoroutine( OpenDoorPlay() );
			doorOpen = true;
		}
	}

	public bool CloseDoor()
	{
		// Only an open door closes. A second CloseDoor during a close restarts it, because
		// doorOpen stays true until the close finishes.
		if( doorOpen )
		{
			// An opening or closing still running stops, so its tweens do not fight this close.
			StopAllCoroutines();
			StartCoroutine( CloseDoorPlay() );
			// The door stops being clickable as soon as closing begins.
			difficulty.GetComponent<BoxCollider2D>().size = new Vector2( 0.001f, 0.001f );
			return true;
		}
		return false;
	}


	IEnumerator OpenDoorPlay()
	{
		// Needs an AudioSource on the same object.
		GetComponent<AudioSource>().Play();

		downLU.GetComponent<ParticleSystem>().Play();
		downRU.GetComponent<ParticleSystem>().Play();
		downLD.GetComponent<ParticleSystem>().Play();
		downRD.GetComponent<ParticleSystem>().Play();

		upLU.GetComponent<ParticleSystem>().Play();
		upRU.GetComponent<ParticleSystem>().Play();
		upLD.GetComponent<ParticleSystem>().Play();
		upRD.GetComponent<ParticleSystem>().Play();

		//------------------- 1P

		yield return StartCoroutine( "FirstDoorP1" );

		// The first four emitters stop after the first stage, and the remaining four stop after
		// the second.
		downLU.GetComponent<ParticleSystem>().Stop();
		downRU.GetComponent<ParticleSystem>().Stop();

		upLD.GetComponent<ParticleSystem>().Stop();
		upRD.GetComponent<ParticleSystem>().Stop();

		//------------------- 2P

		yield return StartCoroutine( "FirstDoorP2" );

		downLD.GetComponent<ParticleSystem>().Stop();
		downRD.GetComponent<ParticleSystem>().Stop();
		upLU.GetComponent<ParticleSystem>().Stop();
		upRU.GetComponent<ParticleSystem>().Stop();

		// The overlay fades out over 0.3 s before the horizontal pair starts.
		TweenAlpha.Begin( sdoor, 0.3f, 0 );

		yield return new WaitForSeconds( 0.3f );

		rightU.GetComponent<ParticleSystem>().Play();
		rightD.GetComponent<ParticleSystem>().Play();
		leftU.GetComponent<ParticleSystem>().Play();
		leftD.GetComponent<ParticleSystem>().Play();

		//------------------- 1L

		yield return StartCoroutine( "SecondDoorP1" );

		rightU.GetComponent<ParticleSystem>().Stop();
		rightD.GetComponent<ParticleSystem>().Stop();
		leftU.GetComponent<ParticleSystem>().Stop();
		leftD.GetComponent<ParticleSystem>().Stop();

		//------------------- 2L

		yield return StartCoroutine( "SecondDoorP2" );

		// Restored only after the horizontal pair is fully open. A close that stops this coroutine
		// earlier leaves the collider shrunk.
		difficulty.GetComponent<BoxCollider2D>().size = diffColliderSize;
	}

	IEnumerator SecondDoorP1()
	{
		TweenPosition.Begin( ldoor, sdDurP1, ildoor + new Vector3( xldoor / ffrac, 0, 0 ) ).method = UITweener.Method.EaseInOut;
		TweenFill.Begin( ldoor, sdDurP1, 1 - ( 0.9f / ffrac ) ).method = UITweener.Method.EaseInOut;

		TweenPosition.Begin( rdoor, sdDurP1, irdoor + new Vector3( xrdoor / ffrac, 0, 0 ) ).method = UITweener.Method.EaseInOut;
		TweenFill.Begin( rdoor, sdDurP1, 1 - ( 0.9f / ffrac ) ).method = UITweener.Method.EaseInOut;

		yield return new WaitForSeconds( sdDurP1 );
	}

	IEnumerator SecondDoorP2()
	{
		TweenPosition.Begin( ldoor, sdDurP2, ildoor + new Vector3( xldoor, 0, 0 ) ).method = UITweener.Method.EaseInOut;
		TweenFill.Begin( ldoor, sdDurP2, 0.1f ).method = UITweener.Method.EaseInOut;

		TweenPosition.Begin( rdoor, sdDurP2, irdoor + new Vector3( xrdoor, 0, 0 ) ).method = UITweener.Method.EaseInOut;
		TweenFill.Begin( rdoor, sdDurP2, 0.1f ).method = UITweener.Method.EaseInOut;

		yield return new WaitForSeconds( sdDurP2 );
	}

	IEnumerator SecondDoorC()
	{
		TweenPosition.Begin( ldoor, sdDurC, ildoor ).method = UITweener.Method.EaseInOut;
		TweenFill.Begin( ldoor, sdDurC, 1 ).method = UITweener.Method.EaseInOut;

		TweenPosition.Begin( rdoor, sdDurC, irdoor ).method = UITweener.Method.EaseInOut;
		TweenFill.Begin( rdoor, sdDurC, 1 ).method = UITweener.Method.EaseInOut;

		// Ends 0.3 s early so the overlay fade-in in CloseDoorPlay overlaps the end of the
		// horizontal close.
		yield return new WaitForSeconds( sdDurC - 0.3f );
	}

	IEnumerator CloseDoorPlay()
	{	
		downLD.GetComponent<ParticleSystem>().Play();
		downRD.GetComponent<ParticleSystem>().Play();
		upLU.GetComponent<ParticleSystem>().Play();
		upRU.GetComponent<ParticleSystem>().Play();

		//------------------- 2L

		yield return StartCoroutine( "SecondDoorC" );

		downLD.GetComponent<ParticleSystem>().Stop();
		downRD.GetComponent<ParticleSystem>().Stop();
		upLU.GetComponent<ParticleSystem>().Stop();
		upRU.GetComponent<ParticleSystem>().Stop(); //Troca em 0.3f Secs

		// The overlay fades back in over 0.3 s before the vertical pair closes.
		TweenAlpha.Begin( sdoor, 0.3f, 1 );

		yield return new WaitForSeconds( 0.3f );

		downLD.GetComponent<ParticleSystem>().Play();
		downRD.GetComponent<ParticleSystem>().Play();
		upLU.GetComponent<ParticleSystem>().Play();
		upRU.GetComponent<ParticleSystem>().Play();


		//------------------- 2P

		yield return StartCoroutine( "FirstDoorC" );

		// The door counts as closed only after both pairs are back at rest.
		doorOpen = false;
		downLD.GetComponent<ParticleSystem>().Stop();
		downRD.GetComponent<ParticleSystem>().Stop();
		upLU.GetComponent<ParticleSystem>().Stop();
		upRU.GetComponent<ParticleSystem>().Stop();
	}
}
