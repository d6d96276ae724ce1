/*
 * Drives one inventory card icon through three states: in the scroll view grid, being dragged
 * under the cursor, and placed in a profile or backpack slot. Clicks, double clicks and NGUI drag
 * events set the click flags and choose a move. SetItemInScrollview, SetItemInDragMode and
 * SetItemInProfileSlot then reparent the object, tween its position and size, and reset those
 * flags when the tween finishes. Items that share a type and slot form a group led by one visible
 * item, which the drag code draws members from and returns them to. The shared card window and its
 * equip, remove and details buttons are rebound to whichever item last showed its card.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using I2.Loc;

public class InventoryItem : MonoBehaviour
{
    #region Private Variables

    //Tween
    private float movingAnimTime = 0.5f;
    private float inScrollviewAnimTime = 0.2f;
    /// <summary>
    /// Local position to tween back to when the item returns to the grid; it is captured when the
    /// item leaves the scroll view.
    /// </summary>
    private Vector3 origPositionInScrollview;
    private Vector2 inSlot_Scale = new Vector2(80f, 80f);
    private Vector2 inScroll_Scale = new Vector2(50f, 50f);
    private Vector2 outScrollViewScale = new Vector2(80f, 80f);
    //Click
    private bool doubleClicked;
    private bool dragClicked;
    //Refs
    private int originalDepth;
    /// <summary>
    /// Cached by InitializeVariables, so SetInfos must run before any move, tween or usability
    /// update uses it.
    /// </summary>
    private UIWidget myWidget;

    //Card
    private Card myCard;
    private bool isDetailsActive;
    #endregion


    #region Customizable Variables

    public GameObject detailsSelector;
    public GameObject iconSelecttor;
    public States state;
    public States lastState;
    public AnimationCurve animCurve;

    public bool wasSimpleClicked;

    //Item Image
    public UI2DSprite iconFrame;

    //Item Details without card
    public GameObject detailsParent;
    public UILabel itemNameLabel;
    public UILabel itemDescLabel;
    public UILabel itemInfoLabel;
    public UILabel itemPowerLabel;
    public UILabel itemLuckyLabel;

    public enum States
    {
        IN_SCROLLVIEW,
        IN_DRAG_MODE,
        IN_PROFILE_SLOT,
    }

    #endregion


    #region Properties

    public CardProperties myItemProperties { get; set; }
    public InventoryCard myInventoryCard { get; set; }

    //NGUI Drag And Drop
    public List<InventoryItem> _itemGroup;
    /// <summary>
    /// Only the group's first item fills this list; the getter creates an empty list on demand, so
    /// callers never see null.
    /// </summary>
    public List<InventoryItem> ItemGroup
    {
        get
        {
            if (_itemGroup == null)
                _itemGroup = new List<InventoryItem>();

            return _itemGroup;
        }
        set
        {
            if (_itemGroup == null)
                _itemGroup = new List<InventoryItem>();

            _itemGroup = value;
        }
    }

    private InventoryItem _myFirstInventoryItem;
    public InventoryItem MyFirstInventoryItem
    {
        get { return _myFirstInventoryItem; }
        set
        {
            _myFirstInventoryItem = value;
        }
    }

    public bool IsFirstItem
    {
        // True only for the group head, whose MyFirstInventoryItem points at itself; ungrouped
        // items, whose reference is null, are not first.
        get { return MyFirstInventoryItem != null && MyFirstInventoryItem == this; }
    }

    private InventoryItem currentDraggingItem;

    public void UpdateItemTexts()
    {
        // The head shows the group size, so a group of three "Bolt" cards reads "3x Bolt"; a
        // single card shows only its name.
        if (ItemGroup.Count > 1)
        {
            itemNameLabel.text = string.Format("{0}x {1}", ItemGroup.Count, myItemProperties.Name);
        }
        else
        {
            itemNameLabel.text = myItemProperties.Name;
        }
    }

    private bool _canEquipThisCard = true;
    public void UpdateUsability()
    {
        // DEVICE cards are usable only while the robot holds no device. RING, WEAPON and SKILL
        // cards are usable only if no identical card is equipped. Every other type stays usable.
        switch (myInventoryCard.TypeProperties.Type)
        {
            default:
                _canEquipThisCard = true;
                break;
            case CardTypes.DEVICE:
                _canEquipThisCard = !ProfileSlotsManager.Instance.RobotContainsDeviceCard;
                break;
            case CardTypes.RING:
            case CardTypes.WEAPON:
            case CardTypes.SKILL:
                _canEquipThisCard = ProfileSlotsManager.Instance.GetSameCard(myInventoryCard) == null;
                break;
        }

        // An item that cannot be equipped is drawn at half opacity, and its hint switches from
        // equipping to removing.
        myWidget.alpha = _canEquipThisCard ? 1f : 0.5f;
        itemInfoLabel.text = _canEquipThisCard ? ScriptLocalization.Get("Click_twice_to_equip") : ScriptLocalization.Get("Click_twice_to_remove");
    }

    public void SetInfos(InventoryCard iCard)
    {
        // Runs first so the widget and original icon depth are cached before anything else touches
        // them.
        InitializeVariables();

        myInventoryCard = iCard;
        myItemProperties = DatabaseList.Instance.itemsDatabase.GetItemByID(myInventoryCard.TypeId);

        //Icone
        iconFrame.sprite2D = myItemProperties.Icon;

        //Name
        itemNameLabel.text = myItemProperties.Name;

        switch (myInventoryCard.TypeProperties.Type)
        {
            case CardTypes.ITEM:
                // ITEM cards are labelled by their role and SKILL cards by their slot, with both
                // arm slots collapsing to one "Arm" label.
                itemDescLabel.text = ScriptLocalization.Get(myInventoryCard.TypeProperties.Role.ToString().UPPER_CASEtoSentence());
                break;
            case CardTypes.SKILL:
                if (myInventoryCard.Slot == SlotTypes.ARM_RIGHT || myInventoryCard.Slot == SlotTypes.ARM_LEFT)
                {
                    itemDescLabel.text = ScriptLocalization.Get("Arm");
                }
                else
                {
                    itemDescLabel.text = ScriptLocalization.Get(myInventoryCard.Slot.ToString().UPPER_CASEtoSentence());
                }
                break;
            case CardTypes.RING:
                itemDescLabel.text = ScriptLocalization.Get("Ring");
                break;
            case CardTypes.WEAPON:
                itemDescLabel.text = ScriptLocalization.Get("Weapon");
                break;
            case CardTypes.DEVICE:
                itemDescLabel.text = ScriptLocalization.Get("Device");
                break;
        }

        //Poder
        if (myItemProperties.SkillBase > 0)
        {
            itemPowerLabel.text = ScriptLocalization.Get("Power") + ": " + myItemProperties.SkillBase.ToString();
        }
        else
        {
            itemPowerLabel.gameObject.SetActive(false);
        }

        //Sorte
        if (myItemProperties.SkillAccuracy > 0)
        {
            itemLuckyLabel.text = ScriptLocalization.Get("ItemLucky") + ": " + myItemProperties.SkillAccuracy.ToString();
        }
        else
        {
            itemLuckyLabel.gameObject.SetActive(false);
        }

        //Name
        name = string.Format("Item - Name: [{0}] - UniqueID: [{1}] - CardID: [{2}]", myItemProperties.Name, myInventoryCard.Id, myInventoryCard.TypeId);
        // Fits the collider around the icon plus its detail labels, since the item starts in the
        // scroll view with details visible.
        RecalculateColliderBounds(gameObject);

        // Tells OnItemSelected to highlight the details row instead of the icon frame.
        isDetailsActive = true;
    }


    private void InitializeVariables()
    {
        myWidget = GetComponent<UIWidget>();
        originalDepth = iconFrame.depth;
        detailsSelector.SetActive(false);
        iconSelecttor.SetActive(false);
    }

    //Move to cursor when in "In Drag Mode"
    private void Update()
    {
        // Only drag mode moves the item; it is placed at the raw mouse coordinates each frame with
        // z forced to 0.
        switch (state)
        {
            case States.IN_DRAG_MODE:
                Vector2 mousePosition = Utilities.GetMousePosition();

                transform.localPosition = new Vector3(mousePosition.x, mousePosition.y, 0);
                break;
        }
    }

    private void SetCardActive(bool value)
    {
        // The card view is created once and then only shown or hidden on later calls.
        if (myCard == null)
        {
            myCard = PrefabsInstantiator.Instance.NewCard_InventoryCard(myInventoryCard, true);
            myCard.transform.SetParent(InventoryItemsManager.Instance.cardWindowOffset);
            myCard.transform.Reset();
        }

        myCard.gameObject.SetActive(value);

        //Anim
        if (value)
        {
            iTween.ScaleFrom(myCard.gameObject, Vector3.one * 0.9f, 0.5f);
            TweenAlpha tween = UITweener.Begin<TweenAlpha>(myCard.gameObject, 0.5f);
            tween.from = 0f;
            tween.to = 1f;
        }

        // The three buttons are shared by all items. The equip button needs the card usable, the
        // item in the grid and CanEquip true; the remove button needs the item in a slot.
        InventorySceneManager.Instance.cardDetailsButton.SetActive(value);
        InventorySceneManager.Instance.cardEquipButton.SetActive(_canEquipThisCard && value && state == States.IN_SCROLLVIEW && CanEquip);
        InventorySceneManager.Instance.cardRemoveButton.SetActive(value && state == States.IN_PROFILE_SLOT);

        // Assigning onClick replaces any earlier handler, so the buttons always act on the last
        // item that passed through here.
        UIEventListener.Get(InventorySceneManager.Instance.cardDetailsButton).onClick = delegate (GameObject go)
        {
            InventorySceneManager.Instance.cardDetailsPopup.Open(myInventoryCard, false);
        };
        UIEventListener.Get(InventorySceneManager.Instance.cardEquipButton).onClick = delegate (GameObject go)
        {
            AutoSetItemInProfileSlot();
        };
        UIEventListener.Get(InventorySceneManager.Instance.cardRemoveButton).onClick = delegate (GameObject go)
        {
            AutoSetItemInScrollview();
        };
    }

    public void OnItemUnselected()
    {
        detailsSelector.SetActive(false);
        iconSelecttor.SetActive(false);

        SetCardActive(false);
    }

    public void OnItemSelected()
    {
        //Update Event
        InventoryItemsManager.Instance.SetItemSelected(this);

        // Highlights the details row while in the grid and the icon frame once placed in a slot.
        detailsSelector.SetActive(isDetailsActive);
        iconSelecttor.SetActive(!isDetailsActive);

        SetCardActive(true);
    }


    private void OnItemReleased()
    {
        // Only a real drag is resolved; releases in any other state are ignored.
        if (state != States.IN_DRAG_MODE)
            return;

        //1. Check if this item was released on the ScrollView
        Vector2 mousePosition = Utilities.GetMousePosition();

        InventoryCard iCard = myInventoryCard;
        // A device dropped while the robot already has one goes straight back to the grid, without
        // hit-testing any slot.
        if (iCard.TypeProperties.Type == CardTypes.DEVICE && ProfileSlotsManager.Instance.RobotContainsDeviceCard)
        {
            SetItemInScrollview();
            return;
        }

        //2a. Check if this item was released on the ProfileSlots
        foreach (ProfileSlot slot in ProfileSlotsManager.Instance.GetCurrentRobotTab().slots)
        {
            bool isUnderCursor = GetWidgetRect(slot.GetComponent<UIWidget>()).Contains(mousePosition);
            bool isDroppableWidget = false;

            switch (iCard.TypeProperties.Type)
            {
                case CardTypes.SKILL:
                    switch (iCard.Slot)
                    {
                        default:
                            isDroppableWidget = slot.slotType == iCard.Slot;
                            break;
                        case SlotTypes.ARM_RIGHT:
                        case SlotTypes.ARM_LEFT:
                            // Arm skills fit either arm slot; other skills need a slot of exactly
                            // their own type.
                            isDroppableWidget = slot.slotType == SlotTypes.ARM_RIGHT || slot.slotType == SlotTypes.ARM_LEFT;
                            break;
                    }
                    break;
                case CardTypes.RING:
                    isDroppableWidget = slot.slotType == SlotTypes.RING_RIGHT || slot.slotType == SlotTypes.RING_LEFT;
                    break;
                case CardTypes.WEAPON:
                    isDroppableWidget = slot.slotType == SlotTypes.WEAPON_RIGHT || slot.slotType == SlotTypes.WEAPON_LEFT;
                    break;
                case CardTypes.DEVICE:
                    isDroppableWidget = slot.slotType == SlotTypes.HEAD ||
                             slot.slotType == SlotTypes.CHEST ||
                             slot.slotType == SlotTypes.LEGS ||
                             slot.slotType == SlotTypes.ARM_RIGHT ||
                             slot.slotType == SlotTypes.ARM_LEFT;

                    ProfileSlotsManager.Instance.RobotThirdRune(iCard, true);
                    break;
            }

            if (isUnderCursor && isDroppableWidget && !slot.IsOcuppied && CanEquip)
            {
                SetItemInProfileSlot(slot, false);
                return;
            }
        }

        //2b. Check if this item was released on the BACKPACK ProfileSlots
        foreach (ProfileSlot slot in ProfileSlotsManager.Instance.backpackSlotsWindow.slots)
        {
            bool isUnderCursor = GetWidgetRect(slot.GetComponent<UIWidget>()).Contains(mousePosition);
            bool isDroppableWidget = iCard.TypeProperties.Type == CardTypes.ITEM;

            if (isUnderCursor && isDroppableWidget && !slot.IsOcuppied)
            {
                SetItemInProfileSlot(slot, false);
                return;
            }
        }

        //3. Send it back to the ScrollView
        SetItemInScrollview();
    }

    public bool CanEquip
    {
        get
        {
            try
            {
                InventoryCard iCard = myInventoryCard;

                // Cards bound to a backpack slot type are always allowed.
                if (iCard.Slot.ToString().Contains("BACKPACK"))
                    return true;

                RobotProperties pRobot = ProfileSlotsManager.Instance.
                    playerRobotsList[ProfileSlotsManager.Instance.currentRobotIndex];

                // A card fits when it has no main rune, carries Guardian or Mystery, or shares a
                // rune with the current robot. Because && binds tighter than ||, the check that
                // Rune_Third is not None applies only to the last comparison.
                return iCard.TypeProperties.RuneMain == Runes.None ||
                       iCard.TypeProperties.RuneMain == Runes.Guardian ||
                       iCard.TypeProperties.RuneSecondary == Runes.Guardian ||
                       iCard.TypeProperties.RuneMain == Runes.Mystery ||
                       iCard.TypeProperties.RuneSecondary == Runes.Mystery ||
                       iCard.TypeProperties.RuneMain == pRobot.Rune_Main ||
                       iCard.TypeProperties.RuneMain == pRobot.Rune_Secondary ||
                       iCard.TypeProperties.RuneSecondary == pRobot.Rune_Main ||
                       iCard.TypeProperties.RuneSecondary == pRobot.Rune_Secondary ||
                       iCard.TypeProperties.RuneMain == pRobot.Rune_Third ||
                       iCard.TypeProperties.RuneSecondary == pRobot.Rune_Third && pRobot.Rune_Third != Runes.None;
            }
            catch
            {
                // Any exception while reading the card or the robot list makes the card count as
                // not equippable.
                return false;
            }
        }
    }

    private Rect GetWidgetRect(UIWidget widget)
    {
        // Builds a rect centered on the widget's local position. A widget at (100, 40) sized 80x80
        // gives x 60, y 0, w 80, h 80. Odd sizes lose half a unit to integer division.
        return new Rect(
            widget.transform.localPosition.x - widget.width / 2,
            widget.transform.localPosition.y - widget.height / 2,
            widget.width,
            widget.height);
    }


    //Single Click
    private IEnumerator OnSimpleClick_Routine()
    {
        switch (state)
        {
            case States.IN_SCROLLVIEW:
            case States.IN_PROFILE_SLOT:
                // Waits 0.4 s for a second click. With none, it clears wasSimpleClicked so the
                // next single click is accepted again. After a double click the flag stays set
                // until a move finishes.
                yield return new WaitForSeconds(0.4f);

                if (!doubleClicked)
                {
                    wasSimpleClicked = false;
                }
                else
                {
                    yield break;
                }

                break;
        }

        yield return null;
    }

    //Double Click
    private void OnDoubleClick_Routine()
    {
        switch (state)
        {
            case States.IN_SCROLLVIEW:
                doubleClicked = false;
                wasSimpleClicked = false;

                // A second double click on a card that is already equipped takes the equipped copy
                // off, except for ITEM cards.
                if (_canEquipThisCard)
                {
                    AutoSetItemInProfileSlot();
                }
                else if (myInventoryCard.TypeProperties.Type != CardTypes.ITEM)
                {
                    InventoryItem equippedItem = ProfileSlotsManager.Instance.GetSameCard(myInventoryCard);
                    if (equippedItem != null)
                    {
                        equippedItem.AutoSetItemInScrollview();
                    }
                }
                break;
            case States.IN_PROFILE_SLOT:
                SetItemInScrollview();
                break;
        }
    }


    //NGUI Drag and Drop
    public void OnClick()
    {
        // If a drag is still flagged when the click arrives, the click completes that drag instead
        // of selecting the item.
        if (dragClicked)
        {
            OnDragEnd();
            return;
        }

        if (dragClicked || wasSimpleClicked)
            return;

        // Blocks further single clicks and drag starts until the 0.4 s routine or a finished move
        // clears the flag.
        wasSimpleClicked = true;
        OnItemSelected();

        StartCoroutine(OnSimpleClick_Routine());
    }

    private void OnDoubleClick()
    {
        // Ignored while dragging or while a drag or double click is already being handled.
        if (dragClicked || doubleClicked || state == States.IN_DRAG_MODE)
            return;

        doubleClicked = true;
        OnItemSelected();

        OnDoubleClick_Routine();
    }

    private void OnDragStart()
    {
        // A drag cannot begin while a click is still pending.
        if (wasSimpleClicked || doubleClicked)
            return;

        dragClicked = true;
        OnItemSelected();

        // An ungrouped item, or the last member of a group, drags itself. Otherwise the group's
        // last member is shown and dragged, and this head stays in the grid.
        if (ItemGroup.Count == 0 || ItemGroup[ItemGroup.Count - 1] == this)
        {
            //Enter in Drag mode, and stay with this drag element
            SetItemInDragMode();
        }
        else
        {
            //Get last action item
            currentDraggingItem = ItemGroup[ItemGroup.Count - 1];

            //Set him active (NGUI turned him off)
            currentDraggingItem.gameObject.SetActive(true);

            //Update NGUI Drag pointer
            currentDraggingItem.dragClicked = true;

            //Set him in drag mode
            currentDraggingItem.SetItemInDragMode();

            //Update Item Texts
            UpdateItemTexts();

            //Update Buttons Events
            UpdateUsability();
        }
    }

    private void OnDrag(Vector2 delta)
    {
    }

    private void OnDragEnd()
    {
        //Check if drag was clicked
        if (dragClicked)
        {
            // This branch mirrors OnDragStart, so the item that was actually dragged is the one
            // released.
            if (ItemGroup.Count == 0 || ItemGroup[ItemGroup.Count - 1] == this)
            {
                //Drag this element
                OnItemReleased();
            }
            else
            {
                currentDraggingItem.OnItemReleased();
                currentDraggingItem = null;

                //Update Item Texts
                UpdateItemTexts();

                //Update Buttons Events
                UpdateUsability();
            }

            //Disable dragClick
            dragClicked = false;
        }
    }

    public void AutoSetItemInScrollview()
    {
        // Moves the item back and then clears its highlight and hides the shared card window.
        SetItemInScrollview();
        OnItemUnselected();
    }

    public void AutoSetItemInProfileSlot()
    {
        ProfileSlot pSlot = null;
        switch (myInventoryCard.TypeProperties.Type)
        {
            case CardTypes.ITEM:
                // The first free backpack slot is chosen for ITEM cards; other types take the
                // first free robot slot of a matching kind.
                pSlot = ProfileSlotsManager.Instance.backpackSlotsWindow.slots.ToList().Find(slot => !slot.IsOcuppied);
                break;
            case CardTypes.SKILL:
                switch (myInventoryCard.Slot)
                {
                    default:
                        pSlot = ProfileSlotsManager.Instance.GetCurrentRobotTab().slots.ToList().Find(slot => !slot.IsOcuppied && slot.slotType == myInventoryCard.Slot);
                        break;
                    case SlotTypes.ARM_RIGHT:
                    case SlotTypes.ARM_LEFT:
                        pSlot = ProfileSlotsManager.Instance.GetCurrentRobotTab().slots.ToList().Find(slot => !slot.IsOcuppied && (slot.slotType == SlotTypes.ARM_RIGHT || slot.slotType == SlotTypes.ARM_LEFT));
                        break;
                }
                break;
            case CardTypes.RING:
                pSlot = ProfileSlotsManager.Instance.GetCurrentRobotTab().slots.ToList().Find(slot => !slot.IsOcuppied && (slot.slotType == SlotTypes.RING_RIGHT || slot.slotType == SlotTypes.RING_LEFT));
                break;
            case CardTypes.WEAPON:
                pSlot = ProfileSlotsManager.Instance.GetCurrentRobotTab().slots.ToList().Find(slot => !slot.IsOcuppied && (slot.slotType == SlotTypes.WEAPON_RIGHT || slot.slotType == SlotTypes.WEAPON_LEFT));
                break;
            case CardTypes.DEVICE:
                // For a device the third rune is set before the slot search and the CanEquip
                // check, and the else branch below clears it again.
                ProfileSlotsManager.Instance.RobotThirdRune(myInventoryCard, true);
                pSlot = ProfileSlotsManager.Instance.GetCurrentRobotTab().slots.ToList().Find(slot => !slot.IsOcuppied && (slot.slotType == SlotTypes.HEAD || slot.slotType == SlotTypes.CHEST || slot.slotType == SlotTypes.LEGS || slot.slotType == SlotTypes.ARM_RIGHT || slot.slotType == SlotTypes.ARM_LEFT));
                break;
            default:
                break;
        }

        if (pSlot != null && CanEquip)
        {
            SetItemInProfileSlot(pSlot, false);

            // Shows the card again so the buttons switch to their in-slot state.
            SetCardActive(true);
        }
        else if (myInventoryCard.TypeProperties.Type == CardTypes.DEVICE)
        {
            // The device was not equipped, so the third rune set above is taken back.
            ProfileSlotsManager.Instance.RobotThirdRune(myInventoryCard, false);
        }
    }

    public void SetItemInScrollview()
    {
        lastState = state;
        state = States.IN_SCROLLVIEW;

        // The old slot must be cleared before reparenting, since it is found through the current
        // parent.
        if (lastState == States.IN_PROFILE_SLOT)
        {
            transform.parent.GetComponent<ProfileSlot>().RemoveItem();
        }

        RemoveThirdRune();

        // Set parent to this grid
        transform.parent = InventoryItemsManager.Instance.itemsTable.transform;

        SetItemDetailsActive(true, inScrollviewAnimTime);

        // Returns to the stored grid position at the smaller 50x50 scroll view size over 0.2 s.
        TweenPosition tPosition = TweenPosition.Begin(gameObject, inScrollviewAnimTime, origPositionInScrollview);
        TweenWidth tWidth = TweenWidth.Begin(myWidget, inScrollviewAnimTime, (int)inScroll_Scale.x);
        TweenHeight.Begin(myWidget, inScrollviewAnimTime, (int)inScroll_Scale.y);

        EventDelegate.Add(tPosition.onFinished, delegate
        {
            //Disable clicked flags
            wasSimpleClicked = false;
            doubleClicked = false;

            //Set original depth
            iconFrame.depth = originalDepth;

            //Update every child panel
            UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
            foreach (UIWidget widget in widgets)
            {
                widget.ParentHasChanged();
            }

            // An item that no longer fits the active filter is hidden once it lands.
            if (!FilterManager.Instance.IsSlotAndFilterCompatible(myInventoryCard.Slot, FilterManager.Instance.currentFilterType))
            {
                gameObject.SetActive(false);
            }

            // A dragged group member that returned to the grid rejoins the head's group, so the
            // head can hand it out again.
            if (currentDraggingItem != null && currentDraggingItem != this && !ItemGroup.Contains(currentDraggingItem))
            {
                ItemGroup.Add(currentDraggingItem);
            }

            //Update filter
            FilterManager.Instance.UpdateFilter(false);
        }, true);

        // The collider is resized only after the width tween ends, so it matches the final size.
        EventDelegate.Add(tWidth.onFinished, delegate
        {
            //Recalculate collider area
            myWidget.ResizeCollider();
        }, true);
    }

    private void RemoveThirdRune()
    {
        // Only type IDs from 1501 to 1521 inclusive take part in the third-rune cleanup; every
        // other card, and a device sent back while the robot still holds another device, returns
        // before any equipped card is touched.
        if (myInventoryCard.TypeId < 1501 || myInventoryCard.TypeId > 1521 || ProfileSlotsManager.Instance.RobotContainsDeviceCard)
            return;

        RobotProperties pRobot =
                    ProfileSlotsManager.Instance.
                        playerRobotsList[ProfileSlotsManager.Instance.currentRobotIndex];

        InventoryItem card;
        do
        {
            // Returns every equipped card that shares the robot's third rune to the grid, one per
            // pass, until none is left, and then clears the rune.
            card = ProfileSlotsManager.Instance.GetCardSameRune(pRobot.Rune_Third);
            if (card != null)
            {
                card.AutoSetItemInScrollview();
            }
        }
        while (card != null);
        ProfileSlotsManager.Instance.RobotThirdRune(myInventoryCard, false);
    }

    private void SetItemInDragMode()
    {
        lastState = state;
        state = States.IN_DRAG_MODE;

        // Raises the icon above the rest of the UI while it moves.
        iconFrame.depth = 200;

        if (lastState == States.IN_PROFILE_SLOT)
        {
            transform.parent.GetComponent<ProfileSlot>().RemoveItem();
        }

        if (lastState == States.IN_SCROLLVIEW)
        {
            // A dragged item returns to the head's position, so a group member that came out of a
            // hidden slot goes back where the group is shown.
            origPositionInScrollview = MyFirstInventoryItem.transform.localPosition;
            SetItemDetailsActive(false, movingAnimTime);
        }

        // Set parent to this grid
        transform.parent = ScreenResolutionParent.Instance.transform;

        //Update every child panel
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
        foreach (UIWidget widget in widgets)
        {
            widget.ParentHasChanged();
        }

        TweenWidth tWidth = TweenWidth.Begin(myWidget, inScrollviewAnimTime, (int)outScrollViewScale.x);
        TweenHeight.Begin(myWidget, inScrollviewAnimTime, (int)outScrollViewScale.y);

        // Pulling out the group's last member refreshes the filter so the grid layout updates.
        if (ItemGroup.Count > 0 && ItemGroup[ItemGroup.Count - 1] == this)
        {
            //Update filter
            FilterManager.Instance.UpdateFilter(false);
        }

        EventDelegate.Add(tWidth.onFinished, delegate
        {
            //Recalculate collider area
            myWidget.ResizeCollider();

        }, true);
    }


    public void SetItemInProfileSlot(ProfileSlot profileSlot, bool withAnim = true)
    {
        lastState = state;
        state = States.IN_PROFILE_SLOT;

        // Without animation the tweens still run, but over 0.01 s, which is effectively instant.
        float timeFinal = withAnim ? movingAnimTime : 0.01f;

        // Items arriving by click or code get a scale tween shaped by animCurve; dragged items
        // skip it.
        if (lastState != States.IN_DRAG_MODE)
        {
            TweenScale tScale = TweenScale.Begin(gameObject, timeFinal, Vector3.one * 5f);
            tScale.animationCurve = animCurve;
        }

        if (lastState == States.IN_SCROLLVIEW)
        {
            origPositionInScrollview = transform.localPosition;
            // Details fade over the move time only when dragging; otherwise they vanish at once.
            SetItemDetailsActive(false, dragClicked ? timeFinal : 0f);
        }
        else
        {
            // Arrivals from drag mode or another slot play the sound immediately; grid arrivals
            // play it when the move ends.
            GetComponent<AudioSource>().Play();
        }

        iconFrame.depth = 200;

        // The slot registers the item before reparenting, and the item is then centered in the
        // slot at 80x80.
        profileSlot.AddItem(this);
        transform.parent = profileSlot.transform;

        //Update every child panel
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
        foreach (UIWidget widget in widgets)
        {
            widget.ParentHasChanged();
        }

        TweenPosition tPosition = TweenPosition.Begin(gameObject, timeFinal, Vector3.zero);
        TweenWidth tWidth = TweenWidth.Begin(myWidget, timeFinal, (int)inSlot_Scale.x);
        TweenHeight.Begin(myWidget, timeFinal, (int)inSlot_Scale.y);

        // Captured now because OnDragEnd clears dragClicked right after the release, before this
        // tween finishes.
        bool canPlaySound = dragClicked;

        EventDelegate.Add(tPosition.onFinished, delegate
        {
            if (canPlaySound && lastState == States.IN_SCROLLVIEW)
            {
                GetComponent<AudioSource>().Play();
            }

            doubleClicked = false;
            wasSimpleClicked = false;

            // A group member placed in a slot leaves the head's group.
            if (currentDraggingItem != null && currentDraggingItem != this)
            {
                ItemGroup.Remove(currentDraggingItem);
            }

            //Update Filter
            FilterManager.Instance.UpdateFilter(false);
        }, true);

        EventDelegate.Add(tWidth.onFinished, delegate
        {
            //Recalculate collider area
            myWidget.ResizeCollider();

        }, true);
    }


    private void SetItemDetailsActive(bool value, float animTime)
    {
        // Both fades wait half of animTime and then run for the other half; with 0.2 s the fade
        // starts at 0.1 s and ends at 0.2 s.
        isDetailsActive = value;
        if (value)
        {
            TweenAlpha tAlpha = UITweener.Begin<TweenAlpha>(detailsParent.gameObject, animTime / 2f);
            tAlpha.delay = animTime / 2f;
            tAlpha.from = 0;
            tAlpha.to = 1f;

            // Showing the details grows the collider to cover the labels; hiding them shrinks it
            // to the widget alone.
            RecalculateColliderBounds(gameObject);
        }
        else
        {
            TweenAlpha tAlpha = UITweener.Begin<TweenAlpha>(detailsParent.gameObject, animTime / 2f);
            tAlpha.delay = animTime / 2f;
            tAlpha.from = 1f;
            tAlpha.to = 0f;

            GetComponent<UIWidget>().ResizeCollider();

            EventDelegate.Add(tAlpha.onFinished, delegate
            {
            });
        }
    }


    public void RecalculateColliderBounds(GameObject go)
    {
        // Auto-resize is turned off so NGUI does not overwrite the custom bounds. With a null
        // object only that flag changes.
        GetComponent<UIWidget>().autoResizeBoxCollider = false;
        if (go != null)
        {
            BoxCollider2D col = go.GetComponent<BoxCollider2D>();
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform);

            // Fits the 2D box collider to the combined bounds of all widgets under the object,
            // relative to the object.
            col.offset = b.center;
            col.size = new Vector2(b.size.x, b.size.y);
        }
    }
    #endregion
}
