/*
 * Spawns one item prefab at this object's position when SpawnLoot is called, drawing from the
 * Items array that matches Type. End-room loot depends on the saved map reward, read through the
 * SaveData found in Start, so SpawnLoot relies on Start having run first.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class LootSpawn : MonoBehaviour
{
    private SaveData data;
    public Items items;

    public LootType Type;
    // Start is called before the first frame update
    void Start()
    {
        data = FindObjectOfType<SaveData>();
    }


    public void SpawnLoot()
    {
        switch(Type)
        {
            case LootType.RewardRoom:
                // Random.Range with ints excludes the max, so every index of the array can come
                // up.
                int index = Random.Range(0, items.survivalInventoryRewardRoomItems.Length);
                Instantiate(items.survivalInventoryRewardRoomItems[index], transform.position, Quaternion.identity);
                break;
            case LootType.MobDrop:
                int index2 = Random.Range(0, items.survivalInventoryMobDropItems.Length);
                Instantiate(items.survivalInventoryMobDropItems[index2], transform.position, Quaternion.identity);
                break;
            case LootType.EndRoom:

                // Reward 0 gives a random gun; 1 to 3 always give the first ammo, grenade or
                // health entry; any other value spawns nothing.
                switch(data.mapData.GetMapReward())
                {
                    case 0:
                        int gunSpawner = Random.Range(0, items.survivalInventoryEndRoomItemsGuns.Length);
                        Instantiate(items.survivalInventoryEndRoomItemsGuns[gunSpawner], transform.position, Quaternion.identity);
                        break;
                    case 1:
                        Instantiate(items.survivalInventoryEndRoomItemsAmmo[0], transform.position, Quaternion.identity);
                        break;
                    case 2:
                        Instantiate(items.survivalInventoryEndRoomItemsGrenades[0], transform.position, Quaternion.identity);
                        break;
                    case 3:
                        Instantiate(items.survivalInventoryEndRoomItemsHealth[0], transform.position, Quaternion.identity);
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
    }


    public enum LootType
    {
        RewardRoom,
        MobDrop,
        EndRoom
    }
}
