/// <summary>
/// An item made from an item kind, with its own quality and level.
/// </summary>

public class InvGameItem
{
	public enum Quality
	{
		Broken,
		Worn,
		Sturdy,
		Polished,
		Superior,
		Epic,
		Legendary,
		_LastDoNotUse,
	}

	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;
	public readonly int baseItemID;
	public readonly InvBaseItem baseItem;

	public InvGameItem (int id, InvBaseItem bi)
	{
		baseItemID = id;
		baseItem = bi;
	}
}
