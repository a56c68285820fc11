/*
 * Tests ItemSlot directly, without loading a scene. A slot accepts only items of its set type,
 * null clears it, and a swap needs an item to move and types that suit both slots.
 */
using UnityEngine;
using Xunit;

public class ItemSlotTests : GameTest
{
    private static ItemData Item(ItemData.ItemType type)
    {
        // Creates a bare ItemData with only its type set, which is all the slot's type check
        // reads.
        ItemData data = ScriptableObject.CreateInstance<ItemData>();
        data.type = type;
        return data;
    }

    [Fact]
    public void SlotTakesOnlyItsAcceptedTypeAndNullClears()
    {
        ItemSlot slot = new ItemSlot();
        slot.SetAcceptedType(ItemData.ItemType.Gun);
        ItemData gun = Item(ItemData.ItemType.Gun);

        // A rejected item leaves the slot empty.
        Assert.False(slot.SetItem(Item(ItemData.ItemType.ActiveItem)));
        Assert.Null(slot.GetItem());
        Assert.True(slot.SetItem(gun));
        Assert.Same(gun, slot.GetItem());
        Assert.True(slot.SetItem(null));
        Assert.Null(slot.GetItem());
    }

    [Fact]
    public void SwapMovesIntoAnEmptySlotAndSwapsOnlyMatchingTypes()
    {
        ItemSlot a = new ItemSlot();
        ItemSlot b = new ItemSlot();
        ItemSlot other = new ItemSlot();
        a.SetAcceptedType(ItemData.ItemType.Gun);
        b.SetAcceptedType(ItemData.ItemType.Gun);
        other.SetAcceptedType(ItemData.ItemType.ActiveItem);
        ItemData pistol = Item(ItemData.ItemType.Gun);
        ItemData rifle = Item(ItemData.ItemType.Gun);

        // Swapping two empty slots returns false, since nothing moves.
        Assert.False(a.swapItemsWith(b));
        a.SetItem(pistol);
        Assert.True(a.swapItemsWith(b));
        Assert.Null(a.GetItem());
        Assert.Same(pistol, b.GetItem());

        a.SetItem(rifle);
        Assert.True(a.swapItemsWith(b));
        Assert.Same(pistol, a.GetItem());
        Assert.Same(rifle, b.GetItem());

        // A Gun slot and an ActiveItem slot refuse to swap either way, even into an empty slot. A
        // later swap between different held types also fails and moves neither item.
        Assert.False(a.swapItemsWith(other));
        Assert.False(other.swapItemsWith(a));
        Assert.Same(pistol, a.GetItem());
        Assert.Null(other.GetItem());

        other.SetItem(Item(ItemData.ItemType.ActiveItem));
        Assert.False(a.swapItemsWith(other));
        Assert.Same(pistol, a.GetItem());
    }
}
