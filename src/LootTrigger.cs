/*
 * Shows the loot prompt while the player stands in a container's trigger and hides it when they
 * leave, doing nothing once the linked LootSystem is used. Set must run before any trigger
 * callback.
 */
using UnityEngine;

public class LootTrigger : MonoBehaviour
{
 
    private LootSystem lootSystem;
    public LootPrompt lootPrompt;
    public void Set(LootSystem lootsys)
    {
        lootSystem = lootsys;

    }
    private void OnTriggerStay(Collider other)
    {
        if (lootSystem.used == false)
        {
            if (other.CompareTag("Player"))
            {
                if (!lootPrompt)
                {
                    lootPrompt = FindObjectOfType<LootPrompt>();
                }
                lootPrompt.ShowPrompt(lootSystem.promptPosition, lootSystem);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!lootSystem.used)
        {
            if (other.CompareTag("Player"))
            {
                lootPrompt.HidePrompt();
            }
        }
    }

}
