/*
 * Saves and restores the inventory, player health and three weapon magazines in one binary file
 * under the persistent data path. The file holds the controller's itemID, the item count, then a
 * reference index, grid x, grid y and stack size for each item, then health, then the magazines if
 * a ChangeWeapon existed. Load clears the inventory and reads the file 0.2 s later in a coroutine.
 * With no file and spawnWithWeapon set, it gives a starter loadout instead. The debug keys call
 * Save, Load or a drop-all.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class InvSaveManager : MonoBehaviour
{
    [SerializeField]
    private InventoryController invControl;
    [SerializeField]
    private KeyCode saveKey = KeyCode.Z;
    [SerializeField]
    private KeyCode loadKey = KeyCode.X;
    [SerializeField]
    private KeyCode dropKey = KeyCode.C;
    [SerializeField]
    private List<ItemData> itemDataReferences;
    public GameObject player;

    public List<InventoryItem> items;

    int itemsInInv;
    public int playerHealth;

    string savePath;

    [SerializeField]
    bool debug = false;

    private void Start()
    {
        items = new List<InventoryItem>(); //make a new item list so that I dont need to manually add the inventory items
        savePath = Path.Combine(Application.persistentDataPath, "InvSaveFile"); // set file path
        print(Application.persistentDataPath); // print file path
    }

    private void Update()
    {
        if (debug)
        {
            if (Input.GetKeyDown(saveKey))
            {
                Save();
                // Each return means one key press triggers at most one action per frame.
                return;
            }
            if (Input.GetKeyDown(loadKey))
            {
                Load();
                return;
            }
            if (Input.GetKeyDown(dropKey))
            {
                EmptyInventory(false);

            }
        }
        
        
    }

    public void Save()
    {
        // The old file is deleted, so each save rebuilds the file from scratch.
        File.Delete(savePath);
        using (BinaryWriter writer = new BinaryWriter(File.Open(savePath, FileMode.Create)))
        {
            // The controller's itemID is written first so that LoadStuff can restore it before any
            // item is re-added.
            writer.Write(invControl.itemID);

            writer.Write(items.Count);

            for(int i = 0; i < items.Count; i++) // put index that corresponds to the reference item then save its grid positions 
            {
                //put index that corresponds to the reference item
                for(int n = 0; n < itemDataReferences.Count; n++)
                {
                    // Items are matched by reference, and the stored id is the position in
                    // itemDataReferences. For example, an item whose data sits at index 2 is saved
                    // as 2 and rebuilt from itemDataReferences[2], so the list must keep the same
                    // order between saving and loading.
                    if(items[i].itemData == itemDataReferences[n])
                    {
                        writer.Write(n);
                        break; // makes you not have to compare it to the rest of the refernece list
                    }
                }
                

                // VECTOR2
                writer.Write(items[i].onGridPositionX); // save x
                writer.Write(items[i].onGridPositionY); // save y

                // INT
                writer.Write(items[i].GetItemsInStack()); //save items in stack
            }

            // Health is read from whichever object carries the Player tag.
            player = GameObject.FindGameObjectWithTag("Player");

            playerHealth = player.GetComponent<PlayerHealth>().GetHealth();

            writer.Write(playerHealth);

            // Magazines are written only when a ChangeWeapon exists, and LoadStuff reads them
            // only when there is one and the file holds them.
            if(FindObjectOfType<ChangeWeapon>())
            {
                ChangeWeapon wep = FindObjectOfType<ChangeWeapon>();

                // Magazines are written in slot order 0, 1, 2, the same order SetMagazine reads
                // them back.
                writer.Write(wep.GetMagazine(0));
                writer.Write(wep.GetMagazine(1));
                writer.Write(wep.GetMagazine(2));
            }
            
        }
        print("Inventory Save Complete");
    }

    public void Load()
    {
        // The path is rebuilt here, so Load still has it even if it runs before Start.
        savePath = Path.Combine(Application.persistentDataPath, "InvSaveFile");
        if(File.Exists(savePath))
        {
            //Empty inventory
            EmptyInventory(true);
            // Destroy is deferred to the end of the frame, so after this wait the old item objects
            // are gone before saved items are added.
            StartCoroutine(LoadStuff(0.2f));
            print("Inventory Load Complete");
        }
        else
        {
            // With no save file, the inventory is only reset when the controller is set to spawn
            // with a weapon.
            if(invControl.spawnWithWeapon)
            {
                EmptyInventory(true);
                StartCoroutine(SpawnWithGun(0.2f));
            }
        }

        
    }

    IEnumerator SpawnWithGun(float time)
    {
        yield return new WaitForSeconds(time);

        // These use the controller's own itemDataRefs, not this component's itemDataReferences:
        // one of entry 3 and a stack of 30 of entry 0.
        invControl.AddItem(invControl.itemDataRefs[3], 1, false, false);
        invControl.AddItem(invControl.itemDataRefs[0], 30, false, false);
    }

    IEnumerator LoadStuff(float time)
    {
        yield return new WaitForSeconds(time);
        using (BinaryReader reader = new BinaryReader(File.Open(savePath, FileMode.Open)))
        {
            invControl.itemID = reader.ReadInt32();
            // The fields are read in exactly the order Save wrote them. Any change to one method
            // must be mirrored in the other.
            int itemCount = reader.ReadInt32();
            itemsInInv = itemCount;
            for (int i = 0; i < itemCount; i++)
            {
                // A stored index outside itemDataReferences throws here and ends the load
                // part-way.
                ItemData itemData = itemDataReferences[reader.ReadInt32()];
                int gridPosx = reader.ReadInt32();
                int gridPosy = reader.ReadInt32();

                Vector2Int pos = new Vector2Int(gridPosx, gridPosy);
                int itemsInStack = reader.ReadInt32();
                invControl.AddItem(itemData, itemsInStack, false, false, pos);
            }

            int health = reader.ReadInt32();
            print("playerHealth: " + health);
            // Health is applied through the inventory controller and also cached in playerHealth.
            invControl.SetHealth(health);
            playerHealth = health;

            // A save made where no ChangeWeapon was holds no magazines.
            if (FindObjectOfType<ChangeWeapon>() && reader.BaseStream.Position < reader.BaseStream.Length)
            {
                ChangeWeapon wep = FindObjectOfType<ChangeWeapon>();

                wep.SetMagazine(0, reader.ReadInt32());
                wep.SetMagazine(1, reader.ReadInt32());
                wep.SetMagazine(2, reader.ReadInt32());
            }
        }
    }

    /// <summary>
    /// With destroy set, each item's GameObject is removed. Otherwise each item is passed to the
    /// controller's DropItem, as the debug drop key does.
    /// </summary>
    public void EmptyInventory(bool destroy)
    {
        if (destroy)
        {
            for (int i = 0; i < items.Count; i++)
            {

                Destroy(items[i].gameObject);
            }
        }
        else
        {
            for (int i = 0; i < items.Count; i++)
            {

                invControl.DropItem(items[i], false);
            }
        }

    }
}
