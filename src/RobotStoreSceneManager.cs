/*
 * Runs the robot store list screen: it asks PaymentManager for the store items, drops skins and
 * heroes the player already owns, and keeps the rest in lstSaleItems. The filter buttons and the
 * search input pick a subset through SelectFilter and LoadRobots. That subset is cut into pages
 * the size of ScreenRobots, and FillScreen hands the current page's items to the StoreRobotManager
 * slots. The left and right buttons wrap selectedGroupIndex around the pages. Before the search
 * text is applied, the category subset is copied into GameContext.lstSaleItems, which the details
 * scene browses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;

public class RobotStoreSceneManager : MonoBehaviour
{
    public GameObject FilterHighlights;
    public GameObject FilterHeroes;
    public GameObject FilterSkins;
    public GameObject FilterPackages;

    public StoreRobotManager[] ScreenRobots;

    public UIInput Input;

    /// <summary>
    /// Defaults to Highlights, so a click on the Highlights button before items arrive does
    /// nothing, because its handler only acts on a change.
    /// </summary>
    private RobotStoreFilter selectedFilterType;

    private List<SaleItem> lstSaleItems;
    /// <summary>
    /// Pages of at most ScreenRobots.Length items each, rebuilt from scratch by every LoadRobots
    /// call.
    /// </summary>
    private List<List<SaleItem>> lstGroups;
    private int selectedGroupIndex;

    private PaymentManager paymentManager;

    private enum RobotStoreFilter
    {
        Highlights = 0,
        Heroes = 1,
        Skins = 2,
        Packages = 3
    }

	private void Start ()
	{
	    // Both lists must exist before ClearScreen, which calls lstGroups.Clear().
	    lstSaleItems = new List<SaleItem>();
	    lstGroups = new List<List<SaleItem>>();

	    ClearScreen();

	    paymentManager = GetComponent<PaymentManager>();
	    paymentManager.GetStoreItems(3148, StoreItemsCallback);
	    // Inputs stay disabled until StoreItemsCallback turns them back on, so the player cannot
	    // act before any items are loaded.
	    paymentManager.SetInputsActive(false);
    }

    public void OpenStore()
    {
        LoadLevelManager.LoadScene(showLoadingScreen: true, scene: "hub_stores");
    }
	
	private void StoreItemsCallback(List<SaleItem> itemsList)
	{
	    paymentManager.SetInputsActive(true);

	    // Replaced rather than appended, so each callback rebuilds the catalogue from the new list
	    // alone.
	    lstSaleItems = new List<SaleItem>();
        foreach (SaleItem item in itemsList)
        {
            // Bug of some items with T in their names
            item.sku = item.sku.Replace("T", string.Empty);
            // For example a sku of "T105" becomes "105" and then 105, the key checked against the
            // owned robots below.
            int sku = Convert.ToInt32(item.sku);

            // Remove already owned robots/skins
            if(item.Type == SaleType.Skin || item.Type == SaleType.Tron)
                if(UserProfile.RobotsConfiguration.ContainsKey(sku))
                    continue;

            lstSaleItems.Add(item);
        }

        // Always opens on Highlights after a load, which also rebuilds the pages and fills the
        // slots.
        SelectFilter(RobotStoreFilter.Highlights);
	}


    /// <summary>
    /// Marks the chosen filter button by giving it its disabledColor as default and showing its
    /// "Selected" child; the other three go white with the marker hidden. UpdateColor(true) then
    /// applies the new colours at once, and the robots are reloaded for the new filter.
    /// </summary>
    private void SelectFilter(RobotStoreFilter filter)
    {
        UIButton buttonHighlights = FilterHighlights.GetComponent<UIButton>();
        UIButton buttonHeroes = FilterHeroes.GetComponent<UIButton>();
        UIButton buttonSkins = FilterSkins.GetComponent<UIButton>();
        UIButton buttonPackages = FilterPackages.GetComponent<UIButton>();

        switch (filter)
        {
            case RobotStoreFilter.Highlights:
                buttonHighlights.defaultColor = buttonHighlights.disabledColor;
                buttonHeroes.defaultColor = Color.white;
                buttonSkins.defaultColor = Color.white;
                buttonPackages.defaultColor = Color.white;

                FilterHighlights.transform.FindChild("Selected").gameObject.SetActive(true);
                FilterHeroes.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterSkins.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterPackages.transform.FindChild("Selected").gameObject.SetActive(false);
                break;

            case RobotStoreFilter.Heroes:
                buttonHighlights.defaultColor = Color.white;
                buttonHeroes.defaultColor = buttonHeroes.disabledColor;
                buttonSkins.defaultColor = Color.white;
                buttonPackages.defaultColor = Color.white;

                FilterHighlights.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterHeroes.transform.FindChild("Selected").gameObject.SetActive(true);
                FilterSkins.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterPackages.transform.FindChild("Selected").gameObject.SetActive(false);
                break;

            case RobotStoreFilter.Skins:
                buttonHighlights.defaultColor = Color.white;
                buttonHeroes.defaultColor = Color.white;
                buttonSkins.defaultColor = buttonSkins.disabledColor;
                buttonPackages.defaultColor = Color.white;

                FilterHighlights.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterHeroes.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterSkins.transform.FindChild("Selected").gameObject.SetActive(true);
                FilterPackages.transform.FindChild("Selected").gameObject.SetActive(false);
                break;

            case RobotStoreFilter.Packages:
                buttonHighlights.defaultColor = Color.white;
                buttonHeroes.defaultColor = Color.white;
                buttonSkins.defaultColor = Color.white;
                buttonPackages.defaultColor = buttonPackages.disabledColor;

                FilterHighlights.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterHeroes.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterSkins.transform.FindChild("Selected").gameObject.SetActive(false);
                FilterPackages.transform.FindChild("Selected").gameObject.SetActive(true);
                break;
        }

        buttonHighlights.UpdateColor(true);
        buttonHeroes.UpdateColor(true);
        buttonSkins.UpdateColor(true);
        buttonPackages.UpdateColor(true);

        // Must be set before LoadRobots, which reads this field rather than taking a parameter.
        selectedFilterType = filter;

        LoadRobots();
    }

    private void LoadRobots()
    {
        // Also resets the page index to 0 and empties lstGroups, so every reload starts on the
        // first page.
        ClearScreen();

        List<SaleItem> lstSaleFilter = new List<SaleItem>();

        switch (selectedFilterType)
        {
            case RobotStoreFilter.Highlights:
                // Highlight is decided by the item's keywords in the current language, not by its
                // type.
                lstSaleFilter = lstSaleItems.Where(u => u.Highlight).ToList();
                break;

            case RobotStoreFilter.Heroes:
                lstSaleFilter = lstSaleItems.Where(u => u.Type == SaleType.Tron).ToList();
                break;

            case RobotStoreFilter.Skins:
                lstSaleFilter = lstSaleItems.Where(u => u.Type == SaleType.Skin).ToList();
                break;

            case RobotStoreFilter.Packages:
                lstSaleFilter = lstSaleItems.Where(u => u.Type == SaleType.OdinBooster || 
                                              u.Type == SaleType.SkillBooster || 
                                              u.Type == SaleType.TronBooster || 
                                              u.Type == SaleType.WeaponBooster).ToList();
                break;
        }


        // A new list is assigned here, so the details scene sees only the category results from
        // before the search text narrows them.
        GameContext.lstSaleItems = new List<SaleItem>();
        GameContext.lstSaleItems.AddRange(lstSaleFilter);


        // Search is a case-insensitive substring match on the localized name; any language other
        // than Portuguese matches against the "en" name.
        if (!string.IsNullOrEmpty(Input.value))
        {
            // Filter
            switch (LocalizationManager.CurrentLanguage)
            {
                case "English":
                default:
                    lstSaleFilter = lstSaleFilter.Where(u => u.name["en"].ToLower().Contains(Input.value.ToLower())).ToList();
                    break;

                case "Portuguese":
                    lstSaleFilter = lstSaleFilter.Where(u => u.name["pt"].ToLower().Contains(Input.value.ToLower())).ToList();
                    break;
            }
        }

        // Example: 10 matches and 4 screen slots give pages of 4, 4 and 2. Take copes with the
        // short last page, and RemoveRange drops exactly what was taken, so the loop ends.
        while (lstSaleFilter.Count > 0)
        {
            List<SaleItem> lstGroup = lstSaleFilter.Take(ScreenRobots.Length).ToList();
            lstSaleFilter.RemoveRange(0, lstGroup.Count);

            lstGroups.Add(lstGroup);
        }

        FillScreen();
    }

    private void FillScreen()
    {
        if (lstGroups.Count > 0)
        {
            // Both bounds are needed because the last page can be shorter than the slot count;
            // slots past it keep the cleared placeholder.
            for (int index = 0; index < ScreenRobots.Length && index < lstGroups[selectedGroupIndex].Count; index++)
            {
                ScreenRobots[index].FillScreen(lstGroups[selectedGroupIndex][index]);
            }
        }
    }

    /// <summary>
    /// Resets paging and shows the placeholder in every slot; callers repopulate the slots
    /// afterwards.
    /// </summary>
    private void ClearScreen()
    {
        selectedGroupIndex = 0;
        lstGroups.Clear();

        foreach (StoreRobotManager storeRobotManager in ScreenRobots)
        {
            storeRobotManager.ClearScreen();
        }
    }


    public void OnFilterHighlightsClick()
    {
        // Clicking the filter that is already active does not reload the list or reset the page.
        if (selectedFilterType != RobotStoreFilter.Highlights)
            SelectFilter(RobotStoreFilter.Highlights);
    }

    public void OnFilterHeroesClick()
    {
        if (selectedFilterType != RobotStoreFilter.Heroes)
            SelectFilter(RobotStoreFilter.Heroes);
    }

    public void OnFilterSkinsClick()
    {
        if (selectedFilterType != RobotStoreFilter.Skins)
            SelectFilter(RobotStoreFilter.Skins);
    }

    public void OnFilterPackagesClick()
    {
        if (selectedFilterType != RobotStoreFilter.Packages)
            SelectFilter(RobotStoreFilter.Packages);
    }

    public void OnButtonLeftClick()
    {
        if (lstGroups.Count > 1)
        {
            // Wraps from the first page to the last: with 3 pages, going left from index 0 gives
            // index 2.
            selectedGroupIndex = selectedGroupIndex > 0 ? selectedGroupIndex - 1 : lstGroups.Count - 1;

            // Only the slots are cleared here, not lstGroups, so the pages and the new index
            // survive into FillScreen.
            foreach (StoreRobotManager storeRobotManager in ScreenRobots)
            {
                storeRobotManager.ClearScreen();
            }

            FillScreen();
        }
    }

    public void OnButtonRightClick()
    {
        if (lstGroups.Count > 1)
        {
            // Wraps from the last page back to index 0.
            selectedGroupIndex = selectedGroupIndex < (lstGroups.Count - 1) ? selectedGroupIndex + 1 : 0;

            foreach (StoreRobotManager storeRobotManager in ScreenRobots)
            {
                storeRobotManager.ClearScreen();
            }

            FillScreen();
        }
    }

    public void OnButtonBackClick()
    {
        LoadLevelManager.LoadScene(showLoadingScreen: true, scene: "hub_stores");
    }

    public void OnInputChange()
    {
        // Reapplies the current filter with the new text and starts again on the first page.
        LoadRobots();
    }
}
