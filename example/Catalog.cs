// The session's item assets: the ItemData of every kind of item with its dropped-item prefab, the
// Gun assets and the grenade prefabs, made once per registration so every scene shares them.
using UnityEngine;
using static Scenes;

/// <summary>
/// Builds the shared item assets in dependency order: first the three Gun assets and the four
/// grenade prefabs, then the twelve ItemData entries. Each gun item is handed its Gun through Wire,
/// and Item gives every ItemData a one-item pickup prefab built by Pickup. Item sets the fields all
/// entries share, and Ammo and the constructor then set the field for each kind (ammo, gun, grenade
/// or active-item type). All builds a fresh array on each read in a fixed order, so anything
/// indexing it depends on that order. Pickup is public so scenes can also place counted world
/// pickups under a parent.
/// </summary>
public sealed class Catalog
{
    public readonly ItemData LightAmmo, MediumAmmo, HeavyAmmo, Pistol, Rifle, Shotgun;
    public readonly ItemData Frag, Sticky, Knockback, Stun, SmallHealth, BigHealth;
    public readonly Gun PistolGun, RifleGun, ShotgunGun;
    public readonly GameObject FragGrenade, StickyGrenade, KnockbackGrenade, StunGrenade;

    public Catalog()
    {
        // The guns are built before the items because the gun ItemData entries below are wired to
        // these Gun assets. Pistol: magazine 12, fire rate 4, semi-automatic, 50 head and 20 body
        // damage.
        PistolGun = MakeGun("Pistol", global::Gun.Weapon.pistol, SlotInventory.AmmoType.pistol, 12, 4f, false, 50f, 20f);
        RifleGun = MakeGun("AssaultRifle", global::Gun.Weapon.assaultrifle, SlotInventory.AmmoType.rifle, 30, 10f, true, 40f, 15f);
        ShotgunGun = MakeGun("Shotgun", global::Gun.Weapon.shotgun, SlotInventory.AmmoType.shotgun, 6, 1.5f, false, 30f, 12f);
        // MakeGun sets only the fields all guns share, so the shotgun's extra fields are set
        // afterwards: 8 pellets with a spread of 10.
        Wire(ShotgunGun, "isShotgun", true, "pellets", 8, "shotgunSpread", 10f);
        FragGrenade = Grenade("FragGrenade", typeof(FragGrenade), 60f, 8f);
        // Knockback reuses the FragGrenade script and differs from the frag only in numbers:
        // damage 10 and force 30 against 60 and 8.
        KnockbackGrenade = Grenade("KnockbackGrenade", typeof(FragGrenade), 10f, 30f);
        StunGrenade = Grenade("StunGrenade", typeof(StunGrenade), 10f, 5f);
        // The StickableLaserGrenade script makes Grenade add a LineRenderer instead of setting a
        // timer.
        StickyGrenade = Grenade("StickyLaserGrenade", typeof(StickableLaserGrenade), 60f, 8f);

        // Ammo entries are 1 by 1 and stackable; light and medium stack to 60 and heavy to 30.
        LightAmmo = Ammo("Light ammo", ItemData.AmmoType.Light, 60);
        MediumAmmo = Ammo("Medium ammo", ItemData.AmmoType.Medium, 60);
        HeavyAmmo = Ammo("Heavy ammo", ItemData.AmmoType.Heavy, 30);
        // Guns take a 2 by 1 (pistol) or 3 by 1 (rifle, shotgun) grid area, don't stack and have a
        // max of 1.
        Pistol = Item("Pistol", ItemData.ItemType.Gun, 2, 1, false, 1);
        Wire(Pistol, "gunType", ItemData.GunType.Pistol, "gun", PistolGun);
        Rifle = Item("Rifle", ItemData.ItemType.Gun, 3, 1, false, 1);
        Wire(Rifle, "gunType", ItemData.GunType.Rifle, "gun", RifleGun);
        Shotgun = Item("Shotgun", ItemData.ItemType.Gun, 3, 1, false, 1);
        Wire(Shotgun, "gunType", ItemData.GunType.Shotgun, "gun", ShotgunGun);
        // Item leaves grenadeType unset, so each grenade entry sets it right after creation; every
        // grenade is 1 by 1 and stacks to 5.
        Frag = Item("Frag grenade", ItemData.ItemType.Grenade, 1, 1, true, 5);
        Frag.grenadeType = ItemData.GrenadeType.FragGrenade;
        Sticky = Item("Sticky grenade", ItemData.ItemType.Grenade, 1, 1, true, 5);
        Sticky.grenadeType = ItemData.GrenadeType.StickableGrenade;
        Knockback = Item("Knockback grenade", ItemData.ItemType.Grenade, 1, 1, true, 5);
        Knockback.grenadeType = ItemData.GrenadeType.KnockbackGrenade;
        Stun = Item("Stun grenade", ItemData.ItemType.Grenade, 1, 1, true, 5);
        Stun.grenadeType = ItemData.GrenadeType.StunGrenade;
        SmallHealth = Item("Small health", ItemData.ItemType.ActiveItem, 1, 1, false, 1);
        SmallHealth.activeItemType = ItemData.ActiveItemType.SmallHealth;
        // Big health is the only entry taller than one cell (1 by 2).
        BigHealth = Item("Big health", ItemData.ItemType.ActiveItem, 1, 2, false, 1);
        BigHealth.activeItemType = ItemData.ActiveItemType.BigHealth;
    }

    /// <summary>
    /// Every item in the order the inventory save indexes them; the first four are the order
    /// InventoryController's itemDataRefs needs: light, medium, heavy ammo, pistol.
    /// </summary>
    public ItemData[] All => new[] { LightAmmo, MediumAmmo, HeavyAmmo, Pistol, Rifle, Shotgun, Frag, Sticky, Knockback, Stun, SmallHealth, BigHealth };

    /// <summary>
    /// The gun's name doubles as the asset name and as the prefix for its shot clips. Force and
    /// muzzle light are the same for every gun built here.
    /// </summary>
    private static Gun MakeGun(string name, Gun.Weapon weapon, SlotInventory.AmmoType ammo, int magazine, float fireRate, bool automatic, float head, float body)
    {
        Gun gun = Asset<Gun>(name);
        gun.gunName = name;
        gun.weapon = weapon;
        gun.ammoType = ammo;
        gun.magazineSize = magazine;
        gun.fireRate = fireRate;
        gun.isAutomatic = automatic;
        gun.headshotDamage = head;
        gun.bodyDamage = body;
        gun.force = 5f;
        gun.muzzleLight = Color.yellow;
        gun.gunShots = Clips(name + "Shot", 2, 0.3f);
        return gun;
    }

    /// <summary>
    /// Wraps Item as a 1 by 1 stackable entry with the given max stack, then adds the ammo type.
    /// </summary>
    private static ItemData Ammo(string name, ItemData.AmmoType type, int max)
    {
        ItemData data = Item(name, ItemData.ItemType.Ammo, 1, 1, true, max);
        data.ammoType = type;
        return data;
    }

    /// <summary>
    /// Sets the fields every ItemData shares: the grid flag, a white colour, an icon asset named
    /// after the item, a self reference and a dropped-item prefab holding one item.
    /// </summary>
    private static ItemData Item(string name, ItemData.ItemType type, int width, int height, bool stack, int max)
    {
        ItemData data = Asset<ItemData>(name);
        data.itemName = name;
        data.type = type;
        data.width = width;
        data.height = height;
        data.canStack = stack;
        data.maxStack = max;
        data.isGrid = true;
        data.itemIcon = Asset<Sprite>(name + " icon");
        data.itemColor = Color.white;
        data.thisObject = data;
        // This must follow the itemName assignment, because Pickup names its object from
        // data.itemName.
        data.droppedItem = Pickup(data, 1);
        return data;
    }

    /// <summary>
    /// A world item of this kind: ItemPickUp on a small box with a Rigidbody; a prefab, or a scene
    /// object under parent.
    /// </summary>
    public static GameObject Pickup(ItemData data, int count, GameObject parent = null)
    {
        // Passing a parent makes a scene object under it, for example the Dungeon loot group;
        // otherwise a prefab is made. Both are named itemName plus " pickup".
        System.Type[] parts = { typeof(BoxCollider), typeof(Rigidbody), typeof(ItemPickUp) };
        GameObject go = parent != null ? Obj(parent, data.itemName + " pickup", parts) : Prefab(data.itemName + " pickup", parts);
        Get<BoxCollider>(go).size = new Vector3(0.4f, 0.4f, 0.4f);
        // The ItemPickUp gets its item, its stack count and the Rigidbody on its own object.
        Wire(Get<ItemPickUp>(go), "itemData", data, "itemsInStack", count, "rb", Get<Rigidbody>(go));
        return go;
    }

    /// <summary>
    /// A thrown grenade: Rigidbody, a child with renderer and collider, AudioSource, VisualEffect
    /// and GravityGunnable, with its exploding script.
    /// </summary>
    private static GameObject Grenade(string name, System.Type script, float damage, float force)
    {
        // The exploding script arrives as a System.Type, so it is added by type alongside the
        // fixed components.
        GameObject go = Prefab(name, typeof(Rigidbody), typeof(AudioSource), typeof(GravityGunnable), script);
        GameObject model = Obj(go, "Model", typeof(MeshRenderer), typeof(SphereCollider));
        // The small collider sits on the Model child, not on the root.
        Get<SphereCollider>(model).radius = 0.1f;
        Obj(go, "Explosion", typeof(UnityEngine.VFX.VisualEffect));
        Wire(Get<GravityGunnable>(go), "MainMaterialRenderer", Get<MeshRenderer>(model));
        // The script type is only known at run time, so it is fetched as a plain Component and its
        // fields are set by name.
        Component s = go.GetComponent(script);
        // Radius 5, upward factor 1 and a Blast clip named after the grenade are the same for all
        // four grenades; only damage and force vary.
        Wire(s, "damage", damage, "explosionForce", force, "explosionRadius", 5f, "explosionUp", 1f, "explosionSound", Clip(name + "Blast", 1.5f));
        // Every script except the sticky laser one gets a 2 second timer; the sticky one gets a
        // LineRenderer instead.
        if (script != typeof(StickableLaserGrenade))
        {
            Wire(s, "timer", 2f);
        }
        else
        {
            go.AddComponent<LineRenderer>();
        }
        return go;
    }
}
