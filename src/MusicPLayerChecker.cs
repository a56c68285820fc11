/*
 * Each frame, if no object named MusicPlayer(Clone) exists, this spawns bananaPrefab at the origin
 * and logs it. That name is what Unity gives an instantiated copy of a prefab named MusicPlayer.
 */
using UnityEngine;

public class MusicPlayerChecker : MonoBehaviour
{
    public GameObject bananaPrefab;

    void Start()
    {
        
    }

    void Update()
    {
        if (GameObject.Find("MusicPlayer(Clone)") == null)
        {
            Instantiate(bananaPrefab, Vector3.zero, Quaternion.identity);
            print("MusicPlayerChecker didn't find MusicPlayer in scene, added it");
        }
    }
}
