/*
 * Shows one robot part's skill as a battle button and turns a click on it into a movement.
 * SetRobotPart stores the part and refreshes the label, sliders, status markers, rune icon and an
 * effectiveness marker measured against the enemy's current robot. It also creates or reuses a
 * hover card through BattleManagerGUI, which is looked up once and cached. OnHover shows that
 * card, and OnAttackClick hides it, fills BattleManager.CurrentMovement and then either enables
 * enemy targets or posts the movement. SetRobotPart must run before any hover or click, because
 * both use the card and the part it sets.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackButton : MonoBehaviour
{
    [Header("Button Elements")] public UILabel nameLabel;
    public UISlider durabilitySlider;
    public UISlider energySlider; //Battery

    public UI2DSprite iconFrame;
    public UI2DSprite effetivityFrame;

    [Header("Status Elements")] public GameObject broken;
    public GameObject emptyBattery;

    [Header("Other Elements")] public List<Sprite> effetivityList;


    private Card myVisualCard;
    public GameObject visualCardBG;
    public BattleManager BattleManager;

    private GameObject _statusParent;
    private RobotPart MyRobotPart { get; set; }

    private BattleManagerGUI _bmGuiInstance;

    /// <summary>
    /// Lazily takes the parent of the broken marker as the shared container of both status markers,
    /// so broken must be assigned before first use.
    /// </summary>
    private GameObject statusParent
    {
        get
        {
            if (_statusParent == null)
            {
                _statusParent = broken.transform.parent.gameObject;
            }

            return _statusParent;
        }
    }

    private void Awake()
    {
        // The hover card background starts hidden and is only shown by OnHover.
        visualCardBG.SetActive(false);
    }

    /// <summary>
    /// Sets the data of the RobotPart that this button will be working with.
    /// </summary>
    /// <param name="robotPart"></param>   
    public void SetRobotPart(RobotPart robotPart)
    {
        MyRobotPart = robotPart;

        SetButtonGUI();
        
        // With no card yet, a new one is created. With a card of the same rarity, it is refilled
        // in place. Otherwise the old card object is destroyed and replaced.
        if (myVisualCard == null)
        {
            myVisualCard = BattleManagerGUIInstance.SetVisualCard(MyRobotPart.Configuration.Card);
        }
        else if (MyRobotPart.Configuration.Card.Rarity == myVisualCard.rarity)
        {
            myVisualCard.SetCardDetails_InventoryCard(MyRobotPart.Configuration.Card, true);
        }
        else
        {
            Destroy(myVisualCard.gameObject);
            myVisualCard = BattleManagerGUIInstance.SetVisualCard(MyRobotPart.Configuration.Card);
        }

        
        // Whichever branch ran, the card and its background end hidden until the pointer is over
        // the button.
        myVisualCard.gameObject.SetActive(false);
        visualCardBG.SetActive(false);
    }

    void SetButtonGUI()
    {
        nameLabel.text = MyRobotPart.Configuration.Card.TypeProperties.Name;
        durabilitySlider.value = MyRobotPart.NormalizedDurability;
        energySlider.value = MyRobotPart.NormalizedBatery;

        // The button's own sprite is drawn only when both durability and battery are above zero.
        GetComponent<UI2DSprite>().enabled = (durabilitySlider.value > 0f && energySlider.value > 0f);
        // SkillCharge is divided by 100 to compare it with the normalized battery. For example,
        // SkillCharge 30 needs energy of at least 0.3, so 0.25 shows the panel and the empty
        // battery marker. The panel shows whenever either marker on the next two lines does.
        statusParent.SetActive((durabilitySlider.value <= 0f || energySlider.value < (MyRobotPart.Configuration.Card.TypeProperties.SkillCharge / 100f)));
        broken.SetActive(durabilitySlider.value <= 0f);
        emptyBattery.SetActive(energySlider.value < MyRobotPart.Configuration.Card.TypeProperties.SkillCharge / 100f);

        Runes skillRune;
        // Mystery rune cards take the owning robot's main rune.
        if (MyRobotPart.Configuration.Card.TypeProperties.RuneMain == Runes.Mystery)
        {
            skillRune = MyRobotPart.MyRobot.Properties.Rune_Main; //reflexive rune support
        }
        else
        {
            skillRune = MyRobotPart.Configuration.Card.TypeProperties.RuneMain;
        }

        iconFrame.sprite2D = RunesList.Instance.GetRuneSprite(skillRune);

        // Sets the effetivity marker that tells the value of the interaction between the skill rune and the opponent rune
        if (MyRobotPart.Configuration.Card.TypeProperties.SkillCategory == SkillCategories.Physical || MyRobotPart.Configuration.Card.TypeProperties.SkillCategory == SkillCategories.Runic)
        {
            // The power is matched by exact value: 2 gives index 3, 4 gives 4, 0.5 gives 0, 0.25
            // gives 1, and 0 gives 2. Any other value, such as 1, clears the marker.
            float power = RunePowerMatrix.CalculatePower(skillRune, BattleManager.enemyTeam.currentRobot.Properties.Rune_Main, BattleManager.enemyTeam.currentRobot.Properties.Rune_Secondary);
            
            if (power == 2)
            {
                effetivityFrame.sprite2D = effetivityList[3]; //Strong
            }
            else if (power == 4)
            {
                effetivityFrame.sprite2D = effetivityList[4]; //Super
            }
            else if (power == 0.5f)
            {
                effetivityFrame.sprite2D = effetivityList[0];
            }
            else if (power == 0.25f)
            {
                effetivityFrame.sprite2D = effetivityList[1];
            }
            else if (power == 0)
            {
                effetivityFrame.sprite2D = effetivityList[2];
            }
            else
            {
                effetivityFrame.sprite2D = null;
            }
        }
        else
        {
            // Skill categories other than Physical and Runic get no effectiveness marker.
            effetivityFrame.sprite2D = null;
        }
    }

    void OnHover(bool isOver)
    {
        // Relies on myVisualCard having been created by SetRobotPart.
        myVisualCard.gameObject.SetActive(isOver);
        visualCardBG.SetActive(isOver);
    }

    private BattleManagerGUI BattleManagerGUIInstance
    {
        get
        {
            if (_bmGuiInstance == null)
            {
                // The scene search runs only until a BattleManagerGUI is found, and later reads
                // reuse the cached one.
                _bmGuiInstance = (BattleManagerGUI) FindObjectOfType(typeof (BattleManagerGUI));
            }

            return _bmGuiInstance;
        }
    }

    public void OnAttackClick()
    {
        myVisualCard.gameObject.SetActive(false);
        visualCardBG.SetActive(false);

        // A non-SELF skill cannot be used on an enemy that is out of field. Pressing OK on the
        // popup passes the turn, and no attack is built either way.
        if (BattleManager.enemyTeam.currentRobot.SecondaryStatus == RobotStatus.OutOfField && MyRobotPart.Configuration.Card.TypeProperties.AttackType != AttackTypes.SELF)
        {
            PopupMessage popup = Utilities.CreateCenterPopup(I2.Loc.ScriptLocalization.Get("UseSkill_OpponentOutOfField"), PopupMessage.Type.MESSAGE_OK_BUTTON, PopupMessage.InfoType.FAIL);
            popup.OnOKEvent += () =>
                {
                    BattleManager.CurrentMovement = new MovementContainer
                    {
                        Type = MovementContainer.MovementTypes.PASS_TURN,
                        SenderRobot = BattleManager.localTeam.currentRobot
                    };

                    BattleManager.PostLocalMovementToServer(BattleManager.CurrentMovement);
                };
            return;
        }

        // If the local robot is off, answering yes passes the turn and answering no does nothing.
        // The method returns before any attack is built.
        if (BattleManager.localTeam.currentRobot.PrimaryStatus == RobotStatus.Off)
        {
            PopupMessage popup = Utilities.CreateCenterPopup(I2.Loc.ScriptLocalization.Get("UseSkill_RobotOff"), PopupMessage.Type.MESSAGE_YES_NO_BUTTON, PopupMessage.InfoType.FAIL);
            popup.OnYesEvent += () =>
                {
                    BattleManager.CurrentMovement = new MovementContainer
                    {
                        Type = MovementContainer.MovementTypes.PASS_TURN,
                        SenderRobot = BattleManager.localTeam.currentRobot
                    };
                    BattleManager.PostLocalMovementToServer(BattleManager.CurrentMovement);
                };
            return;
        }

        // While TutorialStep is below 11, only card type 485 can be used, and other clicks are
        // ignored without a message.
        if (UserProfile.TutorialStep < 11 && MyRobotPart.Configuration.Card.TypeId != 485)
            return;

        BattleManager.CurrentMovement = new MovementContainer
        {
            Type = MovementContainer.MovementTypes.ATTACK,
            SenderRobot = MyRobotPart.MyRobot
        };

        // TargetSlot is not set here, so TargetPart must not be read until a slot has been chosen.
        BattleManager.CurrentMovement.Attack = new AttackContainer()
        {
            Name = MyRobotPart.Configuration.Card.TypeProperties.Name,
            SourcePart = MyRobotPart,
            EffectType = MyRobotPart.Configuration.Card.TypeProperties.Effect,
            Receiver = BattleManager.enemyTeam.currentRobot,
            ComboHits = MyRobotPart.Configuration.Card.TypeProperties.comboHits
        };

        BattleManagerGUIInstance.userMenuManager.SetUserMenusActive(false);

        switch (MyRobotPart.Configuration.Card.TypeProperties.SkillCategory)
        {
            // For these categories the movement stays in CurrentMovement unposted while the
            // enemy's parts become selectable targets.
            case SkillCategories.Physical:
            case SkillCategories.Runic:
                //set all enemy robot's parts as possible targets
                BattleManager.enemyTeam.currentRobot.SetTargetsActive(true);
                break;
            case SkillCategories.Manipulation:
            case SkillCategories.Enhancement:
                //Send attack
                BattleManager.PostLocalMovementToServer(BattleManager.CurrentMovement);
                // The battery is reduced locally only for skills that are posted immediately,
                // right after posting.
                MyRobotPart.CurrentBatery -= MyRobotPart.CurrentSkillCharge;
                break;
        }


        // Special call because the Tutorial, after GUI is loaded.
        if (UserProfile.TutorialStep < 11 && MyRobotPart.Configuration.Card.TypeId == 485)
        {
            // Moving to step 11 lifts the tutorial restriction on other cards.
            UserProfile.TutorialStep = 11;
        }

    }
}
