/*
 * Ten seconds after start this spawns a random object at a random spawn point and destroys it 7
 * seconds later. It then schedules itself again 10 to 19 seconds on, since the integer upper bound
 * is exclusive. With every gap longer than the lifetime, at most one spawn exists at a time.
 * Update spins it 0.5 degrees per frame about z, so the speed follows the frame rate.
 */
using System.Collections.Generic;
using UnityEngine;

public class Test : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> objects = new List<GameObject>();
    [SerializeField]
    private List<GameObject> spawnPoints = new List<GameObject>();

    GameObject spawned;

    float startDelay = 10f;

    void Start()
    {
        Invoke("Spawn", startDelay);
    }


    void Spawn()
    {
        spawned = Instantiate(objects[Random.Range(0, objects.Count)], spawnPoints[Random.Range(0, spawnPoints.Count)].transform.position, Quaternion.identity);
        Destroy(spawned, 7f);
        Invoke("Spawn", Random.Range(10, 20));
    }

    private void Update()
    {
        if (spawned != null)
        {
            // Only the latest spawn is tracked; once destroyed, the reference compares equal to
            // null and spinning stops.
            spawned.transform.Rotate(0, 0, 0.5f);
        }
    }
}
