/*
 * Drives one robot medal in the team-selection screen through four places: its slot on a rotating
 * disc, the focused scouter view, being dragged under the cursor, and one of the team slots.
 * NGUI's click, double-click, drag and hover messages pick the move, each move runs width, height,
 * position, rotation or scale tweens, and tween completion callbacks clear the input flags. While
 * any flag is set, new clicks and drags are ignored. Every move is refused while the disc is
 * rotating, and the scene manager singleton is told of registration, focus and team selection
 * changes and is asked which team slots are taken.
 */
using System;
using System.Collections;
using UnityEngine;

public class Medal : MonoBehaviour
{
	/// <summary>
	/// Where the medal currently sits; each setter copies the old value into lastState, which
	/// decides which tweens and manager calls the new placement needs.
	/// </summary>
	public enum States
	{
		IN_DISC,
		IN_SCOUTER,
		IN_DRAG_MODE,
		IN_TEAM_SELECTION,
	}

	public States state;
	public States lastState;

	[HideInInspector]
	public bool playerOwns;
	public RobotNames RobotName;
	
	
	public Robot myRobot;
	public Vector3 myRobotPosition;
	public Vector3 myRobotScale = Vector3.left;
	public AnimationCurve animCurve;

	[HideInInspector]
	public Transform myDiscSlot;
	[HideInInspector]
	public int myDiscSlotIndex;

	UI2DSprite spriteFrame;
	/// <summary>
	/// Sprite depth captured in Awake; restored in the disc, raised by 2 in the scouter, while drag
	/// and team slot use 200.
	/// </summary>
	int originalDepth;
	public Shader spriteGrayscaleShader;

	/// <summary>
	/// Frame sizes in pixels for each place: 70 in the disc, 90 in the scouter, 118 while dragged
	/// or in a team slot.
	/// </summary>
	Vector2 inDiscScale = new Vector2(70f, 70f);
	Vector2 inScouterScale = new Vector2(90f, 90f);
	Vector2 outDiscScale = new Vector2(118f, 118f);
	Color normalColor = Color.white;

	/// <summary>
	/// Each flag is set when an interaction starts and cleared by a routine or tween callback, so
	/// input is ignored until the animation settles.
	/// </summary>
	public bool wasSimpleClicked = false;
	bool doubleClicked = false;
	bool dragClicked = false;
	bool goingToScouter_Mutex = false;

	float inDiscAnimTime = .2f;
	float movingAnimTime = .5f;
	
	void Awake()
	{
		spriteFrame = GetComponent<UI2DSprite>();
		myDiscSlot = transform.parent;
		originalDepth = spriteFrame.depth;

		// Must follow the assignment of myDiscSlot, whose name it parses.
		SetMyDiscSlotIndex();
	}

	void Start()
	{	
		TeamSelectionSceneManager.Instance.SetNewMedal(this);

		if (myDiscSlotIndex == 0)
		{
			SetInScouter();
			TeamSelectionSceneManager.Instance.OnMedalFocusedInScouter(this);
		}

		// The active team holds three robot ids; if this robot's id is at index i, the medal goes
		// into team slot i.
		var team = UserProfile.ActiveTeam;
		int[] teamIDs = { team.Robot1, team.Robot2, team.Robot3 };

		for (int i = 0; i < teamIDs.Length; i++)
		{
			if (myRobot.Properties.RobotId == teamIDs[i])
			{
				SetMedalInTeamSlot(TeamSelectionSceneManager.Instance.teamSlots[i].transform);
			}
		}
	}

	void Update()
	{
		switch (state)
		{
			// While dragging, the medal follows the cursor every frame; its parent is
			// ScreenResolutionParent, set by SetDragMode.
			case States.IN_DRAG_MODE:
				Vector2 mousePosition = Utilities.GetMousePosition();
				transform.localPosition = new Vector3(mousePosition.x, mousePosition.y, 0f);
				break;
		}
	}

	/// <summary>
	/// False freezes the robot and swaps the frame, the robot renderer and every child sprite to
	/// the grayscale shader; true only records the flag.
	/// </summary>
	public void SetMedalAsPlayerOwns(bool value)
	{
		playerOwns = value;
		if (!playerOwns)
		{
			myRobot.SetRobotAsStatic(true);
			
			spriteFrame.shader = spriteGrayscaleShader;
			
			if (myRobot.GetComponent<Renderer>() != null)
				myRobot.GetComponent<Renderer>().material.shader = spriteGrayscaleShader;
			
			foreach(SpriteRenderer sprite in myRobot.transform.GetComponentsInChildren<SpriteRenderer>())
			{
				sprite.material.shader = spriteGrayscaleShader;
			}
		}
	}

	void SetMyDiscSlotIndex()
	{
		// Takes the last two characters of the slot name, so a name ending in "07" gives 7;
		// non-digits throw a FormatException and a name shorter than two characters throws an
		// ArgumentOutOfRangeException.
		myDiscSlotIndex = int.Parse(myDiscSlot.name.Substring(myDiscSlot.name.Length - 2));
	}

	/// <summary>
	/// Builds a rect centred on the widget's local position, e.g. at (100, 50) with size 80x40 it
	/// spans x 60 to 140, y 30 to 70; the halves use integer division.
	/// </summary>
	Rect GetWidgetRect(UIWidget widget)
	{
		return new Rect(widget.transform.localPosition.x - widget.width / 2,
						widget.transform.localPosition.y - widget.height / 2,
						widget.width,
						widget.height);
	}

	public void SetVisualRobotActive(bool value)
	{
		if (value)
		{
			// Showing fades every child sprite in from 0 to full alpha; the select sound plays
			// only for owned robots.
			myRobot.gameObject.SetActive(true);
			if (playerOwns) myRobot.PlaySelectSound();
			foreach (SpriteRenderer sprite in myRobot.transform.GetComponentsInChildren<SpriteRenderer>())
			{
				TweenAlpha alphaTween = UITweener.Begin<TweenAlpha>(sprite.gameObject, inDiscAnimTime);
				alphaTween.from = 0f;
				alphaTween.to = normalColor.a;
			}
		}
		else
		{
			TweenAlpha alphaTween = UITweener.Begin<TweenAlpha>(myRobot.gameObject, inDiscAnimTime);
			alphaTween.from = normalColor.a;
			alphaTween.to = 0f;

			foreach (SpriteRenderer sprite in myRobot.transform.GetComponentsInChildren<SpriteRenderer>())
			{
				TweenAlpha.Begin(sprite.gameObject, inDiscAnimTime, 0f);
			}

			// Hiding fades the root and all child sprites to 0 and deactivates the robot once the
			// root fade ends.
			EventDelegate.Add(alphaTween.onFinished, () => { myRobot.gameObject.SetActive(false); });
		}
	}

	void OnMedalReleased()
	{
		// Reached from OnDragEnd; if SetDragMode refused the drag, nothing happens here.
		if (state != States.IN_DRAG_MODE) return;

		Vector2 mousePosition = Utilities.GetMousePosition();

		// The first free team slot whose rect contains the cursor takes the medal; otherwise it
		// falls through and returns to the disc.
		for (int i = 0; i < TeamSelectionSceneManager.Instance.teamSlots.Length; i++)
		{
			UIWidget teamSlot = TeamSelectionSceneManager.Instance.teamSlots[i];

			bool isMouseOverTeamSlot = GetWidgetRect(teamSlot).Contains(mousePosition);
			bool teamSlotIsOccupied = TeamSelectionSceneManager.Instance.TeamSlotIsOccupied(i);

			if (isMouseOverTeamSlot && !teamSlotIsOccupied)
			{
				SetMedalInTeamSlot(teamSlot.transform);

				return;
			}
		}

		SetInDiscSlot();
	}

	/// <summary>
	/// Ignored while a move to the scouter is already running or the disc is rotating.
	/// </summary>
	public void GoToScouter()
	{
		if (goingToScouter_Mutex) return;

		if (TeamSelectionSceneManager.Instance.discState == TeamSelectionSceneManager.DiscStates.ROTATING) return;

		StartCoroutine(GoToScouter_Routine());
	}

	IEnumerator GoToScouter_Routine()
	{
		goingToScouter_Mutex = true;

		// A different medal still in the scouter, and not placed in the team, is sent back first,
		// and the routine waits for its return tween before the disc turns.
		if (TeamSelectionSceneManager.Instance.currentMedalInScouter != null &&
			TeamSelectionSceneManager.Instance.currentMedalInScouter.state != States.IN_TEAM_SELECTION)
		{
			TeamSelectionSceneManager.Instance.currentMedalInScouter.SetInDiscSlot();
			yield return new WaitForSeconds(inDiscAnimTime);
		}

		TeamSelectionSceneManager.Instance.RotateDiscToMedalPosition(this);

		// Cleared as soon as the rotation is requested, not when it ends.
		goingToScouter_Mutex = false;

		yield return null;
	}

	IEnumerator OnSimpleClick_Routine()
	{
		// Clicking the Aslaug medal at tutorial step 2 advances the tutorial to step 3.
		if (UserProfile.TutorialStep == 2 && myRobot.Name == RobotNames.Aslaug)
			UserProfile.TutorialStep = 3;
		
		switch (state)
		{
			case States.IN_DISC:
				// Waits 0.4 s so a double click arriving meanwhile can set doubleClicked and
				// cancel the move to the scouter.
				yield return new WaitForSeconds(.4f);

				if (doubleClicked)
				{
					// A double click that found every team slot taken left the medal in the disc, so
					// nothing else clears its flags.
					if (state == States.IN_DISC) doubleClicked = wasSimpleClicked = false;
					yield break;
				}
				StartCoroutine(GoToScouter_Routine());

				break;

			// A single click on the focused medal moves it into the first free team slot; if all
			// three are taken, or the robot is not owned, nothing happens and wasSimpleClicked is
			// cleared.
			case States.IN_SCOUTER:
				for (int i = 0; i < TeamSelectionSceneManager.Instance.teamSlots.Length; i++)
				{
					UIWidget teamSlot = TeamSelectionSceneManager.Instance.teamSlots[i];
					bool teamSlotIsOccupied = TeamSelectionSceneManager.Instance.TeamSlotIsOccupied(i);

					if (teamSlotIsOccupied == false && playerOwns)
					{
						SetMedalInTeamSlot(teamSlot.transform);

						yield break;
					}
				}
				wasSimpleClicked = false;
				break;

			// A medal leaving a team slot returns to the scouter if it is the focused one,
			// otherwise to its disc slot.
			case States.IN_TEAM_SELECTION:
				if (TeamSelectionSceneManager.Instance.currentMedalInScouter == this) SetInScouter();
				else SetInDiscSlot();

				break;
		}

		yield return null;
	}

	/// <summary>
	/// Runs synchronously; from the disc or the scouter an owned medal goes to the first free team
	/// slot, and from a team slot it goes back to the disc.
	/// </summary>
	void OnDoubleClick_Routine()
	{
		switch (state)
		{
			case States.IN_DISC:
				if (!playerOwns) break;

				for (int i = 0; i < TeamSelectionSceneManager.Instance.teamSlots.Length; i++)
				{
					UIWidget teamSlot = TeamSelectionSceneManager.Instance.teamSlots[i];
					bool teamSlotIsOccupied = TeamSelectionSceneManager.Instance.TeamSlotIsOccupied(i);

					if (teamSlotIsOccupied == false)
					{
						SetMedalInTeamSlot(teamSlot.transform);
						return;
					}
				}
				break;

			case States.IN_SCOUTER:
				if (!playerOwns) break;

				for (int i = 0; i < TeamSelectionSceneManager.Instance.teamSlots.Length; i++)
				{
					UIWidget teamSlot = TeamSelectionSceneManager.Instance.teamSlots[i];
					bool teamSlotIsOccupied = TeamSelectionSceneManager.Instance.TeamSlotIsOccupied(i);

					if (teamSlotIsOccupied == false)
					{
						SetMedalInTeamSlot(teamSlot.transform);
						return;
					}
				}
				// With all slots taken, the scouter case clears its own flag because no tween
				// will.
				doubleClicked = false;
				break;

			case States.IN_TEAM_SELECTION:
				SetInDiscSlot();
				break;
		}
	}

	/// <summary>
	/// Shows the robot's name in the tooltip while the cursor is over the medal and clears it on
	/// exit.
	/// </summary>
	void OnHover(bool hover)
	{
		InfoController infoController = GetComponent<InfoController>();
			
		CommonTooltip tooltip = infoController.tooltip.GetComponent<CommonTooltip>();

		if(hover) tooltip.SetTitle(RobotName.ToString());
		else tooltip.SetTitle(string.Empty);
	}

	public void OnClick()
	{
		if (goingToScouter_Mutex || dragClicked || wasSimpleClicked || doubleClicked ||
			TeamSelectionSceneManager.Instance.discState == TeamSelectionSceneManager.DiscStates.ROTATING)
			return ;

		// Stays true until a routine or tween callback clears it, blocking further clicks and
		// drags.
		wasSimpleClicked = true;
		StartCoroutine(OnSimpleClick_Routine());
	}

	void OnDoubleClick()
	{
		if (playerOwns == false || goingToScouter_Mutex || dragClicked || doubleClicked ||
			TeamSelectionSceneManager.Instance.discState == TeamSelectionSceneManager.DiscStates.ROTATING || state == States.IN_DRAG_MODE)
			return;
		// Blocks simple clicks and drags until a tween callback or the routine clears it.
		doubleClicked = true;
		OnDoubleClick_Routine();
	}

	void OnDragStart()
	{
		if (wasSimpleClicked || doubleClicked || TeamSelectionSceneManager.Instance.discState == TeamSelectionSceneManager.DiscStates.ROTATING)
			return ;
		
		// Set even when SetDragMode refuses the drag; OnDragEnd then clears it.
		dragClicked = true;
		SetDragMode();
	}

	void OnDrag(Vector2 delta)
	{
	}

	void OnDragEnd()
	{
		if (dragClicked)
		{
			dragClicked = false;
			OnMedalReleased();
		}
	}

	public void SetInDiscSlot()
	{
		if (TeamSelectionSceneManager.Instance.discState == TeamSelectionSceneManager.DiscStates.ROTATING) return;

		lastState = state;
		state = States.IN_DISC;

		// Coming back from a team slot, the medal is scaled to 5 along the curve and the manager
		// is told the robot left the team.
		if (lastState == States.IN_TEAM_SELECTION)
		{
			TweenScale.Begin(gameObject, movingAnimTime, Vector3.one * 5f).animationCurve = animCurve;
			TeamSelectionSceneManager.Instance.OnRobotUnselected();
		}

		transform.parent = myDiscSlot;

		// Position

		TweenRotation rotationTween = UITweener.Begin<TweenRotation>(gameObject, inDiscAnimTime);
		Vector3 origEuler = transform.localEulerAngles;
		// Shifting z by -360 makes the tween run, for example, from -330 to 0 when the current z
		// is 30.
		origEuler.z -= 360f;
		rotationTween.from = origEuler;
		rotationTween.to = Vector3.zero;

		TweenPosition positionTween = TweenPosition.Begin(gameObject, inDiscAnimTime, Vector3.zero, false);

		// Scale
		TweenWidth.Begin(spriteFrame, inDiscAnimTime, (int)inDiscScale.x);
		TweenHeight.Begin(spriteFrame, inDiscAnimTime, (int)inDiscScale.y);

		// Only a medal leaving the scouter shrinks the scouter slot to 0.75; the slot is hidden
		// when the position tween ends.
		if (lastState != States.IN_TEAM_SELECTION)
		{
			TweenScale.Begin(TeamSelectionSceneManager.Instance.scouterSlot.gameObject, inDiscAnimTime, Vector3.one * .75f);
		}

		EventDelegate.Add(positionTween.onFinished, () =>
		{
			wasSimpleClicked = false;
			doubleClicked = false;
			spriteFrame.depth = originalDepth;

			// Hide the scouter slot
			if (lastState != States.IN_TEAM_SELECTION)
			{
				TeamSelectionSceneManager.Instance.scouterSlot.gameObject.SetActive(false);
			}
		});
	}

	public void SetInScouter()
	{
		if (TeamSelectionSceneManager.Instance.discState == TeamSelectionSceneManager.DiscStates.ROTATING) return;

		lastState = state;
		state = States.IN_SCOUTER;

		// From a team slot, the medal first travels back to its disc slot at scouter size; only
		// after that tween does it take scouter depth and move under ScreenResolutionParent.
		if (lastState == States.IN_TEAM_SELECTION)
		{
			transform.parent = myDiscSlot;

			TweenPosition positionTween = TweenPosition.Begin(gameObject, movingAnimTime, Vector3.zero, false);

			TweenWidth.Begin(spriteFrame, movingAnimTime, (int)inScouterScale.x);
			TweenHeight.Begin(spriteFrame, movingAnimTime, (int)inScouterScale.y);

			TweenScale scaleTween = TweenScale.Begin(gameObject, movingAnimTime, Vector3.one * 5f);
			scaleTween.animationCurve = animCurve;

			TeamSelectionSceneManager.Instance.OnRobotUnselected();

			EventDelegate.Add(positionTween.onFinished, () =>
			{
				wasSimpleClicked = false;
				doubleClicked = false;
				spriteFrame.depth = originalDepth + 2;
				transform.parent = ScreenResolutionParent.Instance.transform;
			});

			// The early return leaves the scouter slot's visibility and scale untouched on this
			// path.
			return ;
		}

		spriteFrame.depth = originalDepth + 2;
		// Assigning transform.parent keeps the world position, so the medal leaves the disc
		// without jumping; the +2 depth draws it above its disc neighbours.
		transform.parent = ScreenResolutionParent.Instance.transform;

		// Rotation
		TweenRotation rotation = TweenRotation.Begin(gameObject, inDiscAnimTime,
								Quaternion.Euler(Vector3.zero));

		// Scale
		TweenWidth.Begin(spriteFrame, inDiscAnimTime, (int)inScouterScale.x);
		TweenHeight.Begin(spriteFrame, inDiscAnimTime, (int)inScouterScale.y);

		// The scouter slot is shown and grown back to full scale, undoing what SetInDiscSlot did.
		TeamSelectionSceneManager.Instance.scouterSlot.gameObject.SetActive(true);

		TweenScale.Begin(TeamSelectionSceneManager.Instance.scouterSlot.gameObject, inDiscAnimTime, Vector3.one);

		EventDelegate.Add(rotation.onFinished, () =>
		{
			wasSimpleClicked = false;
			doubleClicked = false;
		});
	}

	void SetDragMode()
	{
		// Unowned medals and the focused scouter medal cannot be dragged.
		if (playerOwns == false || state == States.IN_SCOUTER ||
		   TeamSelectionSceneManager.Instance.discState == TeamSelectionSceneManager.DiscStates.ROTATING)
			return ;

		lastState = state;
		state = States.IN_DRAG_MODE;

		if (lastState == States.IN_TEAM_SELECTION)
		{
			TeamSelectionSceneManager.Instance.OnRobotUnselected();
		}

		// Depth 200 draws the dragged medal above the disc; reparenting puts Update's cursor
		// position in ScreenResolutionParent's space.
		spriteFrame.depth = 200;
		transform.parent = ScreenResolutionParent.Instance.transform;

		// Rotation
		TweenRotation.Begin(gameObject, inDiscAnimTime, Quaternion.Euler(Vector3.zero));

		// Scale
		TweenWidth.Begin(spriteFrame, inDiscAnimTime, (int)outDiscScale.x);
		TweenHeight.Begin(spriteFrame, inDiscAnimTime, (int)outDiscScale.y);
	}

	public void SetMedalInTeamSlot(Transform teamSlot)
	{
		// Unowned robots never enter the team, so Start and every click path silently stay put for
		// them.
		if (playerOwns == false || TeamSelectionSceneManager.Instance.discState == TeamSelectionSceneManager.DiscStates.ROTATING)
			return ;

		lastState = state;
		state = States.IN_TEAM_SELECTION;

		// A dragged medal skips the scale tween.
		if (lastState != States.IN_DRAG_MODE)
		{
			TweenScale.Begin(gameObject, movingAnimTime, Vector3.one * 5).animationCurve = animCurve;
		}

		spriteFrame.depth = 200;
		transform.parent = teamSlot;

		// Position
		TweenPosition positionTween = TweenPosition.Begin(gameObject, movingAnimTime, Vector3.zero, false);

		// Rotation
		TweenRotation.Begin(gameObject, movingAnimTime, Quaternion.Euler(Vector3.zero));

		// Scale
		TweenWidth.Begin(spriteFrame, movingAnimTime, (int)outDiscScale.x);
		TweenHeight.Begin(spriteFrame, movingAnimTime, (int)outDiscScale.y);

		// The manager is notified immediately, before the move tween finishes.
		TeamSelectionSceneManager.Instance.OnRobotSelected();

		EventDelegate.Add(positionTween.onFinished, () =>
		{
			doubleClicked = false;
			wasSimpleClicked = false;
			// Once the medal arrives, the flags clear and the team slot's child particle system
			// plays.
			teamSlot.gameObject.GetComponentInChildren<ParticleSystem>().Play();
		});
	}
}
