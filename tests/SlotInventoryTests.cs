/*
 * Checks the slot inventory in the inventory test scene. Walking over pickups fills weapon slots,
 * item slots and ammo, the slot widgets follow drags and number keys, PickUpItem routes items by
 * type, and ammo pickups add to their own kind. Open loads the scene and returns its
 * SlotInventory, Item makes a bare ItemData of one type, and Drag plays the pointer events of one
 * drag, ending over a widget or over nothing.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.UI;
using Xunit;

public class SlotInventoryTests : GameTest
{
    /// <summary>
    /// Ammo counts are always read in this order: pistol, rifle, shotgun.
    /// </summary>
    private static readonly SlotInventory.AmmoType[] Kinds = { SlotInventory.AmmoType.pistol, SlotInventory.AmmoType.rifle, SlotInventory.AmmoType.shotgun };

    private static SlotInventory Open()
    {
        Load("Inventory(test)_Puppet");
        Wait(0.1f);
        return Find<SlotInventory>();
    }

    /// <summary>
    /// Only the type is set; every other field keeps its default.
    /// </summary>
    private static ItemData Item(ItemData.ItemType type)
    {
        ItemData data = ScriptableObject.CreateInstance<ItemData>();
        data.type = type;
        return data;
    }

    private static void Drag(GameObject from, GameObject to)
    {
        Host.Enter(from);
        Host.BeginDrag(from);
        Host.Exit(from);
        // A null target leaves the pointer over no widget when the drag ends; the test below shows
        // that this drops the item into the world.
        if (to != null)
        {
            Host.Enter(to);
        }
        // EndDrag goes to the dragged widget, and one frame lets the slots update.
        Host.EndDrag(from);
        Host.Frame();
    }

    [Fact]
    public void PickupsFillSlotsAndWidgetsSwapDropAndEquip()
    {
        SlotInventory inv = Open();
        PlayerHealth health = Find<PlayerHealth>();
        // Health is lowered by 10 before the walk, and reads 100 after it.
        health.RemoveHealth(10);
        Host.Hold(KeyCode.D);
        Wait(3.2f);
        Host.Release(KeyCode.D);
        // Walking 3.2 s fills the weapon slots with rifle, shotgun and pistol and one item slot
        // with the grenade, leaves one rifle pickup in the world, and rifle ammo reads 70.
        Assert.Equal(new[] { "Rifle", "Shotgun", "Pistol" }, inv.WeaponSlots.Select(s => s.GetItem().name));
        Assert.Equal(new[] { "Frag grenade", null, null }, inv.ActiveItemSlots.Select(s => s.GetItem()?.name));
        Assert.Equal("Rifle pickup3", Assert.Single(Object.FindObjectsOfType<DroppedItem>()).name);
        Assert.Equal(100, health.GetHealth());
        Assert.Equal(new[] { 30, 70, 15 }, Kinds.Select(inv.GetAmmo));
        GameObject[] w = Enumerable.Range(0, 3).Select(i => Host.Find("WeaponSlot" + i)).ToArray();
        Assert.Equal(new[] { "Rifle icon", "Shotgun icon", "Pistol icon" }, w.Select(g => g.GetComponent<Image>().sprite.name));
        Assert.Equal("Frag grenade icon", Host.Find("ItemSlot0").GetComponent<Image>().sprite.name);

        // Dragging slot 0 onto 1 swaps rifle and shotgun, dragging slot 1 onto itself changes
        // nothing, and dragging the pistol out drops the same ItemData as a pickup one unit
        // forward of the player.
        Drag(w[0], w[1]);
        Drag(w[1], w[1]);
        ItemData pistol = inv.WeaponSlots[2].GetItem();
        Drag(w[2], null);
        Assert.Equal(new[] { "Shotgun", "Rifle", null }, inv.WeaponSlots.Select(s => s.GetItem()?.name));
        Assert.Equal(new[] { "Shotgun icon", "Rifle icon", null }, w.Select(g => g.GetComponent<Image>().sprite?.name));
        DroppedItem dropped = Object.FindObjectsOfType<DroppedItem>().Single(d => d.name == "Pistol pickup(Clone)");
        Assert.Equal(Host.Find("Player").transform.position + Vector3.forward, dropped.transform.position);
        Assert.Same(pistol, Host.Get<ItemData>(dropped, "Item"));

        // Key 2 enlarges the second widget from 160 by 90 to 200 by 110 and equips the rifle with
        // 70 rounds. Key 3 selects the emptied third slot, which shrinks the widget back but
        // leaves the rifle equipped.
        Host.Key(KeyCode.Alpha2);
        Wait(1f);
        Assert.Equal(new[] { new Vector2(160f, 90f), new Vector2(200f, 110f), new Vector2(160f, 90f) }, w.Select(g => ((RectTransform)g.transform).sizeDelta));
        PlayerShooting shooting = Find<PlayerShooting>();
        Assert.Equal("AssaultRifle", shooting.currentWeapon.name);
        Assert.Equal(70, shooting.currentGunAmmo);
        Host.Key(KeyCode.Alpha3);
        Wait(1f);
        Assert.Equal(new Vector2(160f, 90f), ((RectTransform)w[1].transform).sizeDelta);
        Assert.Equal("AssaultRifle", shooting.currentWeapon.name);
        NoErrors();
    }

    [Fact]
    public void GunsFillWeaponSlotsActiveItemsTheirOwnAndFullSlotsRefuse()
    {
        SlotInventory inv = Open();
        // Four of each type, so the fourth finds every matching slot full.
        ItemData[] guns = Enumerable.Range(0, 4).Select(i => Item(ItemData.ItemType.Gun)).ToArray();
        ItemData[] items = Enumerable.Range(0, 4).Select(i => Item(ItemData.ItemType.ActiveItem)).ToArray();
        // An active item takes item slot 0 and leaves the weapon slots empty. Guns fill the three
        // weapon slots in order and the fourth is refused, the next two items fill item slots 1
        // and 2 and the last is refused, and ammo is refused outright.
        Assert.True(inv.PickUpItem(items[0]));
        Assert.Same(items[0], inv.ActiveItemSlots[0].GetItem());
        Assert.All(inv.WeaponSlots, s => Assert.Null(s.GetItem()));
        Assert.Equal(new[] { true, true, true, false }, guns.Select(inv.PickUpItem).ToArray());
        Assert.Equal(guns.Take(3), inv.WeaponSlots.Select(s => s.GetItem()));
        Assert.Equal(new[] { true, true, false }, items.Skip(1).Select(inv.PickUpItem).ToArray());
        Assert.Equal(items.Take(3), inv.ActiveItemSlots.Select(s => s.GetItem()));
        Assert.False(inv.PickUpItem(Item(ItemData.ItemType.Ammo)));
    }

    [Fact]
    public void AmmoPickupAddsToItsOwnKind()
    {
        SlotInventory inv = Open();
        Assert.Equal(new[] { 30, 50, 15 }, Kinds.Select(inv.GetAmmo));
        // Standing on the rifle ammo pickup removes it within two frames and adds 20 rifle rounds;
        // AddAmmo then adds 5 to the shotgun only.
        Host.Find("Player").transform.position = Host.Find("Rifle ammo pickup6").transform.position;
        Host.Frames(2);
        Assert.Null(Host.Find("Rifle ammo pickup6"));
        Assert.Equal(new[] { 30, 70, 15 }, Kinds.Select(inv.GetAmmo));
        inv.AddAmmo(SlotInventory.AmmoType.shotgun, 5);
        Assert.Equal(new[] { 30, 70, 20 }, Kinds.Select(inv.GetAmmo));
    }
}
