/*
 * Opens the NGUI examples' item scene and checks the equipment: opening equips the listed items
 * within their level ranges and warns about an ID no database holds, and OnClick equips a random
 * item from the first database in its slot.
 */
using UnityEngine;
using Xunit;

public class ItemTests : SceneTest
{
    InvEquipment equipment => Find<InvEquipment>();

    [Fact]
    public void EquipItemsEquipsTheListedItemsWarnsOnAnUnknownIdAndRemovesItself()
    {
        Assert.Contains("warning: Can't resolve the item ID of 99", Printed(() => Open("items")));
        InvGameItem sword = equipment.GetItem(InvBaseItem.Slot.Weapon), armour = equipment.GetItem(InvBaseItem.Slot.Body);
        Assert.Equal("Sword", sword.baseItem.name);
        Assert.InRange(sword.itemLevel, 1, 10);
        Assert.Equal("Plate armour", armour.baseItem.name);
        Assert.InRange(armour.itemLevel, 10, 20);
        // _LastDoNotUse is 7, so any quality from Broken (0) to Legendary (6) passes.
        Assert.InRange((int)armour.quality, 0, (int)InvGameItem.Quality._LastDoNotUse - 1);
        Assert.Null(equipment.GetItem(InvBaseItem.Slot.Shield));
        Assert.Null(Find<EquipItems>());
    }

    [Fact]
    public void EquipRandomItemEquipsAnItemOfTheFirstDatabaseReplacingTheSlotsItem()
    {
        Open("items");
        InvDatabase database = InvDatabase.list[0];
        // Only weapons remain, so the pick must replace the sword; the check against items[0]
        // needs exactly one weapon left.
        database.items.RemoveAll(i => i.slot != InvBaseItem.Slot.Weapon);
        InvGameItem first = equipment.GetItem(InvBaseItem.Slot.Weapon);
        Click("OnClick");
        InvGameItem second = equipment.GetItem(InvBaseItem.Slot.Weapon);
        Assert.NotSame(first, second);
        Assert.Same(database.items[0], second.baseItem);
        Assert.InRange(second.itemLevel, 1, 10);
    }

    [Fact]
    public void EquipRandomItemDoesNothingWithoutEquipmentOrItems()
    {
        Open("items");
        InvGameItem sword = equipment.GetItem(InvBaseItem.Slot.Weapon);
        // First an empty database, then an Axe to pick but no equipment: neither click may move
        // the sword.
        InvDatabase.list[0].items.Clear();
        Click("OnClick");
        Find<EquipRandomItem>().equipment = null;
        InvDatabase.list[0].items.Add(new InvBaseItem { name = "Axe", slot = InvBaseItem.Slot.Weapon });
        Click("OnClick");
        Assert.Same(sword, equipment.GetItem(InvBaseItem.Slot.Weapon));
    }
}
