/*
 * Draws SlotInventory's slots as icons every frame and turns hover and drag events into swaps or
 * drops. The hover methods record which slot is under the pointer. startDraggingItem takes that
 * slot as the drag source, and stopDraggingItem compares it with the slot hovered at release.
 */
using UnityEngine;

public class slotInventoryUI : MonoBehaviour
{
    SlotInventory inventory;

    /// <summary>
    /// Index i of each array shows inventory slot i. Update reads the inventory for every UI index,
    /// so these arrays must be no longer than the inventory's.
    /// </summary>
    public InventorySlotUI[] weaponSlots, activeItemSlots;//should have correcsponding indeces
    bool draggingItem;
    int hoveredWeaponslot = -1;
    int hoveredActiveItemslot = -1;

    ItemSlot dragTarget;
    int dragTargetweaponSlot = -1 ;
    int dragtargetActiveItemSlot = -1;

    private void Start()
    {
        // SlotInventory must be on the same GameObject.
        inventory = GetComponent<SlotInventory>();
    }


    // Update is called once per frame
    void Update()
    {
        //Updating ui
        //Weapon
        for (int i = 0; i < weaponSlots.Length; i++)
        {
            if (inventory.WeaponSlots[i].GetItem())
                weaponSlots[i].SetImage(inventory.WeaponSlots[i].GetItem().itemIcon);
            else
                weaponSlots[i].SetImage(null);
        }
        //Gear
        for (int i = 0; i < activeItemSlots.Length; i++)
        {
            if (inventory.ActiveItemSlots[i].GetItem())
                activeItemSlots[i].SetImage(inventory.ActiveItemSlots[i].GetItem().itemIcon);
            else
                activeItemSlots[i].SetImage(null);
        }
    }

    public void OnHoverWeaponSlot(int index)
    {
        hoveredWeaponslot = index;
    }
    public void OnHoverItemSlot(int index)
    {
        hoveredActiveItemslot = index;
    }
    public void OnHoverStop()
    {
        hoveredWeaponslot = -1;
        hoveredActiveItemslot = -1;
    }
   
    public void startDraggingItem()
    {
        draggingItem = true;
        dragTargetweaponSlot = -1;
        dragtargetActiveItemSlot = -1;
        // If both indices are set, the active-item slot wins because it is assigned last.
        if (hoveredWeaponslot != -1)
        {
            dragTargetweaponSlot = hoveredWeaponslot;
            dragTarget = inventory.WeaponSlots[dragTargetweaponSlot];
        }
        if (hoveredActiveItemslot != -1)
        {
            dragtargetActiveItemSlot = hoveredActiveItemslot;
            dragTarget = inventory.ActiveItemSlots[dragtargetActiveItemSlot];
        }
    }
    public void stopDraggingItem()
    {
        draggingItem = false;
        
        // Releasing over another weapon slot swaps the two items. Releasing with no weapon slot
        // hovered drops the item, and releasing on the source slot does nothing.
        if (dragTargetweaponSlot != -1 && dragTargetweaponSlot != hoveredWeaponslot)
        {
            if (hoveredWeaponslot != -1)
            {
                print("swap");
                dragTarget.swapItemsWith(inventory.WeaponSlots[hoveredWeaponslot]);
            }
            if (hoveredWeaponslot == -1)
            {
                print("drop");

                inventory.DropItem(dragTarget);
            }

        }
        // Same rules for active items, so swaps stay within one slot kind.
        if (dragtargetActiveItemSlot != -1 && dragtargetActiveItemSlot != hoveredActiveItemslot)
        {
           if (hoveredActiveItemslot != -1)
            {
              print("swap");

                dragTarget.swapItemsWith(inventory.ActiveItemSlots[hoveredActiveItemslot]);
            }
            if (hoveredActiveItemslot == -1)
            {
                print("drop");

                inventory.DropItem(dragTarget);
            }
        }
        // These are cleared so that a later stop without a new start changes nothing.
        dragTargetweaponSlot = -1;
        dragtargetActiveItemSlot = -1;
    }


    /// <summary>
    /// For each kind, exactly one slot is selected when its index is 0–2; -1 or any other value
    /// deselects that whole kind.
    /// </summary>
    public void SetActiveSlot(int weaponSlot, int activeItemSlot)
    {
        weaponSlots[0].SetSelected(weaponSlot == 0);
        weaponSlots[1].SetSelected(weaponSlot == 1);
        weaponSlots[2].SetSelected(weaponSlot == 2);
        activeItemSlots[0].SetSelected(activeItemSlot == 0);
        activeItemSlots[1].SetSelected(activeItemSlot == 1);
        activeItemSlots[2].SetSelected(activeItemSlot == 2);
    }
}
