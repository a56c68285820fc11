/*
 * Spawns one random enemy from the generator's tile set as a child; an empty enemy list spawns
 * nothing.
 */
using UnityEngine;

public class EnemySpawnPoint : MonoBehaviour
{
    TileSet tileSet;

    public void Spawn()
    {
        tileSet = FindObjectOfType<GeneratorV2>().GetTileSet();
        if (tileSet.Enemies.Length >= 1)
            Instantiate(tileSet.getRandomIndex(tileSet.Enemies), transform);
    }
}
