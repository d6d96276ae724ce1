/*
 * Drives the battle action menu: a main menu plus attack, item and change submenus, each shown by
 * setting its Animator's IsActive flag, with the matching small button marked pressed while it is
 * open. currentState records which submenu is open and stops it from being reopened, and opening
 * one closes the main menu and the other submenus. The menu listens to ClimateManager's climate
 * change event from Start to OnDestroy and locks the item and change buttons during SUDDEN_DEATH.
 * The surrender button opens a confirmation popup that posts a SURRENDER movement to the server.
 */
using System;
using UnityEngine;

public class UserMenuManager : MonoBehaviour {

    [Header("Animator Elements")]
    public Animator mainMenuAnimator;
    public Animator attackButtonsAnimator;
    public Animator itemButtonsAnimator;
    public Animator changeButtonsAnimator;
    public Transform userMenusParent;

    [Header("SmallButtons Elements")]
    public UIFocusState attackButtonSmall;
    public UIFocusState itemsButtonSmall;
    public UIFocusState changeButtonSmall;
    public UIFocusState surrenderButtonSmall;

    [Header("Status Elements")]
    public GameObject changeLockedBig;
    public GameObject changeLockedSmall;
    public GameObject itemLockedObjBig;
    public GameObject itemLockedObjSmall;

    [Header("Other Elements")]
    public GameObject infoEnglishObj;
    public GameObject infoPortugueseObj;
    public BattleManager BattleManager;
    public UILabel targetNameLabel;
    public UILabel targetStatusLabel;
    public UILabel targetSystemLabel;


    private State currentState = State.MAIN_MENU;
    private static Action onAnimationFinished;

    /// <summary>
    /// Set in Awake to the most recently awakened menu, so other code can reach it without holding
    /// a reference.
    /// </summary>
    public static UserMenuManager Instance
    {
        get;
        set;
    }


    public bool IsPlayingAnimation
    {
        get
        {
            return currentState == State.ANIMATING;
        }
    }


    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        SubscribeEvents();
    }

    void OnDestroy()
    {
        UnsubscribeEvents();
    }

    private void SubscribeEvents()
    {
        // Subscribed in Start and removed in OnDestroy, so a destroyed menu is no longer called on
        // later climate changes.
        ClimateManager.Instance.OnClimateStateChange_Event += SetButtonStatusByClimate;
    }

    private void UnsubscribeEvents()
    {
        ClimateManager.Instance.OnClimateStateChange_Event -= SetButtonStatusByClimate;
    }

    public void SetUserMenusActive(bool value)
    {
        // Every submenu is hidden whatever the value. Showing the menu again resets currentState
        // to MAIN_MENU and reapplies the locks for the current climate.
        attackButtonsAnimator.gameObject.SetActive(false);
        itemButtonsAnimator.gameObject.SetActive(false);
        changeButtonsAnimator.gameObject.SetActive(false);
        userMenusParent.gameObject.SetActive(value);

        if (value)
        {
            currentState = State.MAIN_MENU;
            SetButtonStatusByClimate(ClimateManager.Instance.Current);
        }

    }

    private void SetButtonStatusByClimate(Climates climate)
    {
        if (climate == Climates.SUDDEN_DEATH)
        {
            changeLockedSmall.SetActive(true);
            itemLockedObjSmall.SetActive(true);
            changeLockedBig.SetActive(true);
            itemLockedObjBig.SetActive(true);

            // An open item or change submenu is closed by rebuilding the menu through
            // SetUserMenusActive(true). Because that sets MAIN_MENU before calling back into this
            // method, the nested call does not re-enter this branch.
            if (currentState == State.CHANGE_BUTTONS || currentState == State.ITEM_BUTTONS)
            {
                userMenusParent.gameObject.SetActive(false);
                SetUserMenusActive(true);
            }
        }
        else
        {
            changeLockedSmall.SetActive(false);
            itemLockedObjSmall.SetActive(false);
            changeLockedBig.SetActive(false);
            itemLockedObjBig.SetActive(false);
        }

    }

    public void SetTargetRobot(Robot robot)
    {
        GetComponent<UIFollow3dObject>().myTransform = robot.centerTransform;
        // Any language other than Portuguese, not only English, shows the English info object.
        switch (I2.Loc.LocalizationManager.CurrentLanguage)
        {
            case "English":
            default:
                infoEnglishObj.SetActive(true);
                infoPortugueseObj.SetActive(false);
                break;
            case "Portuguese":
                infoPortugueseObj.SetActive(true);
                infoEnglishObj.SetActive(false);
                break;
        }

        UpdateCircleMenuLabels(robot);
    }

    public void UpdateCircleMenuLabels(Robot robot)
    {
        targetNameLabel.text = I2.Loc.ScriptLocalization.Get("ACTIVE_TRON").ToUpper() + ": " + robot.Properties.Name.ToString().ToUpper();
        // The status keys are built from the enum names, so a PrimaryStatus of Frozen looks up
        // "Status_Frozen".
        targetStatusLabel.text = I2.Loc.ScriptLocalization.Get("STATUS").ToUpper() + ": " + I2.Loc.ScriptLocalization.Get("Status_" + robot.PrimaryStatus).ToUpper();
        targetSystemLabel.text = I2.Loc.ScriptLocalization.Get("SYSTEM").ToUpper() + ":" + I2.Loc.ScriptLocalization.Get("SecondaryStatus_" + robot.SecondaryStatus).ToUpper();
    }

    public void Disable_MainMenu()
    {
        // The Disable trigger is set only while layer 0 is in a state tagged Enabled, so calling
        // this while the main menu is already closed sets no trigger.
        if (mainMenuAnimator.GetCurrentAnimatorStateInfo(0).IsTag("Enabled"))
        {
            mainMenuAnimator.SetTrigger("Disable");
        }
    }

    #region AttackButtons

    public void Enable_AttackButtons()
    {
        // Opening the submenu that is already open does nothing; otherwise the main menu and the
        // other submenus are closed first.
        if (currentState != State.ATTACK_BUTTONS)
        {
            DisableAllButThis(State.ATTACK_BUTTONS);
            EnableMenu_Routine(attackButtonsAnimator, State.ATTACK_BUTTONS);
            attackButtonSmall.SetState(UIFocusState.States.PRESSED);
        }
    }

    public void Disable_AttackButtons()
    {
        attackButtonSmall.SetState(UIFocusState.States.NORMAL);
        // The small button is reset even when the submenu is inactive, but the Animator flag is
        // only set while its object is active in the hierarchy.
        if (attackButtonsAnimator.gameObject.activeInHierarchy)
        {
            attackButtonsAnimator.SetBool("IsActive", false);
        }
    }

    #endregion

    #region ItemButtons

    public void Enable_ItemButtons()
    {
        if (currentState != State.ITEM_BUTTONS)
        {
            DisableAllButThis(State.ITEM_BUTTONS);
            EnableMenu_Routine(itemButtonsAnimator, State.ITEM_BUTTONS);
            itemsButtonSmall.SetState(UIFocusState.States.PRESSED);
        }
    }

    public void Disable_ItemButtons()
    {
        itemsButtonSmall.SetState(UIFocusState.States.NORMAL);
        if (itemButtonsAnimator.gameObject.activeInHierarchy)
        {
            itemButtonsAnimator.SetBool("IsActive", false);
        }
    }

    #endregion

    #region ChangeButtons

    public void Enable_ChangeButtons()
    {
        if (currentState != State.CHANGE_BUTTONS)
        {
            DisableAllButThis(State.CHANGE_BUTTONS);
            EnableMenu_Routine(changeButtonsAnimator, State.CHANGE_BUTTONS);
            changeButtonSmall.SetState(UIFocusState.States.PRESSED);
        }
    }

    public void Disable_ChangeButtons()
    {
        changeButtonSmall.SetState(UIFocusState.States.NORMAL);
        if (changeButtonsAnimator.gameObject.activeInHierarchy)
        {
            changeButtonsAnimator.SetBool("IsActive", false);
        }
    }

    #endregion

    #region SurrenderButton

    public void Enable_SurrenderPopup()
    {
        // The popup prefab is loaded from Resources and placed under the scene's UIRoot at unit
        // scale and at the local origin.
        var popupprefab = Resources.Load("Popup_Messages/Surrender_Popup");
        var popup = (Instantiate(popupprefab) as GameObject).GetComponent<PopupMessage>();

        popup.transform.parent = FindObjectOfType<UIRoot>().transform;
        popup.transform.localScale = Vector3.one;
        popup.transform.localPosition = Vector3.zero;

        // Confirming builds a SURRENDER movement from the local team's current robot, stores it as
        // BattleManager.CurrentMovement and posts it to the server. Declining does nothing.
        popup.OnYesEvent += () =>
        {
            BattleManager.CurrentMovement = new MovementContainer()
            {
                Type = MovementContainer.MovementTypes.SURRENDER,
                SenderRobot = BattleManager.localTeam.currentRobot
            };
            BattleManager.PostLocalMovementToServer(BattleManager.CurrentMovement);
        };
        popup.OnNoEvent += () =>
        {
        };
    }

    #endregion

    #region Support_Methods

    private void EnableMenu_Routine(Animator animator, State state)
    {
        // currentState ends as the given submenu state once its object is active and its
        // Animator's IsActive flag is set.
        currentState = State.ANIMATING;
        animator.gameObject.SetActive(true);
        animator.SetBool("IsActive", true);
        currentState = state;

    }


    private void DisableAllButThis(State myState)
    {
        // The main menu is always closed, and so is each submenu other than the one being opened.
        Disable_MainMenu();
        if (myState != State.ATTACK_BUTTONS)
        {
            Disable_AttackButtons();
        }
        if (myState != State.ITEM_BUTTONS)
        {
            Disable_ItemButtons();
        }
        if (myState != State.CHANGE_BUTTONS)
        {
            Disable_ChangeButtons();
        }
    }

    #endregion

    /// <summary>
    /// ANIMATING is the state IsPlayingAnimation reports; the other values name the menu that is
    /// showing.
    /// </summary>
    private enum State
    {
        ANIMATING,
        MAIN_MENU,
        ATTACK_BUTTONS,
        ITEM_BUTTONS,
        CHANGE_BUTTONS
    }

}
