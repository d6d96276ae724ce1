/*
 * Runs a forge screen where the player browses inventory cards, selects one and destroys it or, if
 * it is an orb, forges a new card from it through server calls. LoadItems gathers matching cards
 * into lstItems, FillGroups cuts them into pages of ScreenItems.Length, and FillScreenItems draws
 * the current page on the buttons. ResultCoroutine holds state at PROCESSING while the server
 * works, which keeps the blinking coroutines looping, then sets FINISHED to end them; OkCoroutine
 * restores STANDBY, the only state in which the arrow, page and search handlers respond.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;

public class ForgeSceneManager : MonoBehaviour
{
	public CommonHUD PlayerHud;
	public CustomButtonNGUI ButtonForge;
	public CustomButtonNGUI ButtonDestroy;
	public CustomButtonNGUI ButtonOK;
	public GameObject Center;
	public GameObject ItemDetailsBox;
	public GameObject SelectionBoxes;
	public GameObject CenterProcessing;
	public UILabel CenterProcessingLabel;
	public GameObject CenterResultSucess;
	public GameObject CenterResultFail;
	public UI2DSprite FilterImage;
	public UILabel FilterLabel;
	/// <summary>
	/// Each sprite array is paired by index with its label array, so a label array must be at least
	/// as long as its sprite array.
	/// </summary>
	public Sprite[] spt_Filters;
	public string[] label_Filters;
	private int selectedFilterIndex = 0;
	public UILabel PagesLabel;
	public UIInput FilterInput;
	public UI2DSprite TypeImage;
	public UILabel TypeLabel;
	public Sprite[] spt_Types;
	public string[] label_Types;
	private int selectedTypeIndex = 0;
	public UI2DSprite RarityImage;
	public UILabel RarityLabel;
	public Sprite[] spt_Rarities;
	public string[] label_Rarities;
	private int selectedRarityIndex = 0;
	/// <summary>
	/// Button slots of one page; their count sets the page size, and a disabled button marks the
	/// clicked item.
	/// </summary>
	public UIButton[] ScreenItems;
	private int selectedScreenItemIndex = 0;
	private InventoryCard selectedItem;
	private int selectedGroupIndex = 0;
	public UILabel ItemName;
	public UILabel ItemType;
	public UILabel ItemSkill;
	public UILabel ItemRarity;
	public UI2DSprite Rune;
	public UI2DSprite ResultTitle;
	public UILabel ResultTitleLabel;
	public Sprite sptOffResultTitle;
	public Sprite sptOnResultTitle;
	public DoorsManager Doors;
	public GameObject CardContainer;
	public GameObject ResultCardFail;
	public ParticleSystem ResultFailParticle;
	public AudioClip processing;
	
	private List<InventoryCard> lstItems = new List<InventoryCard>();
	/// <summary>
	/// Cards already forged or destroyed on this screen; LoadItems skips any card this list
	/// contains.
	/// </summary>
	private List<InventoryCard> lstUsedItems = new List<InventoryCard>();
	/// <summary>
	/// Pages of lstItems, each holding at most ScreenItems.Length cards.
	/// </summary>
	private List<List<InventoryCard>> lstGroups = new List<List<InventoryCard>>();

	enum State
	{
		STANDBY,
		PROCESSING,
		FINISHED
	}
	private State state;

	/// <summary>
	/// Each selector draws its first entry; SelectFilter also runs the first LoadItems.
	/// </summary>
	private void Start()
	{
		SelectFilter();
		SelectType();
		SelectRarity();
	}
	
	public void OpenStore()
	{
		LoadLevelManager.LoadScene(true, "hub_stores");
	}
	
	private void SelectFilter()
	{
		// Wraps the index both ways: with 7 filters, -1 becomes 6 and 7 becomes 0.
		selectedFilterIndex = selectedFilterIndex >= 0 ? selectedFilterIndex : spt_Filters.Length - 1;
		selectedFilterIndex = selectedFilterIndex < spt_Filters.Length ? selectedFilterIndex : 0;
		FilterImage.sprite2D = spt_Filters[selectedFilterIndex];
		FilterLabel.text = label_Filters[selectedFilterIndex];
		LoadItems();
	}
	
	private void SelectType()
	{
		selectedTypeIndex = selectedTypeIndex >= 0 ? selectedTypeIndex : spt_Types.Length - 1;
		selectedTypeIndex = selectedTypeIndex < spt_Types.Length ? selectedTypeIndex : 0;
		TypeImage.sprite2D = spt_Types[selectedTypeIndex];
		TypeLabel.text = label_Types[selectedTypeIndex];
	}
	
	private void SelectRarity()
	{
		selectedRarityIndex = selectedRarityIndex >= 0 ? selectedRarityIndex : spt_Rarities.Length - 1;
		selectedRarityIndex = selectedRarityIndex < spt_Rarities.Length ? selectedRarityIndex : 0;
		RarityImage.sprite2D = spt_Rarities[selectedRarityIndex];
		RarityLabel.text = label_Rarities[selectedRarityIndex];
	}

	/// <summary>
	/// index counts from the start of lstItems, not from the page; OnItemClick adds the page offset
	/// before calling.
	/// </summary>
	private void SelectItem(int index)
	{
		selectedItem = lstItems[index];
			#region LOAD ITEM DETAILS
		int itemID = lstItems[index].TypeId;
		
		CardProperties item = DatabaseList.Instance.itemsDatabase.GetItemByID(itemID);
		
		//Item Name
		ItemName.text = item.Name.ToUpper();
		
		//Item Type
		ItemType.text = item.Type.ToString().ToUpper();
		
		//Item Skill
		ItemSkill.text = item.Effect.ToString().ToUpper();
		
		//Item Rarity
		ItemRarity.text = item.Rarity.ToString().ToUpper();
		
		//Item Rune
		Rune.sprite2D = RunesList.Instance.GetRuneSprite(item.RuneMain);
		#endregion
		
		ItemDetailsBox.SetActive(true);
		
		// Non-orb cards can only be destroyed; orbs can only be forged, and only then are the type
		// and rarity selectors shown.
		ButtonDestroy.Enabled = lstItems[index].TypeProperties.Type != CardTypes.ORB;
		ButtonForge.Enabled = !ButtonDestroy.Enabled;
		SelectionBoxes.SetActive(ButtonForge.Enabled);
	}
	
	/// <summary>
	/// Also resets to the first page and drops the selection, so every reload starts on page 1 with
	/// nothing chosen.
	/// </summary>
	private void ClearAll()
	{
		lstItems.Clear();
		lstGroups.Clear();
		selectedGroupIndex = 0;
		selectedItem = null;
		ClearScreenItems();
	}
	
	private void ClearScreenItems()
	{
		selectedScreenItemIndex = 0;
		
		// Re-enables every button, undoing the selection mark from OnItemClick, and hides it until
		// a page fills it.
		foreach (UIButton button in ScreenItems)
		{
			button.isEnabled = true;
			button.gameObject.SetActive(false);
		}
		
		ItemDetailsBox.SetActive(false);
		SelectionBoxes.SetActive(false);
		ButtonForge.Enabled = false;
		ButtonDestroy.Enabled = false;
		ButtonOK.Enabled = false;
		PagesLabel.text = "1/1";
	}
	
	/// <summary>
	/// Collects the TypeProperties id of each head, chest, arm and leg card fitted on every robot
	/// configuration; one id is added per fitting, so duplicates are possible.
	/// </summary>
	private List<int> CardsInRobot()
	{
		List<int> cardsInRobot = new List<int>();
		foreach (RobotConfiguration config in UserProfile.RobotsConfiguration.Values)
		{
			if (!string.IsNullOrEmpty(config.HeadCardID))
			{
				cardsInRobot.Add(config.GetCard(SlotTypes.HEAD).TypeProperties.Id);
			}
			if (!string.IsNullOrEmpty(config.ChestCardID))
			{
				cardsInRobot.Add(config.GetCard(SlotTypes.CHEST).TypeProperties.Id);
			}
			if (!string.IsNullOrEmpty(config.LeftArmCardID))
			{
				cardsInRobot.Add(config.GetCard(SlotTypes.ARM_LEFT).TypeProperties.Id);
			}
			if (!string.IsNullOrEmpty(config.RightArmCardID))
			{
				cardsInRobot.Add(config.GetCard(SlotTypes.ARM_RIGHT).TypeProperties.Id);
			}
			if (!string.IsNullOrEmpty(config.LegsCardID))
			{
				cardsInRobot.Add(config.GetCard(SlotTypes.LEGS).TypeProperties.Id);
			}
		}
		return cardsInRobot;
	}

	private void LoadItems()
	{
		ClearAll();
		string input = FilterInput.value;
		foreach (InventoryCard card in UserProfile.Cards.Values)
		{
			bool add = false;
			// Filter indices 0 to 3 take skill cards by slot (both arms share index 2), skipping
			// Mystery runes and any card whose id matches one fitted on a robot; 4, 5 and 6 take
			// rings, weapons and orbs.
			if (!lstUsedItems.Contains(card))
			{
				switch (card.TypeProperties.Type)
				{
					case CardTypes.SKILL:
						add = ((selectedFilterIndex == 0 && card.Slot == SlotTypes.HEAD) ||
								(selectedFilterIndex == 1 && card.Slot == SlotTypes.CHEST) ||
					             (selectedFilterIndex == 2 && (card.Slot == SlotTypes.ARM_LEFT || card.Slot == SlotTypes.ARM_RIGHT)) ||
								(selectedFilterIndex == 3 && card.Slot == SlotTypes.LEGS)) && 
								card.TypeProperties.RuneMain != Runes.Mystery && 
								!CardsInRobot().Contains(card.TypeProperties.Id);
						break;
					case CardTypes.RING:
						add = selectedFilterIndex == 4;
						break;
					case CardTypes.WEAPON:
						add = selectedFilterIndex == 5;
						break;
					case CardTypes.ORB:
						add = selectedFilterIndex == 6;
						break;
				}
			}
			if (add)
			{
				// A non-blank search text keeps only cards whose name contains it, ignoring case;
				// the untrimmed text is what gets matched.
				if (!string.IsNullOrEmpty(input.Trim()))
				{
					if (card.TypeProperties.Name.ToUpper().Contains(input.ToUpper()))
					{
						lstItems.Add(card);
					}
				}
				else
				{
					lstItems.Add(card);
				}
			}
		}
		// With no matches, FillScreenItems is skipped, since it would index an empty page list;
		// the screen stays cleared.
		if (lstItems.Count > 0)
		{
			FillGroups();
			FillScreenItems();
		}
	}
	
	private void FillGroups()
	{
		lstGroups.Clear();
		
		List<InventoryCard> tmpLst = null;
		int nItems = 0;
		if (lstItems != null)
		{
			foreach (InventoryCard item in lstItems)
			{
				if (nItems == 0)
				{
					tmpLst = new List<InventoryCard>();
				}

				tmpLst.Add(item);

				// Example: 10 cards and 4 buttons give pages of 4, 4 and 2; with 8 cards the
				// second full page is added here and the empty trailing list is not.
				if (++nItems >= ScreenItems.Length)
				{
					lstGroups.Add(tmpLst);
					
					tmpLst = new List<InventoryCard>();
					nItems = 0;
				}
			}
			
			if (lstItems.Count % ScreenItems.Length != 0)
			{
				lstGroups.Add(tmpLst);
			}
		}
		
		// Moves back one page when the current one no longer exists; FillScreenItems wraps any
		// index still out of range to 0.
		if (selectedGroupIndex >= lstGroups.Count)
		{
			selectedGroupIndex = selectedGroupIndex == 0 ? 0 : selectedGroupIndex - 1;
		}
	}
	
	private void FillScreenItems()
	{
		ClearScreenItems();
		// Same two-way wrap as the selectors, so the page arrows cycle: from page 1, left goes to
		// the last page.
		selectedGroupIndex = selectedGroupIndex >= 0 ? selectedGroupIndex : lstGroups.Count - 1;
		selectedGroupIndex = selectedGroupIndex < lstGroups.Count ? selectedGroupIndex : 0;
		for (int i = 0; i < lstGroups[selectedGroupIndex].Count; i++)
		{
			int id = lstGroups[selectedGroupIndex][i].TypeId;

			CardProperties card = DatabaseList.Instance.itemsDatabase.GetItemByID(id);

			// Each button needs children named Name and Icon; the icon needs a UI2DSprite, a
			// Collider2D and a Hint.
			ScreenItems[i].transform.FindChild("Name").GetComponent<UILabel>().text = card.Name;
			
			ScreenItems[i].transform.FindChild("Icon").GetComponent<UI2DSprite>().sprite2D = RunesList.Instance.GetRuneSprite(card.RuneMain);
			
			ScreenItems[i].transform.FindChild("Icon").GetComponent<Collider2D>().enabled = card.RuneMain != Runes.None;
			
			ScreenItems[i].transform.FindChild("Icon").GetComponent<Hint>().Key = string.Format("Rune_{0}", card.RuneMain.ToString());

			ScreenItems[i].gameObject.SetActive(true);
		}
		PagesLabel.text = string.Format("{0}/{1}", (selectedGroupIndex + 1), lstGroups.Count);
	}
	
	/// <summary>
	/// Builds a card with a fresh GUID: for an orb, TypeId plus 600 keeping the card's rarity;
	/// otherwise TypeId minus 600 with rarity and slot from the selector indices, so type index 2
	/// and rarity index 1 give ARM_RIGHT and Rare. Indices outside the cases leave NONE and None.
	/// </summary>
	private InventoryCard CreateCard(bool isOrb)
	{
		int itemID = 0;
		SlotTypes slotType = SlotTypes.NONE;
		Rarities rarity = Rarities.None;
		if (isOrb)
		{
			itemID = selectedItem.TypeId + 600;
			rarity = selectedItem.Rarity;
		}
		else
		{
			switch (selectedRarityIndex)
			{
				case 0:
					rarity = Rarities.Common;
					break;
				case 1:
					rarity = Rarities.Rare;
					break;
				case 2:
					rarity = Rarities.VeryRare;
					break;
				case 3:
					rarity = Rarities.Legendary;
					break;
			}
			itemID = selectedItem.TypeId - 600;
			switch (selectedTypeIndex)
			{
				case 0:
					slotType = SlotTypes.HEAD;
					break;
				case 1:
					slotType = SlotTypes.CHEST;
					break;
				case 2:
					slotType = SlotTypes.ARM_RIGHT;
					break;
				case 3:
					slotType = SlotTypes.LEGS;
					break;
				case 4:
					slotType = SlotTypes.RING_RIGHT;
					break;
				case 5:
					slotType = SlotTypes.WEAPON_RIGHT;
					break;
			}
		}
		
		return new InventoryCard()
		{
			Id = Guid.NewGuid().ToString(),
			TypeId = itemID,
			Rarity = rarity,
			Slot = slotType
		};
	}
	
	/// <summary>
	/// Resets the titles and reloads the list before closing the doors, then waits for the duration
	/// CloseDoors returns before tidying the centre panel.
	/// </summary>
	private IEnumerator OkCoroutine()
	{
		CenterResultSucess.SetActive(false);
		CenterResultFail.SetActive(false);
		ResultTitleLabel.text = I2.Loc.ScriptLocalization.Get("Standby");
		LoadItems();
		state = State.STANDBY;

		yield return new WaitForSeconds(Doors.CloseDoors(false));

		if (ResultFailParticle.isPlaying)
		{
			ResultFailParticle.Stop();
		}
		Center.SetActive(true);
		ResultCardFail.SetActive(false);
		// The result card is found by the name ResultCoroutine gives it.
		Transform ScreenCard = CardContainer.transform.FindChild("Card");
		if (ScreenCard != null)
		{
			Destroy(ScreenCard.gameObject);
		}
	}
	
	/// <summary>
	/// Runs the server request for the selected item; isForge picks forge over destroy.
	/// </summary>
	private IEnumerator ResultCoroutine(bool isForge)
	{
		state = State.PROCESSING;
		
		bool sucess = false;
		string generatedCard = string.Empty;
		
		ButtonForge.Enabled = false;
		ButtonDestroy.Enabled = false;
		Center.SetActive(false);
		
		// Only enabled buttons are hidden, so the clicked one, which OnItemClick disabled, stays
		// visible during the request.
		foreach (UIButton button in ScreenItems)
		{
			if (button.isEnabled)
			{
				button.gameObject.SetActive(false);
			}
		}
		
		// These loops run only while state is PROCESSING, so they must start after the state is
		// set above.
		StartCoroutine("BlinkResultTitle");
		StartCoroutine("AnimateResultTitleLabel");
		StartCoroutine("BlinkCenterProcessing");
		StartCoroutine("AnimateCenterProcessingLabel", isForge);
		
		ServerManager server = new ServerManager();
		if (isForge)
		{
			// Forge passes the item id, TypeId minus 600, and the type and rarity indices; the
			// returned value is used as the new card's id, and an empty one is shown as a failed
			// forge.
			yield return StartCoroutine(server.ForgeCard(selectedItem.Id, selectedItem.TypeId - 600, selectedTypeIndex, selectedRarityIndex));
			if (server.ServerOk && server.Result.ErrorCode == ServerErrorCode.NoError)
			{
				generatedCard = server.Result.Value.ToString();
				if (string.IsNullOrEmpty(generatedCard))
				{
					ResultCardFail.SetActive(true);
					ResultFailParticle.Play();
				}
				else
				{
					sucess = true;
				}
			}
			else if (server.Result.ErrorCode == ServerErrorCode.NotEnoughFragments)
			{
				Utilities.CreateLCDPopup("Fragmentos Insuficientes",
										 PopupMessage.Type.MESSAGE_OK_BUTTON,
										 PopupMessage.InfoType.FAIL,
										 PopupMessage.IconType.EXCLAMATION);
			}
		}
		else
		{
			yield return StartCoroutine(server.DestroyCard(selectedItem.Id));
			if (server.ServerOk && server.Result.ErrorCode == ServerErrorCode.NoError)
			{
				sucess = true;
				// The destroy reply is split on ';' and only a two-part reply yields a card id,
				// taken from the second part; other shapes still count as success.
				string[] parts = server.Result.Value.ToString().Split(';');
				if (parts.Length == 2)
				{
					generatedCard = parts[1];
				}
			}
		}
		if (sucess)
		{
			// On success the whole profile is reloaded, so fragment counts and cards match the
			// server before the new card is looked up.
			yield return server.GetUserInfo();
			
			if (server.ServerOk && server.Result.ErrorCode == ServerErrorCode.NoError)
			{
				UserProfile.FillWithServerData((Dictionary<string, object>)server.Result.Value);
				if(PlayerHud != null)
					PlayerHud.UpdateHudDetails();
				if (!string.IsNullOrEmpty(generatedCard))
				{
					InventoryCard card = UserProfile.Cards[generatedCard];
					GameObject go = PrefabsInstantiator.Instance.NewCard_InventoryCard(card, true).gameObject;
					
					// Parented under CardContainer, scaled by 100 and named Card so OkCoroutine
					// can find and destroy it later.
					go.transform.parent = CardContainer.transform;
					go.transform.localScale = new Vector3(100, 100, 100);
					go.transform.localPosition = Vector3.zero;
					go.name = "Card";
					ChangeLayersRecursively(go.transform);
					lstItems.Add(card);
				}

				// Marks the consumed card so the next LoadItems leaves it out.
				lstUsedItems.Add(selectedItem);
			}
		}
		
		// Ending PROCESSING lets the four animation loops exit on their next check.
		state = State.FINISHED;
		
		yield return new WaitForSeconds(1f);
		
		ResultTitle.sprite2D = sptOffResultTitle;
		ResultTitleLabel.text = I2.Loc.ScriptLocalization.Get("Finished");
		CenterResultSucess.SetActive(sucess);
		CenterResultFail.SetActive(!sucess);
		
		Doors.PlayParticles();
		// Waits for as long as OpenDoors reports before the OK button becomes usable.
		yield return new WaitForSeconds(Doors.OpenDoors());

		ButtonOK.Enabled = true;
	}
	
	private IEnumerator BlinkResultTitle()
	{
		float timeSlice = 0.5f;
		
		while (state == State.PROCESSING)
		{
			ResultTitle.sprite2D = sptOnResultTitle;
			yield return new WaitForSeconds(timeSlice);
			
			ResultTitle.sprite2D = sptOffResultTitle;
			yield return new WaitForSeconds(timeSlice);
		}
	}
	
	private IEnumerator AnimateResultTitleLabel()
	{
		float timeSlice = 0.3f;
		
		while (state == State.PROCESSING)
		{
			ResultTitleLabel.text = I2.Loc.ScriptLocalization.Get("Please_wait");
			
			// Each wait is skipped once state leaves PROCESSING, so the rest of the pass runs at
			// once and the loop exits.
			if (state == State.PROCESSING) yield return new WaitForSeconds(timeSlice);
			
			ResultTitleLabel.text += ".";
			
			if (state == State.PROCESSING) yield return new WaitForSeconds(timeSlice);
			
			ResultTitleLabel.text += ".";
			
			if (state == State.PROCESSING) yield return new WaitForSeconds(timeSlice);
			
			ResultTitleLabel.text += ".";
		}
	}
	
	private IEnumerator BlinkCenterProcessing()
	{
		// One pass shows the panel for 0.8 seconds, then flickers off and on in 0.05 and 0.025
		// second steps, about 0.95 seconds in all.
		float time = 0.8f;
		
		while (state == State.PROCESSING)
		{
			CenterProcessing.SetActive(true);
			if (state == State.PROCESSING) yield return new WaitForSeconds(time);
			
			CenterProcessing.SetActive(false);
			if (state == State.PROCESSING) yield return new WaitForSeconds(0.05f);
			
			CenterProcessing.SetActive(true);
			if (state == State.PROCESSING) yield return new WaitForSeconds(0.05f);
			
			CenterProcessing.SetActive(false);
			if (state == State.PROCESSING) yield return new WaitForSeconds(0.025f);
			
			CenterProcessing.SetActive(true);
			if (state == State.PROCESSING) yield return new WaitForSeconds(0.025f);
			
			CenterProcessing.SetActive(false);
		}
	}
	
	private IEnumerator AnimateCenterProcessingLabel(bool isForge)
	{
		float timeSlice = 0.5f;

		// The processing sound plays once per request, at the world origin, not looped.
		AudioSource.PlayClipAtPoint(processing, Vector3.zero);
		
		while (state == State.PROCESSING)
		{
			CenterProcessingLabel.text = isForge ? I2.Loc.ScriptLocalization.Get("Forging") : I2.Loc.ScriptLocalization.Get("Destroying");
			
			if (state == State.PROCESSING) yield return new WaitForSeconds(timeSlice);
			
			CenterProcessingLabel.text += ".";
			
			if (state == State.PROCESSING) yield return new WaitForSeconds(timeSlice);
			
			CenterProcessingLabel.text += ".";
			
			if (state == State.PROCESSING) yield return new WaitForSeconds(timeSlice);
			
			CenterProcessingLabel.text += ".";
			
			if (state == State.PROCESSING) yield return new WaitForSeconds(timeSlice);
		}
	}
	
	public void OnButtonBackClick()
	{
		LoadLevelManager.LoadScene(true, "Hub");
	}
	
	public void OnButtonForgeClick()
	{
		// Fragment cost doubles with each rarity step: 480, 960, 1920, 3840; an index outside 0 to
		// 3 costs 0. The server still checks the balance.
		int cost = 0;
		switch (selectedRarityIndex)
		{
			case 0:
				cost = 480;
				break;
			case 1:
				cost = 960;
				break;
			case 2:
				cost = 1920;
				break;
			case 3:
				cost = 3840;
				break;
		}
		
		if (UserProfile.Fragments < cost)
		{
			Utilities.CreateLCDPopup("Fragmentos Insuficientes",
									 PopupMessage.Type.MESSAGE_OK_BUTTON,
									 PopupMessage.InfoType.FAIL,
									 PopupMessage.IconType.EXCLAMATION);
		}
		else
		{
			StartCoroutine("ResultCoroutine", true);
		}
	}
	
	public void OnButtonDestroyClick()
	{
		StartCoroutine("ResultCoroutine", false);
	}
	
	public void OnButtonOkClick()
	{
		StartCoroutine("OkCoroutine");
	}
	
	public void OnButtonLeftFilterClick()
	{
		if (state == State.STANDBY)
		{
			selectedFilterIndex = selectedFilterIndex - 1;
			SelectFilter();
		}
	}
	
	public void OnButtonRightFilterClick()
	{
		if (state == State.STANDBY)
		{
			selectedFilterIndex = selectedFilterIndex + 1;
			SelectFilter();
		}
	}
	
	public void OnButtonLeftPageClick()
	{
		if (state == State.STANDBY)
		{
			if (lstGroups.Count > 1)
			{
				selectedGroupIndex = selectedGroupIndex - 1;
				FillScreenItems();
			}
		}
	}
	
	public void OnButtonRightPageClick()
	{
		if (state == State.STANDBY)
		{
			if (lstGroups.Count > 1)
			{
				selectedGroupIndex = selectedGroupIndex + 1;
				FillScreenItems();
			}
		}
	}
	
	public void OnButtonLeftTypeClick()
	{
		if (state == State.STANDBY)
		{
			selectedTypeIndex = selectedTypeIndex - 1;
			SelectType();
		}
	}
	
	public void OnButtonRightTypeClick()
	{
		if (state == State.STANDBY)
		{
			selectedTypeIndex = selectedTypeIndex + 1;
			SelectType();
		}
	}
	
	public void OnButtonLeftRarityClick()
	{
		if (state == State.STANDBY)
		{
			selectedRarityIndex = selectedRarityIndex - 1;
			SelectRarity();
		}
	}
	
	public void OnButtonRightRarityClick()
	{
		if (state == State.STANDBY)
		{
			selectedRarityIndex = selectedRarityIndex + 1;
			SelectRarity();
		}
	}
	
	public void OnSearchInputChange()
	{
		if (state == State.STANDBY)
		{
			LoadItems();
		}
	}
	
	public void OnItemClick(GameObject go)
	{
		foreach (UIButton button in ScreenItems)
		{
			// Disabling the clicked button marks it as selected; all others are re-enabled.
			button.isEnabled = button.gameObject != go;
		}
		// The button name must end in one digit from 1 upward: a name ending in 3 gives 2, and on
		// the second page of 8 buttons that becomes 10.
		int index = int.Parse(go.name.Substring(go.name.Length - 1, 1)) - 1;
		index += selectedGroupIndex * ScreenItems.Length;
		
		SelectItem(index);
	}
	/// <summary>
	/// Moves the object and all its descendants onto the NGUI layer, depth first.
	/// </summary>
	public void ChangeLayersRecursively(Transform trans)
	{
		trans.gameObject.layer = LayerMask.NameToLayer("NGUI");
		foreach (Transform child in trans)
		{
			ChangeLayersRecursively(child);
		}
	}
}
