/*
 * Runs a grid inventory. Each frame it moves a dragged item icon with the mouse, rebuilds three
 * hotbar slots and the ammo totals from allItems, copies items and health into a save manager, and
 * starts a coroutine that works through queued world pick-ups one at a time. Items come in through
 * AddItem, which builds one from itemPrefab, can merge it into matching stacks through StackItems
 * and CheckItemAmount, and places the rest on a grid. Emptied items are destroyed by stack merges,
 * DropItem, RemoveItem and RemoveMultipleItems. InventoryHide flips isActive, which controls
 * whether the grid images show and whether hotbar keys work, and passes the opposite value to
 * TogglePlayerMovement. Equipping goes through ChangeWeapon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryController : MonoBehaviour
{
    public bool spawnWithWeapon;

    /// <summary>
    /// When set, ManageSavedItems writes into it every frame.
    /// </summary>
    [SerializeField] private InvSaveManager saveMan;

    private ChangeWeapon changeWeapon;
    private PlayerShooting playerShooting;
    private PlayerHealth health;
    [SerializeField] private SetInfoText setInfoText;
    
    [SerializeField] private GameObject itemPrefab;
    [SerializeField] private Transform canvasTransform;
    /// <summary>
    /// Start replaces any inspector value with the object tagged "DropPos".
    /// </summary>
    [SerializeField] private Transform dropPosition;
    
    private InventoryHighlight inventoryHighlight;
    /// <summary>
    /// The grid under the cursor. When it is null, Update treats the cursor as outside every grid.
    /// </summary>
    [SerializeField] private ItemGrid selectedItemGrid;
    /// <summary>
    /// The main grid: AddItem places here by default, StackItems scans its children, and returned
    /// items go back here.
    /// </summary>
    [SerializeField] private ItemGrid invGrid;
    /// <summary>
    /// The setter also moves the highlighter under the new grid. InventoryHighlight.SetParent
    /// ignores null.
    /// </summary>
    public ItemGrid SelectedItemGrid
    {
        get => selectedItemGrid;
        set
        {
            selectedItemGrid = value;
            inventoryHighlight.SetParent(value);
        }
    }
    
    /// <summary>
    /// The item being dragged. It is non-null from a mouse-down that picked an item up until that
    /// item is placed, merged or dropped.
    /// </summary>
    private InventoryItem selectedItem;
    /// <summary>
    /// Filled through the ref argument of ItemGrid.PlaceItem with the item that the drop point
    /// covered.
    /// </summary>
    private InventoryItem overlapItem;
    private RectTransform rectTransform;

    private InventoryItem itemToHighlight;

    [SerializeField] public List<ItemData> itemDataRefs;  
    public List<InventoryItem> allItems;
    /// <summary>
    /// Awake replaces it with three empty slots. GetFirstItemsOnGrid refills it every frame.
    /// </summary>
    [SerializeField] private InventoryItem[] firstItems;
    /// <summary>
    /// Index 0 follows isActive, index 1 is the key-info panel that H toggles, and indices from 2
    /// up show only while the inventory is closed.
    /// </summary>
    [SerializeField] private List<GameObject> hideableObjects;

    public InventoryItem equippedGun;
    private List<ItemPickUp> itemsToPickUp;

    /// <summary>
    /// Set false while PickUpRoutine runs, so Update never starts a second routine over the same
    /// list.
    /// </summary>
    private bool pickingItems = true;

    public int lightAmmoInInv = 0;
    public int mediumAmmoInInv = 0;
    public int heavyAmmoInInv = 0;

    public int playerHealth;

    /// <summary>
    /// The last tile that HandleHighlight handled, used to skip work while the cursor stays on one
    /// tile.
    /// </summary>
    private Vector2Int oldPosition;
    /// <summary>
    /// The cell the dragged item was taken from, so the item, or an item it swaps with, can be put
    /// back there.
    /// </summary>
    private Vector2Int swapPosition;
    public bool isActive;

    private bool isKeyInfoActive = true;
    private bool isItemInfoActive;

    private void Awake()
    {
        inventoryHighlight = GetComponent<InventoryHighlight>();
        itemsToPickUp = new List<ItemPickUp>();
        firstItems = new InventoryItem[3];
        swapPosition = new Vector2Int();
        // Starts true so that the InventoryHide call in Start flips it to false and the game
        // begins with the inventory closed.
        isActive = true;
    }
    private void Start()
    {
        changeWeapon = FindObjectOfType<ChangeWeapon>();
        health = FindObjectOfType<PlayerHealth>();
        playerShooting = FindObjectOfType<PlayerShooting>();
        dropPosition = GameObject.FindGameObjectWithTag("DropPos").transform;

        // The canvas is switched on here, and InventoryHide then hides the grid images and the
        // hideable objects that belong to the open state.
        canvasTransform.gameObject.SetActive(true);
        InventoryHide();
    }

    private void Update()
    {
        // The per-frame refresh runs before any input, so hotbar keys and ammo users see this
        // frame's items.
        ItemIconDrag();
        GetFirstItemsOnGrid();
        GetAmmoCount();
        playerHealth = health.GetHealth();
        ManageSavedItems();

        if (Input.GetKeyDown(KeyCode.Tab) && canInteract == true)
        {
            InventoryHide();

            // Opening or closing the inventory destroys any item whose stack has reached zero.
            for (int i = 0; i < allItems.Count; i++)
            {
                if (allItems[i].GetItemsInStack() == 0)
                {
                    Destroy(allItems[i].gameObject);
                }
            }
        }
        else if (Input.GetKeyDown(KeyCode.H) && isActive == true)
        {
            isKeyInfoActive = !isKeyInfoActive;
            hideableObjects[1].SetActive(isKeyInfoActive);
        }
        
        // Hotbar keys are ignored while reloading. HotbarInteract also needs the inventory closed.
        if (canInteract == true && !playerShooting.reloading)
        {
            HotbarInteract();
        }
        
        if (pickingItems)
        {
            if (itemsToPickUp.Count > 0)
            {
                StartCoroutine(PickUpRoutine(0.01f));
            }
        }
        
        // Our function is meant for when the cursor is within the Inventory, not when it's not
        if (selectedItemGrid == null)
        {
            inventoryHighlight.Show(false);
            setInfoText.gameObject.SetActive(false);
            isItemInfoActive = false;
            // Outside every grid, releasing the mouse drops a dragged item into the world. An
            // equipped gun is instead put back at swapPosition in invGrid.
            ItemOutOfBounds(true);
            return;
        }
        
        // This gets the tile position of the object being dragged from the center of the object
        Vector2Int tileGridPosition = GetTileGridPosition();

        ItemHoverInfo(tileGridPosition);

        HandleHighlight();
        
        if (Input.GetMouseButtonDown(0))
        {
            if (selectedItem == null)
            {
                DragItem(GetTileGridPosition());
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (selectedItem != null)
            {
                // GetTileGridPosition is called again here because, with an item held, it offsets
                // the cursor by the item's size.
                PlaceItem(GetTileGridPosition());
            }
        }

        if (Input.GetMouseButtonDown(1))
        {
            if (selectedItem == null)
            {
                if (selectedItemGrid.GetDataFromCell(tileGridPosition.x,tileGridPosition.y) == null)
                {
                    return;
                }
                
                InventoryItem tempItem = selectedItemGrid.GetDataFromCell(tileGridPosition.x, tileGridPosition.y);

                // Because && binds tighter than ||, this reads Gun || (Grenade && not equipped):
                // any gun passes, but a grenade passes only when it is not already equipped.
                if (tempItem.itemData.type == ItemData.ItemType.Gun
                    ||
                    tempItem.itemData.type == ItemData.ItemType.Grenade
                    &&
                    tempItem.isEquippedgun == false)
                {
                    equipGuns(tempItem, true);
                    return;
                }
                // A non-stackable active item is used on right-click. A stackable item of any type
                // is split instead.
                if (tempItem.itemData.type == ItemData.ItemType.ActiveItem && tempItem.itemData.canStack == false)
                {
                    UseActiveItem(tempItem);
                    return;
                }
                if (tempItem.itemData.canStack == true)
                {
                    SplitStack(tempItem);
                }
            }
        }
    }

    private void DragItem(Vector2Int tileGridPosition)
    {
        // PickUpItem yields null for an empty cell, and then no drag starts.
        selectedItem = selectedItemGrid.PickUpItem(tileGridPosition.x, tileGridPosition.y);

        if (selectedItem != null)
        {
            swapPosition.x = selectedItem.onGridPositionX;
            swapPosition.y = selectedItem.onGridPositionY;
            rectTransform = selectedItem.GetComponent<RectTransform>();
        }
    }

    private void ItemIconDrag()
    {
        if (selectedItem != null)
        {
            rectTransform.position = Input.mousePosition;
        }
    }
    
    /// <summary>
    /// If the grid rejects the drop, selectedItem stays held and the drag goes on. On success, a
    /// same-data stackable overlap with room merges into the dragged item. Otherwise the drag ends,
    /// and any overlap moves to swapPosition on the current grid, which swaps the two items.
    /// </summary>
    private void PlaceItem(Vector2Int tileGridPosition)
    {
        if (selectedItemGrid.PlaceItem(selectedItem, tileGridPosition.x, tileGridPosition.y, ref overlapItem))
        {
            if (overlapItem != null && selectedItem.itemData == overlapItem.itemData
                && overlapItem.itemData.canStack
                && selectedItem.GetItemsInStack() < selectedItem.itemData.maxStack)
            {
                CheckItemAmount(selectedItem, overlapItem, false);
            }
            else
            {
                selectedItem = null;
                
                if (overlapItem != null)
                {
                    selectedItemGrid.PlaceItem(overlapItem, swapPosition.x, swapPosition.y);
                    overlapItem = null;
                }
            }
        }
    }

    /// <summary>
    /// A single item isn't split, and the space probe uses the whole count. An odd stack of 7 keeps
    /// 4 and adds a new 3 at the first free spot in invGrid. Stacking is off there, so the new part
    /// doesn't merge straight back.
    /// </summary>
    private void SplitStack(InventoryItem itemToSplit)
    {
        if (itemToSplit.GetItemsInStack() == 1)
        {
            return;
        }
        if (!CheckIfCanPickup(itemToSplit.itemData, itemToSplit.GetItemsInStack()))
        {
            return;
        }
        int newInStack1;
        int newInStack2;
        if (itemToSplit.GetItemsInStack() % 2 == 0)
        {
            newInStack1 = (itemToSplit.GetItemsInStack() / 2);
            newInStack2 = (itemToSplit.GetItemsInStack() / 2);
        }
        else
        {
            newInStack1 = (itemToSplit.GetItemsInStack() / 2 + 1);
            newInStack2 = (itemToSplit.GetItemsInStack() / 2);
        }
        itemToSplit.SetItemsInStack(newInStack1);
        AddItem(itemToSplit.itemData, newInStack2, false, false, null, null);
    }
    
    /// <summary>
    /// item1 receives units, and item2 is emptied and destroyed. With a max of 10, 3 and 4 give
    /// item1 7. With 8 and 6, item1 becomes 10 and the remainder of 4 is added as a new item,
    /// stacking per useStack. Ending the drag when item1 was held stops the merged item from still
    /// following the mouse.
    /// </summary>
    private void CheckItemAmount(InventoryItem item1, InventoryItem item2, bool useStack)
    {
        if (item1.GetItemsInStack() + item2.GetItemsInStack() <= item1.itemData.maxStack)
        {
            item1.SetItemsInStack(item1.GetItemsInStack() + item2.GetItemsInStack());

            if (item1 == selectedItem)
            {
                selectedItem = null;
            }

            item2.SetItemsInStack(0);
            Destroy(item2.gameObject);
        }
        else
        {
            int remainder = item1.GetItemsInStack() + item2.GetItemsInStack() - item1.itemData.maxStack;

            item1.SetItemsInStack(item1.itemData.maxStack);
            item2.SetItemsInStack(0);
            Destroy(item2.gameObject);
            AddItem(item1.itemData, remainder, false, useStack, null, null);
            
            if (item1 == selectedItem)
            {
                selectedItem = null;
            }

        }
    }

    /// <summary>
    /// Merges into only the first non-full matching stack among invGrid's children, then stops. Any
    /// overflow goes back through AddItem with stacking on, which tries the next stack. With a max
    /// of 10, adding 4 when stacks of 9 then 5 exist gives 10, then 8.
    /// </summary>
    private void StackItems(InventoryItem inventoryItem)
    {
        for (int i = 0; i < invGrid.transform.childCount; i++)
        {
            if (invGrid.transform.GetChild(i).GetComponent<InventoryItem>() != null)
            {
                InventoryItem tempItem = invGrid.transform.GetChild(i).GetComponent<InventoryItem>();
                
                if (tempItem.itemData == inventoryItem.itemData && tempItem.itemData.canStack && tempItem.GetItemsInStack() < tempItem.itemData.maxStack)
                {
                    CheckItemAmount(tempItem, inventoryItem, true);
                    return;
                }
            }
        }
    }
    
    
    /// <summary>
    /// Probes for space by building a throw-away item and destroying it once the grid has been
    /// checked. Destroy waits until frame end, so it leaves allItems at once.
    /// </summary>
    public bool CheckIfCanPickup(ItemData data, int itemsInStack)
    {
        InventoryItem newItem = Instantiate(itemPrefab).GetComponent<InventoryItem>();
        newItem.Set(data, itemsInStack, this, null);

        // Only a free cell counts here, so room that merging into existing stacks would give is
        // not considered.
        Vector2Int? posOnGrid = invGrid.FindSpaceForObject(newItem);
        
        Destroy(newItem.gameObject);
        allItems.Remove(newItem);

        if (posOnGrid == null)
        {
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// The queued pick-up is handled by PickUpRoutine on a later Update.
    /// </summary>
    public void AddToPickupList(ItemPickUp item)
    {
        itemsToPickUp.Add(item);
    }
    
    /// <summary>
    /// Waits `time` seconds after each item, so 5 pick-ups at 0.01 s take at least 0.05 s. Count is
    /// read on every pass, so pick-ups queued during a wait are handled in the same run before
    /// Clear. The equipped gun's ammo is refreshed at the end.
    /// </summary>
    private IEnumerator PickUpRoutine(float time)
    {
        pickingItems = false;
        
        for (int i = 0; i < itemsToPickUp.Count; i++)
        {
            // A pick-up that found no space stays in the world and can be picked up again.
            if (AddItem(itemsToPickUp[i].itemData, itemsToPickUp[i].GetItemsInstack(), false, true, null, itemsToPickUp[i]))
            {
                Destroy(itemsToPickUp[i].gameObject);
            }
            else
            {
                itemsToPickUp[i].canPickUp = true;
            }
            yield return new WaitForSeconds(time);
        }
        
        itemsToPickUp.Clear();
        pickingItems = true;

        if (equippedGun != null)
        {
            changeWeapon.AmmoFind2(equippedGun.itemData.gunType);
        }
    }

    /// <summary>
    /// b is true when the cursor is outside every grid: a drag ends only on mouse release. b is
    /// false when InventoryHide runs: any held item goes back to swapPosition in invGrid at once.
    /// </summary>
    private void ItemOutOfBounds(bool b)
    {
        if (b)
        {
            if (selectedItem != null)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    if (selectedItem.isEquippedgun == false)
                    {
                        DropItem(selectedItem, true);
                    }
                    else
                    {
                        invGrid.PlaceItem(selectedItem, swapPosition.x, swapPosition.y);
                        selectedItem = null;
                    }
                }
            }
        }
        else
        {
            if (selectedItem != null)
            {
                invGrid.PlaceItem(selectedItem, swapPosition.x, swapPosition.y);
                selectedItem = null;
            }
        }
    }
    
    /// <summary>
    /// The bool parameter hides the field of the same name, so the field is reached through this.
    /// The spawned pick-up gets the item, its data and its ID, so AddItem can reuse that ID when
    /// the item is picked up again.
    /// </summary>
    public void DropItem(InventoryItem item, bool selectedItem)
    {
        //https://stackoverflow.com/questions/43784883/instantiating-objects-with-scripts-in-unity
        //Create new object for a temp. storage
        GameObject obj = Instantiate(item.itemData.droppedItem, dropPosition.position, Quaternion.identity);
        ItemPickUp po = obj.GetComponent<ItemPickUp>();
        po.Set(item, item.itemData, this, item.itemID);
        
        // Zeroing the stack before Destroy means the GetAmmoCount call below counts nothing for
        // this item, even if it is still listed. The recount runs now rather than waiting for the
        // next Update.
        item.SetItemsInStack(0);
        Destroy(item.gameObject);
        
        GetAmmoCount();

        if (equippedGun != null)
        {
            changeWeapon.AmmoFind2(equippedGun.itemData.gunType);
        }

        if (selectedItem)
        {
            this.selectedItem = null;
        }
    }
    
    /// <summary>
    /// With nothing held, the highlight covers the hovered item's footprint, or hides on an empty
    /// cell. While dragging, it shows at the candidate cell only when the item fits within the
    /// grid's bounds.
    /// </summary>
    private void HandleHighlight()
    {
        Vector2Int positionOnGrid = GetTileGridPosition();

        if (oldPosition == positionOnGrid)
        {
            return;
        }

        oldPosition = positionOnGrid;

        if (selectedItem == null)
        {
            itemToHighlight = selectedItemGrid.GetItem(positionOnGrid.x, positionOnGrid.y);
            
            if (itemToHighlight != null)
            {
                inventoryHighlight.Show(true);
                inventoryHighlight.SetSize(itemToHighlight);
                inventoryHighlight.SetPosition(selectedItemGrid, itemToHighlight);
            }
            else
            {
                inventoryHighlight.Show(false);
            }
        }
        else
        {
            inventoryHighlight.Show(selectedItemGrid.BoundaryCheck(positionOnGrid.x, positionOnGrid.y, selectedItem.itemData.width, selectedItem.itemData.height));
            inventoryHighlight.SetSize(selectedItem);
            inventoryHighlight.SetPosition(selectedItemGrid, selectedItem , positionOnGrid.x, positionOnGrid.y);
        }
    }

    /// <summary>
    /// Info is shown only when nothing is held. It is hidden only when it was shown before, so an
    /// empty cell doesn't toggle the object every frame.
    /// </summary>
    private void ItemHoverInfo(Vector2Int tileGridPosition)
    {
        if (selectedItemGrid.GetDataFromCell(tileGridPosition.x, tileGridPosition.y) != null)
        {
            if (selectedItem == null)
            {
                isItemInfoActive = true;
                InventoryItem tempItem = selectedItemGrid.GetDataFromCell(tileGridPosition.x, tileGridPosition.y);
                setInfoText.gameObject.SetActive(true);
                setInfoText.SetText(tempItem.name, tempItem.transform.position);  
            }
        }
        else
        {
            if (isItemInfoActive)
            {
                isItemInfoActive = false;
                setInfoText.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The hotbar slots are the items whose top-left cell is in row 0, columns 0 to 2. The flags
    /// clear any slot that no item filled this frame.
    /// </summary>
    private void GetFirstItemsOnGrid()
    {
        bool f1 = false;
        bool f2 = false;
        bool f3 = false;
        for (int i = 0; i < allItems.Count; i++)
        {
            if (allItems[i].onGridPositionY == 0)
            {
                switch (allItems[i].onGridPositionX)
                {
                    case 0:
                        f1 = true;
                        firstItems[0] = allItems[i];
                        break;
                    case 1:
                        f2 = true;
                        firstItems[1] = allItems[i];
                        break;
                    case 2:
                        f3 = true;
                        firstItems[2] = allItems[i];
                        break;
                }
            }
        }

        if (!f1)
        {
            firstItems[0] = null;
        }
        if (!f2)
        {
            firstItems[1] = null;
        }
        if (!f3)
        {
            firstItems[2] = null;
        }
    }

    private void ManageSavedItems()
    {
        if (saveMan != null)
        {
            // This assigns the list itself, not a copy, so later changes to allItems are visible
            // through saveMan.
            saveMan.items = allItems;
            saveMan.playerHealth = playerHealth;
        }
    }

    /// <summary>
    /// Adds up stack counts per ammo type. For example, Light stacks of 30 and 12 give
    /// lightAmmoInInv 42.
    /// </summary>
    private void GetAmmoCount()
    {
        int lAmmo = 0;
        int mAmmo = 0;
        int hAmmo = 0;
        for (int i = 0; i < allItems.Count; i++)
        {
            InventoryItem item = allItems[i];
            if (item.itemData.type == ItemData.ItemType.Ammo)
            {
                switch (item.itemData.ammoType)
                {
                    case ItemData.AmmoType.Light:
                        lAmmo += item.GetItemsInStack();
                        break;
                    case ItemData.AmmoType.Medium:
                        mAmmo += item.GetItemsInStack();
                        break;
                    case ItemData.AmmoType.Heavy:
                        hAmmo += item.GetItemsInStack();
                        break;
                    default:
                        print("InventoryController GetAmmoCount: Somehow there is another ammo type.");
                        break;
                }
            }
        }
        lightAmmoInInv = lAmmo;
        mediumAmmoInInv = mAmmo;
        heavyAmmoInInv = hAmmo;
    }

    //Opens and closes the inventory menu
    public bool canInteract = true;
    /// <summary>
    /// Every direct child of invGrid needs an Image, since each child's Image is toggled. Index 1
    /// is turned on only when key info is enabled. When key info is off, the H handler has already
    /// hidden it. A held item is returned last, so closing never leaves an item stuck on the
    /// cursor.
    /// </summary>
    public void InventoryHide()
    {
        isActive = !isActive;
        if (health != null)
        {
            health.TogglePlayerMovement(!isActive);
        }

        Transform package = invGrid.transform;

        package.GetComponent<Image>().enabled = isActive;

        for (int i  = 0; i < package.childCount; i++)
        {
            package.GetChild(i).GetComponent<Image>().enabled = isActive;
        }

        for (int i = 0; i < hideableObjects.Count; i++)
        {
            if (i > 1)
            {
                hideableObjects[i].SetActive(!isActive);
            }
            else
            {
                if (i == 0)
                {
                    hideableObjects[i].SetActive(isActive);
                }
                else if (i == 1 && isKeyInfoActive)
                {
                    hideableObjects[i].SetActive(isActive);
                }
            }
        }
        
        ItemOutOfBounds(false);
    }
    
    /// <summary>
    /// Does nothing during a weapon swap or a reload. The old gun's flag is cleared before the new
    /// one is marked, so only one item is flagged as equipped. A hotbar equip passes false because
    /// hotbar keys only work while the inventory is already closed.
    /// </summary>
    private void equipGuns(InventoryItem gun, bool fromInventory)
    {
        if (changeWeapon.swapInProgress || playerShooting.reloading)
        {
            return;
        }
        if (equippedGun != null)
        {
            equippedGun.isEquippedgun = false;
        }
        equippedGun = gun;
        equippedGun.isEquippedgun = true;
        changeWeapon.SurvivalInventoryEquip(gun.itemData);
        changeWeapon.AmmoFind2(gun.itemData.gunType);

        if (fromInventory)
        {
            InventoryHide();
        }
    }

    /// <summary>
    /// The grouping is the same as on right-click. Only one branch can match, because an item has a
    /// single type.
    /// </summary>
    private void UseHotbarItem(int index)
    {
        if (firstItems[index].itemData.type == ItemData.ItemType.Gun
            ||
            firstItems[index].itemData.type == ItemData.ItemType.Grenade
            &&
            firstItems[index].isEquippedgun == false)
        {
            equipGuns(firstItems[index], false);
        }
        if (firstItems[index].itemData.type == ItemData.ItemType.ActiveItem)
        {
            UseActiveItem(firstItems[index]);
        }
    }

    private void UseActiveItem(InventoryItem item)
    {
        // Takes one unit; an emptied item is destroyed at frame end, so itemData can still be read
        // below.
        RemoveItem(null, item.itemID);
        // SmallHealth heals 20 and BigHealth heals 50. Any other active type still uses up one
        // unit.
        switch (item.itemData.activeItemType)
        {
            case ItemData.ActiveItemType.SmallHealth:
                health.AddHealth(20);
                break;
            case ItemData.ActiveItemType.BigHealth:
                health.AddHealth(50);
                break;
        }
    }
    
    private void HotbarInteract()
    {
        if (!isActive)
        {
            // Keys 1 to 3 map to slots 0 to 2. The else-if chain handles one key per frame.
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                if (firstItems[0] != null)
                {
                    UseHotbarItem(0);
                }
            }
            else if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                if (firstItems[1] != null)
                {
                    UseHotbarItem(1);
                }
            }
            else if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                if (firstItems[2] != null)
                {
                    UseHotbarItem(2);
                }
            }
        }
    }
    
    /// <summary>
    /// Moves the cursor from the held item's centre to the centre of its top-left tile. For a 3x2
    /// item, x shifts one tile width left and y shifts half a tile height up, since screen y grows
    /// upward.
    /// </summary>
    private Vector2Int GetTileGridPosition()
    {
        Vector2 position = Input.mousePosition;

        if (selectedItem != null)
        {
            position.x -= (selectedItem.itemData.width - 1) * ItemGrid.tileSizeWidth / 2f;
            position.y += (selectedItem.itemData.height - 1) * ItemGrid.tileSizeHeight / 2f;
        }
        
        return selectedItemGrid.GetTileGridPosition(position);
    }

    /// <summary>
    /// Takes one unit from the first match. With both arguments set, each item is tested against
    /// itemData first and then against ID. A stack of 1 is destroyed. The message prints only when
    /// nothing matched.
    /// </summary>
    public void RemoveItem(ItemData itemData, int? ID)
    {
        for (int i = 0; i < allItems.Count; i++)
        {
            if (itemData != null)
            {
                if (allItems[i].itemData == itemData)
                {
                    if (allItems[i].GetItemsInStack() == 1)
                    {
                        Destroy(allItems[i].gameObject);
                        return;
                    }
                    else
                    {
                        if (allItems[i].GetItemsInStack() - 1 > 0)
                        {
                            allItems[i].SetItemsInStack(allItems[i].GetItemsInStack() - 1);
                        }
                        return;
                    }
                }
            }

            if (ID != null)
            {
                if (allItems[i].itemID == ID)
                {
                    if (allItems[i].GetItemsInStack() - 1 > 0)
                    {
                        allItems[i].SetItemsInStack(allItems[i].GetItemsInStack() - 1);
                        return;
                    }
                    else
                    {
                        Destroy(allItems[i].gameObject);
                        return;
                    }
                }
            }
        }
        print("InventoryController RemoveItem: No such item was found");
    }

    /// <summary>
    /// Takes units from matching stacks in list order. For an amount of 7 with stacks of 5 then 4,
    /// the 5 is destroyed, leaving 2 to take, and the 4 becomes 2. If the matches hold fewer units
    /// than amount, all of them are destroyed. A null itemData removes nothing.
    /// </summary>
    public void RemoveMultipleItems(ItemData itemData, int amount)
    {
        int loopInt = amount;
        List<InventoryItem> tempList = new List<InventoryItem>();
        for (int i = 0; i < allItems.Count; i++)
        {
            if (itemData != null)
            {
                if (allItems[i].itemData == itemData)
                {
                    tempList.Add(allItems[i]);
                }
            }
        }

        for (int i = 0; i < tempList.Count; i++)
        {
            int temStack = tempList[i].GetItemsInStack();
            if (temStack - loopInt > 0)
            {
                tempList[i].SetItemsInStack(temStack - loopInt);
                loopInt -= temStack;
                if (loopInt <= 0)
                {
                    return;
                }
            }
            else if (temStack - loopInt == 0)
            {
                Destroy(tempList[i].gameObject);
                loopInt -= temStack;
                if (loopInt <= 0)
                {
                    return;
                }
            }
            else
            {
                Destroy(tempList[i].gameObject);
                loopInt -= temStack;
                if (loopInt <= 0)
                {
                    return;
                }
            }
        }
    }

    public void SetHealth(int newHealth)
    {
        playerHealth = newHealth;
        print("new health: " + newHealth);
        // Update overwrites playerHealth from PlayerHealth every frame, so the PlayerHealth value
        // is what lasts.
        health.SetHealth(newHealth);
    }
   
    /// <summary>
    /// With randomize set, the item goes to the hovered grid and is skipped when there is none.
    /// Otherwise it goes to pos, or to the first free spot in the main grid. Returns false when the
    /// item found no place and was discarded.
    /// </summary>
    public bool AddItem(ItemData data, int itemsInStack, bool randomize, bool stack, Vector2Int? pos = null, ItemPickUp item = null)
    {
        if (randomize)
        {
            if (selectedItemGrid == null)
            {
                return false;
            }
        }

        InventoryItem itemToInsert = Instantiate(itemPrefab).GetComponent<InventoryItem>();
        rectTransform = itemToInsert.GetComponent<RectTransform>();
        // The new item is parented to the canvas before any grid placement.
        rectTransform.SetParent(canvasTransform);

        // A pick-up's positive ID is reused, so an item keeps its identity across drop and
        // pick-up. Otherwise the counter advances first: with itemID at 4, the new item gets 5.
        if (item != null)
        {
            if (item.itemID > 0)
            {
                itemToInsert.Set(data, itemsInStack, this, item.itemID);
            }
            else
            {
                itemID += 1;
                itemToInsert.Set(data, itemsInStack, this, itemID);
            }
        }
        else
        {
            itemID += 1;
            itemToInsert.Set(data, itemsInStack, this, itemID);
        }

        if (stack == true)
        {
            StackItems(itemToInsert);
        }

        // A stack merged away above is emptied and only destroyed at frame end.
        if (itemToInsert.GetItemsInStack() == 0)
        {
            return true;
        }

        Vector2Int? posOnGrid;
        if (randomize)
        {
            posOnGrid = selectedItemGrid.FindSpaceForObject(itemToInsert);
        }
        else
        {
            // A given pos is handed to PlaceItem with no space search.
            if (pos != null)
            {
                posOnGrid = pos;
            }
            else
            {
                posOnGrid = invGrid.FindSpaceForObject(itemToInsert);
            }
        }

        // With no room, the new item is destroyed and false is returned. PickUpRoutine then leaves
        // the world object in place.
        if (posOnGrid == null)
        {
            Destroy(itemToInsert.gameObject);
            return false;
        }

        
        if (randomize)
        {
            SelectedItemGrid.PlaceItem(itemToInsert, posOnGrid.Value.x, posOnGrid.Value.y);
        }
        else
        {
            invGrid.PlaceItem(itemToInsert, posOnGrid.Value.x, posOnGrid.Value.y);
        }
        // The icon's visibility follows the current open or closed state.
        itemToInsert.GetComponent<Image>().enabled = isActive;
        return true;
    }
    
    /// <summary>
    /// The ID counter that AddItem advances before each use, so starting from 0 the first ID is 1.
    /// </summary>
    public int itemID;
}
