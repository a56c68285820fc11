/*
 * Asset holding item pools: ItemData arrays for reward room, mob drop and end room items, plus
 * prefab arrays with end room prefabs split into guns, ammo, grenades and health.
 */
using UnityEngine;

[CreateAssetMenu]
public class Items : ScriptableObject
{
    public ItemData[] RewardRoomItems, MobDropItems, EndRoomItems;

    public GameObject[] survivalInventoryRewardRoomItems;
    public GameObject[] survivalInventoryMobDropItems;
    public GameObject[] survivalInventoryEndRoomItemsGuns;
    public GameObject[] survivalInventoryEndRoomItemsAmmo;
    public GameObject[] survivalInventoryEndRoomItemsGrenades;
    public GameObject[] survivalInventoryEndRoomItemsHealth;
    

}
