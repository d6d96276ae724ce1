/*
 * ScriptableObject holding the card list, searched by Id and returning copies, so a caller can
 * change a card without altering the stored entry.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class CardsDatabase : ScriptableObject
{
    public List<CardProperties> content;

	public CardsDatabase(List<CardProperties> content)
	{
		this.content = content;
	}

    public CardProperties GetItemByID(int id)
    {
        CardPropertiesComparer comparer = new CardPropertiesComparer();

        CardProperties itemTosearch = new CardProperties();
        itemTosearch.Id = id;
		
        // Binary search: content must already be sorted by ascending Id, or existing ids can be
        // missed.
        int index = content.BinarySearch(itemTosearch, comparer);

        if (index >= 0)
        {
            return content[index].Clone() as CardProperties;
        }

        return null;
    }
	
	public bool ContainsItemID(int id)
    {
		if (GetItemByID(id) != null)
		{
			return true;
		}
        return false;
    }
}
