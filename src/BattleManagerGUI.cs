/*
 * Drives the battle screen's HUD and command menus for a component that must sit on the same
 * GameObject as a BattleManager. Start hides the menus and the first child of cardOffset, fills
 * the static player info and caches the local player's XP and level. Init then targets the local
 * robot, subscribes to team events, opens the menus and runs a pre-round climate check, which
 * repeats each time the menus reopen. Button handlers either open a sub-menu or build a
 * MovementContainer, store it as the manager's CurrentMovement and post it to the server. HUD
 * methods pick the local or enemy widget from robot.Configuration.IsEnemy, and game over shows a
 * popup fed by the cached XP and level.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleManagerGUI : MonoBehaviour {

    /// <summary>
    /// Parent for card visuals made by SetVisualCard; Start hides its first child, so it needs at
    /// least one child or GetChild(0) throws.
    /// </summary>
    public Transform cardOffset;

    [Header("GameOver Elements")]
    public VictoryDefeatManager victoryPopup;
    public VictoryDefeatManager defeatPopup;

    [Header("Button Elements")]
    public UserMenuManager userMenuManager;
    /// <summary>
    /// Attack shows one button per attack part in order; parts beyond this array's length get no
    /// button.
    /// </summary>
    public AttackButton[] attackButtons;
    public RobotButton changeToFirstReserveButton;
    public RobotButton changeToSecondReserveButton;
    /// <summary>
    /// Items indexes this array by backpack slot, so it needs an entry for every slot that can hold
    /// an item.
    /// </summary>
    public ItemButton[] itemButtons;

    [Header("Hud Elements - Static")]
    public UI2DSprite localPlayerAvatarFrame;
    public UI2DSprite enemyPlayerAvatarFrame;
    public UILabel localPlayerNameLabel;
    public UILabel remotePlayerNameLabel;
    public UI2DSprite localPlayerLevelFrame;
    public UI2DSprite remotePlayerLevelFrame;

    [Header("Hud Elements - Dynamic")]
    public UILabel localCurrentRobotNameLabel;
    public UILabel enemyCurrentRobotNameLabel;
    public UISlider localCurrentRobotLifebar;
    public UISlider enemyCurrentRobotLifebar;
    public UI2DSprite climateFrame;

    [Header("Status Elements")]
    public UI2DSprite localStatusFrame;
    public UI2DSprite enemyStatusFrame;
    public UI2DSprite localAttackBuffFrame;
    public UI2DSprite enemyAttackBuffFrame;
    public UI2DSprite localRunicAttackBuffFrame;
    public UI2DSprite enemyRunicAttackBuffFrame;
    public UI2DSprite localDefenseBuffFrame;
    public UI2DSprite enemyDefenseBuffFrame;
    public UI2DSprite localRunicDefenseBuffFrame;
    public UI2DSprite enemyRunicDefenseBuffFrame;
    public UI2DSprite localMobilityBuffFrame;
    public UI2DSprite enemyMobilityBuffFrame;
    public UI2DSprite localResistenceBuffFrame;
    public UI2DSprite enemyResistenceBuffFrame;
    

    /// <summary>
    /// Captured once in SetPlayersInfos, so the game-over popups show the XP and level from scene
    /// start, not the profile's values at game over.
    /// </summary>
    private float tempPlayerXP;
    private int tempPlayerLevel;
    
    

    
    void Start()
    {
        SetAllButtonsActiveFalse();
        // Hidden on load; cards built later by SetVisualCard are also added here inactive.
        cardOffset.GetChild(0).gameObject.SetActive(false);
        SetPlayersInfos();
        
    }

    /// <summary>
    /// Only the user menus are hidden; individual buttons keep their own active state.
    /// </summary>
    private void SetAllButtonsActiveFalse()
    {

        userMenuManager.SetUserMenusActive(false);
    }


    /// <summary>
    /// Cached lazily on first access; if no BattleManager is on this GameObject the field stays
    /// null, every access queries again, and member access on the result throws.
    /// </summary>
    private BattleManager _bmInstance= null;
    private BattleManager BattleManagerInstance
    {
        get
        {
            if (_bmInstance == null)
            {
                _bmInstance = this.GetComponent<BattleManager>();
            }
            return _bmInstance;
        }
    }

    /// <summary>
    /// Reads localTeam.currentRobot and, through DoPreRound, enemyTeam.currentRobot, so both teams
    /// must be set first; each call adds another set of event handlers.
    /// </summary>
    public void Init()
    {
        userMenuManager.SetTargetRobot(BattleManagerInstance.localTeam.currentRobot);

        SubscribeEvents();

        userMenuManager.SetUserMenusActive(true);
        DoPreRound();
    }

    private void SetPlayersInfos()
    {
        tempPlayerXP = UserProfile.LocalPlayer.NormalizedXP;
        // The Title value cast to int is used as the level shown on the game-over popups.
        tempPlayerLevel = (int)UserProfile.LocalPlayer.Title;

        localPlayerNameLabel.text = UserProfile.LocalPlayer.Name;
        remotePlayerNameLabel.text = GameContext.EnemyPlayer.Name;

        localPlayerAvatarFrame.sprite2D = AvatarsList.Instance.GetPlayerAvatarSprite(UserProfile.LocalPlayer);
        enemyPlayerAvatarFrame.sprite2D = AvatarsList.Instance.GetPlayerAvatarSprite(GameContext.EnemyPlayer);

        localPlayerLevelFrame.sprite2D = LevelIconsList.Instance.GetPlayerClassIcon(UserProfile.LocalPlayer);
        remotePlayerLevelFrame.sprite2D = LevelIconsList.Instance.GetPlayerClassIcon(GameContext.EnemyPlayer);
    }

    /// <summary>
    /// Builds the card visual for an inventory card, parents it under cardOffset, zeroes its local
    /// position and sets unit scale so it sits at the holder's origin, and returns it hidden for
    /// the caller to show.
    /// </summary>
    public Card SetVisualCard(InventoryCard iCard)
    {
        Card card = PrefabsInstantiator.Instance.NewCard_InventoryCard(iCard, true);
        card.transform.SetParent(cardOffset);
        card.transform.localPosition = Vector3.zero;
        card.transform.localScale = Vector3.one;
        card.gameObject.SetActive(false);

        return card;
    }
    
   private void DoPreRound()
   {
       // The enemy climate wins when present: if EnemyClimate has a value, LocalClimate is
       // ignored; otherwise LocalClimate.Value is read and must be set. A label is shown, on the
       // robot whose climate applies, only when the climate actually changes. Example: current is
       // X and EnemyClimate is X, so nothing happens; EnemyClimate is null and LocalClimate is Y,
       // so the local robot gets the label and the climate becomes Y.
       PreRoundResult result = Calculator.DoPreRound(BattleManagerInstance.localTeam.currentRobot, BattleManagerInstance.enemyTeam.currentRobot);

       if (result.ClimateChange)
       {
           if(result.EnemyClimate.HasValue)
           {
               if (ClimateManager.Instance.Current != result.EnemyClimate.Value)
               {
                   DamageLabelManager.Instance.AddLabel(BattleManagerInstance.enemyTeam.currentRobot, "Climate_change", Color.green, DamageLabel.Directions.NONE);
                   ClimateManager.Instance.Current = result.EnemyClimate.Value;
               }
           }
           else
           {
               if (ClimateManager.Instance.Current != result.LocalClimate.Value)
               {
                   DamageLabelManager.Instance.AddLabel(BattleManagerInstance.localTeam.currentRobot, "Climate_change", Color.green, DamageLabel.Directions.NONE);
                   ClimateManager.Instance.Current = result.LocalClimate.Value;
               }
           }
       }
   }

    /// <summary>
    /// Menus open only on WAITING with a living local robot. Any other state, or a dead robot,
    /// hides them. Each time they open, a new pre-round runs.
    /// </summary>
    private void HandleOnMovementStateChange(BattleTeamManager.MovementStates state)
    {
        bool isActive = (state == BattleTeamManager.MovementStates.WAITING) && !BattleManagerInstance.localTeam.currentRobot.IsDead;
        userMenuManager.SetUserMenusActive(isActive);

        if(isActive)
        {
            DoPreRound();
        }
    }

    private void SubscribeEvents()
    {
        BattleManagerInstance.localTeam.OnMovementStateChange += HandleOnMovementStateChange;
        // After a swap the menus retarget the new robot and the current movement state is
        // re-evaluated, so if the team is already WAITING the menus reopen and a pre-round runs
        // for the new robot.
        BattleManagerInstance.localTeam.OnRobotChange += () =>
        {
            userMenuManager.SetTargetRobot(BattleManagerInstance.localTeam.currentRobot);
            HandleOnMovementStateChange(BattleManagerInstance.localTeam.CurrentMovementState);
        };

        // Either team losing closes the menus; UnsubscribeEvents removes only the movement-state
        // handler, so the robot-change and lose handlers stay attached.
        BattleManagerInstance.localTeam.OnRobotsTeamLose += () =>
        {
            SetAllButtonsActiveFalse();
            UnsubscribeEvents();
        };

        BattleManagerInstance.enemyTeam.OnRobotsTeamLose += () =>
        {
            SetAllButtonsActiveFalse();
            UnsubscribeEvents();
        };
    }

    private void UnsubscribeEvents()
    {
        BattleManagerInstance.localTeam.OnMovementStateChange -= HandleOnMovementStateChange;
    }

    #region BUTTONS

    public void Attack()
    {
        // The tutorial moves from step 9 to 10 before the animation guard, so it advances even
        // when this press is ignored; BattleSceneTutorial's Update reacts to step 10.
        if (UserProfile.TutorialStep == 9)
        {
            UserProfile.TutorialStep = 10;
        }

        if (userMenuManager.IsPlayingAnimation)
            return;

        if (!BattleManagerInstance.enemyTeam.currentRobot.IsDead)
        {
            userMenuManager.Enable_AttackButtons();

            List<RobotPart> attackParts = BattleManagerInstance.localTeam.currentRobot.GetRobotCardsOfAttack();

            // All buttons are hidden first, then the first N shown. Example: 2 parts and 4 buttons
            // show buttons 0 and 1; 5 parts and 4 buttons show all 4 and drop the fifth part.
            foreach (AttackButton ab in attackButtons)
            {
                ab.gameObject.SetActive(false);
            }

            for (int i = 0; i < attackParts.Count; i++)
            {
                if (i < attackButtons.Length)
                {
                    attackButtons[i].gameObject.SetActive(true);
                    attackButtons[i].SetRobotPart(attackParts[i]);
                }
            }
        }
        else
        {
            Debug.LogWarning("Attack - enemyTeam.currentRobot is Dead? " + BattleManagerInstance.enemyTeam.currentRobot.IsDead);
        }
    }

    public void Items()
    {
        if (userMenuManager.IsPlayingAnimation)
            return;

        // Items and Change are both unavailable under the SUDDEN_DEATH climate.
        if (ClimateManager.Instance.Current == Climates.SUDDEN_DEATH)
            return;

        userMenuManager.Enable_ItemButtons();

        string[] items = UserProfile.Backpack;

        foreach (ItemButton ib in itemButtons)
        {
            if (ib != null)
            {
                ib.gameObject.SetActive(false);
            }
        }

        // Null or empty slots keep their button hidden; Init receives the slot index i, so each
        // button stays tied to its backpack position.
        for (int i = 0; i < items.Length; i++)
        {
            string itemTag = items[i];
            if (!string.IsNullOrEmpty(itemTag))
            {
                itemButtons[i].gameObject.SetActive(true);
                itemButtons[i].Init(i, itemTag);
            }
        }
    }

    public void Change()
    {
        if (userMenuManager.IsPlayingAnimation)
            return;

        if (ClimateManager.Instance.Current == Climates.SUDDEN_DEATH)
            return;

        // With no reserve robot at all the change menu never opens; with one reserve the other
        // button is given null.
        if (BattleManagerInstance.localTeam.firstReserveRobot == null && BattleManagerInstance.localTeam.secondReserveRobot == null)
            return;

        if (!BattleManagerInstance.localTeam.currentRobot.IsDead)
        {
            userMenuManager.Enable_ChangeButtons();

            changeToFirstReserveButton.Init(BattleManagerInstance.localTeam.firstReserveRobot);

            changeToSecondReserveButton.Init(BattleManagerInstance.localTeam.secondReserveRobot);
        }
    }

    public void Resign()
    {
        if (userMenuManager.IsPlayingAnimation)
            return;

        userMenuManager.Enable_SurrenderPopup();
    }

    public void ChangeToFirstReserveRobot()
    {
        if (userMenuManager.IsPlayingAnimation)
            return;

        // A current robot whose status is Off cannot be swapped out: a yes/no popup offers a
        // PASS_TURN sent by the current robot instead, and the menus stay open in this branch.
        if (BattleManagerInstance.localTeam.currentRobot.PrimaryStatus == RobotStatus.Off)
        {
            PopupMessage popup = Utilities.CreateCenterPopup(I2.Loc.ScriptLocalization.Get("UseChange_RobotOff"), PopupMessage.Type.MESSAGE_YES_NO_BUTTON, PopupMessage.InfoType.FAIL);
            popup.OnYesEvent += () =>
                {
                    BattleManagerInstance.CurrentMovement = new MovementContainer()
                    {
                        Type = MovementContainer.MovementTypes.PASS_TURN,
                        SenderRobot = BattleManagerInstance.localTeam.currentRobot
                    };

                    BattleManagerInstance.PostLocalMovementToServer(BattleManagerInstance.CurrentMovement);
                };

            return;
        }

        // The menus close before posting; they reopen through HandleOnMovementStateChange when the
        // local team returns to WAITING.
        userMenuManager.SetUserMenusActive(false);

        // For ROBOT_CHANGE the sender field carries the reserve robot, whereas PASS_TURN carries
        // the current robot.
        BattleManagerInstance.CurrentMovement = new MovementContainer()
        {
            Type = MovementContainer.MovementTypes.ROBOT_CHANGE,
            SenderRobot = BattleManagerInstance.localTeam.firstReserveRobot
        };

        BattleManagerInstance.PostLocalMovementToServer(BattleManagerInstance.CurrentMovement);
    }

    /// <summary>
    /// Same flow as ChangeToFirstReserveRobot, but sends secondReserveRobot.
    /// </summary>
    public void ChangeToSecondReserveRobot()
    {
        if (userMenuManager.IsPlayingAnimation)
            return;

        if (BattleManagerInstance.localTeam.currentRobot.PrimaryStatus == RobotStatus.Off)
        {
            PopupMessage popup = Utilities.CreateCenterPopup(I2.Loc.ScriptLocalization.Get("UseChange_RobotOff"), PopupMessage.Type.MESSAGE_YES_NO_BUTTON, PopupMessage.InfoType.FAIL);
            popup.OnYesEvent += () =>
                {
                    BattleManagerInstance.CurrentMovement = new MovementContainer()
                    {
                        Type = MovementContainer.MovementTypes.PASS_TURN,
                        SenderRobot = BattleManagerInstance.localTeam.currentRobot
                    };

                    BattleManagerInstance.PostLocalMovementToServer(BattleManagerInstance.CurrentMovement);
                };

            return;
        }

        userMenuManager.SetUserMenusActive(false);

        BattleManagerInstance.CurrentMovement = new MovementContainer()
        {
            Type = MovementContainer.MovementTypes.ROBOT_CHANGE,
            SenderRobot = BattleManagerInstance.localTeam.secondReserveRobot
        };

        BattleManagerInstance.PostLocalMovementToServer(BattleManagerInstance.CurrentMovement);
    }
#endregion


    #region HUD

    public void UpdateClimateSprite(Climates climateState)
    {
        // Punches the frame on every call, even when the climate sprite does not change, unlike
        // ChangeSprite.
        iTween.PunchScale(climateFrame.gameObject, Vector3.one * 0.5f, 1f);
        climateFrame.sprite2D = ClimatesList.Instance.GetClimateSprite(climateState);
    }

    /// <summary>
    /// useTween true animates the slider toward NormalizedEnergy; false resets the tweener first
    /// and then writes the value directly.
    /// </summary>
    public void UpdateRobotLifebar(Robot robot, bool useTween = true)
    {
        if (!robot.Configuration.IsEnemy)
        {
            if (useTween)
            {
                localCurrentRobotLifebar.GetComponent<UISliderTweener>().TweenSliderValue(robot.NormalizedEnergy);
            }
            else
            {
                localCurrentRobotLifebar.GetComponent<UISliderTweener>().ResetSliderValue();
                localCurrentRobotLifebar.value = robot.NormalizedEnergy;
            }
        }
        else
        {
            if (useTween)
            {
                enemyCurrentRobotLifebar.GetComponent<UISliderTweener>().TweenSliderValue(robot.NormalizedEnergy);
            }
            else
            {
                enemyCurrentRobotLifebar.GetComponent<UISliderTweener>().ResetSliderValue();
                enemyCurrentRobotLifebar.value = robot.NormalizedEnergy;
            }
        }
    }

    public void UpdateRobotBuffs(Robot robot)
    {  
        // Each short key both selects the frame in UpdateBuffItem and is passed to
        // StatusIconsList.GetBuffSprite, so the keys here must match that switch exactly.
        UpdateBuffItem("atk", robot.BuffAttack, robot.Configuration.IsEnemy);
        
        UpdateBuffItem("def", robot.BuffDefense, robot.Configuration.IsEnemy);
        
        UpdateBuffItem("ratk", robot.BuffRunicAttack, robot.Configuration.IsEnemy);
     
        UpdateBuffItem("rdef", robot.BuffRunicDefense, robot.Configuration.IsEnemy);
        
        UpdateBuffItem("mob", robot.BuffMobility, robot.Configuration.IsEnemy);
        
        // BuffDurability is cast to int to fit UpdateBuffItem's value parameter.
        UpdateBuffItem("dur", (int)robot.BuffDurability, robot.Configuration.IsEnemy);
    }

    /// <summary>
    /// Does nothing when the sprite is already shown, so the punch animation plays only on a real
    /// change.
    /// </summary>
    private void ChangeSprite(UI2DSprite spriteFrame, Sprite destSprite, float scale = 0.3f)
    {
        if (spriteFrame.sprite2D == destSprite)
        {
            return;
        }
        spriteFrame.sprite2D = destSprite;

        iTween.PunchScale(spriteFrame.gameObject, Vector3.one * scale, 1f);
    }

    

    /// <summary>
    /// An unknown key falls to default and changes nothing.
    /// </summary>
    private void UpdateBuffItem(string type, int value, bool isEnemy)
    {
        switch (type)
        {
            case "atk":
                if (isEnemy)
                {
                    ChangeSprite(enemyAttackBuffFrame, StatusIconsList.Instance.GetBuffSprite(type, value));
                }
                else
                {
                    ChangeSprite(localAttackBuffFrame, StatusIconsList.Instance.GetBuffSprite(type, value));
                }
                break;
            case "def":
                if (isEnemy)
                {
                    ChangeSprite(enemyDefenseBuffFrame, StatusIconsList.Instance.GetBuffSprite(type, value));
                }
                else
                {
                    ChangeSprite(localDefenseBuffFrame, StatusIconsList.Instance.GetBuffSprite(type, value));
                }
                break;
            case "ratk":
                if (isEnemy)
                {
                    ChangeSprite(enemyRunicAttackBuffFrame, StatusIconsList.Instance.GetBuffSprite(type, value));
                }
                else
                {
                    ChangeSprite(localRunicAttackBuffFrame, StatusIconsList.Instance.GetBuffSprite(type, value));
                }
                break;
            case "rdef":
                if (isEnemy)
                {
                    ChangeSprite(enemyRunicDefenseBuffFrame, StatusIconsList.Instance.GetBuffSprite(type, value));
                }
                else
                {
                    ChangeSprite(localRunicDefenseBuffFrame, StatusIconsList.Instance.GetBuffSprite(type, value));
                }
                break;
            case "mob":
                if (isEnemy)
                {
                    ChangeSprite(enemyMobilityBuffFrame, StatusIconsList.Instance.GetBuffSprite(type, value));
                }
                else
                {
                    ChangeSprite(localMobilityBuffFrame, StatusIconsList.Instance.GetBuffSprite(type, value));
                }
                break;
            case "dur":
                if (isEnemy)
                {
                    ChangeSprite(enemyResistenceBuffFrame, StatusIconsList.Instance.GetBuffSprite(type, value));
                }
                else
                {
                    ChangeSprite(localResistenceBuffFrame, StatusIconsList.Instance.GetBuffSprite(type, value));
                }
                break;
            default:
                break;
        }

    }

    public void UpdateRobotState(Robot robot)
    {
        // The tooltip term is "Status_" plus the PascalCase form of the PrimaryStatus name; it is
        // both stored on the I2 Localize component and applied to the label text at once.
        string statusTooltip = "Status_" + ExtensionMethods.ToPascalCase(robot.PrimaryStatus.ToString());

        if (!robot.Configuration.IsEnemy)
        {
            ChangeSprite(localStatusFrame, StatusIconsList.Instance.GetMainStatusSprite(robot.PrimaryStatus));

            localStatusFrame.GetComponent<InfoController>().tooltip.GetComponent<CommonTooltip>().title_label.GetComponent<I2.Loc.Localize>().SetTerm(statusTooltip);
            localStatusFrame.GetComponent<InfoController>().tooltip.GetComponent<CommonTooltip>().title_label.text = I2.Loc.ScriptLocalization.Get(statusTooltip);
        }
        else
        {
            ChangeSprite(enemyStatusFrame, StatusIconsList.Instance.GetMainStatusSprite(robot.PrimaryStatus));
            
            enemyStatusFrame.GetComponent<InfoController>().tooltip.GetComponent<CommonTooltip>().title_label.GetComponent<I2.Loc.Localize>().SetTerm(statusTooltip);
            enemyStatusFrame.GetComponent<InfoController>().tooltip.GetComponent<CommonTooltip>().title_label.text = I2.Loc.ScriptLocalization.Get(statusTooltip);
        }
    }

    /// <summary>
    /// Punches the label only when the text really changes.
    /// </summary>
    private void ChangeLabel(UILabel label, string text)
    {
        if (label.text != text)
        {
            label.text = text;
            iTween.PunchScale(label.gameObject, Vector3.one * 1.1f, 1f);
        }
    }

    public void UpdateRobotName(Robot robot)
    {
        if (!robot.Configuration.IsEnemy)
        {
            ChangeLabel(this.localCurrentRobotNameLabel, robot.Properties.Name.ToString());
        }
        else
        {
            ChangeLabel(this.enemyCurrentRobotNameLabel, robot.Properties.Name.ToString());
        }
    }

#endregion

    #region Test Functions

    /// <summary>
    /// Forces a win: hides the menus through UserMenuManager.Instance, clears the enemy robot's
    /// MyTeam, marks it dead and shows victory with a reward of 50.
    /// </summary>
    public void Test_Win()
    {
        UserMenuManager.Instance.SetUserMenusActive(false);
        this.BattleManagerInstance.enemyTeam.currentRobot.MyTeam = null;
        this.BattleManagerInstance.enemyTeam.currentRobot.SetRobotDied();

        SetGameOverGUI(true, 50);
    }

    /// <summary>
    /// Forces a loss the same way on the local robot, with a reward of 0.
    /// </summary>
    public void Test_Lose()
    {
        UserMenuManager.Instance.SetUserMenusActive(false);
        this.BattleManagerInstance.localTeam.currentRobot.MyTeam = null;
        this.BattleManagerInstance.localTeam.currentRobot.SetRobotDied();
        
        SetGameOverGUI(false, 0);
    }
    #endregion

    /// <summary>
    /// Both branches call SetVictoryInfos with the level and XP cached at Start, and background
    /// music stops either way.
    /// </summary>
    public void SetGameOverGUI(bool playerWin, long rewardMoney)
    {
        if (playerWin)
        {
            victoryPopup.gameObject.SetActive(true);

            victoryPopup.SetVictoryInfos(rewardMoney.ToString(), tempPlayerLevel, tempPlayerXP);

        }
        else
        {
            defeatPopup.gameObject.SetActive(true);

            defeatPopup.SetVictoryInfos(rewardMoney.ToString(), tempPlayerLevel, tempPlayerXP);

        }
        
        ScenaryManager.Instance.StopBackgroundMusic();
    }

}
