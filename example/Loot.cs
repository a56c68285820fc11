// The dungeon's loot: crates opened by holding E, the loot spots of the end, reward and mob-drop
// kinds with their item lists, and the ammo drop.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// What each preset room holds besides its floor and walls, in the room's local frame whose
    /// tiles start at near along z.
    /// </summary>
    private static void RoomContent(GameObject room, string name, float near)
    {
        // Spots stand one tile past near along z, on the room's centre line; with near 0 a spot
        // sits at (0, 0, Tile).
        Vector3 middle = new Vector3(0f, 0f, near + Tile);
        // Any name other than the three presets falls to the default case, so every other room
        // gets a mob-drop spot and a loot crate.
        switch (name)
        {
            case "StartingRoom":
                // The starting room has a loot crate on the centre line at the first row and a
                // plain crate one tile across and one row further in.
                Place(LootCrate(), room, new Vector3(0f, 0f, near));
                Place(Crate(), room, new Vector3(Tile, 0f, near + Tile));
                break;
            case "EndRoom":
                Place(Spot(LootSpawn.LootType.EndRoom), room, middle);
                break;
            case "SideRoom":
                Place(Spot(LootSpawn.LootType.RewardRoom), room, middle);
                break;
            default:
                Place(Spot(LootSpawn.LootType.MobDrop), room, middle);
                // This crate sits one tile to the side and two rows in, clear of the mob-drop spot
                // at middle.
                Place(LootCrate(), room, new Vector3(Tile, 0f, near + 2f * Tile));
                break;
        }
    }

    private static void Place(GameObject prefab, GameObject room, Vector3 position)
    {
        // The copy is parented to the room before its position is set, so the position is in the
        // room's local frame, not the world's.
        Object.Instantiate(prefab, room.transform).transform.localPosition = position;
    }

    private static GameObject Spot(LootSpawn.LootType type)
    {
        // The prefab name comes from the enum value, so MobDrop gives "MobDropSpot".
        GameObject spot = Prefab(type + "Spot", typeof(LootSpawn));
        LootSpawn spawn = Get<LootSpawn>(spot);
        spawn.Type = type;
        // Each spot calls LootItems, so the item lists are filled again for every spot built.
        spawn.items = LootItems();
        return spot;
    }

    private static Items LootItems()
    {
        Items items = Asset<Items>("LootItems");
        items.survivalInventoryRewardRoomItems = new[] { catalog.Rifle.droppedItem, catalog.Shotgun.droppedItem, Catalog.Pickup(catalog.BigHealth, 1) };
        // AmmoDrop builds its own prefab on each call, so every spot's list gets a fresh ammo
        // drop.
        items.survivalInventoryMobDropItems = new[] { AmmoDrop(), catalog.SmallHealth.droppedItem };
        items.survivalInventoryEndRoomItemsGuns = new[] { catalog.Pistol.droppedItem, catalog.Rifle.droppedItem, catalog.Shotgun.droppedItem };
        items.survivalInventoryEndRoomItemsAmmo = new[] { Catalog.Pickup(catalog.MediumAmmo, 30) };
        items.survivalInventoryEndRoomItemsGrenades = new[] { Catalog.Pickup(catalog.Frag, 3) };
        items.survivalInventoryEndRoomItemsHealth = new[] { catalog.BigHealth.droppedItem };
        return items;
    }

    private static GameObject AmmoDrop()
    {
        GameObject drop = Prefab("AmmoDrop", typeof(AmmoDrop));
        // The drop carries 15 light, 15 medium and 6 heavy ammo.
        Wire(Get<AmmoDrop>(drop), "LightAmmo", Catalog.Pickup(catalog.LightAmmo, 15), "MediumAmmo", Catalog.Pickup(catalog.MediumAmmo, 15),
            "HeavyAmmo", Catalog.Pickup(catalog.HeavyAmmo, 6));
        return drop;
    }

    /// <summary>
    /// A crate looted by holding E in its trigger: one to three things from its table.
    /// </summary>
    private static GameObject LootCrate()
    {
        GameObject crate = Prefab("LootCrate", typeof(MeshRenderer), typeof(AudioSource), typeof(LootSystem));
        // The one-unit box is centred half a unit up, so its bottom rests on the crate's origin.
        Box(crate, Vector3.one, new Vector3(0f, 0.5f, 0f));
        Get<AudioSource>(crate).clip = Clip("CrateOpening", 1.2f);
        GameObject trigger = Obj(crate, "Trigger");
        // Layer 2 is Unity's built-in Ignore Raycast layer, so raycasts pass through the large
        // trigger.
        trigger.layer = 2;
        // The trigger is 3 by 2 by 3 and centred one unit up, so it reaches from the floor to two
        // units high and one unit past each side of the crate.
        Box(trigger, new Vector3(3f, 2f, 3f), new Vector3(0f, 1f, 0f), true);
        GameObject spawner = Obj(crate, "Spawner");
        spawner.transform.localPosition = new Vector3(0f, 1.2f, 0f);
        GameObject prompt = Obj(crate, "PromptPosition");
        prompt.transform.localPosition = new Vector3(0f, 1.5f, 0f);
        LootTable table = Asset<LootTable>("CrateLoot");
        // The three entries are 15 light ammo, a small health and a frag, with dropChance values
        // of 3, 2 and 1.
        table.loot = new[]
        {
            new LootItem { pickupablePrefab = Catalog.Pickup(catalog.LightAmmo, 15), dropChance = 3f },
            new LootItem { pickupablePrefab = catalog.SmallHealth.droppedItem, dropChance = 2f },
            new LootItem { pickupablePrefab = catalog.Frag.droppedItem, dropChance = 1f }
        };
        LootSystem loot = Get<LootSystem>(crate);
        // The amount range of 1 to 3 gives the one to three things the summary names.
        Wire(loot, "lootTable", table, "lootAmount", new LootCount { min = 1, max = 3 }, "spawner", spawner.transform, "objectWithTrigger", trigger);
        loot.promptPosition = prompt.transform;
        return crate;
    }

    /// <summary>
    /// The crate prompt on the HUD canvas: an image with its fill and text, and the crate-open sound.
    /// </summary>
    private static void LootPromptObject(GameObject canvas)
    {
        GameObject prompt = Ui(canvas, "LootPrompt", 960f, 700f, 200f, 60f, typeof(Image), typeof(AudioSource), typeof(LootPrompt));
        // The prompt image starts disabled and shows nothing until it is switched on.
        Get<Image>(prompt).enabled = false;
        Ui(prompt, "Text", 960f, 700f, 200f, 60f, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = "Hold E";
        Image fill = Ui(prompt, "Fill", 960f, 700f, 200f, 60f, typeof(Image)).GetComponent<Image>();
        fill.enabled = false;
        // The fill also starts hidden, at zero.
        fill.fillAmount = 0f;
        Wire(Get<LootPrompt>(prompt), "fill", fill);
    }
}
