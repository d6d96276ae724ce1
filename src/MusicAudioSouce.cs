/*
 * Applies the shared static music volume to this object's AudioSource on Start and on each enable.
 * PlaySound only starts a sound that is enabled and not already playing.
 */
using UnityEngine;

public class MusicAudioSouce : MonoBehaviour
{
	public static float CurrentVolume = 1f;

	void Start ()
	{
		SetVolume ();
	}

	void OnEnable()
	{
		SetVolume();
	}

	public void SetVolume ()
	{
		GetComponent<AudioSource> ().volume = CurrentVolume;
	}

	public void PlaySound ()
	{
		if (GetComponent<AudioSource> ().enabled)
		{
			if (!GetComponent<AudioSource>().isPlaying)
			{
				GetComponent<AudioSource>().Play();
			}
		}
	}
}
