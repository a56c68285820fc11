/*
 * A ScriptableObject asset describing one kind of item: its icons and colors, its footprint in the
 * grid, its stacking limits, the prefab spawned when it is dropped, and its category enums. GetGun
 * and GetActiveItem only hand out the linked component when the category matches.
 */
using UnityEngine;

[CreateAssetMenu]
[System.Serializable]
public class ItemData : ScriptableObject
{
    public enum ItemType
    {
        Default,
        Gun,
        Grenade,
        ActiveItem,
        Ammo
    }

    public enum GunType
    {
        None,
        Pistol,
        Rifle,
        Shotgun
    }

    public enum AmmoType
    {
        None,
        Light,
        Medium,
        Heavy
    }

    public enum GrenadeType
    {
        None,
        FragGrenade,
        StickableGrenade,
        KnockbackGrenade,
        StunGrenade
    }

    public enum ActiveItemType
    {
        None,
        SmallHealth,
        BigHealth
    }

    //base
    public Object thisObject;
    public Sprite itemIcon;
    public Sprite itemLight;
    public string itemName;
    public bool isGrid;
    public bool canStack;
    /// <summary>
    /// maxStack caps the merges that ItemPickUp makes into existing stacks.
    /// </summary>
    public int maxStack;

    public Color itemColor;
    public Color lightColor;

    /// <summary>
    /// Width and height are counted in grid tiles. InventoryItem multiplies them by the tile size
    /// to get pixels.
    /// </summary>
    public int width;
    public int height;

    public GameObject droppedItem;

    public ItemType type;
    public AmmoType ammoType;
    public GunType gunType;
    public GrenadeType grenadeType;
    public ActiveItemType activeItemType;

    [SerializeField]
    private Gun gun;
    [SerializeField]
    private ActiveItem activeItem;

   

    public Gun GetGun()
    {
        // An asset with a gun assigned but a type other than Gun still returns null.
        if(type == ItemType.Gun)
        {
            return gun;
        }
        return null;
    }

    public ActiveItem GetActiveItem()
    {
        if (type == ItemType.ActiveItem)
        {
            return activeItem;
        }
        return null;
    }
}
