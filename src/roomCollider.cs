/*
 * Runs a room's dark cover box once RoomV2.DestroyAll calls Begin, which makes its boxes
 * unit-sized triggers on the Ignore Raycast layer and adds a CollisionList. From then on, the
 * first frame the player is inside spawns every stored enemy point once. The cover is hidden while
 * the player is inside and shown again otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class roomCollider : MonoBehaviour
{
    public List<EnemySpawnPoint> SpawnPoints = new List<EnemySpawnPoint>();

    private bool started = false;
    private CollisionList collisionList;
    private MeshRenderer meshRenderer;
    private GeneratorV2 generator;

    private bool enemiesSpawned = false;
    public void Begin()
    {
        gameObject.layer = 2;
        collisionList = gameObject.AddComponent<CollisionList>();
        foreach (BoxCollider col in GetComponents<BoxCollider>())
        {
            col.isTrigger = true;
            // A unit size restores the full footprint, because the transform's scale already
            // carries the room's size.
            col.size = Vector3.one;
        }
        meshRenderer = GetComponent<MeshRenderer>();
        generator = FindObjectOfType<GeneratorV2>();
        started = true;
    }

    private void Update()
    {
        if (started)
        {
            // Nothing runs until Begin sets started, because collisionList is null before that.
            if (collisionList.CollidingWithPlayer)
            {
                if (!enemiesSpawned)
                {
                    enemiesSpawned = true;
                    SpawnEnemies();
                }
                if (GetComponent<MeshRenderer>())
                {
                    // The material is swapped on entry, so when the player leaves, the box shows
                    // again in the semi-transparent material rather than the original black.
                    meshRenderer.material = FindObjectOfType<GeneratorV2>().GetTileSet().UnlitBlackSemiTransparent;
                    meshRenderer.enabled = false;
                }
            }
            else
            {
                if (GetComponent<MeshRenderer>())
                {
                    meshRenderer.enabled = true;
                }
            }
        }
    }

    private void SpawnEnemies()
    {
        foreach (EnemySpawnPoint point in SpawnPoints)
        {
            point.Spawn();
        }
    }
}
