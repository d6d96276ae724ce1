/*
 * Runs the pack-opening scene. Unopened packs of the selected type go into FilteredPacks, and at
 * most two are handed to TrackManager and counted in packsAtScreen. OpenPack marks a pack opened,
 * locks the filters, refills the track and starts SubmitOpenPackRoutine. That routine loops four
 * animations during the server call, refreshes the profile, then builds one card object per
 * returned id for browsing with the left and right buttons. OnButtonDoneClick destroys those cards
 * and unlocks the filters. Tutorial hints are chained in while the step is 21.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class OpenPackSceneManager : MonoBehaviour
{
    public static OpenPackSceneManager Instance;

    public GameObject ResultProcessing;
    /// <summary>
    /// Seconds in one processing cycle. It sets the blink timing and the fixed wait after the
    /// server answers.
    /// </summary>
    const float processingTime = 4;
    public UILabel ProcessingLabel;
    public UI2DSprite CenterTitle;
    public UILabel CenterTitleLabel;
    public Sprite sptOffCenterTitle;
    public Sprite sptOnCenterTitle;

    public GameObject ResultFinished;
    public GameObject CardContainer;
    public GameObject ButtonLeft;
    public GameObject ButtonRight;
    public GameObject ButtonDone;

    /// <summary>
    /// Index into OpenedCards of the visible card; reset to 0 for each opened pack.
    /// </summary>
    private int selectedCardIndex;
    private List<GameObject> OpenedCards;

    public UILabel Tooltip;

    public GameObject FilterSkill;
    public GameObject FilterRobot;
    public GameObject FilterOdin;
    public GameObject FilterWeapon;
    /// <summary>
    /// True means the filter button reacts to a click. The selected filter's flag is false, so
    /// clicking it again does nothing, and all four are false while a pack is being opened.
    /// </summary>
    private bool filterSkillEnabled = true;
    private bool filterRobotEnabled = true;
    private bool filterOdinEnabled = true;
    private bool filterWeaponEnabled = true;

    /// <summary>
    /// The four processing loops check this only at the top of each cycle, so after it turns false
    /// each finishes its current cycle.
    /// </summary>
    private bool runAnimation;

    public DoorsManager Doors;
    public GameObject TrackContainer;
    public GameObject CenterContainer;
    public TrackManager TrackManager;
    private PackTypes selectedFilterType;
    /// <summary>
    /// Matching unopened packs not yet on the track; LoadFilteredPacks and OpenPack take packs from
    /// its front.
    /// </summary>
    public List<Pack> FilteredPacks;
    /// <summary>
    /// Packs opened during this visit, left out of the filtered list and the tooltip counts.
    /// Contains compares Pack references.
    /// </summary>
    private List<Pack> OpenedPacks;
    [HideInInspector]
    public int packsAtScreen;

    public AudioClip processing;
    /// <summary>
    /// The current tutorial hint; each tutorial coroutine hides it before creating the next.
    /// </summary>
    private TutorialMessage popup;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        FadeManager.FadeIn(1, Color.black);

        //Filtered Packs
        FilteredPacks = new List<Pack>();
        OpenedPacks = new List<Pack>();
        // OpenedPacks must exist first, because LoadFilteredPacks reads it.
        SelectFilter(PackTypes.Skill);

        // Only a step below 21 plays the first hint and saves 21 locally and on the server. The
        // later checks for exactly 21 keep firing on return visits until OnButtonBackClick raises
        // the step to 22.
        if (UserProfile.TutorialStep < 21)
        {
            UserProfile.TutorialStep = 21;

            ServerManager server = new ServerManager();
            StartCoroutine(server.SetTutorialStep(21));
            StartCoroutine(PlayTutorial1());
        }
    }

    public void OpenStore()
    {
        LoadLevelManager.LoadScene(true, "hub_stores", 0.5f);
    }

    private IEnumerator PlayTutorial1()
    {
        popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_49"), new Vector3(0, 0, 1));
        
        // The opening hint stays for six seconds before being replaced by an arrow hint.
        yield return new WaitForSeconds(6);
        popup.DisableMessage();
        popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_50"), new Vector3(-320, -245, 1));
        popup.ShowArrow = true;
    }

    /// <summary>
    /// Started when the Odin filter is chosen during the tutorial; it closes the previous hint, if
    /// this visit showed one, and shows two arrow hints.
    /// </summary>
    private IEnumerator PlayTutorial2()
    {
        if (popup != null)
            popup.DisableMessage();
        yield return new WaitForSeconds(2);

        popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_51"), new Vector3(52, -150, 1));
        popup.ShowArrow = true;      

        // Each arrow hint stays four seconds before the next replaces it.
        yield return new WaitForSeconds(4);
        popup.DisableMessage();

        popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_52"), new Vector3(-500, -245, 1));
        popup.Flip();
        popup.ShowArrow = true;
    }

    /// <summary>
    /// Started from OpenPack; closes the current hint and shows the next after two seconds.
    /// </summary>
    private IEnumerator PlayTutorial3()
    {
        if (popup != null)
            popup.DisableMessage();
        yield return new WaitForSeconds(2);
        popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_53"), new Vector3(0, 0, 1));
    }

    private IEnumerator PlayTutorial4()
    {
        popup.DisableMessage();

        popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_54"), new Vector3(14,-300,1));
        popup.Flip();
        popup.ShowArrow = true;

        yield return new WaitForSeconds(4);
        popup.DisableMessage();

        // No hint is visible for six seconds before the final one appears.
        yield return new WaitForSeconds(6);
        popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_55"), new Vector3(14, -300, 1));
        popup.ShowArrow = true;
        popup.Flip();
        popup.FlipArrow();
    }

    #region Filter Area
    //Select the filter manually, after first initialization
    public void SelectFilter(PackTypes filter)
    {
        UIButton btnSkill = FilterSkill.GetComponent<UIButton>();
        UIButton btnRobot = FilterRobot.GetComponent<UIButton>();
        UIButton btnOdin = FilterOdin.GetComponent<UIButton>();
        UIButton btnWeapon = FilterWeapon.GetComponent<UIButton>();

        // Each case marks the chosen filter as selected: its flag goes false, its default color
        // becomes the button's disabled color, and its Selected child shows. The other three get
        // white and hidden children.
        switch (filter)
        {
            case PackTypes.Skill:
                filterSkillEnabled = false;
                filterRobotEnabled = true;
                filterOdinEnabled = true;
                filterWeaponEnabled = true;

                btnSkill.defaultColor = btnSkill.disabledColor;
                btnRobot.defaultColor = Color.white;
                btnOdin.defaultColor = Color.white;
                btnWeapon.defaultColor = Color.white;

                FilterSkill.transform.FindChild("Selected").gameObject.SetActive(true);
                FilterRobot.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterOdin.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterWeapon.transform.FindChild("Selected").gameObject.SetActive(false);

                break;
            case PackTypes.Robot:
                filterSkillEnabled = true;
                filterRobotEnabled = false;
                filterOdinEnabled = true;
                filterWeaponEnabled = true;

                btnSkill.defaultColor = Color.white;
                btnRobot.defaultColor = btnRobot.disabledColor;
                btnOdin.defaultColor = Color.white;
                btnWeapon.defaultColor = Color.white;

                FilterSkill.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterRobot.transform.FindChild("Selected").gameObject.SetActive(true);
                FilterOdin.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterWeapon.transform.FindChild("Selected").gameObject.SetActive(false);

                break;
            case PackTypes.Odin:
                filterSkillEnabled = true;
                filterRobotEnabled = true;
                filterOdinEnabled = false;
                filterWeaponEnabled = true;

                btnSkill.defaultColor = Color.white;
                btnRobot.defaultColor = Color.white;
                btnOdin.defaultColor = btnOdin.disabledColor;
                btnWeapon.defaultColor = Color.white;

                FilterSkill.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterRobot.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterOdin.transform.FindChild("Selected").gameObject.SetActive(true);
                FilterWeapon.transform.FindChild("Selected").gameObject.SetActive(false);

                // Each time Odin is chosen while the step is 21, the second hint sequence starts
                // again.
                if (UserProfile.TutorialStep == 21)
                {
                    StartCoroutine(PlayTutorial2());
                }

                break;
            case PackTypes.Weapon:
                filterSkillEnabled = true;
                filterRobotEnabled = true;
                filterOdinEnabled = true;
                filterWeaponEnabled = false;

                btnSkill.defaultColor = Color.white;
                btnRobot.defaultColor = Color.white;
                btnOdin.defaultColor = Color.white;
                btnWeapon.defaultColor = btnWeapon.disabledColor;

                FilterSkill.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterRobot.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterOdin.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterWeapon.transform.FindChild("Selected").gameObject.SetActive(true);

                break;
        }

        // Applies the new default colors immediately rather than on the next hover.
        btnSkill.UpdateColor(true);
        btnRobot.UpdateColor(true);
        btnOdin.UpdateColor(true);
        btnWeapon.UpdateColor(true);

        selectedFilterType = filter;
		
        // Rebuilds the list and the track for the new type; Start also comes through here.
        LoadFilteredPacks();
    }

    //Select the filter from click
    public void OnFilterSkillClick()
    {
        // Ignored when this filter is already selected or while an opening has locked all four.
        if (filterSkillEnabled)
            SelectFilter(PackTypes.Skill);
    }

    public void OnFilterRobotClick()
    {
        if (filterRobotEnabled)
            SelectFilter(PackTypes.Robot);
    }

    public void OnFilterOdinClick()
    {
        if (filterOdinEnabled)
            SelectFilter(PackTypes.Odin);
    }

    public void OnFilterWeaponClick()
    {
        if (filterWeaponEnabled)
            SelectFilter(PackTypes.Weapon);
    }   

    public void OnFilterSkillHoverOver()
    {
        ShowTooltip(PackTypes.Skill);
    }

    public void OnFilterRobotHoverOver()
    {
        ShowTooltip(PackTypes.Robot);
    } 

    public void OnFilterOdinHoverOver()
    {
        ShowTooltip(PackTypes.Odin);
    } 

    public void OnFilterWeaponHoverOver()
    {
        ShowTooltip(PackTypes.Weapon);
    }

    public void OnFilterHoverOut()
    {
        Tooltip.gameObject.SetActive(false);
    }

    private void ShowTooltip(PackTypes type)
    {
        // Places the label at the button's local position plus (113, 68). It shows how many packs
        // of the type are unopened, counting those on the track; for example, three Robot packs
        // with one opened this visit shows 2.
        Vector3 position = new Vector3();
        int total = 0;

        switch(type)
        {
            case PackTypes.Skill:
                position = FilterSkill.transform.localPosition;
                break;
            case PackTypes.Robot:
                position = FilterRobot.transform.localPosition;
                break;
            case PackTypes.Odin:
                position = FilterOdin.transform.localPosition;
                break;
            case PackTypes.Weapon:
                position = FilterWeapon.transform.localPosition;
                break;
        }

        position += new Vector3(113, 68);

        //Filtered Packs
        foreach (Pack p in UserProfile.Packs)
        {
            if (p.Type == type && !OpenedPacks.Contains(p))
                total++;
        }

        Tooltip.gameObject.transform.localPosition = position;
        Tooltip.text = total.ToString();
        Tooltip.gameObject.SetActive(true);
    }

    private void LoadFilteredPacks()
    {
        // Up to two packs are taken from the front of the list. Five matches leave three in
        // FilteredPacks and set packsAtScreen to 2; none passes an empty list.
        packsAtScreen = 0;
        FilteredPacks = new List<Pack>();

        //Filtered Packs
        foreach (Pack p in UserProfile.Packs)
        {
            if (p.Type == selectedFilterType && !OpenedPacks.Contains(p))
                FilteredPacks.Add(p);
        }

        List<Pack> selectedPacks = new List<Pack>();

        if (FilteredPacks.Count > 0)
        {
            Pack p = FilteredPacks[0];
            selectedPacks.Add(p);
            FilteredPacks.Remove(p);
            packsAtScreen++;
        }

        if (FilteredPacks.Count > 0)
        {
            Pack p = FilteredPacks[0];
            selectedPacks.Add(p);
            FilteredPacks.Remove(p);
            packsAtScreen++;
        }

        TrackManager.InstantiateInitialPacks(selectedPacks, selectedFilterType);
    }
    #endregion

    #region Open Pack Area
    private IEnumerator SubmitOpenPackRoutine(string packId)
    {
        runAnimation = true;
        CenterTitleLabel.text = I2.Loc.ScriptLocalization.Get("Please_wait")+ "...";
        
        // Started by name; each of these loops until runAnimation becomes false.
        StartCoroutine("BlinkCenterTitle");
        StartCoroutine("BlinkResultProcessing");
        StartCoroutine("AnimateCenterTitleLabel");
        StartCoroutine("AnimateProcessingLabel");

        string[] cards = null;

        ServerManager server = new ServerManager();
        yield return StartCoroutine(server.OpenPack(packId));

        bool serverOk = false;

        if (server.ServerOk && server.Result.ErrorCode == PackResult.ResultCodes.SUCCESS)
        {
            // The server sends card entries as one '~'-separated string; empty entries are skipped
            // below.
            cards = server.Result.Value.ToString().Split('~');

            //Synchronize the profile cache
            yield return StartCoroutine(server.GetUserInfo());

            // Each loop runs a cycle of about processingTime, so this wait lets them finish before
            // the final title sprite, label and panels are set.
            runAnimation = false;
            yield return new WaitForSeconds(processingTime);

            CenterTitle.sprite2D = sptOffCenterTitle;
            CenterTitleLabel.text = I2.Loc.ScriptLocalization.Get("Finished");
            ResultProcessing.SetActive(false);
            ResultFinished.SetActive(true);

            // Cards are built only when the profile refresh also succeeded; otherwise serverOk
            // stays false and the error popup below is shown.
            if (server.ServerOk && server.Result.ErrorCode == InfoResult.ResultCodes.SUCCESS)
            {
                UserProfile.FillWithServerData((Dictionary<string, object>)server.Result.Value);
                serverOk = true;

                //Cards
                selectedCardIndex = 0;
                OpenedCards = new List<GameObject>();
                foreach (string row in cards)
                {
                    if (!string.IsNullOrEmpty(row))
                    {
                        // An entry such as 12-3 gives id 12, and 7 gives 7.
                        int id;

                        //If it has the info[-TP] concat, remove it
                        if (row.IndexOf('-') != -1)
                            id = System.Convert.ToInt32(row.Split('-')[0]);
                        else
                            id = System.Convert.ToInt32(row);

                        // A card the instantiator rejects is logged and skipped, so OpenedCards
                        // can hold fewer cards than there are entries.
                        try
                        {
                            GameObject go = PrefabsInstantiator.Instance.NewCard_LocalDatabase(id, true).gameObject;

                            go.transform.parent = CardContainer.transform;
                            // Every card sits at the container's center at scale 100; only the
                            // selected one is active.
                            go.transform.localScale = new Vector3(100, 100, 100);
                            go.transform.localPosition = Vector3.zero;
                            go.name = "Card";
                            go.SetActive(false);

                            OpenedCards.Add(go);
                        }
                        catch
                        {
                            Debug.LogError("Invalid card: " + id);
                        }
                    }
                }

                //Selects and displays the first card
                OpenedCards[0].SetActive(true);
                // Sets the arrow buttons for the first card.
                VerifyResultButtons();

                if (UserProfile.TutorialStep == 21)
                {
                    StartCoroutine(PlayTutorial4());
                }
            }
        }

        //Finished and server is not ok
        if (!serverOk)
        {
            // Also stops the animation loops when the server call failed before they were stopped
            // above.
            runAnimation = false;
            string popupMessage = I2.Loc.ScriptLocalization.Get("error_opening_pack");
            PopupMessage popup = Utilities.CreateCenterPopup(popupMessage, PopupMessage.Type.MESSAGE_OK_BUTTON, PopupMessage.InfoType.FAIL);
			// Pressing OK reloads the scene through popup_OnOKEvent.
			popup.OnOKEvent += new Action(popup_OnOKEvent);
        }
    }
	
	void popup_OnOKEvent ()
	{
		// A reload starts again from Start, so OpenedPacks and the filter state begin empty.
		Application.LoadLevel("open_pack");
	}
	
	#endregion

    #region Event Listener Area
    public void OpenPack(Pack pack)
    {
        // Marks the pack opened so filters and tooltips skip it from now on.
        OpenedPacks.Add(pack);

        //Track must insert a new Pack on view, if exists, without animation
        packsAtScreen--;
        ManageFilterButtons(true);
        if (FilteredPacks.Count > 0)
        {
            Pack p = FilteredPacks[0];
            TrackManager.InstantiatePack(p, selectedFilterType);
            FilteredPacks.Remove(p);
            packsAtScreen++;
        }

        //Track must Move, without animation
        if (packsAtScreen > 0)
            TrackManager.MoveTrack(false);

        // The routine runs alongside, so this method returns before the server replies.
        StartCoroutine(SubmitOpenPackRoutine(pack.ID));

        if (UserProfile.TutorialStep == 21)
        {
            StartCoroutine(PlayTutorial3());
        }
    }

    public void ManageFilterButtons(bool lockAll)
    {
        if (lockAll)
        {
            filterSkillEnabled = false;
            filterRobotEnabled = false;
            filterOdinEnabled = false;
            filterWeaponEnabled = false;
        }
        else
        {
            // Unlocking restores the state SelectFilter left: every filter clickable except the
            // selected one.
            filterSkillEnabled = selectedFilterType != PackTypes.Skill;
            filterRobotEnabled = selectedFilterType != PackTypes.Robot;
            filterOdinEnabled = selectedFilterType != PackTypes.Odin;
            filterWeaponEnabled = selectedFilterType != PackTypes.Weapon;
        }
    }

    public void OnButtonBackClick()
    {
        // Raised locally only, which ends the step-21 hints for the rest of the session.
        if (UserProfile.TutorialStep < 22)
            UserProfile.TutorialStep = 22;

        //Not run the Update on OpenPackSceneManager
        Instance = null;

        LoadLevelManager.LoadScene(true, "Hub_stores", 0.5f);
    }

    public void OnButtonDoneClick()
    {
        //if still existing packs
        if (packsAtScreen > 0)
            TrackManager.ActivateMainPack();

        // Lets the filters react again and resets the center view for the next pack.
        ManageFilterButtons(false);
        ResultFinished.SetActive(false);
        CenterTitleLabel.text = I2.Loc.ScriptLocalization.Get("Insert pack here");

        //Destroy all opened cards
        foreach (GameObject go in OpenedCards)
        {
            Destroy(go);
        }

        Pack oldPack = OpenedPacks[OpenedPacks.Count - 1];
    }

    public void OnButtonLeftClick()
    {
        SelectCard(false);
    }

    public void OnButtonRightClick()
    {
        SelectCard(true);
    }

    /// <summary>
    /// Hides the current card and shows its neighbour, scaling it from 90% and fading it in over
    /// 0.5 seconds. VerifyResultButtons hides an arrow at either end, so with three cards the right
    /// button is gone at index 2.
    /// </summary>
    private void SelectCard(bool next)
    {
        OpenedCards[selectedCardIndex].SetActive(false);

        selectedCardIndex = next ? selectedCardIndex + 1 : selectedCardIndex - 1;

        GameObject go = OpenedCards[selectedCardIndex];

        go.SetActive(true);
        iTween.ScaleFrom(go.gameObject, go.transform.localScale * 0.9f, 0.5f);
        TweenAlpha alpha = UITweener.Begin<TweenAlpha>(go.gameObject, 0.5f);
        alpha.from = 0f;
        alpha.to = 1f;

        VerifyResultButtons();
    }

    /// <summary>
    /// One card hides both arrows; the left arrow needs an index above 0, the right one an index
    /// below the last.
    /// </summary>
    private void VerifyResultButtons()
    {
        if (selectedCardIndex > 0)
            ButtonLeft.SetActive(true);
        else
            ButtonLeft.SetActive(false);

        if (selectedCardIndex < OpenedCards.Count - 1)
            ButtonRight.SetActive(true);
        else
            ButtonRight.SetActive(false);
    }

    /// <summary>
    /// Each cycle cuts processingTime into 30 slices of about 0.13 seconds. The sprite turns on for
    /// one slice and off for the next, which gives about 15 flashes, and stops before the total
    /// would reach processingTime.
    /// </summary>
    private IEnumerator BlinkCenterTitle()
    {
        while (runAnimation)
        {
            int slices = 30;
            float timeSlice = processingTime / slices;
            float time = 0;
            for (int i = 0; i < slices;)
            {
                if ((time + timeSlice) < processingTime)
                {
                    CenterTitle.sprite2D = sptOnCenterTitle;
                    yield return new WaitForSeconds(timeSlice);
                    CenterTitle.sprite2D = sptOffCenterTitle;
                    time += timeSlice;
                    i++;
                }
                else
                    break;

                if ((time + timeSlice) < processingTime)
                {
                    yield return new WaitForSeconds(timeSlice);
                    time += timeSlice;
                    i++;
                }
                else
                    break;
            }
        }
    }

    /// <summary>
    /// The panel shows for 3.8 seconds, then flickers through 0.05 and 0.025 second steps. The
    /// cycle lasts about 3.95 seconds and ends hidden.
    /// </summary>
    private IEnumerator BlinkResultProcessing()
    {
        while (runAnimation)
        {
            float time = (processingTime - 0.2f);
            ResultProcessing.SetActive(true);

            yield return new WaitForSeconds(time);

            ResultProcessing.SetActive(false);
            yield return new WaitForSeconds(0.05f);

            ResultProcessing.SetActive(true);
            yield return new WaitForSeconds(0.05f);

            ResultProcessing.SetActive(false);
            yield return new WaitForSeconds(0.025f);

            ResultProcessing.SetActive(true);
            yield return new WaitForSeconds(0.025f);

            ResultProcessing.SetActive(false);
        }
    }

    /// <summary>
    /// Resets the label and adds a dot each second, for a cycle of three seconds.
    /// </summary>
    private IEnumerator AnimateCenterTitleLabel()
    {
        while (runAnimation)
        {
            float timeSlice = 1;
            CenterTitleLabel.text = I2.Loc.ScriptLocalization.Get("Please_Wait");// "Please wait";
            yield return new WaitForSeconds(timeSlice);
            CenterTitleLabel.text = CenterTitleLabel.text + ".";
            yield return new WaitForSeconds(timeSlice);
            CenterTitleLabel.text = CenterTitleLabel.text + ".";
            yield return new WaitForSeconds(timeSlice);
            CenterTitleLabel.text = CenterTitleLabel.text + ".";
        }
    }

    /// <summary>
    /// The sound plays once per four-second cycle; within it the label gains a dot every 0.5
    /// seconds, twice over.
    /// </summary>
    private IEnumerator AnimateProcessingLabel()
    {
        while (runAnimation)
        {
            float timeSlice = 0.5f;
            AudioSource.PlayClipAtPoint(processing, Vector3.zero);
            for (int i = 0; i < 2; i++)
            {
                ProcessingLabel.text = I2.Loc.ScriptLocalization.Get("Collecting_data");
                yield return new WaitForSeconds(timeSlice);
                ProcessingLabel.text = ProcessingLabel.text + ".";
                yield return new WaitForSeconds(timeSlice);
                ProcessingLabel.text = ProcessingLabel.text + ".";
                yield return new WaitForSeconds(timeSlice);
                ProcessingLabel.text = ProcessingLabel.text + ".";
                yield return new WaitForSeconds(timeSlice);
            }
        }
    }

    #endregion
}
/// <summary>
/// Holds the ID sent to the server when the pack is opened and the Type that the filters match.
/// Equals is not overridden, so list lookups compare references.
/// </summary>
public class Pack
{
    public string ID { get; set; }
    public PackTypes Type { get; set; }
}
