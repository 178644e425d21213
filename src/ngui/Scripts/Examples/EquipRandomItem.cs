/*
 * On click, picks a random base item from the first database, gives it a random quality and level,
 * and equips it. Nothing happens when no equipment is assigned or the item list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Equip random items on click.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Generate a random item
		List<InvBaseItem> baseItems = InvDatabase.list[0].items;
		if (baseItems.Count == 0) return;

		int count = (int)InvGameItem.Quality._LastDoNotUse;
		int index = Random.Range(0, baseItems.Count);
		InvBaseItem baseItem = baseItems[index];
		// The list index, not a database ID, is passed as the item's ID.
		InvGameItem item = new InvGameItem(index, baseItem);
		item.quality = (InvGameItem.Quality)Random.Range(0, count);
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		// Equip the random item
		equipment.Equip(item);
	}
}
