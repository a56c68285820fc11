/*
 * A world pickup that, each frame, checks the player's distance and offers the shared prompt. On E
 * it either queues itself into the inventory, tops up matching partial stacks, or hops if there is
 * no room. Set copies data from an inventory item when the pickup is spawned by a drop. Start
 * finds the player, the controller if Set did not supply it, and the prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPickUp : MonoBehaviour
{

    [SerializeField]
    private float distanceToPickup = 1.25f;

    public ItemData itemData;
    public int? itemID;
    [SerializeField]
    private int itemsInStack;
    private InventoryController invControl;

    [SerializeField]
    private float jumpAmount = 2000;

    [SerializeField]
    private Rigidbody rb;

    internal bool canPickUp = true;

    GameObject player;

    PickUpPrompt prompt;

    // Start is called before the first frame update
    void Start()
    {
        player = FindObjectOfType<PlayerHealth>().gameObject;
        // Set may already have supplied the controller before Start runs, so a scene search only
        // happens when it is still missing.
        if (invControl == null)
        {
            invControl = FindObjectOfType<InventoryController>();
        }


        prompt = FindObjectOfType<PickUpPrompt>();
    }

    internal void Set(InventoryItem inventoryItem, ItemData itemData, InventoryController invControl, int? ID)
    {
        name = itemData.itemName;

        if(ID != null)
        {
            this.itemID = ID;
        }

        this.itemData = itemData;
        this.invControl = invControl;
        // The pickup carries the same stack count as the inventory item it was made from.
        itemsInStack = inventoryItem.GetItemsInStack();
    }

    // Update is called once per frame
    void Update()
    {

        PickUp();


    }

    void PickUp()
    {

        // The pickup is offered only when the player is within range, the inventory is closed and
        // the pickup has not already been queued.
        if (Vector3.Distance(player.transform.position, gameObject.transform.position) < distanceToPickup && !invControl.isActive && canPickUp)
        {
            prompt.ShowPrompt(transform, itemData);
            // Several pickups can call ShowPrompt. Only the one the prompt currently points at
            // reacts to E.
            if (prompt.promptedItem == transform && Input.GetKeyDown(KeyCode.E))
            {

                if (invControl.CheckIfCanPickup(itemData, itemsInStack))
                {


                    // The object is not destroyed here. Clearing canPickUp stops it re-queuing
                    // while the controller processes the pickup list.
                    canPickUp = false;
                    invControl.AddToPickupList(this);
                    prompt.HidePrompt();
                    prompt.aud.Play();
                }
                else
                {
                    // When the pickup cannot be taken whole, its amount is poured into an existing
                    // matching stack that is not yet full.
                    for (int i = 0; i < invControl.allItems.Count; i++)
                    {
                        InventoryItem allItem = invControl.allItems[i];

                        if (allItem.itemData == itemData)
                        {
                            if (allItem.itemData.canStack)
                            {
                                if (allItem.GetItemsInStack() < allItem.itemData.maxStack) //allItem doesnt contain full stack
                                {
                                    // With maxStack 30 and an existing stack of 25, a pickup of 4
                                    // merges to 29 and is destroyed. A pickup of 10 gives 35, so
                                    // the stack is set to 30 and the pickup keeps 5.
                                    if (allItem.GetItemsInStack() + itemsInStack <= allItem.itemData.maxStack) // allItem has room for this pickup amount
                                    {
                                        allItem.SetItemsInStack(allItem.GetItemsInStack() + itemsInStack);


                                        prompt.HidePrompt();
                                        prompt.aud.Play();
                                        Destroy(gameObject);
                                        return;
                                    }
                                    else // allItem has to add to pickup and spawn new one
                                    {
                                        if (allItem.GetItemsInStack() < allItem.itemData.maxStack)
                                        {
                                            int addAmt = ((allItem.GetItemsInStack() + itemsInStack) - allItem.itemData.maxStack);

                                            itemsInStack = addAmt;

                                            allItem.SetItemsInStack(allItem.itemData.maxStack);

                                            prompt.HidePrompt();
                                            prompt.aud.Play();

                                            // Only the first partial stack is filled per press.
                                            // The remainder stays in the world for another press.
                                            return;
                                        }
                                    }
                                }
                            }
                        }


                    }

                    // With no room anywhere, the pickup hops as feedback, but only while its
                    // rigidbody is at rest.
                    if (rb.velocity == Vector3.zero)
                    {
                        rb.AddForce(new Vector3(0, jumpAmount, 0), ForceMode.Impulse);
                    }
                }
            }
        }
        else if (prompt.promptedItem == transform)
        {
            prompt.HidePrompt();
        }
    }

    public int GetItemsInstack()
    {
        return itemsInStack;
    }
}
