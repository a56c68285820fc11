/*
 * A world pickup that gives the player an item, health or ammo when the player touches its
 * trigger, then destroys itself if the transfer succeeds. Update keeps searching for the player
 * and the slot inventory until both are found. Until then, OnTriggerEnter ignores every contact.
 */
using UnityEngine;

public class DroppedItem : MonoBehaviour
{
    public enum PickUpType{
        Item,
        Health,
        Ammo
    }

    GameObject Player;
    SlotInventory PlayerInventory;

    public PickUpType Type;
    [SerializeField]
    SlotInventory.AmmoType ammoType;
    [SerializeField]
    ItemData Item;
    [SerializeField]
    int AmmoAmount;
    [SerializeField]
    int HealthAmount;

    void Update()
    {
        if (!Player && FindObjectOfType<PlayerMovement>())
        {
            // The root of the PlayerMovement object is stored, so the check in OnTriggerEnter only
            // matches a collider on that root GameObject, not one on a child.
            Player = FindObjectOfType<PlayerMovement>().transform.root.gameObject;
        }
        if (!PlayerInventory && FindObjectOfType<SlotInventory>())
        {
            PlayerInventory = FindObjectOfType<SlotInventory>();
        }
    }

    public void Drop(ItemData item)
    {
        Item = item;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(Player && PlayerInventory)
        {
            if(other.gameObject == Player)
            {
                if(Type == PickUpType.Item)
                {
                    // If PickUpItem returns false, the pickup stays in the world and can be
                    // touched again.
                    if (PlayerInventory.PickUpItem(Item))
                    {
                        Destroy(gameObject);
                    }
                }
                else if (Type == PickUpType.Health)
                {
                    if(FindObjectOfType<PlayerHealth>())
                    {
                        FindObjectOfType<PlayerHealth>().AddHealth(HealthAmount);
                        Destroy(gameObject);
                    }
                }
                else if (Type == PickUpType.Ammo)
                {
                    // Ammo has no success check, so this pickup is always destroyed once it is
                    // touched.
                    PlayerInventory.AddAmmo(ammoType, AmmoAmount);
                    Destroy(gameObject);
                }
            }
        }
    }
}
