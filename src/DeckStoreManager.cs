/*
 * Runs the booster-pack store screen. Start maps price rows to pack quantities, blanks the price
 * UI and requests store items from PaymentManager, keeping inputs off until StoreItemsCallback
 * receives them. Choosing a pack type highlights it, resets the price rows, reveals them one by
 * one and fills them with prices that depend on the language. Choosing a row copies its
 * description and price into the purchase panel and enables Buy. Buy reads the quantity back from
 * that description and sends its SKU to either the coin payment or the Xsolla checkout.
 */
using UnityEngine;
using I2.Loc;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;

public class DeckStoreManager: MonoBehaviour {

	private Dictionary<int, int> amountDict = null;

	public GameObject[] Buttons;
	public CustomButtonNGUI ButtonBuy;
	public UILabel[] Descriptions;
	public UILabel[] Prices;
	public UIButton BoosterSkill;
	public UIButton BoosterRobot;
	public UIButton BoosterOdin;
	public UIButton BoosterWeapon;
	public UILabel PurchaseDescription;
	public UILabel PurchasePrice;
	public UILabel PackDescription;
	public UILabel Advertise;
	public Sprite sptNormal;
	public Sprite sptSelected;

	private List<SaleItem> lstSaleItems = new List<SaleItem>();
	private List<float> lstSaleItemsPrices = new List<float>();
	private PackTypes selectedBooster;

	private int selectedButtonIndex;

	private PaymentManager paymentManager;
	private Coroutine enableButtonsCoroutine;

	void Start () 
	{
		 
		GameObject go = iTween.CameraFadeAdd ();
		go.layer = 9;
		iTween.CameraFadeFrom (1f, 1f);

		// Maps price-row index 1 to 6 to a pack quantity; SelectBooster reads it in index order to
		// build SKUs and fill Prices[1] to Prices[6].
		amountDict = new Dictionary<int, int>();
		amountDict.Add (1, 1);
		amountDict.Add (2, 2);
		amountDict.Add (3, 5);
		amountDict.Add (4, 10);
		amountDict.Add (5, 20);
		amountDict.Add (6, 40);

		SetPriceElementsDisabled();

		paymentManager = this.GetComponent<PaymentManager>();

		//Deck store
		paymentManager.GetStoreItems(3147, StoreItemsCallback);
		// Inputs stay off until StoreItemsCallback turns them back on after the item list arrives.
		paymentManager.SetInputsActive(false);
	}

	public void OpenStore(){
		LoadLevelManager.LoadScene (true, "hub_stores", 0.5f);
	}

	void StoreItemsCallback(List<SaleItem> itemsList)
	{
		paymentManager.SetInputsActive (true);
		lstSaleItems = itemsList;
		FillScreen ();

		SelectBooster (PackTypes.Skill);
	}

	private SaleItem GetItemFromList(PackTypes type, int amount)
	{
		string sku = string.Empty;

		if (amount == 1)
		{
			sku = ((int)type).ToString();
		}
		else
		{
			// The SKU is the pack type's number alone for one pack, or the quantity placed before
			// it; for a type numbered 7, 20 packs give "207".
			sku = amount.ToString() + ((int)type).ToString();
		}

		// First throws InvalidOperationException when no item has that SKU, so every quantity in
		// amountDict must exist for every pack type.
		SaleItem item = lstSaleItems.First (i => i.sku.Equals(sku));
		return item;
	}

	private void SelectBooster(PackTypes selectedType)
	{
		// Selecting the type already shown does nothing, so repeated clicks do not restart the row
		// reveal.
		if (selectedBooster != selectedType) {
			selectedBooster = selectedType;

			ChangeSelectedBooster ();
			// The rows are reset before the reveal starts, and SetPriceElementsDisabled also stops
			// a reveal still running from the previous selection.
			SetPriceElementsDisabled ();

			enableButtonsCoroutine = StartCoroutine (SetPriceButtonsEnabled_Routine());

			SaleItem item = GetItemFromList (selectedType, 1);

			// English and any language other than Portuguese use the en description and USD
			// prices; Portuguese uses pt and BRL.
			switch (LocalizationManager.CurrentLanguage) {
			case "English":
			default:
				PackDescription.text = item.description ["en"];
				// Prices[0] shows the virtual-currency price of one pack, and Prices[i] the real
				// price of amountDict[i] packs, so Prices needs at least seven entries.
				Prices [0].text = item.virtual_currency_price.ToString ();
				lstSaleItemsPrices.Clear ();
				for (int i = 1; i <= amountDict.Count; i++) {
					int amount = amountDict[i];
					item = GetItemFromList (selectedType, amount);
					Prices [i].text = string.Format ("U$ {0}", item.prices ["USD"].ToString ("0.00"));
					lstSaleItemsPrices.Add (item.prices ["USD"]);
				}
				break;
			case "Portuguese":
				PackDescription.text = item.description ["pt"];
				Prices [0].text = item.virtual_currency_price.ToString ();
				lstSaleItemsPrices.Clear ();
				for (int i = 1; i <= amountDict.Count; i++) {
					int amount = amountDict[i];
					item = GetItemFromList (selectedType, amount);
					Prices [i].text = string.Format ("R$ {0}", item.prices ["BRL"].ToString ("0.00"));
					lstSaleItemsPrices.Add (item.prices ["BRL"]);
				}
				break;
			}
		}
	}

	private void SetPriceElementsDisabled()
	{
		if (enableButtonsCoroutine != null)
		{
			StopCoroutine (enableButtonsCoroutine);
		}
		// Each button's Selected marker is a child of the button's parent, not of the button.
		foreach (GameObject go in Buttons) 
		{
			go.transform.parent.FindChild ("Selected").gameObject.SetActive (false);
		}

		ButtonBuy.Enabled = false;
		PurchaseDescription.text = string.Empty;
		PurchasePrice.text = string.Empty;
		PackDescription.text = string.Empty;
		Advertise.text = string.Empty;
		for (int i = 0; i < Descriptions.Length; i++) {
			GameObject go = Descriptions[i].transform.parent.gameObject;
			go.transform.localScale = Vector3.one;
			go.SetActive (false);
		}
	}

	private IEnumerator SetPriceButtonsEnabled_Routine()
	{
		float animationTime = 0.1f;

		for (int i = 0; i < Descriptions.Length; i++) 
		{
			GameObject go = Descriptions[i].transform.parent.gameObject;
			go.SetActive (true);

			// Each row pops from 1.5 times its size to normal over 0.1 seconds, and the next
			// starts after the same delay, so n rows take n × 0.1 seconds.
			TweenScale tween = UITweener.Begin<TweenScale> (go, animationTime);
			tween.from = Vector3.one * 1.5f;
			tween.to = Vector3.one;
			yield return new WaitForSeconds (animationTime);
		}
	}

	private void ChangeSelectedBooster()
	{
		switch (selectedBooster) 
		{
			case PackTypes.Skill:
				BoosterSkill.normalSprite2D = sptSelected;
				BoosterRobot.normalSprite2D = sptNormal;
				BoosterOdin.normalSprite2D = sptNormal;
				BoosterWeapon.normalSprite2D = sptNormal;
				break;
			case PackTypes.Robot:
				BoosterSkill.normalSprite2D = sptNormal;
				BoosterRobot.normalSprite2D = sptSelected;
				BoosterOdin.normalSprite2D = sptNormal;
				BoosterWeapon.normalSprite2D = sptNormal;
				break;
			case PackTypes.Odin:
				BoosterSkill.normalSprite2D = sptNormal;
				BoosterRobot.normalSprite2D = sptNormal;
				BoosterOdin.normalSprite2D = sptSelected;
				BoosterWeapon.normalSprite2D = sptNormal;
				break;
			case PackTypes.Weapon:
				BoosterSkill.normalSprite2D = sptNormal;
				BoosterRobot.normalSprite2D = sptNormal;
				BoosterOdin.normalSprite2D = sptNormal;
				BoosterWeapon.normalSprite2D = sptSelected;
				break;
			default:
				BoosterSkill.normalSprite2D = sptNormal;
				BoosterRobot.normalSprite2D = sptNormal;
				BoosterOdin.normalSprite2D = sptNormal;
				BoosterWeapon.normalSprite2D = sptNormal;
				break;
		}
	}

	private void SelectButton(GameObject button)
	{
		for (int i = 0; i < Buttons.Length; i++)
		{
			if (button == Buttons [i]) 
			{
				Buttons [i].transform.parent.FindChild ("Selected").gameObject.SetActive (true);
				selectedButtonIndex = i;
			}
			else
			{
				Buttons [i].transform.parent.FindChild ("Selected").gameObject.SetActive (false);
			}
		}

		// Descriptions, Prices and Buttons share one index; if the clicked button is not in
		// Buttons, the previous index is reused.
		PurchaseDescription.text = Descriptions [selectedButtonIndex].text;
		PurchasePrice.text = Prices [selectedButtonIndex].text;
		ButtonBuy.Enabled = true;
	}

	/////////
	//Logica para atualizar os decks / novo, promo
	/////////

	private void FillScreen()
	{
		//New
		BoosterSkill.gameObject.transform.FindChild ("New").gameObject.SetActive(lstSaleItems[0].IsNew);
		// Expects at least four sale items, ordered Skill, Odin, Robot, Weapon at indices 0 to 3;
		// New shows from IsNew, and Promo shows when its text is non-empty.
		BoosterOdin.gameObject.transform.FindChild ("New").gameObject.SetActive(lstSaleItems[1].IsNew);
		BoosterRobot.gameObject.transform.FindChild ("New").gameObject.SetActive(lstSaleItems[2].IsNew);
		BoosterWeapon.gameObject.transform.FindChild ("New").gameObject.SetActive(lstSaleItems[3].IsNew);

		//Promo
		BoosterSkill.gameObject.transform.FindChild ("Promo").gameObject.SetActive (!string.IsNullOrEmpty (lstSaleItems [0].Promo));
		BoosterOdin.gameObject.transform.FindChild ("Promo").gameObject.SetActive (!string.IsNullOrEmpty (lstSaleItems [1].Promo));
		BoosterRobot.gameObject.transform.FindChild ("Promo").gameObject.SetActive (!string.IsNullOrEmpty (lstSaleItems [2].Promo));
		BoosterWeapon.gameObject.transform.FindChild ("Promo").gameObject.SetActive (!string.IsNullOrEmpty (lstSaleItems [3].Promo));

		BoosterSkill.gameObject.transform.FindChild ("Promo").FindChild ("Label").gameObject.GetComponent<UILabel> ().text = lstSaleItems [0].Promo;
		BoosterOdin.gameObject.transform.FindChild ("Promo").FindChild ("Label").gameObject.GetComponent<UILabel> ().text = lstSaleItems [1].Promo;
		BoosterRobot.gameObject.transform.FindChild ("Promo").FindChild ("Label").gameObject.GetComponent<UILabel> ().text = lstSaleItems [2].Promo;
		BoosterWeapon.gameObject.transform.FindChild ("Promo").FindChild ("Label").gameObject.GetComponent<UILabel> ().text = lstSaleItems [3].Promo;
	}

	#region Events Screen Methods

	public void OnSkillClick()
	{
		SelectBooster (PackTypes.Skill);
	}

	public void OnRobotClick()
	{
		SelectBooster (PackTypes.Robot);
	}

	public void OnOdinClick()
	{
		SelectBooster (PackTypes.Odin);
	}

	public void OnWeaponClick()
	{
		SelectBooster (PackTypes.Weapon);
	}

	public void OnButtonClick(GameObject button)
	{
		SelectButton (button);
	}

	public void OnButtonBackClick()
	{
		LoadLevelManager.LoadScene (true, "hub_stores", 0.5f);
	}

	public void OnButtonBuyClick()
	{
        Debug.Log("Buy clicked!");
        // The quantity is the first two characters of the purchase description, which must parse
        // as an integer; a description starting "20" gives 20.
        int amount = int.Parse(PurchaseDescription.text.Substring(0, 2));
        SaleItem item = GetItemFromList(selectedBooster, amount);
        // Row 0 carries the virtual-currency price, so it goes to the coin payment; every other
        // row opens the Xsolla checkout for that SKU.
        if (selectedButtonIndex == 0)
        {
            paymentManager.OpenVirtualCoinsPayment(item.sku, 1);
        }
        else
        {
            paymentManager.OpenXsolla(item.sku, 1);
        }
	}

	#endregion
}
