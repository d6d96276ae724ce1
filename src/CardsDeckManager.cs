/*
 * Plays a three-phase opening animation on two rings, turning them about the world origin frame by
 * frame, then tweens the belt pieces, rings and coin away. Update runs only while animate is true.
 * It moves to the next phase when both step methods of the current one return false, and each step
 * turns its ring while its local z angle is outside its target range. The third phase spins both
 * rings one full turn, plays spark effects on the way, then sets the phase back to FIRST and
 * clears animate.
 */
using UnityEngine;
using System.Collections;

public class CardsDeckManager : MonoBehaviour {

	public GameObject outterCircle;
	public GameObject innerCircle;
	public GameObject coin;
	public GameObject beltLeft;
	public GameObject beltRight;
	public GameObject belt;
	public GameObject card;
	public GameObject faisca1;
	public GameObject faisca2;
	public GameObject faisca3;

	/// <summary>
	/// Each flag keeps its spark to a single play, since the spin can stay inside a trigger window
	/// for several frames.
	/// </summary>
	public bool faisca2Played = false;
	public bool faisca3Played = false;

	public bool animate;
	/// <summary>
	/// Degrees turned so far in the third phase; the spin ends once this reaches 360.
	/// </summary>
	public float finalAnimationRotation = 0.0f;

	private enum AnimationState{
		FIRST,
		SECOND,
		THIRD
	}

	private AnimationState currentState;

	void Start () {
		animate = true;
		currentState = AnimationState.FIRST;
	}

	private void OpenDeck(){
	}

	void Update () {
		if (animate) {
			switch (currentState) {
			case AnimationState.FIRST:
				// The outer ring only moves once the inner one has reached its target, so within a
				// phase the rings turn one after the other.
				if (!PlayInnerCircleFirstAnimation ()) {
					if (!PlayOutterCircleFirstAnimation ()) {
						currentState = AnimationState.SECOND;
					}
				}
				break;
			case AnimationState.SECOND:
				if (!PlayInnerCircleSecondAnimation ()) {
					if (!PlayOutterCircleSecondAnimation ()) {
						currentState = AnimationState.THIRD;
					}
				}
				break;
			case AnimationState.THIRD:
				PlayThirdAnimation ();
				StartCoroutine (DestroyBelt ());
				break;
			}
		}
	}

	IEnumerator DestroyBelt(){
		yield return new WaitForSeconds (1.0f);

		iTween.MoveTo (beltLeft, iTween.Hash("x", -3, "y", -1.5));
		iTween.RotateTo (beltLeft, iTween.Hash("z", 20, "time", 1));
		iTween.FadeTo (beltLeft, iTween.Hash("alpha", 0, "time", 1));

		iTween.MoveTo (beltRight, iTween.Hash("x", 2.5, "y", -1.5));
		iTween.RotateTo (beltRight, iTween.Hash("z", -25, "time", 1));
		iTween.FadeTo (beltRight, iTween.Hash("alpha", 0, "time", 1));

		iTween.MoveTo (belt, iTween.Hash("x", 0, "y", -2.5));
		iTween.RotateTo (belt, iTween.Hash("z", -7, "time", 1));
		iTween.FadeTo (belt, iTween.Hash("alpha", 0, "time", 1));

		iTween.FadeTo (innerCircle, iTween.Hash("alpha", 0, "time", 1));
		iTween.FadeTo (outterCircle, iTween.Hash("alpha", 0, "time", 1));

		iTween.FadeTo (coin, iTween.Hash("alpha", 0, "time", 0.3));

		yield return null;
	}

	private void PlayThirdAnimation(){
		if (finalAnimationRotation < 360) {
			// At 60 frames per second each frame adds 10 degrees, so the full turn takes about 36
			// frames, or 0.6 seconds.
			float rotation = 600 * Time.deltaTime;
			finalAnimationRotation += rotation;

			if (finalAnimationRotation > 85.0f && finalAnimationRotation < 95.0f && !faisca2Played) {
				faisca2.GetComponent<ParticleSystem> ().Play();
				Destroy (faisca2, 1.0f);
				faisca2Played = true;
			}
			if (finalAnimationRotation > 265.0f && finalAnimationRotation < 275.0f && !faisca3Played) {
				faisca3.GetComponent<ParticleSystem> ().Play();
				Destroy (faisca3, 1.0f);
				faisca3Played = true;
			}

			innerCircle.transform.RotateAround (Vector3.zero, Vector3.forward, rotation);
			outterCircle.transform.RotateAround (Vector3.zero, Vector3.forward, rotation);
		} else {
			currentState = AnimationState.FIRST;
			animate = false;

		}


	}

	private bool PlayInnerCircleSecondAnimation(){
		// Euler angles read back in 0 to 360, so turning backward from about 30 passes 0, wraps to
		// 359 and continues down to 160, a turn of about 230 degrees.
		if(innerCircle.transform.localRotation.eulerAngles.z < 45.0f || innerCircle.transform.localRotation.eulerAngles.z > 160.0f){
			innerCircle.transform.RotateAround (Vector3.zero, Vector3.back, 600 * Time.deltaTime);
			return true;
		}
		return false;
	}

	private bool PlayOutterCircleSecondAnimation(){
		if (outterCircle.transform.localRotation.eulerAngles.z > 310.0f) {
			if (outterCircle.transform.localRotation.eulerAngles.z < 360.0f) {
				outterCircle.transform.RotateAround(Vector3.zero, Vector3.forward, 200 * Time.deltaTime);

				return true;
			}
		}
		// Reached when z is 310 or less, as after the ring wraps past 360 to a small angle; the
		// phase then becomes THIRD, so this spark plays once and its object is destroyed a second
		// later.
		faisca1.GetComponent<ParticleSystem> ().Play ();
		Destroy (faisca1, 1.0f);
		return false;
	}

	private bool PlayInnerCircleFirstAnimation(){
		if(innerCircle.transform.localRotation.eulerAngles.z < 30.0f){
			innerCircle.transform.RotateAround (Vector3.zero, Vector3.forward, 50 * Time.deltaTime);
			return true;
		}
		return false;
	}

	private bool PlayOutterCircleFirstAnimation(){
		// The <= 0 clause lets the ring start at exactly 0; turning backward wraps it to about
		// 359, and it keeps turning until z drops to 320.
		if (outterCircle.transform.localRotation.eulerAngles.z > 320.0f || outterCircle.transform.localRotation.eulerAngles.z <= 0.0f) {
			outterCircle.transform.RotateAround(Vector3.zero, Vector3.back, 100 * Time.deltaTime);
			return true;
		}
		return false;
	}




}
