/*
 * Drives the robot tabs and backpack tab of the inventory screen. Init builds the robot list from
 * the keys of UserProfile.RobotsConfiguration, up to three tab buttons and one slot window per
 * robot, then places each saved card into its slot. The tab buttons are a sliding view of at most
 * three robots: listOfRobotIndex maps each visible button to a robot index,
 * currentIndexOfRobotButtons is the pressed button, and UpdateRobotWindow derives
 * currentRobotIndex from the two, so it must run after either changes. ProfileSlot and
 * RobotThirdRune act on the robot at currentRobotIndex.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ProfileSlotsManager : MonoBehaviour
{
    /// <summary>
    /// Expected to hold three buttons at start; CreateRobotButtons removes those beyond the robot
    /// count so that its Count equals that of listOfRobotIndex.
    /// </summary>
    public List<UIFocusState> robotTabButtons;
    public GameObject previousRobotButton;
    public GameObject nextRobotButton;
    public UIFocusState backpackTabButton;

    public GameObject robotSlotsWindow_Parent;
    public SlotsWindow robotSlotsWindow_Prefab;

    [NonSerialized]
    public List<RobotProperties> playerRobotsList = new List<RobotProperties>();
    [NonSerialized]
    public int currentRobotIndex;
    /// <summary>
    /// Which visible tab button is pressed, from 0 to 2.
    /// </summary>
    int currentIndexOfRobotButtons;

    List<SlotsWindow> robotSlotsWindowsList;
    public SlotsWindow backpackSlotsWindow;
    /// <summary>
    /// For each visible tab button, the playerRobotsList index it shows.
    /// </summary>
    List<int> listOfRobotIndex;

    public UILabel nameLabel;
    public UI2DSprite runeMainFrame;
    public UI2DSprite runeSecundaryFrame;
    public UI2DSprite runeThirdFrame;
    [HideInInspector]
    public Runes runeThird;

    /// <summary>
    /// Raised after a robot tab is shown or the backpack tab is opened, with no arguments.
    /// </summary>
    public event Action OnRobotView;
    public event Action OnBackpackView;

    public static ProfileSlotsManager Instance { get; set; }

    void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        foreach (int id in UserProfile.RobotsConfiguration.Keys)
        {
            RobotProperties robot = DatabaseList.Instance.robotsDatabase.GetRobotByID(id);
            playerRobotsList.Add(robot);
        }

        // Windows must exist before LoadConfiguredItemsFromInventory looks them up with
        // GetRobotTab, and buttons before UpdateRobotWindow presses one.
        CreateRobotButtons();
        CreateRobotWindowsList();

        LoadConfiguredItemsFromInventory();

        FilterManager.Instance.Init();
        UpdateRobotWindow();
    }

    private void CreateRobotButtons()
    {
        listOfRobotIndex = new List<int>();

        for (int i = 0; i < playerRobotsList.Count; i++)
        {
            // Only the first three robots get a button at start; the rest are reached by sliding
            // the buttons with the arrows.
            if (i < 3)
            {
                listOfRobotIndex.Add(i);
            }
            else
            {
                break;
            }
        }

        // With 2 robots the list is [0, 1] and the third button is hidden and removed; with 1
        // robot the second and third go; with 3 or more nothing changes.
        switch (listOfRobotIndex.Count)
        {
            case 1:
                {
                    robotTabButtons[1].gameObject.SetActive(false);
                    robotTabButtons[2].gameObject.SetActive(false);
                    robotTabButtons.RemoveRange(1, 2);
                    break;
                }
            case 2:
                {
                    robotTabButtons[2].gameObject.SetActive(false);
                    robotTabButtons.RemoveAt(2);
                    break;
                }
        }

        UpdateRobotButtons();
    }

    private void CreateRobotWindowsList()
    {
        robotSlotsWindowsList = new List<SlotsWindow>();
        foreach (RobotProperties robot in playerRobotsList)
        {
            // One window per robot in the same order as playerRobotsList, so both lists can be
            // indexed alike by GetRobotTab and GetCurrentRobotTab.
            SlotsWindow window = GameObject.Instantiate(robotSlotsWindow_Prefab.gameObject, Vector3.zero, Quaternion.identity).GetComponent<SlotsWindow>();
            robotSlotsWindowsList.Add(window);
            window.transform.SetParent(robotSlotsWindow_Parent.transform, false);
            window.gameObject.name = "Robot_Tab - " + robot.Name.ToString();

            SetRobotDetails();
            // All windows start hidden; UpdateRobotWindow shows the current one.
            window.gameObject.SetActive(false);
        }

        // The prefab is a scene object and is destroyed here, so windows can be built from it only
        // once.
        GameObject.Destroy(robotSlotsWindow_Prefab.gameObject);
    }

    private void LoadConfiguredItemsFromInventory()
    {
        // currentRobotIndex is pointed at each robot in turn because RobotThirdRune, called during
        // loading, writes to the robot at that index; the previous value is restored afterwards.
        int temproraryCurrentRobot = currentRobotIndex;

        for(int i = 0; i < playerRobotsList.Count; i++)
        {
            RobotProperties robot = playerRobotsList[i];
            currentRobotIndex = i;
            RobotConfiguration robotItems = UserProfile.RobotsConfiguration[robot.RobotId];
            LoadConfiguredRobotItems(GetRobotTab(robot), robotItems);
        }

        currentRobotIndex = temproraryCurrentRobot;

        // A null backpack is skipped and its slots stay empty.
        if (UserProfile.Backpack != null)
        {
            LoadConfiguredBackpackItems(backpackSlotsWindow);
        }
    }

    public void NextRobot_OnClick()
    {
        // While the pressed button is not the last one, focus moves one button right and the
        // buttons keep their robots.
        if (currentIndexOfRobotButtons < 2)
        {
            robotTabButtons[currentIndexOfRobotButtons].SetState(UIFocusState.States.NORMAL);
            currentIndexOfRobotButtons++;

            robotSlotsWindowsList[currentRobotIndex].gameObject.SetActive(false);

            currentRobotIndex = (currentRobotIndex + 1) % playerRobotsList.Count;

            UpdateRobotWindow();
        } 
        else
        {
            // Otherwise every button shifts one robot forward with wrap-around: with 5 robots, [2,
            // 3, 4] becomes [3, 4, 0], and the still-pressed last button now shows robot 0.
            for (int i = 0; i < robotTabButtons.Count; i++)
            {
                listOfRobotIndex[i] = (listOfRobotIndex[i] + 1) % playerRobotsList.Count;
            }

            UpdateRobotButtons();
            UpdateRobotWindow();
        }

        
    }

    public void PreviousRobot_OnClick()
    {
        // Mirror of NextRobot_OnClick: focus moves one button left, or at the first button all
        // buttons shift one robot back.
        if (currentIndexOfRobotButtons > 0)
        {
            robotTabButtons[currentIndexOfRobotButtons].SetState(UIFocusState.States.NORMAL);
            currentIndexOfRobotButtons--;

            robotSlotsWindowsList[currentRobotIndex].gameObject.SetActive(false);

            currentRobotIndex = currentRobotIndex > 0 ? currentRobotIndex - 1 : playerRobotsList.Count - 1;

            UpdateRobotWindow();
        } 
        else
        {
            for (int i = 0; i < robotTabButtons.Count; i++)
            {
                // In C# -1 % n is -1, not n - 1, so a negative result is mapped to the last robot:
                // with 5 robots, [0, 1, 2] becomes [4, 0, 1].
                listOfRobotIndex[i] = (listOfRobotIndex[i] - 1) % playerRobotsList.Count;
                if (listOfRobotIndex[i] < 0)
                {
                    listOfRobotIndex[i] = playerRobotsList.Count - 1;
                }
            }

            UpdateRobotButtons();
            UpdateRobotWindow();
        }
    }

    /// <summary>
    /// Each tab button clears the old button's pressed state, then UpdateRobotWindow presses the
    /// new button and shows its robot.
    /// </summary>
    public void RobotButton1_OnClick()
    {
        robotTabButtons[currentIndexOfRobotButtons].SetState(UIFocusState.States.NORMAL);
        currentIndexOfRobotButtons = 0;
        UpdateRobotWindow();
    }

    public void RobotButton2_OnClick()
    {
        robotTabButtons[currentIndexOfRobotButtons].SetState(UIFocusState.States.NORMAL);
        currentIndexOfRobotButtons = 1;
        UpdateRobotWindow();
    }

    public void RobotButton3_OnClick()
    {
        robotTabButtons[currentIndexOfRobotButtons].SetState(UIFocusState.States.NORMAL);
        currentIndexOfRobotButtons = 2;
        UpdateRobotWindow();
    }

    private void UpdateRobotButtons()
    {
        for (int i = 0; i < robotTabButtons.Count; i++)
        {
            // Each button's Avatar_Frame child shows the avatar looked up by the robot's name.
            UI2DSprite robotAvatar = robotTabButtons[i].transform.GetChild("Avatar_Frame").GetComponent<UI2DSprite>();
            RobotProperties robot = playerRobotsList[listOfRobotIndex[i]];
            robotAvatar.sprite2D = PrefabsInstantiator.Instance.GetRobotAvatar(robot.Name); 
        }
        UpdateRobotStatus();
    }

    /// <summary>
    /// Called after every slot change, so the Robot_Status marker on a button shows only while that
    /// robot's configuration is invalid; robots without a visible button are not checked.
    /// </summary>
    public void UpdateRobotStatus()
    {
        for (int i = 0; i < robotTabButtons.Count; i++)
        {
            UIFocusState robotButton = robotTabButtons[i];
            RobotProperties robot = playerRobotsList[listOfRobotIndex[i]];
            RobotConfiguration robotConfig = UserProfile.RobotsConfiguration[robot.RobotId];

            if (robotConfig.IsValid)
            {
                robotButton.transform.GetChild("Robot_Status").gameObject.SetActive(false);
            }
            else
            {
                robotButton.transform.GetChild("Robot_Status").gameObject.SetActive(true);
            }
        }
    }

    private void UpdateRobotWindow()
    {
        // Hides the window of the robot shown so far; in the shift branches of NextRobot_OnClick
        // and PreviousRobot_OnClick this is the only hide, because currentRobotIndex still names
        // the old robot there.
        robotSlotsWindowsList[currentRobotIndex].gameObject.SetActive(false);
        // The shown robot is always the one mapped to the pressed button.
        currentRobotIndex = listOfRobotIndex[currentIndexOfRobotButtons];
        robotTabButtons[currentIndexOfRobotButtons].SetState(UIFocusState.States.PRESSED);
        backpackTabButton.SetState(UIFocusState.States.NORMAL);

        backpackSlotsWindow.gameObject.SetActive(false);
        robotSlotsWindowsList[currentRobotIndex].gameObject.SetActive(true);

        // Re-enables the parent that BackpackTab_OnClick disables.
        robotSlotsWindow_Parent.SetActive(true);

        SetRobotDetails();

        // Arrows follow the robot's place in the whole list, not the pressed button: with 5
        // robots, robot 0 hides the previous arrow and robot 4 hides the next arrow.
        previousRobotButton.SetActive(currentRobotIndex > 0);
        nextRobotButton.SetActive(currentRobotIndex < playerRobotsList.Count - 1);

        if (OnRobotView != null)
            OnRobotView();
    }

    public void BackpackTab_OnClick()
    {
        backpackTabButton.SetState(UIFocusState.States.PRESSED);
        backpackSlotsWindow.gameObject.SetActive(true);

        foreach (UIFocusState button in robotTabButtons)
        {
          button.SetState(UIFocusState.States.NORMAL);
        }

        // Disabling the parent hides the robot window without changing currentRobotIndex, so
        // returning to a robot tab shows the same robot; GetCurrentRobotTab still returns that
        // window while the backpack is open.
        robotSlotsWindow_Parent.SetActive(false);
        SetPlayerDetails();

        if (OnBackpackView != null)
            OnBackpackView();
    }


    private void SetRobotDetails()
    {
        RobotProperties currentRobot = playerRobotsList[currentRobotIndex];
        nameLabel.text = currentRobot.Name.ToString();

        // Each rune frame is shown with the rune's sprite and a tooltip titled by the term Rune_
        // plus the rune's PascalCase name, or hidden when the rune is None.
        if (currentRobot.Rune_Main != Runes.None )
        {
            runeMainFrame.gameObject.SetActive(true);
            runeMainFrame.sprite2D = RunesList.Instance.GetRuneSprite(currentRobot.Rune_Main);
            string term = "Rune_" + currentRobot.Rune_Main.ToString().ToPascalCase();
            // The term is set on the Localize component, and the text is also filled at once with
            // the current translation.
            runeMainFrame.GetComponent<InfoController>().tooltip.GetComponent<CommonTooltip>().title_label.GetComponent<I2.Loc.Localize>().SetTerm(term);
            runeMainFrame.GetComponent<InfoController>().tooltip.GetComponent<CommonTooltip>().title_label.text = I2.Loc.ScriptLocalization.Get(term);
        }
        else
        {
            runeMainFrame.gameObject.SetActive(false);
        }

        if (currentRobot.Rune_Secondary != Runes.None)
        {
            runeSecundaryFrame.gameObject.SetActive(true);
            runeSecundaryFrame.sprite2D = RunesList.Instance.GetRuneSprite(currentRobot.Rune_Secondary);
            string term = "Rune_" + currentRobot.Rune_Secondary.ToString().ToPascalCase();
            runeSecundaryFrame.GetComponent<InfoController>().tooltip.GetComponent<CommonTooltip>().title_label.GetComponent<I2.Loc.Localize>().SetTerm(term);
            runeSecundaryFrame.GetComponent<InfoController>().tooltip.GetComponent<CommonTooltip>().title_label.text = I2.Loc.ScriptLocalization.Get(term);
        }
        else
        {
            runeSecundaryFrame.gameObject.SetActive(false);
        }

        if (currentRobot.Rune_Third != Runes.None)
        {
            runeThirdFrame.gameObject.SetActive(true);
            runeThirdFrame.sprite2D = RunesList.Instance.GetRuneSprite(currentRobot.Rune_Third);
            string term = "Rune_" + currentRobot.Rune_Third.ToString().ToPascalCase();
            runeThirdFrame.GetComponent<InfoController>().tooltip.GetComponent<CommonTooltip>().title_label.GetComponent<I2.Loc.Localize>().SetTerm(term);
            runeThirdFrame.GetComponent<InfoController>().tooltip.GetComponent<CommonTooltip>().title_label.text = I2.Loc.ScriptLocalization.Get(term);
        }
        else
        {
            runeThirdFrame.gameObject.SetActive(false);
        }
    }

    private void SetPlayerDetails()
    {
        nameLabel.text = I2.Loc.ScriptLocalization.Get("Your_Backpack");
    }

    public void SetSlotsFocus(FilterTypes filterType)
    {
        // activeInHierarchy is false while the backpack tab is open, since the robot windows'
        // parent is disabled, so no robot slot is highlighted then.
        if (GetCurrentRobotTab().gameObject.activeInHierarchy)
        {
            foreach (ProfileSlot slot in GetCurrentRobotTab().slots)
            {
                // Slots that accept the chosen filter are set to HOVER, all others back to NORMAL.
                bool isCompatible = FilterManager.Instance.IsSlotAndFilterCompatible(slot.slotType, filterType);

                if (isCompatible)
                {
                    slot.GetComponent<UIFocusState>().SetState(UIFocusState.States.HOVER);
                }
                else
                {
                    slot.GetComponent<UIFocusState>().SetState(UIFocusState.States.NORMAL);
                }
            }
        }
    }

    public SlotsWindow GetCurrentRobotTab()
    {
        return robotSlotsWindowsList[currentRobotIndex];
    }

    public SlotsWindow GetRobotTab(RobotProperties robotProperties)
    {
        for (int i = 0; i < playerRobotsList.Count; i++)
        {
            // Matches by RobotId and returns the window at the same index; null when the robot is
            // not in the list.
            if (playerRobotsList[i].RobotId == robotProperties.RobotId)
            {
                return robotSlotsWindowsList[i];
            }
        }

        return null;
    }

    public RobotProperties GetCurrentRobot()
    {
        return playerRobotsList[currentRobotIndex];
    }

    public bool RobotContainsDeviceCard //returns true if robot already has a Device card 
    {
        get
        {
            foreach (ProfileSlot slot in Instance.GetCurrentRobotTab().slots)
            {
                // Checks only the current robot's window and only occupied slots, since an empty
                // slot has no InventoryCard.
                if (slot.IsOcuppied && slot.InventoryCard.TypeProperties.Type == CardTypes.DEVICE)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public InventoryItem GetSameCard(InventoryCard iCard) // if robot already has card
    {
        foreach (ProfileSlot slot in Instance.GetCurrentRobotTab().slots)
        {
            // Matches on TypeId, so the first occupied slot of the current robot holding a card
            // with the same TypeId is returned.
            if (slot.IsOcuppied && slot.InventoryCard.TypeId == iCard.TypeId)
            {
                return slot.inventoryItem;
            }
        }

        return null;
    }

    ProfileSlot GetVisualSlotByType(SlotsWindow tab, SlotTypes type)
    {
        // Returns the first slot of the given type in the window, or null when there is none.
        foreach (ProfileSlot slot in tab.slots)
        {
            if (slot.slotType == type)
            {
                return slot;
            }
        }
        return null;
    }

    void LoadConfiguredRobotItems(SlotsWindow tab, RobotConfiguration robotItems)
    {
        // The device's third rune is set first, so that the cards it allows pass the rune check.
        SlotTypes deviceSlot = robotItems.GetDeviceCardSlot();
        if (deviceSlot != SlotTypes.NONE)
        {
            RobotThirdRune(robotItems.GetCard(deviceSlot), true);
        }

        // Each non-empty id in the configuration is placed into the slot of the matching type;
        // this field-to-slot mapping must agree with ProfileSlot.SetPersistentProfileItem so that
        // saved ids load back into the same slots.
        if (!string.IsNullOrEmpty(robotItems.HeadCardID))
        {
            InventoryItemsManager.Instance.ChangeItemToSlot(robotItems.HeadCardID, GetVisualSlotByType(tab, SlotTypes.HEAD));
        }

        if (!string.IsNullOrEmpty(robotItems.ChestCardID))
        {
            InventoryItemsManager.Instance.ChangeItemToSlot(robotItems.ChestCardID, GetVisualSlotByType(tab, SlotTypes.CHEST));
        }

        if (!string.IsNullOrEmpty(robotItems.RightWeaponCardID))
        {
            InventoryItemsManager.Instance.ChangeItemToSlot(robotItems.RightWeaponCardID, GetVisualSlotByType(tab, SlotTypes.WEAPON_RIGHT));
        }

        if (!string.IsNullOrEmpty(robotItems.LeftWeaponCardID))
        {
            InventoryItemsManager.Instance.ChangeItemToSlot(robotItems.LeftWeaponCardID, GetVisualSlotByType(tab, SlotTypes.WEAPON_LEFT));
        }

        if (!string.IsNullOrEmpty(robotItems.RightArmCardID))
        {
            InventoryItemsManager.Instance.ChangeItemToSlot(robotItems.RightArmCardID, GetVisualSlotByType(tab, SlotTypes.ARM_RIGHT));
        }

        if (!string.IsNullOrEmpty(robotItems.LeftArmCardID))
        {
            InventoryItemsManager.Instance.ChangeItemToSlot(robotItems.LeftArmCardID, GetVisualSlotByType(tab, SlotTypes.ARM_LEFT));
        }

        if (!string.IsNullOrEmpty(robotItems.RightRingCardID))
        {
            InventoryItemsManager.Instance.ChangeItemToSlot(robotItems.RightRingCardID, GetVisualSlotByType(tab, SlotTypes.RING_RIGHT));
        }

        if (!string.IsNullOrEmpty(robotItems.LeftRingCardID))
        {
            InventoryItemsManager.Instance.ChangeItemToSlot(robotItems.LeftRingCardID, GetVisualSlotByType(tab, SlotTypes.RING_LEFT));
        }

        if (!string.IsNullOrEmpty(robotItems.LegsCardID))
        {
            InventoryItemsManager.Instance.ChangeItemToSlot(robotItems.LegsCardID, GetVisualSlotByType(tab, SlotTypes.LEGS));
        }
    }

    void LoadConfiguredBackpackItems(SlotsWindow tab)
    {
        // Backpack entry i goes to slot i, the same index ProfileSlot uses when saving; exactly
        // six entries are read, so both Backpack and the window's slots need at least six.
        for (int i = 0; i < 6; i++)
        {
            if (!string.IsNullOrEmpty(UserProfile.Backpack[i]))
            {
                InventoryItemsManager.Instance.ChangeItemToSlot(UserProfile.Backpack[i], tab.slots[i]);
            }
        }
    }

    /// <summary>
    /// Card ids 1501 to 1521 each set one third rune, in a fixed order. Any other id, or equip
    /// false, clears the rune and hides its frame.
    /// </summary>
    public void RobotThirdRune(InventoryCard iCard, bool equip)
    {
        // Acts on the robot at currentRobotIndex, which is why LoadConfiguredItemsFromInventory
        // moves that index to each robot before loading its cards.
        RobotProperties currentRobot = playerRobotsList[currentRobotIndex];
        // iCard is read even when equip is false, so it must not be null.
        int id = iCard.TypeId;

        if (equip == true && id >= 1501 && id <= 1521){ // button equip
            runeThirdFrame.gameObject.SetActive(equip);

            // For id 1505 the frame shows the ice sprite, Rune_Third becomes Runes.Ice, and the
            // tooltip term below is built from that rune.
            switch(id)
            {
                case 1501: runeThirdFrame.sprite2D = RunesList.Instance.fire; currentRobot.Rune_Third = Runes.Fire; break;
                case 1502: runeThirdFrame.sprite2D = RunesList.Instance.water; currentRobot.Rune_Third = Runes.Water; break;
                case 1503: runeThirdFrame.sprite2D = RunesList.Instance.thunder; currentRobot.Rune_Third = Runes.Thunder; break;
                case 1504: runeThirdFrame.sprite2D = RunesList.Instance.biomecha; currentRobot.Rune_Third = Runes.Biomecha; break;
                case 1505: runeThirdFrame.sprite2D = RunesList.Instance.ice; currentRobot.Rune_Third = Runes.Ice; break;
                case 1506: runeThirdFrame.sprite2D = RunesList.Instance.warrior; currentRobot.Rune_Third = Runes.Warrior; break;
                case 1507: runeThirdFrame.sprite2D = RunesList.Instance.virus; currentRobot.Rune_Third = Runes.Virus; break;
                case 1508: runeThirdFrame.sprite2D = RunesList.Instance.earth; currentRobot.Rune_Third = Runes.Earth; break;
                case 1509: runeThirdFrame.sprite2D = RunesList.Instance.wind; currentRobot.Rune_Third = Runes.Wind; break;
                case 1510: runeThirdFrame.sprite2D = RunesList.Instance.shadow; currentRobot.Rune_Third = Runes.Shadow; break;
                case 1511: runeThirdFrame.sprite2D = RunesList.Instance.beast; currentRobot.Rune_Third = Runes.Beast; break;
                case 1512: runeThirdFrame.sprite2D = RunesList.Instance.crystal; currentRobot.Rune_Third = Runes.Crystal; break;
                case 1513: runeThirdFrame.sprite2D = RunesList.Instance.ether; currentRobot.Rune_Third = Runes.Ether; break;
                case 1514: runeThirdFrame.sprite2D = RunesList.Instance.knight; currentRobot.Rune_Third = Runes.Knight; break;
                case 1515: runeThirdFrame.sprite2D = RunesList.Instance._light; currentRobot.Rune_Third = Runes.Light; break;
                case 1516: runeThirdFrame.sprite2D = RunesList.Instance.aegis; currentRobot.Rune_Third = Runes.Aegis; break;
                case 1517: runeThirdFrame.sprite2D = RunesList.Instance.sound; currentRobot.Rune_Third = Runes.Sound; break;
                case 1518: runeThirdFrame.sprite2D = RunesList.Instance.mechadruid; currentRobot.Rune_Third = Runes.Mechadruid; break;
                case 1519: runeThirdFrame.sprite2D = RunesList.Instance.arcane; currentRobot.Rune_Third = Runes.Arcane; break;
                case 1520: runeThirdFrame.sprite2D = RunesList.Instance.vaccine; currentRobot.Rune_Third = Runes.Vaccine; break;
                case 1521: runeThirdFrame.sprite2D = RunesList.Instance.cosmic; currentRobot.Rune_Third = Runes.Cosmic; break;
            }
            string term = "Rune_" + currentRobot.Rune_Third.ToString().ToPascalCase();
            runeThirdFrame.GetComponent<InfoController>().tooltip.GetComponent<CommonTooltip>().title_label.GetComponent<I2.Loc.Localize>().SetTerm(term);
            runeThirdFrame.GetComponent<InfoController>().tooltip.GetComponent<CommonTooltip>().title_label.text = I2.Loc.ScriptLocalization.Get(term);
        }
        else
        {
            runeThirdFrame.gameObject.SetActive(false);
            // Rune_Third is set to None on the playerRobotsList object, so a later SetRobotDetails
            // also keeps the third frame hidden.
            currentRobot.Rune_Third = Runes.None;
        }
    }

    /// <summary>
    /// Returns the item in the first occupied slot of the current robot whose card's main rune
    /// equals the given rune, or null.
    /// </summary>
    public InventoryItem GetCardSameRune(Runes thirdRune)
    {
        foreach (ProfileSlot slot in Instance.GetCurrentRobotTab().slots)
        {
            if (slot.IsOcuppied && slot.InventoryCard.TypeProperties.RuneMain == thirdRune)
            {
				return slot.inventoryItem;
            }
        }

        return null;
    }
}
