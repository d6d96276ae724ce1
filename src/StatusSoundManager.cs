/*
 * Plays the sound for a robot status through a cached AudioSource, mapping each RobotStatus to a
 * clip set in the inspector. Statuses with no case, or with no clip assigned, play nothing.
 */
using UnityEngine;

public class StatusSoundManager : MonoBehaviour
{
	
	public AudioClip dead;

	[Header("Primary Status")]
	public AudioClip paralyzed;
	public AudioClip overheated;
	public AudioClip off;
	public AudioClip chilled;
	public AudioClip frozen;
	public AudioClip infected;
	public AudioClip badlyInfected;
	public AudioClip oilLeaking;
    public AudioClip paused;

	[Header("Secondary Status")]
	public AudioClip systemFailure;
	public AudioClip flinch;
	
	private AudioSource _audioSource;
	/// <summary>
	/// Assigned in Awake to the most recently woken instance.
	/// </summary>
	public static StatusSoundManager Instance{ get; protected set; }
	
	private AudioSource audioSource {
		get {
			if (_audioSource == null) {
				_audioSource = GetComponent<AudioSource> ();
			}
			return _audioSource;
		}
	}
	
	void Awake()
	{
		Instance = this;
	}
	
	public void PlaySound(RobotStatus status)
	{
		AudioClip audioClip = GetAudioclip(status);
		if (audioClip != null) {
			// Replaces the current clip, so any sound already playing on this source is cut off.
			audioSource.clip = audioClip;
			audioSource.Play ();
		}
	}
	
	public AudioClip GetAudioclip(RobotStatus status)
	{
		switch (status) {
		case RobotStatus.Dead:
			return dead;
		
		case RobotStatus.Paralyzed:
			return paralyzed;
		
		case RobotStatus.Overheated:
			return overheated;

		case RobotStatus.Off:
			return off;
			
		case RobotStatus.Chilled:
			return chilled;
			
		case RobotStatus.Frozen:
			return frozen;
			
		case RobotStatus.Infected:
			return infected;
			
		case RobotStatus.BadlyInfected:
			return badlyInfected;
			
		case RobotStatus.OilLeaking:
			return oilLeaking;
			
		case RobotStatus.Paused:
			return paused;
			
		case RobotStatus.SystemFailure:
			return systemFailure;
			
		case RobotStatus.Flinch:
			return flinch;
			
		default:
			return null;
		}
	}
}
