/*
 * Holds the player's three weapon slots, three active-item slots and ammo counts, and spawns
 * dropped items in front of the player. Awake builds the slots and the ammo list, so nothing
 * should read them earlier. The slotInventoryUI on the same GameObject draws these slots and is
 * told which one is selected. Number keys 1–3 equip the gun in the matching weapon slot through a
 * ChangeWeapon found in the scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlotInventory : MonoBehaviour
{
    //The items that the slots is holding
    public ItemSlot[] WeaponSlots, ActiveItemSlots;
    /// <summary>
    /// Ten zeroed entries are added in Awake; AmmoType casts to the index, so only the first three
    /// are reached.
    /// </summary>
    List<int> ammo = new List<int>();
    GameObject player;
    slotInventoryUI ui;
    public enum AmmoType//uses index of ammount
    { 
        pistol,
        rifle,
        shotgun
    
    }

    //setting slots and item types
    void Awake()
    {
        //filling with ammount
        for(int i = 0; i < 10; i++)        
            ammo.Add(0);

        if(FindObjectOfType<PlayerMovement>())
            player =FindObjectOfType<PlayerMovement>().transform.root.gameObject;
        if (GetComponent<slotInventoryUI>())
            ui = GetComponent<slotInventoryUI>();
        //setting the arrays size
        WeaponSlots = new ItemSlot[3];
        ActiveItemSlots = new ItemSlot[3];
        //giving the arrays items
        for (int i = 0; i < WeaponSlots.Length; i++)
            WeaponSlots[i] = new ItemSlot();
        for (int i = 0; i < ActiveItemSlots.Length; i++)
            ActiveItemSlots[i] = new ItemSlot();
        
        // Each slot is told its accepted type, and PickUpItem relies on SetItem's result to route
        // items.
        foreach (ItemSlot slot in WeaponSlots)
            slot.SetAcceptedType(ItemData.ItemType.Gun);
        foreach (ItemSlot slot in ActiveItemSlots)
            slot.SetAcceptedType(ItemData.ItemType.ActiveItem);
        
    }
    private void Update()
    {
        // The player may not exist when Awake runs, so the search is repeated each frame until one
        // is found.
        if (!player)
        {
            if (FindObjectOfType<PlayerMovement>())
                player = FindObjectOfType<PlayerMovement>().transform.root.gameObject;
        }

        if (Input.GetKeyDown(KeyCode.Alpha1))
            setEquipedGun(0);
        if (Input.GetKeyDown(KeyCode.Alpha2))
            setEquipedGun(1);        
        if (Input.GetKeyDown(KeyCode.Alpha3))
            setEquipedGun(2);
    }    

    //false if failed to pick up
    public bool PickUpItem(ItemData item)
    {
        // Weapon slots are tried before active slots. An empty slot keeps the item only if its
        // SetItem returns true, and false comes back when no slot takes it.
        for (int i = 0; i < WeaponSlots.Length; i++)
        {
            if (WeaponSlots[i].GetItem() == null && WeaponSlots[i].SetItem(item))
                return true;
        }
        for (int i = 0; i < ActiveItemSlots.Length; i++)
        {
            if (ActiveItemSlots[i].GetItem() == null && ActiveItemSlots[i].SetItem(item))
                return true;
        }
        return false;
    }

    public bool DropItem(ItemSlot itemSlot)
    {
        if (itemSlot.GetItem() != null)
        {
            // The prefab appears one unit in front of the player with no rotation, and receives
            // the item before the slot is emptied.
            GameObject go = Instantiate(itemSlot.GetItem().droppedItem, player.transform.position + player.transform.forward, Quaternion.identity);
            go.GetComponentInChildren<DroppedItem>().Drop(itemSlot.GetItem());
            itemSlot.SetItem(null);
            return true;
        }
        else
            return false;
    }

    public Gun[] GetGuns()
    {
        // The result is parallel to WeaponSlots: index i holds the gun from slot i, or null when
        // that slot is empty.
        Gun[] guns = new Gun[WeaponSlots.Length];
        for (int i = 0; i < guns.Length; i++)
        {
            if (WeaponSlots[i].GetItem() != null)
                guns[i] = WeaponSlots[i].GetItem().GetGun();
            else
                guns[i] = null;
        }
        return guns;
    }
    public ActiveItem[] GetActiveItems()
    {
        ActiveItem[] activeItems = new ActiveItem[ActiveItemSlots.Length];
        // Each held active item is first told which slot it sits in.
        foreach (ItemSlot slot in ActiveItemSlots)
        {
            if (slot.GetItem())
                slot.GetItem().GetActiveItem().equippedSlot = slot;
        }
        for (int i = 0; i < activeItems.Length; i++)
        {
            if (ActiveItemSlots[i].GetItem() != null)
                activeItems[i] = ActiveItemSlots[i].GetItem().GetActiveItem();
            else
                activeItems[i] = null;
        }
        return activeItems;
    }

    public void DeleteItem(ItemSlot slot)
    {
        slot.SetItem(null);
        
    }
    int LastNumberPressed = 0;
    float LastPress = 0;
    private void handleLastPress()
    {
        // Records the time and the key number, 1 to 3, of the latest number-row press.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            LastPress = Time.time;
            LastNumberPressed = 1;
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            LastPress = Time.time;
            LastNumberPressed = 2;
        } 
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            LastPress = Time.time;
            LastNumberPressed = 3;
        }
    }

    void printInventory()
    {
        print(gameObject.name);
        print("weapons");
        foreach(ItemSlot i in WeaponSlots)
        {
            print(i.GetItem());
        }
        print("active items");
        foreach (ItemSlot i in ActiveItemSlots)
        {
            print(i.GetItem());
        }

        
    }

    public void SetAmmo(AmmoType type, int Amount)
    { 
        // The enum's integer value is the list index, so for example shotgun reads and writes
        // ammo[2].
        ammo[(int)type] = Amount;
    }
    public void AddAmmo(AmmoType type, int Amount)
    {
        // Read then write: 5 pistol rounds plus an Amount of 3 stores 8, and a negative Amount
        // lowers the count.
        SetAmmo(type, GetAmmo(type) + Amount);
    }
    public int GetAmmo(AmmoType type)
    { 
        return ammo[(int)type];
    }

    public void setEquipedGun(int index)
    {
        // Highlights this weapon slot and clears any active-item highlight. The gun changes only
        // if the slot holds one and a ChangeWeapon exists.
        ui.SetActiveSlot(index, -1);
        if (GetGuns()[index] && FindObjectOfType<ChangeWeapon>())
            FindObjectOfType<ChangeWeapon>().ChangeGun(GetGuns()[index]);
    }
    public void setEquippedActiveItem(int index)
    {
        // Highlights only this active-item slot and clears the weapon highlight.
        ui.SetActiveSlot(-1, index);
        if (GetActiveItems()[index] && FindObjectOfType<ChangeWeapon>())
        {
        }
    }
}
