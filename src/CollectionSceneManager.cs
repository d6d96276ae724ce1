/*
 * Drives the card collection screen. One of four category tabs (skill, robot, item, weapon) is
 * active at a time, each with its own panel of sub-filter toggles, alongside a name search box.
 * Any change to the tab, a toggle or the search text rebuilds the list of matching cards from the
 * items database. That list is handed to CollectionTracksManager twelve at a time: the first
 * twelve fill the main row, and each left-arrow click fills a newly spawned row with the next
 * twelve before sliding. Cards with no matching entry in the user profile are greyed, and clicking
 * a filled container opens its details using the id carried in the card object's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CollectionSceneManager : MonoBehaviour {
    
    public GameObject FilterSkill, FilterRobot, FilterItem, FilterWeapon;
    public UIInput FilterInput;

    /// <summary>
    /// Sub-filter keys for the item tab; cards carry no such value, so LoadCards derives one from
    /// each card's Role.
    /// </summary>
    enum ItemRuneNames {
        Heal, PowerUp, NegativeStats
    }
    /// <summary>
    /// The order matters: LoadCards uses each value's ordinal to index its array of boost keys, so
    /// inserting or reordering values changes which stat a button matches.
    /// </summary>
    enum WeaponRuneNames {
        Life, Attack, Defense, RAttack, RDefense, Speed
    }

    /// <summary>
    /// Tab last passed to SelectFilter; LoadCards switches on it to decide which card types and
    /// which sub-filter list apply.
    /// </summary>
    private PackTypes selectedFilterType;
    /// <summary>
    /// Each flag is false only for the active tab, so clicking that tab again is ignored instead of
    /// wiping the search and sub-filters.
    /// </summary>
    private bool filterSkillEnabled = true;
    private bool filterRobotEnabled = true;
    private bool filterItemEnabled = true;
    private bool filterWeaponEnabled = true;


    //SubFilters
    public GameObject SubFiltersPanel;
    /// <summary>
    /// Local positions the sub-filter panel tweens between in MoveSubPanel.
    /// </summary>
    public Vector3 subPanelHiddenPos, subPanelShowPos;
    public GameObject SubSkillsRobots, SubItems, SubWeapons;
    public float subPanelAnimTime;
    /// <summary>
    /// Every button here must have a child named "Selected", which ClearSubFilters and
    /// SubFilterButtonUpdate toggle to mark the choice.
    /// </summary>
    public UIButton[] SubFiltersSkillsRobots, SubFiltersItems, SubFiltersWeapons;
    /// <summary>
    /// These lists act as sets of toggled choices; an empty list means no restriction. The skill
    /// and robot tabs share the first list, since both match on the card's main rune.
    /// </summary>
    private List<Runes> selectedSkillRobotSubFilters = new List<Runes>();
    private List<ItemRuneNames> selectedItemSubFilters = new List<ItemRuneNames>();
    private List<WeaponRuneNames> selectedWeaponSubFilters = new List<WeaponRuneNames>();

    //Navegation
    public UIButton ButtonLeft, ButtonRight;
    public CardDetailsManager CardDetails;
    public CollectionTracksManager TracksManager;
    public UI2DSprite CardSelectedBorder;

    // Use this for initialization
    private void Start() {
        // Selecting a tab also loads cards, so the screen starts filled with skill cards.
        SelectFilter(PackTypes.Skill);
    }

    /// <summary>
    /// Switches the active tab. The selected tab gets its button's disabled colour as its normal
    /// colour plus its "Selected" marker, its flag is cleared so re-clicks are ignored, and only
    /// its sub-filter group is shown. The state is set before the reset and reload at the end,
    /// because LoadCards reads selectedFilterType.
    /// </summary>
    void SelectFilter(PackTypes filter) {
        var btnSkill = FilterSkill.GetComponent<UIButton>();
        var btnRobot = FilterRobot.GetComponent<UIButton>();
        var btnItem = FilterItem.GetComponent<UIButton>();
        var btnWeapon = FilterWeapon.GetComponent<UIButton>();

        switch (filter) {
            case PackTypes.Skill:
                this.filterSkillEnabled = false;
                this.filterRobotEnabled = true;
                this.filterItemEnabled = true;
                this.filterWeaponEnabled = true;

                btnSkill.defaultColor = btnSkill.disabledColor;
                btnRobot.defaultColor = Color.white;
                btnItem.defaultColor = Color.white;
                btnWeapon.defaultColor = Color.white;

                FilterSkill.transform.FindChild("Selected").gameObject.SetActive(true);
                FilterRobot.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterItem.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterWeapon.transform.FindChild("Selected").gameObject.SetActive(false);

                SubSkillsRobots.SetActive(true);
                SubItems.SetActive(false);
                SubWeapons.SetActive(false);

                // Only the skill and robot tabs slide the sub-filter panel into view; the item and
                // weapon tabs slide it away.
                MoveSubPanel(true);
                break;
            case PackTypes.Robot:
                this.filterSkillEnabled = true;
                this.filterRobotEnabled = false;
                this.filterItemEnabled = true;
                this.filterWeaponEnabled = true;

                btnSkill.defaultColor = Color.white;
                btnRobot.defaultColor = btnRobot.disabledColor;
                btnItem.defaultColor = Color.white;
                btnWeapon.defaultColor = Color.white;

                FilterSkill.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterRobot.transform.FindChild("Selected").gameObject.SetActive(true);
                FilterItem.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterWeapon.transform.FindChild("Selected").gameObject.SetActive(false);

                SubSkillsRobots.SetActive(true);
                SubItems.SetActive(false);
                SubWeapons.SetActive(false);

                MoveSubPanel(true);
                break;
            case PackTypes.Odin:
                this.filterSkillEnabled = true;
                this.filterRobotEnabled = true;
                this.filterItemEnabled = false;
                this.filterWeaponEnabled = true;

                btnSkill.defaultColor = Color.white;
                btnRobot.defaultColor = Color.white;
                btnItem.defaultColor = btnItem.disabledColor;
                btnWeapon.defaultColor = Color.white;

                FilterSkill.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterRobot.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterItem.transform.FindChild("Selected").gameObject.SetActive(true);
                FilterWeapon.transform.FindChild("Selected").gameObject.SetActive(false);

                SubSkillsRobots.SetActive(false);
                SubItems.SetActive(true);
                SubWeapons.SetActive(false);

                MoveSubPanel(false);
                break;
            case PackTypes.Weapon:
                this.filterSkillEnabled = true;
                this.filterRobotEnabled = true;
                this.filterItemEnabled = true;
                this.filterWeaponEnabled = false;

                btnSkill.defaultColor = Color.white;
                btnRobot.defaultColor = Color.white;
                btnItem.defaultColor = Color.white;
                btnWeapon.defaultColor = btnWeapon.disabledColor;

                FilterSkill.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterRobot.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterItem.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterWeapon.transform.FindChild("Selected").gameObject.SetActive(true);

                SubSkillsRobots.SetActive(false);
                SubItems.SetActive(false);
                SubWeapons.SetActive(true);

                MoveSubPanel(false);
                break;
            default:
                break;
        }

        // Applies the new default colours right away rather than on the buttons' next state
        // change.
        btnSkill.UpdateColor(true);
        btnRobot.UpdateColor(true);
        btnItem.UpdateColor(true);
        btnWeapon.UpdateColor(true);

        // The details panel's action button reads "Buy" only on the robot tab and "Forge" on every
        // other tab.
        CardDetails.ButtonBuy.transform.FindChild("Label").GetComponent<UILabel>().text = filter == PackTypes.Robot ? "Buy" : "Forge";

        selectedFilterType = filter;

        // Changing tab empties the search text and every sub-filter list before reloading, so no
        // earlier choices carry over.
        ClearSubFilters();
        LoadCards();
    }

    /// <summary>
    /// Toggles one rune in the shared skill/robot list, flips that button's look, and reloads. A
    /// second click on the same button undoes the first.
    /// </summary>
    void SelectSubSkillRobot(Runes filter, GameObject button) {
        if (this.selectedSkillRobotSubFilters.Contains(filter)) {
            this.selectedSkillRobotSubFilters.Remove(filter);
        } else {
            this.selectedSkillRobotSubFilters.Add(filter);
        }
        SubFilterButtonUpdate(button);
        LoadCards();
    }
    /// <summary>
    /// Same toggle-and-reload as above, for the item sub-filters.
    /// </summary>
    void SelectSubItem(ItemRuneNames filter, GameObject button) {
        if (this.selectedItemSubFilters.Contains(filter)) {
            this.selectedItemSubFilters.Remove(filter);
        } else {
            this.selectedItemSubFilters.Add(filter);
        }
        SubFilterButtonUpdate(button);
        LoadCards();
    }
    /// <summary>
    /// Same toggle-and-reload as above, for the weapon sub-filters.
    /// </summary>
    void SelectSubWeapon(WeaponRuneNames filter, GameObject button) {
        if (this.selectedWeaponSubFilters.Contains(filter)) {
            this.selectedWeaponSubFilters.Remove(filter);
        } else {
            this.selectedWeaponSubFilters.Add(filter);
        }
        SubFilterButtonUpdate(button);
        LoadCards();
    }

    public void OpenStore() {
        LoadLevelManager.LoadScene(true, "hub_stores", 0.5f);
    }

    /// <summary>
    /// Reads the "Selected" marker before flipping it. A marked button is being turned off and goes
    /// back to white; an unmarked one is being turned on and takes its disabled colour. The look
    /// only stays in step with the lists because every toggle and ClearSubFilters change both
    /// together.
    /// </summary>
    void SubFilterButtonUpdate(GameObject button) {
        var selectedObj = button.transform.FindChild("Selected").gameObject;
        button.GetComponent<UIButton>().defaultColor = selectedObj.activeSelf ? Color.white : button.GetComponent<UIButton>().disabledColor;
        selectedObj.SetActive(!selectedObj.activeSelf);
    }

    #region FILL CARDS
    //fill screen
    List<CardProperties> lstFilteredCards = new List<CardProperties>();
    /// <summary>
    /// Rebuilds lstFilteredCards from scratch and shows its first batch. The old queue and every
    /// card on screen are dropped first, so repeated calls never stack results.
    /// </summary>
    void LoadCards() {
        ClearCards();
        var cardName = FilterInput.value;
        // The search is a trimmed, case-insensitive substring match on the card name. Because
        // every string contains the empty string, an empty box matches every card.
        var cards = DatabaseList.Instance.itemsDatabase.content.FindAll(u => u.Name.ToUpper().Contains(cardName.Trim().ToUpper()));
        if (cards.Count > 0) {
            switch (this.selectedFilterType) {
                case PackTypes.Skill:
                    foreach (var card in cards) {
                        if (card.Type == CardTypes.SKILL) {
                            // With no rune toggled, every skill card passes; otherwise a card
                            // passes only when its main rune is one of the toggled runes.
                            if (this.selectedSkillRobotSubFilters.Count > 0) {
                                if (this.selectedSkillRobotSubFilters.Contains(card.RuneMain)) {
                                    lstFilteredCards.Add(card);
                                }
                            } else
                                lstFilteredCards.Add(card);
                        }
                    }
                    break;
                case PackTypes.Robot:
                    foreach (var card in cards) {
                        if (card.Type == CardTypes.DEVICE) {
                            if (this.selectedSkillRobotSubFilters.Count > 0) {
                                if (this.selectedSkillRobotSubFilters.Contains(card.RuneMain)) {
                                    lstFilteredCards.Add(card);
                                }
                            } else
                                lstFilteredCards.Add(card);
                        }
                    }
                    break;
                case PackTypes.Odin:
                    foreach (var card in cards) {
                        // An item's role picks its sub-filter: healing heals, a fix clears
                        // negative statuses, every other role powers up.
                        if (card.Type == CardTypes.ITEM) {
                            if (this.selectedItemSubFilters.Count > 0) {
                                // For example, with only NegativeStats toggled, a FIX item maps to
                                // NegativeStats and passes, a HEALING item maps to Heal and fails,
                                // and any other role maps to PowerUp and fails.
                                if (this.selectedItemSubFilters.Contains(card.Role == RoleTypes.HEALING ? ItemRuneNames.Heal : card.Role == RoleTypes.FIX ? ItemRuneNames.NegativeStats : ItemRuneNames.PowerUp))
                                    lstFilteredCards.Add(card);
                            } else
                                lstFilteredCards.Add(card);
                        }
                    }
                    break;
                case PackTypes.Weapon:
                    foreach (var card in cards) {
                        if (card.Type == CardTypes.WEAPON || card.Type == CardTypes.RING) {
                            // A card passes when it boosts a chosen stat (Life is energy, Speed
                            // is mobility).
                            if (this.selectedWeaponSubFilters.Count > 0) {
                                // The toggled value's ordinal picks the key. For example, Attack
                                // is ordinal 1 and maps to "atk". Toggled stats combine as OR, so
                                // a card passes if it boosts any one of them.
                                if (this.selectedWeaponSubFilters.Any(f => card.BoostProperties.ContainsKey(new[] { "eng", "atk", "def", "ratk", "rdef", "mob" }[(int)f])))
                                    lstFilteredCards.Add(card);
                            } else
                                lstFilteredCards.Add(card);
                        }
                    }
                    break;
                default:
                    break;
            }
            // When nothing matches, no batch is placed and the screen stays empty after
            // ClearCards.
            if (lstFilteredCards.Count > 0) {
                FillScreenCards(true);
            }
        }
    }

    /// <summary>
    /// Moves up to twelve cards from the front of lstFilteredCards into a row. When isInitial is
    /// true they go into the main row's containers; otherwise a new row is spawned first. The shown
    /// cards are removed, so the list always holds only cards still waiting for a row.
    /// </summary>
    void FillScreenCards(bool isInitial) {
        // For example, 30 matches give 12 in the main row with 18 queued; the next left click
        // shows 12 more and the one after shows the last 6. After that max is 0 and no new row is
        // spawned.
        int max = lstFilteredCards.Count > 12 ? 12 : lstFilteredCards.Count;
        if (max > 0) {
            // Card i goes into container i, so a row is assumed to hold at least twelve
            // containers.
            var containers = isInitial ? TracksManager.MainTrackContainers() : TracksManager.InstantiateNewTrack();
            for (int i = 0; i < max; i++) {
                NewCard(lstFilteredCards[i].Id, containers[i]);
            }
            lstFilteredCards.RemoveRange(0, max);
        }
    }
    /// <summary>
    /// Builds the card object from the local database under a container, animates it in, and greys
    /// it when the profile has no card of that type id.
    /// </summary>
    void NewCard(int cardID, GameObject container) {
        var card = PrefabsInstantiator.Instance.NewCard_LocalDatabase(cardID, false).gameObject;
        card.transform.parent = container.transform;
        card.transform.localScale = new Vector3(54, 54, 540);
        card.transform.localPosition = Vector3.zero;
        // This first nudge toward the camera on the z axis is added to by ChangeLayersRecursively,
        // which shifts the root by another 0.1.
        card.transform.localPosition += new Vector3(0, 0, -0.1f);
        ChangeLayersRecursively(card.transform);
        // OnCardContainerClick recovers the id by splitting this name on '-', so the format must
        // stay "Card-<id>".
        card.name = string.Format("Card-{0}", cardID);

        // The card scales up from half size while fading in from transparent, both over 0.4
        // seconds.
        iTween.ScaleFrom(card, card.transform.localScale * 0.5f, 0.4f);
        TweenAlpha tweenAlpha = UITweener.Begin<TweenAlpha>(card, 0.4f);
        tweenAlpha.from = 0f;
        tweenAlpha.to = 1f;

        // A null card collection greys the card just as a missing type id does.
        if (UserProfile.Cards != null) {
            if (!UserProfile.Cards.Any(u => u.Value.TypeId == cardID)) {
                GrayRenderer(card.transform);
            }
        } else {
            GrayRenderer(card.transform);
        }
    }
    //clear
    void ClearCards() {
        lstFilteredCards.Clear();
        // Also destroys spawned rows and main-row cards and resets the row strip's slide position.
        TracksManager.ClearScreen();
    }

    //SubFilters
    void ClearSubFilters() {
        // Emptying the search box here means a tab switch always reloads without a name filter.
        FilterInput.value = string.Empty;
        selectedSkillRobotSubFilters.Clear();
        selectedItemSubFilters.Clear();
        selectedWeaponSubFilters.Clear();

        foreach (var button in SubFiltersSkillsRobots) {
            GameObject selectedObj = button.transform.FindChild("Selected").gameObject;
            button.GetComponent<UIButton>().defaultColor = Color.white;
            selectedObj.SetActive(false);
        }
        foreach (var button in SubFiltersItems) {
            GameObject selectedObj = button.transform.FindChild("Selected").gameObject;
            button.GetComponent<UIButton>().defaultColor = Color.white;
            selectedObj.SetActive(false);
        }
        foreach (var button in SubFiltersWeapons) {
            GameObject selectedObj = button.transform.FindChild("Selected").gameObject;
            button.GetComponent<UIButton>().defaultColor = Color.white;
            selectedObj.SetActive(false);
        }
    }

    //SubPanel
    void MoveSubPanel(bool show) {
        // The panel's collider is enabled only while the panel is hidden.
        if (show) {
            TweenPosition.Begin(SubFiltersPanel, subPanelAnimTime, subPanelShowPos).method = UITweener.Method.EaseOut;
            SubFiltersPanel.GetComponent<Collider2D>().enabled = false;
        } else {
            TweenPosition.Begin(SubFiltersPanel, subPanelAnimTime, subPanelHiddenPos).method = UITweener.Method.EaseOut;
            SubFiltersPanel.GetComponent<Collider2D>().enabled = true;
        }
    }
    #endregion

    #region ON CLICK
    public void OnButtonBackClick() {
        LoadLevelManager.LoadScene(true, "Hub", 0.5f);
    }

    public void OnButtonForgeClick() {
        LoadLevelManager.LoadScene(true, "Forge", 0.5f);
    }

    /// <summary>
    /// Fills the next row before sliding, so the cards are already in place when they come into
    /// view. With an empty queue no row is spawned, and MoveTrack decides on its own whether a step
    /// is still possible.
    /// </summary>
    public void OnButtonLeftClick() {
        FillScreenCards(false);
        StartCoroutine(TracksManager.MoveTrack(true));
    }
    /// <summary>
    /// Sliding right only reveals rows that are already filled, so nothing is loaded here.
    /// </summary>
    public void OnButtonRightClick() {
        StartCoroutine(TracksManager.MoveTrack(false));
    }

    public void OnFilterSkillClick() {
        if (filterSkillEnabled)
            SelectFilter(PackTypes.Skill);
    }
    public void OnFilterRobotClick() {
        if (filterRobotEnabled)
            SelectFilter(PackTypes.Robot);
    }
    public void OnFilterItemClick() {
        // The item tab uses PackTypes.Odin throughout this class.
        if (filterItemEnabled)
            SelectFilter(PackTypes.Odin);
    }
    public void OnFilterWeaponClick() {
        if (filterWeaponEnabled)
            SelectFilter(PackTypes.Weapon);
    }

    /// <summary>
    /// Each rune button passes itself in so SelectSubSkillRobot can restyle it; the handlers differ
    /// only in the rune they pass.
    /// </summary>
    public void OnSubSkillRobotAegisClick(GameObject button) {
        SelectSubSkillRobot(Runes.Aegis, button);
    }
    public void OnSubSkillRobotArcaneClick(GameObject button) {
        SelectSubSkillRobot(Runes.Arcane, button);
    }
    public void OnSubSkillRobotBeastClick(GameObject button) {
        SelectSubSkillRobot(Runes.Beast, button);
    }
    public void OnSubSkillRobotBiomechaClick(GameObject button) {
        SelectSubSkillRobot(Runes.Biomecha, button);
    }
    public void OnSubSkillRobotCosmicClick(GameObject button) {
        SelectSubSkillRobot(Runes.Cosmic, button);
    }
    public void OnSubSkillRobotCrystalClick(GameObject button) {
        SelectSubSkillRobot(Runes.Crystal, button);
    }
    public void OnSubSkillRobotEarthClick(GameObject button) {
        SelectSubSkillRobot(Runes.Earth, button);
    }
    public void OnSubSkillRobotEtherClick(GameObject button) {
        SelectSubSkillRobot(Runes.Ether, button);
    }
    public void OnSubSkillRobotFireClick(GameObject button) {
        SelectSubSkillRobot(Runes.Fire, button);
    }
    public void OnSubSkillRobotGuardianClick(GameObject button) {
        SelectSubSkillRobot(Runes.Guardian, button);
    }
    public void OnSubSkillRobotIceClick(GameObject button) {
        SelectSubSkillRobot(Runes.Ice, button);
    }
    public void OnSubSkillRobotKnightClick(GameObject button) {
        SelectSubSkillRobot(Runes.Knight, button);
    }
    public void OnSubSkillRobotLightClick(GameObject button) {
        SelectSubSkillRobot(Runes.Light, button);
    }
    public void OnSubSkillRobotMechadruidClick(GameObject button) {
        SelectSubSkillRobot(Runes.Mechadruid, button);
    }
    public void OnSubSkillRobotShadowClick(GameObject button) {
        SelectSubSkillRobot(Runes.Shadow, button);
    }
    public void OnSubSkillRobotSoundClick(GameObject button) {
        SelectSubSkillRobot(Runes.Sound, button);
    }
    public void OnSubSkillRobotThunderClick(GameObject button) {
        SelectSubSkillRobot(Runes.Thunder, button);
    }
    public void OnSubSkillRobotVaccineClick(GameObject button) {
        SelectSubSkillRobot(Runes.Vaccine, button);
    }
    public void OnSubSkillRobotVirusClick(GameObject button) {
        SelectSubSkillRobot(Runes.Virus, button);
    }
    public void OnSubSkillRobotWarriorClick(GameObject button) {
        SelectSubSkillRobot(Runes.Warrior, button);
    }
    public void OnSubSkillRobotWaterClick(GameObject button) {
        SelectSubSkillRobot(Runes.Water, button);
    }
    public void OnSubSkillRobotWindClick(GameObject button) {
        SelectSubSkillRobot(Runes.Wind, button);
    }
    public void OnSubSkillRobotMatrixClick(GameObject button) {
        SelectSubSkillRobot(Runes.Matrix, button);
    }
    //Items
    public void OnSubItemHealClick(GameObject button) {
        SelectSubItem(ItemRuneNames.Heal, button);
    }
    public void OnSubItemPowerUpClick(GameObject button) {
        SelectSubItem(ItemRuneNames.PowerUp, button);
    }
    public void OnSubItemNegativeStatusClick(GameObject button) {
        SelectSubItem(ItemRuneNames.NegativeStats, button);
    }
    //Weapons
    public void OnSubWeaponLifeClick(GameObject button) {
        SelectSubWeapon(WeaponRuneNames.Life, button);
    }
    public void OnSubWeaponAttackClick(GameObject button) {
        SelectSubWeapon(WeaponRuneNames.Attack, button);
    }
    public void OnSubWeaponDefenseClick(GameObject button) {
        SelectSubWeapon(WeaponRuneNames.Defense, button);
    }
    public void OnSubWeaponRAttackClick(GameObject button) {
        SelectSubWeapon(WeaponRuneNames.RAttack, button);
    }
    public void OnSubWeaponRDefenseClick(GameObject button) {
        SelectSubWeapon(WeaponRuneNames.RDefense, button);
    }
    public void OnSubWeaponSpeedClick(GameObject button) {
        SelectSubWeapon(WeaponRuneNames.Speed, button);
    }

    /// <summary>
    /// Every edit to the search text reloads from scratch, which also resets the row strip to its
    /// start.
    /// </summary>
    public void OnInputChange() {
        LoadCards();
    }

    public void OnSubPanelHoverOver() {
        // The item and weapon tabs never bring the panel back on hover.
        if (selectedFilterType == PackTypes.Skill || selectedFilterType == PackTypes.Robot)
            MoveSubPanel(true);
    }

    public void OnCardContainerHoverOver() {
        var go = UIEventTrigger.current.gameObject;
        // Empty containers don't react to hover, so only cards get the border.
        if (go.transform.childCount > 0) {
            MoveSubPanel(false);
            // The border becomes a child of the hovered container so it sits centred on that card.
            CardSelectedBorder.gameObject.transform.parent = go.transform;
            CardSelectedBorder.gameObject.transform.localPosition = Vector3.zero;
            CardSelectedBorder.gameObject.SetActive(true);
        }
    }

    public void OnCardContainerHoverOut() {
        var go = UIEventTrigger.current.gameObject;
        CardSelectedBorder.gameObject.SetActive(false);
        // Parking the border back under the row strip leaves each container with only its card,
        // which ClearScreen and OnCardContainerClick both read as child 0.
        CardSelectedBorder.transform.parent = TracksManager.gameObject.transform;
    }

    public void OnCardContainerClick() {
        var go = UIEventTrigger.current.gameObject;
        if (go.transform.childCount > 0) {
            // For example, a child named "Card-42" gives 42.
            var cardID = int.Parse(go.transform.GetChild(0).gameObject.name.Split('-')[1]);
            CardDetails.Open(cardID, true);
        }
    }

    #endregion

    /// <summary>
    /// Moves the card and everything under it onto the NGUI layer. Each transform is also pushed
    /// 0.1 further along negative z relative to its parent.
    /// </summary>
    public void ChangeLayersRecursively(Transform trans) {
        trans.GetComponent<Transform>().gameObject.layer = LayerMask.NameToLayer("NGUI");
        trans.localPosition += new Vector3(0, 0, -0.1f);
        foreach (Transform child in trans) {
            ChangeLayersRecursively(child);
        }
    }

    /// <summary>
    /// Adds the greyscale component to every transform in the hierarchy that has a SpriteRenderer;
    /// other transforms are only walked through.
    /// </summary>
    public void GrayRenderer(Transform trans) {
        if (trans.GetComponent<SpriteRenderer>() != null)
            trans.gameObject.AddComponent<EasySprite_GrayScale>();

        foreach (Transform child in trans) {
            GrayRenderer(child);
        }
    }
}
