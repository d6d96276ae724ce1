/*
 * Stores one owned card, identified by Id, and resolves its CardProperties from the database by
 * TypeId on first use.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class InventoryCard
{
	private CardProperties _properties;
	private int _typeId;

	public string Id { get; set; }
	public int TypeId
	{
		get
		{
			return _typeId;
		}
		set
		{
			// Clearing the cache makes the next TypeProperties read look up the new type.
			_properties = null;
			_typeId = value;
		}
	}
	public SlotTypes Slot { get; set; }
	public Rarities Rarity { get; set; }

	public Dictionary<string, int> PartProperties { get; set; }

	public CardProperties TypeProperties
	{
		get
		{
			// The properties are fetched once and then kept until TypeId changes.
			if (_properties == null)
			{
				_properties = DatabaseList.Instance.itemsDatabase.GetItemByID(TypeId);
			}
			return _properties;
		}
	}
}
