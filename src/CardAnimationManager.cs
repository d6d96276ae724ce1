/*
 * Plays a card-reveal sequence: Start plays one clip, the A key fires the Animator trigger
 * "iniciar", and the public parameterless methods each start particle systems, most with a
 * one-shot clip at the world origin.
 */
using UnityEngine;
using System.Collections;

public class CardAnimationManager : MonoBehaviour {

	public ParticleSystem faisca1;
	public ParticleSystem faisca2;
	public ParticleSystem faisca3;

	public ParticleSystem explosion;

	public AudioClip backSound;
	public AudioClip openClipSound;
	public AudioClip rotateSound;
	public AudioClip smallLightSound;
	public AudioClip bigLightSound;

	public GameObject[] cards;
	public ParticleSystem[] placeLights;

	// Use this for initialization
	void Start () {
		AudioSource.PlayClipAtPoint(backSound, Vector3.zero);
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.A)) {
			// Needs an Animator on this same GameObject, or GetComponent returns null and the call
			// throws.
			this.GetComponent<Animator> ().SetTrigger ("iniciar");
		}
	}

	public void PlayFaisca1()
	{
		// Unlike the other two sparks, this one plays no sound.
		faisca1.Play ();
	}

	public void PlayFaisca2()
	{
		AudioSource.PlayClipAtPoint(smallLightSound, Vector3.zero);
		faisca2.Play ();
	}

	public void PlayFaisca3()
	{
		AudioSource.PlayClipAtPoint(smallLightSound, Vector3.zero);
		faisca3.Play ();
	}

	public void Explode()
	{
		AudioSource.PlayClipAtPoint (bigLightSound, Vector3.zero);
		explosion.Play ();
	}

	public void PlayCircleSound()
	{
		AudioSource.PlayClipAtPoint (rotateSound, Vector3.zero);
	}

	public void LightCards()
	{
		StartCoroutine(LightPlaces());
	}

	IEnumerator LightPlaces()
	{
		// Lights cards[2] first, then cards 0, 1, 3 and 4 with their place lights 0 to 3 after 0.6
		// s, 0.8 s, 1.0 s and 1.2 s, so it needs at least five cards and four place lights.
		LightCard (cards[2]);
		yield return new WaitForSeconds (0.6f);
		placeLights[0].Play();
		LightCard (cards[0]);

		yield return new WaitForSeconds (0.2f);
		placeLights[1].Play();
		LightCard (cards[1]);

		yield return new WaitForSeconds (0.2f);
		placeLights[2].Play();
		LightCard (cards[3]);

		yield return new WaitForSeconds (0.2f);
		placeLights[3].Play();
		LightCard (cards[4]);
	}

	void LightCard(GameObject card)
	{
		// Collects the card's own particle system and those of its active children, and plays
		// every one found.
		ParticleSystem[] lights = card.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem l in lights) {
			l.Play ();
		}
	}


}
