/*
 * Shows the details of the booster held in the static selectedBooster, which must be set before
 * this scene starts. Start fades the camera in and fills the title, rune and both prices. Setting
 * animationTime to 0 there starts Update, which grows six drop-rate bars from empty to their
 * percentages until animationTime reaches 1. The two purchase buttons run a coroutine that shows a
 * loading popup for two seconds and then a success popup.
 */
using UnityEngine;
using I2.Loc;
using System.Collections;

public class DeckStoreDetailsManager : MonoBehaviour {

	public static Booster selectedBooster;

	public float animationSpeed;
	/// <summary>
	/// Starts at 1 so Update draws nothing until FillInitialData resets it to 0.
	/// </summary>
	private float animationTime = 1f;

	public GameObject TextTitle;
	public GameObject Rune;
	public GameObject Lbl_Real;
	public GameObject Lbl_Virtual;
	public GameObject Drop_Weapons;
	public GameObject Drop_Robots;
	public GameObject Drop_Items;
	public GameObject Drop_Rings;
	public GameObject Drop_Parts;
	public GameObject Drop_Skills;

	void Start () {
		GameObject go = iTween.CameraFadeAdd ();
		go.layer = 9;
		iTween.CameraFadeFrom (1f, 1f);

		FillInitialData ();
	}

	public void OpenStore(){
		LoadLevelManager.LoadScene (true, "hub_stores", 0.5f);
	}

	void Update () {
		if (animationTime < 1f) {
			// Example: Drop_Weapons 40 with animationSpeed 2 gives a target fill of 0.4, reached
			// after half a second; Mathf.Lerp clamps the last step, which may push animationTime
			// past 1, to the exact target.
			animationTime += Time.deltaTime * animationSpeed;

			UI2DSprite spriteWeapons = Drop_Weapons.GetComponent (typeof(UI2DSprite)) as UI2DSprite;
			spriteWeapons.fillAmount = Mathf.Lerp (0f, selectedBooster.Drop_Weapons * 0.01f, animationTime);

			UI2DSprite spriteRobots = Drop_Robots.GetComponent (typeof(UI2DSprite)) as UI2DSprite;
			spriteRobots.fillAmount = Mathf.Lerp (0f, selectedBooster.Drop_Robots * 0.01f, animationTime);

			UI2DSprite spriteItems = Drop_Items.GetComponent (typeof(UI2DSprite)) as UI2DSprite;
			spriteItems.fillAmount = Mathf.Lerp (0f, selectedBooster.Drop_Items * 0.01f, animationTime);

			UI2DSprite spriteRings = Drop_Rings.GetComponent (typeof(UI2DSprite)) as UI2DSprite;
			spriteRings.fillAmount = Mathf.Lerp (0f, selectedBooster.Drop_Rings * 0.01f, animationTime);

			UI2DSprite spriteParts = Drop_Parts.GetComponent (typeof(UI2DSprite)) as UI2DSprite;
			spriteParts.fillAmount = Mathf.Lerp (0f, selectedBooster.Drop_Parts * 0.01f, animationTime);

			UI2DSprite spriteSkills = Drop_Skills.GetComponent (typeof(UI2DSprite)) as UI2DSprite;
			spriteSkills.fillAmount = Mathf.Lerp (0f, selectedBooster.Drop_Skills * 0.01f, animationTime);
		}
	}

	enum Currency
	{
	    Real,
		Virtual
	}
		
	private void FillInitialData()
	{
		UILabel lblTitle = TextTitle.GetComponent(typeof(UILabel)) as UILabel;
		lblTitle.text = selectedBooster.Name;

		UI2DSprite spriteRune = Rune.GetComponent(typeof(UI2DSprite)) as UI2DSprite;
		spriteRune.sprite2D = selectedBooster.sptRune;

		UILabel lblReal = Lbl_Real.GetComponent(typeof(UILabel)) as UILabel;
		lblReal.text = string.Format("${0}", selectedBooster.RealPrice);

		UILabel lblVirtual = Lbl_Virtual.GetComponent(typeof(UILabel)) as UILabel;
		lblVirtual.text = string.Format("${0}", selectedBooster.VirtualPrice);

		animationTime = 0f;
	}

	public void Back_Pressed(){
		LoadLevelManager.LoadScene (false, "deck_store", 1.0f);
	}

	public void MoedaReal_Pressed(){
		// Started by name, so the string must match MakePurchase, and the currency is passed as
		// its single argument.
		StartCoroutine ("MakePurchase", Currency.Real);
	}

	public void MoedaVirtual_Pressed(){
		StartCoroutine("MakePurchase", Currency.Virtual);
	}

	private IEnumerator MakePurchase(Currency currency)
	{
		string popupMessage = ScriptLocalization.Get("Making_purchase");
		PopupMessage popup = Utilities.CreateCenterPopup (popupMessage, PopupMessage.Type.MESSAGE_WITHOUT_BUTTON, PopupMessage.InfoType.LOADING);
		// The loading popup stays up for two seconds before it is closed and replaced by the
		// success popup.
		yield return new WaitForSeconds (2f);
		popup.DisablePopup ();

		popupMessage = ScriptLocalization.Get("Purchase_successful");
		Utilities.CreateCenterPopup (popupMessage, PopupMessage.Type.MESSAGE_OK_BUTTON, PopupMessage.InfoType.SUCCESS);
	}
}
