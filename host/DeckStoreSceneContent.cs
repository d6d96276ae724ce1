using UnityEngine;

/// <summary>
/// Scene content of the deck store that its scene file would hold: one row a price button, each with
/// its button, its "Selected" marker, its price and its description, which starts with the number of
/// packs (row 1 is one pack for coins, then 1, 2, 5, 10, 20 and 40 packs).
/// </summary>
public class DeckStoreSceneContent : MonoBehaviour
{
    static readonly int[] Amounts = { 1, 1, 2, 5, 10, 20, 40 };

    void Awake()
    {
        var store = FindObjectOfType<DeckStoreManager>();
        for (int i = 0; i < Amounts.Length; i++)
        {
            var row = new GameObject("Row" + (i + 1)).transform;
            row.SetParent(store.transform, false);
            new GameObject("Selected").transform.SetParent(row, false);
            store.Buttons[i].transform.SetParent(row, false);
            store.Prices[i].transform.SetParent(row, false);
            store.Descriptions[i].transform.SetParent(row, false);
            store.Descriptions[i].text = Amounts[i].ToString("00") + (Amounts[i] == 1 ? " pack" : " packs");
        }
    }
}
