/*
 * While a Player-tagged collider stays in this trigger, each Space press spawns the enemy prefab
 * at the spawn point.
 */
using UnityEngine;

public class TESTSpawner : MonoBehaviour
{
    [SerializeField] GameObject enemyObject;
    
    [SerializeField] Transform spawnPoint;
    
    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
            if (Input.GetKeyDown(KeyCode.Space))
                Instantiate(enemyObject, spawnPoint.position, Quaternion.identity);
    }
}
