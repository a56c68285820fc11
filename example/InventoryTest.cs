// Inventory(test)_Puppet: the slot inventory's test room. The player in RoguelikeInventory mode on a
// floor, the survival HUD its ChangeWeapon reads, the slot inventory canvas with three weapon and
// three active-item widgets, and a row of DroppedItem pickups to the player's right.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Hosting;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void InventoryTest()
    {
        GameObject floor = Obj("Floor");
        floor.tag = "floor";
        Box(floor, new Vector3(40f, 0.2f, 40f), new Vector3(0f, -0.1f, 0f));
        Obj("EventSystem", typeof(EventSystem));
        GameObject canvas = Ui(null, "SlotInventory", 960f, 540f, 1920f, 1080f, typeof(Canvas), typeof(GraphicRaycaster), typeof(SlotInventory), typeof(slotInventoryUI));
        slotInventoryUI ui = Get<slotInventoryUI>(canvas);
        ui.weaponSlots = SlotWidgets(canvas, ui, "WeaponSlot", 120f, nameof(slotInventoryUI.OnHoverWeaponSlot));
        ui.activeItemSlots = SlotWidgets(canvas, ui, "ItemSlot", 1800f, nameof(slotInventoryUI.OnHoverItemSlot));
        Object.Instantiate(CameraPrefab()).name = "CameraRig";
        Object.Instantiate(PlayerPrefab(ChangeWeapon.InventorySystem.RoguelikeInventory, true)).name = "Player";
        Object.Instantiate(InventoryPrefab(false)).name = "SurvivalInventory";

        ItemData pistol = SlotItem("Pistol", ItemData.ItemType.Gun, "gun", catalog.PistolGun);
        ItemData rifle = SlotItem("Rifle", ItemData.ItemType.Gun, "gun", catalog.RifleGun);
        ItemData shotgun = SlotItem("Shotgun", ItemData.ItemType.Gun, "gun", catalog.ShotgunGun);
        ActiveItem frag = Asset<ActiveItem>("FragGrenade");
        frag.item = ActiveItem.Item.fragGrenade;
        GameObject[] row =
        {
            rifle.droppedItem, shotgun.droppedItem, pistol.droppedItem, rifle.droppedItem,
            SlotItem("Frag grenade", ItemData.ItemType.ActiveItem, "activeItem", frag).droppedItem,
            SlotPickup("Health pickup", DroppedItem.PickUpType.Health, "HealthAmount", 25),
            SlotPickup("Rifle ammo pickup", DroppedItem.PickUpType.Ammo, "ammoType", SlotInventory.AmmoType.rifle, "AmmoAmount", 20)
        };
        for (int i = 0; i < row.Length; i++)
        {
            Object.Instantiate(row[i], new Vector3(2f * i + 2f, 0f, 0f), Quaternion.identity).name = row[i].name + i;
        }
    }

    /// <summary>
    /// Three chained widgets, each below the one before; the pointer and drag triggers call the
    /// slot inventory's slotInventoryUI with the widget's index.
    /// </summary>
    private static InventorySlotUI[] SlotWidgets(GameObject parent, slotInventoryUI ui, string name, float x, string hover)
    {
        InventorySlotUI[] slots = new InventorySlotUI[3];
        for (int i = 0; i < 3; i++)
        {
            parent = Ui(parent, name + i, x, 900f - 100f * i, 160f, 90f, typeof(Image), typeof(InventorySlotUI));
            slots[i] = Wire(Get<InventorySlotUI>(parent), "Size", new Vector2(160f, 90f), "RelativeOffset", new Vector2(0f, -10f),
                "selectOffset", new Vector2(20f, 0f), "selectSizeOffset", new Vector2(40f, 20f));
            Host.OnEvent(parent, EventTriggerType.PointerEnter, ui, hover, i.ToString());
            Host.OnEvent(parent, EventTriggerType.PointerExit, ui, nameof(slotInventoryUI.OnHoverStop));
            Host.OnEvent(parent, EventTriggerType.BeginDrag, ui, nameof(slotInventoryUI.startDraggingItem));
            Host.OnEvent(parent, EventTriggerType.EndDrag, ui, nameof(slotInventoryUI.stopDraggingItem));
        }
        return slots;
    }

    /// <summary>
    /// A slot-inventory item: its icon, its Gun or ActiveItem asset in the named field, and a
    /// DroppedItem prefab carrying it for drops.
    /// </summary>
    private static ItemData SlotItem(string name, ItemData.ItemType type, string field, Object asset)
    {
        ItemData data = Wire(Asset<ItemData>(name), field, asset);
        data.itemName = name;
        data.type = type;
        data.itemIcon = Asset<Sprite>(name + " icon");
        data.droppedItem = SlotPickup(name + " pickup", DroppedItem.PickUpType.Item, "Item", data);
        return data;
    }

    private static GameObject SlotPickup(string name, DroppedItem.PickUpType type, params object[] fields)
    {
        GameObject pickup = Prefab(name, typeof(DroppedItem));
        Box(pickup, new Vector3(0.5f, 0.5f, 0.5f), new Vector3(0f, 0.25f, 0f), true);
        Wire(Get<DroppedItem>(pickup), fields).Type = type;
        return pickup;
    }
}
