using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A database of item kinds. Every database in the scene is in the list.
/// </summary>

public class InvDatabase : MonoBehaviour
{
	public List<InvBaseItem> items = new List<InvBaseItem>();

	public static InvDatabase[] list { get { return FindObjectsOfType<InvDatabase>(); } }

	/// <summary>
	/// Finds the item kind with the given ID in any database, or null.
	/// </summary>

	public static InvBaseItem FindByID (int id)
	{
		foreach (InvDatabase db in list)
			foreach (InvBaseItem item in db.items)
				if (item.id == id) return item;
		return null;
	}
}
