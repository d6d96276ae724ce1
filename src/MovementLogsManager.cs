/*
 * Keeps two battle logs, one for the local player and one for the enemy, and picks the side by the
 * sender robot's IsEnemy flag. To add an entry, the code first hides the descriptions of that
 * side's older entries. It then clones the side's prefab under its grid and wires it to that
 * side's shared description panel. It fills in an avatar and text, names it "LOG_n" by its place
 * in the side's list, and repositions the grid. ShowUsedCard is a separate coroutine: it flies a
 * copy of the played card into the side's offset with a sound, flashes the light effect, then
 * shrinks the card away and destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class MovementLogsManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently woken manager.
	/// </summary>
	public static MovementLogsManager Instance { get; set; }
	
	[Header("Local Elements")]
	public GameObject localMovementLogPrefab;
	public UIGrid localGrid;

	public GameObject localDescriptionParent;
	public UI2DSprite localDescriptionAvatar;
	public UILabel localDescriptionLabel;
	public Transform localCardOffset;
	public Transform localCardLightFX;

	[Header("Remote Elements")]
	public GameObject remoteMovementLogPrefab;
	public UIGrid remoteGrid;

	public GameObject remoteDescriptionParent;
	public UI2DSprite remoteDescriptionAvatar;
	public UILabel remoteDescriptionLabel;
	public Transform remoteCardOffset;
	public Transform remoteCardLightFX;
	
	public CardDetailsManager cardDetailsPopup;

	public AudioClip CardReadySound;

	/// <summary>
	/// Entries in creation order; an entry's index here is the number in its "LOG_" name, and this
	/// class never removes from either list.
	/// </summary>
	private List<MovementLog> localMovementLogsList = new List<MovementLog>();
	private List<MovementLog> remoteMovementLogsList = new List<MovementLog>();

	/// <summary>
	/// Reverse order of the log numbers in the names, so on the remote grid "LOG_10" sorts above
	/// "LOG_9" and "LOG_1".
	/// </summary>
	public static int SortByNameDescending(Transform a, Transform b)
	{
		// Longer names sort first, so "LOG_10" (6 chars) comes before "LOG_9" (5 chars); names of
		// equal length are compared as strings in reverse, so "LOG_9" comes before "LOG_1".
		return b.name.Length != a.name.Length ? b.name.Length.CompareTo(a.name.Length) : string.Compare(b.name, a.name);
	}
	
	void Awake()
	{
		Instance = this;
		// Only the remote grid gets the descending sort; the local grid keeps whatever sorting it
		// is set up with.
		remoteGrid.onCustomSort = SortByNameDescending;
	}

	public void DisableLogsDescriptions()
	{
		DisableLocalLogsDescriptions();
		DisableRemoteLogsDescriptions();
	}
	
	#region Local Functions
	
	private AudioSource _audioSource;
	/// <summary>
	/// Fetched on first use and cached; RequireComponent on the class ensures the component exists.
	/// </summary>
	private AudioSource AudioSource
	{
		get
		{
			if (_audioSource == null)
			{
				_audioSource = GetComponent<AudioSource>();
			}
			return _audioSource;
		}
	}
	
	void DisableLocalLogsDescriptions()
	{
		foreach (MovementLog log in localMovementLogsList)
		{
			log.SetDescriptionActive(false);
		}
	}
	
	void DisableRemoteLogsDescriptions()
	{
		foreach (MovementLog log in remoteMovementLogsList)
		{
			log.SetDescriptionActive(false);
		}
	}

	#endregion
	
	/// <summary>
	/// Same steps as the movement logs, but with caller-supplied text and no card.
	/// </summary>
	public void CreateInformationLog(Robot senderRobot, string description)
	{
		if (senderRobot.Configuration.IsEnemy)
		{
			// Hiding the older descriptions before adding leaves the new entry as the only one on
			// this side showing its description.
			DisableRemoteLogsDescriptions();
			MovementLog newLog = CreateLog(remoteMovementLogPrefab, remoteGrid.transform);
			newLog.Init(remoteDescriptionParent, remoteDescriptionAvatar, remoteDescriptionLabel);
			newLog.SetInfos(senderRobot.AvatarSprite, description);
			newLog.SetDescriptionActive(true);
			remoteMovementLogsList.Add(newLog);
			// Right after Add this is Count - 1, so the third remote entry is named "LOG_2".
			int logIndex = remoteMovementLogsList.IndexOf(newLog);
			newLog.name = "LOG_" + logIndex;
			// Reposition runs after naming so the custom sort sees the new name.
			remoteGrid.Reposition();
		}
		else
		{
			DisableLocalLogsDescriptions();
			MovementLog newLog = CreateLog(localMovementLogPrefab, localGrid.transform);
			newLog.Init(localDescriptionParent, localDescriptionAvatar, localDescriptionLabel);
			newLog.SetInfos(senderRobot.AvatarSprite, description);
			newLog.SetDescriptionActive(true);
			localMovementLogsList.Add(newLog);
			int logIndex = localMovementLogsList.IndexOf(newLog);
			newLog.name = "LOG_" + logIndex;
			localGrid.Reposition();
		}
	}
	
	/// <summary>
	/// Coroutine, so it must be started or yielded by the caller. It lasts about 4.25 s: a 1 s
	/// wait, 2.75 s in ShowCardFX_Routine, then 0.5 s.
	/// </summary>
	public IEnumerator ShowUsedCard (MovementContainer movement)
	{
		Card card = PrefabsInstantiator.Instance.NewCard_LocalDatabase(movement.Card.TypeId, true);
		
		Transform cardOffset = movement.SenderRobot.Configuration.IsEnemy ? remoteCardOffset : localCardOffset;
		// The card sits at scale 1 inside an offset scaled to 0.2, so it appears at a fifth of its
		// size; the pop-in tween grows the offset from 0.1 to 0.2.
		Vector3 origScale = Vector3.one * 0.2f;
		cardOffset.localScale = origScale;
		
		AudioSource.clip = CardReadySound;
		AudioSource.Play();
		
		card.transform.SetParent(cardOffset);
		card.transform.localPosition = Vector3.zero;
		card.transform.localScale = Vector3.one;
		cardOffset.gameObject.SetActive_WithFade(true, 0.25f);
		
		TweenScale tweenScale = UITweener.Begin<TweenScale>(cardOffset.gameObject, 0.25f);
		tweenScale.from = origScale * 0.5f;
		tweenScale.to = origScale;
		
		TweenPosition tweenPos = UITweener.Begin<TweenPosition>(cardOffset.gameObject, 0.25f);
		// An enemy card slides in from the right (+0.85) and a local card from the left, both
		// ending at the offset's centre.
		float fromX = movement.SenderRobot.Configuration.IsEnemy ? +0.85f : -0.85f;
		tweenPos.from = new Vector3(fromX, 0, 0);
		tweenPos.to = Vector3.zero;
		
		yield return new WaitForSeconds(1);
		
		if (movement.SenderRobot.Configuration.IsEnemy)
		{
			yield return ShowCardFX_Routine(remoteCardLightFX.gameObject);
		}
		else
		{
			yield return ShowCardFX_Routine(localCardLightFX.gameObject);
		}

		// Shrinks to nothing while moving to the lower corner on the sender's side, both over 0.5
		// s; the 0.5 s wait lets these tweens finish before the offset is hidden.
		TweenScale.Begin(cardOffset.gameObject, 0.5f, Vector3.zero);

		TweenPosition tween = UITweener.Begin<TweenPosition>(cardOffset.gameObject, .5f);
		tween.from = cardOffset.localPosition;
		tween.to = movement.SenderRobot.Configuration.IsEnemy ? new Vector3(0.75f, -0.9f, 0) : new Vector3(-0.75f, -0.9f, 0);

		yield return new WaitForSeconds(0.5f);

		cardOffset.gameObject.SetActive(false);

		Destroy(card.gameObject);
	}

	/// <summary>
	/// Fades the effect to 0.75 alpha in 0.25 s, then back to 0, and hides it after a further 0.5
	/// s. The closing 2 s wait holds the caller before the card leaves; tweens and waits both
	/// follow Time.timeScale.
	/// </summary>
	IEnumerator ShowCardFX_Routine (GameObject cardFX)
	{
		TweenAlpha tween = TweenAlpha.Begin(cardFX, 0.25f, 0.75f);
		tween.ignoreTimeScale = false;
		
		cardFX.SetActive (true);
		yield return new WaitForSeconds (0.25f);
		
		tween = TweenAlpha.Begin(cardFX, 0.25f, 0);
		tween.ignoreTimeScale = false;
		
		yield return new WaitForSeconds (0.5f);
		cardFX.SetActive (false);
		yield return new WaitForSeconds (2);
	}
	
	public void CreateMovementLog(MovementContainer movement)
	{
		if (movement.SenderRobot.Configuration.IsEnemy)
		{
			CreateEnemyLog(movement);
		}
		else
		{
			CreateLocalLog(movement);
		}
	}
	
	private void CreateLocalLog(MovementContainer movement)
	{
		DisableLocalLogsDescriptions();
		MovementLog newLog = CreateLog(localMovementLogPrefab, localGrid.transform);
		newLog.Init(localDescriptionParent, localDescriptionAvatar, localDescriptionLabel);
		SetVisualInfos(newLog, movement);
		newLog.SetDescriptionActive(true);
		localMovementLogsList.Add(newLog);
		int logIndex = localMovementLogsList.IndexOf(newLog);
		newLog.name = "LOG_" + logIndex;
		localGrid.Reposition();
		
		// The card is attached only after the entry is placed and named.
		if (movement.HasCard)
		{
			newLog.SetCard(movement.Card);
		}
	}

	private void CreateEnemyLog(MovementContainer movement)
	{
		DisableRemoteLogsDescriptions();
		MovementLog newLog = CreateLog(remoteMovementLogPrefab, remoteGrid.transform);
		newLog.Init(remoteDescriptionParent, remoteDescriptionAvatar, remoteDescriptionLabel);
		SetVisualInfos(newLog, movement);
		newLog.SetDescriptionActive(true);
		remoteMovementLogsList.Add(newLog);
		int logIndex = remoteMovementLogsList.IndexOf(newLog);
		newLog.name = "LOG_" + logIndex;
		remoteGrid.Reposition();
		
		if (movement.HasCard)
		{
			newLog.SetCard(movement.Card);
		}
	}

	MovementLog CreateLog(GameObject prefab, Transform parent)
	{
		// Assigning transform.parent keeps the world transform, so the local scale is reset to 1
		// afterwards; SetActive covers a prefab saved inactive.
		MovementLog newLog = Instantiate(prefab).GetComponent<MovementLog>();
		newLog.transform.parent = parent;
		newLog.transform.localScale = Vector3.one;
		newLog.gameObject.SetActive(true);
		return newLog;
	}
	
	/// <summary>
	/// Builds the avatar and text for an entry. If the sender's latest round result carries a
	/// ReasonNotMove, the cannot-move text replaces the text for every movement type.
	/// </summary>
	private void SetVisualInfos(MovementLog movementLog, MovementContainer movement)
	{
		string description = string.Empty;
		Sprite avatar = movement.SenderRobot.AvatarSprite;
		// Within this method only chat messages set this to true.
		bool canPressDescriptionLabel = false;
		
		if (movement.SenderRobot.LatestRoundResult != null && movement.SenderRobot.LatestRoundResult.ReasonNotMove.HasValue)
		{
			// Produces the robot name, the localized "ParalyzedCannotMove" phrase, the primary
			// status and a full stop.
			description = string.Format("{0} " + I2.Loc.ScriptLocalization.Get("ParalyzedCannotMove") + " {1}.", movement.SenderRobot.Properties.Name.ToString(), movement.SenderRobot.PrimaryStatus);
		}
		else
		{
			switch (movement.Type)
			{
				case MovementContainer.MovementTypes.CHAT_MESSAGE:
					string chatMessage = I2.Loc.ScriptLocalization.Get(movement.ChatMessage.Message);
					// An empty lookup means the message is not a localization key, so the raw text
					// typed by the player is shown instead.
					if (string.IsNullOrEmpty(chatMessage))
					{
						chatMessage = movement.ChatMessage.Message;
					}
					description = string.Format("{0}: {1}.", movement.ChatMessage.Sender.Name, chatMessage);
					// Chat entries show the sending player's avatar rather than the robot's.
					avatar = AvatarsList.Instance.GetPlayerAvatarSprite(movement.ChatMessage.Sender);
					canPressDescriptionLabel = true;
					break;
				case MovementContainer.MovementTypes.ATTACK:
					// The English sentence itself is the lookup key; the translated text must keep
					// the {0} and {1} placeholders.
					description = string.Format(I2.Loc.ScriptLocalization.Get("{0} used the Skill {1}."), movement.SenderRobot.Properties.Name.ToString(), movement.Attack.Name);
					break;
				case MovementContainer.MovementTypes.ITEM:
					description = string.Format(I2.Loc.ScriptLocalization.Get("{0} used the Item {1}."), movement.SenderRobot.Properties.Name.ToString(), movement.Item.Name);
					break;
				case MovementContainer.MovementTypes.ROBOT_CHANGE:
					description = string.Format(I2.Loc.ScriptLocalization.Get("Changed to Tron {0}."), movement.SenderRobot.Properties.Name.ToString());
					break;
				case MovementContainer.MovementTypes.SURRENDER:
					description = I2.Loc.ScriptLocalization.Get("PlayerSurrended");
					break;
                // A movement type with no case here leaves the description empty.
                case MovementContainer.MovementTypes.PASS_TURN:
                    description = I2.Loc.ScriptLocalization.Get("TurnSkipped");
                    break;
			}
		}
		
		movementLog.SetInfos(avatar, description);
		movementLog.SetDescriptionActive(canPressDescriptionLabel);
	}
}
