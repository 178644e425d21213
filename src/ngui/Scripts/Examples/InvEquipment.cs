using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What a character wears: one item for each slot.
/// </summary>

public class InvEquipment : MonoBehaviour
{
	readonly Dictionary<InvBaseItem.Slot, InvGameItem> mItems = new Dictionary<InvBaseItem.Slot, InvGameItem>();

	/// <summary>
	/// Puts the item into its kind's slot and returns what was there before, or null.
	/// </summary>

	public InvGameItem Equip (InvGameItem item)
	{
		InvGameItem prev = GetItem(item.baseItem.slot);
		mItems[item.baseItem.slot] = item;
		return prev;
	}

	public InvGameItem GetItem (InvBaseItem.Slot slot)
	{
		InvGameItem item;
		return mItems.TryGetValue(slot, out item) ? item : null;
	}
}
