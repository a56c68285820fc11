/*
 * Each time it is enabled, instantiates the camera, player, survival inventory and death screen
 * prefabs at this object's position, so enabling it again spawns another full set.
 */
using UnityEngine;

public class PlayerSpawn : MonoBehaviour
{
    [SerializeField] private GameObject player;
    [SerializeField] private GameObject Camera;

    [SerializeField] private GameObject UI;

    [SerializeField] private GameObject SurvivalInventory;

    [SerializeField] private GameObject DeathScreen;

    
    void OnEnable()
    {

        Instantiate(Camera, transform.position, Quaternion.identity);
        Instantiate(player, transform.position,Quaternion.identity);
        Instantiate(SurvivalInventory, transform.position,Quaternion.identity);
        Instantiate(DeathScreen, transform.position,Quaternion.identity);
    }

    
}
