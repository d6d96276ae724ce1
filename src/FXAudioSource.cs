/*
 * Gives an AudioSource the shared FX volume on Start and on every enable, so a change to the
 * static value reaches sources activated later.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class FXAudioSource : MonoBehaviour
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

	/// <summary>
	/// This does nothing when the AudioSource is disabled and does not restart a sound already
	/// playing. PlaySoundImmediate restarts it unconditionally.
	/// </summary>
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

	public void PlaySoundImmediate ()
	{
		GetComponent<AudioSource> ().Play ();
	}
}
