/*
 * Shows a card from the local items database by ID as two copies: a front at x = −2 and a back at
 * x = 2 turned 180° about Y. Each copy fades in while scaling up from 0.9. Start hides every
 * active Card already in the scene and then loads whatever ID the field holds. LoadCard and
 * LoadCardDetails validate the typed text. LoadNextCard and SetLanguage go back through LoadCard.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LoadCardTest : MonoBehaviour {

    Card frontCard;
    Card backCard;

    public InputField inputField;
    public CardDetailsManager CardDetails;

    CardsDatabase cardsLocalDatabase;
    int currentCardID;

    void Start() {
        cardsLocalDatabase = DatabaseList.Instance.itemsDatabase;
        // FindObjectsOfType returns only active objects, so cards that are already inactive are
        // left as they are.
        Card[] cards = (Card[])FindObjectsOfType(typeof(Card));
        foreach (Card card in cards) {
            card.gameObject.SetActive(false);
        }

        LoadCard();
    }

    public void LoadCard() {
        int val = 0;
        if (Int32.TryParse(inputField.text, out val)) {
            if (DatabaseList.Instance.itemsDatabase.ContainsItemID(val)) {
                currentCardID = val;
                LoadCardByID(val);
            }
            else {
                // The field now holds text that is not a number, so the next LoadCard reports "Is
                // not a Number." until an ID is typed again.
                inputField.text = "ID not exists: " + currentCardID;
            }
        }
        else {
            inputField.text = "Is not a Number.";
        }
    }

    public void LoadNextCard() {
        currentCardID++;
        // Example with a last Id of 120 and current 120: ID 121 fails, then 122 % 121 gives 1.
        while (!cardsLocalDatabase.ContainsItemID(currentCardID)) {
            currentCardID++;
            // Wraps past the Id of the last database entry (the highest) back to 1, so an ID of 120
            // with a last Id of 120 is still checked.
            currentCardID = currentCardID % (cardsLocalDatabase.content[cardsLocalDatabase.content.Count - 1].Id + 1);
        }

		// Written back to the field so that LoadCard parses it and remains the single load path.
		inputField.text = currentCardID.ToString();
        LoadCard();
    }

    /// <summary>
    /// Each call destroys the previous pair before creating the new one, so at most two copies
    /// exist.
    /// </summary>
    void LoadCardByID(int itemId) {
        if (frontCard != null) {
            Destroy(frontCard.gameObject);
        }
        frontCard = PrefabsInstantiator.Instance.NewCard_LocalDatabase(itemId, true);
        frontCard.transform.position = new Vector3(-2f, 0f, 0f);
        // ScaleFrom animates from 0.9 of the current scale back to full size over half a second,
        // while the alpha tween fades from 0 to 1 over the same time.
        iTween.ScaleFrom(frontCard.gameObject, Vector3.one * .9f, .5f);
		TweenAlpha ta = UITweener.Begin<TweenAlpha>(frontCard.gameObject, .5f);
		ta.from = 0;
		ta.to = 1;

        if (backCard != null) {
            Destroy(backCard.gameObject);
        }
        backCard = PrefabsInstantiator.Instance.NewCard_LocalDatabase(itemId, true);
        backCard.transform.position = new Vector3(2f, 0f, 0f);
        backCard.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        iTween.ScaleFrom(backCard.gameObject, Vector3.one * .9f, .5f);
		TweenAlpha ta_b = UITweener.Begin<TweenAlpha>(backCard.gameObject, .5f);
		ta_b.from = 0;
		ta_b.to = 1;
    }

    public void LoadCardDetails() {
		int val = 0;
		if (Int32.TryParse(inputField.text, out val)) {
			if (DatabaseList.Instance.itemsDatabase.ContainsItemID(val)) {
				currentCardID = val;
				CardDetails.Open(currentCardID, false);
			}
			else {
				inputField.text = "ID not exists: " + currentCardID;
			}
		}
		else {
			inputField.text = "Is not a Number.";
		}
    }

    public void SetLanguage(string language) {
        I2.Loc.LocalizationManager.CurrentLanguage = language;
        // Rebuilds the cards so that their text is created under the new language.
        LoadCard();
    }
}
