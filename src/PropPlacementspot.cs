/*
 * Fills one placement spot on a floor tile with at most one randomly chosen prop, then turns the
 * spot off. RoomV2.generateProps starts generateProp for each spot. The spot reads its own
 * CollisionList to learn whether it touches a wall-tagged collider, then builds a candidate list
 * from the tile set: room-specific props, generic props, or both, depending on the room's type
 * index. Wall spots try a prop on each call and turn it to match the nearest wall, while
 * open-floor spots spawn one only about 4% of the time. A new prop that touches a wall, prop or
 * door after three frames is deactivated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PropPlacementspot : MonoBehaviour
{
    private GeneratorV2 generator;
    private TileSet tileSet;
    private CollisionList collisions;
    /// <summary>
    /// Update sets this whenever a wall is touching and never clears it; only generateProp resets
    /// it.
    /// </summary>
    private bool nextToWall;
    private bool isTaken;
    /// <summary>
    /// Parent of the nearest wall collider, set by DetermineClosestWall and used to turn wall
    /// props.
    /// </summary>
    private Transform ClosestWall;

    // Start is called before the first frame update
    void Start()
    {
        generator = FindObjectOfType<GeneratorV2>();
        collisions = GetComponent<CollisionList>();
        tileSet = generator.GetTileSet();
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps the flag current for the gizmo; here wall contacts only ever turn it on.
        foreach(Collider col in collisions.colliders)
        {
            if (col != null && col.CompareTag("wall"))
            {
                nextToWall = true;
            }
        }
    }

    public IEnumerator generateProp(RoomV2 room)
    {
        // Recomputed from scratch so the branch below reflects the colliders touching the spot
        // right now.
        nextToWall = false;
        foreach (Collider col in collisions.colliders)
        {
            if (col != null && col.CompareTag("wall"))
            {
                nextToWall = true;
            }
        }
        if (nextToWall)
        {
            DetermineClosestWall();
            // The wall branch needs the generic wall pool to be non-empty, even when the room has
            // wall props of its own.
            if (tileSet.GenericWallProps.Length > 0)
            {
                List<GameObject> PropsToPlace = new List<GameObject>();
                // A type index of -1, which RoomV2.initializeRoom can pick, means no room type, so
                // only generic props are used; an index of 0 or more selects rooms[index], whose
                // own props come first, with generic ones appended only when useGenericProps is
                // set.
                if (room.roomTypeIndex >= 0)
                {
                    foreach (var item in tileSet.rooms[room.roomTypeIndex].RoomSpecificWallProps){
                        PropsToPlace.Add(item);
                    }
                    if (tileSet.rooms[room.roomTypeIndex].useGenericProps)
                    {
                        foreach (var item in tileSet.GenericWallProps)
                        {
                            PropsToPlace.Add(item);
                        }
                    }
                }
                if (room.roomTypeIndex < 0)
                {
                    foreach (var item in tileSet.GenericWallProps)
                    {
                        PropsToPlace.Add(item);
                    }
                }
                if (UnityEngine.Random.Range(0.0f, 1.0f) >= 0.00f)
                {
                    // The spot's z in the wall's local space shows which side of the wall it
                    // stands on: negative keeps the wall's rotation, otherwise 90 degrees is added
                    // about y.
                    if(ClosestWall.InverseTransformPoint(transform.position).z < 0)
                    {
                        yield return StartCoroutine(TrySpawn(tileSet.getRandomIndex(PropsToPlace.ToArray()),ClosestWall.rotation));
                    }
                    else
                    {
                        yield return StartCoroutine(TrySpawn(tileSet.getRandomIndex(PropsToPlace.ToArray()), Quaternion.Euler(ClosestWall.rotation.eulerAngles.x, ClosestWall.rotation.eulerAngles.y + 90, ClosestWall.rotation.eulerAngles.z)));
                    }
                }
            }
        }
        else
        {
            if (tileSet.GenericProps.Length > 0)
            {

                List<GameObject> PropsToPlace = new List<GameObject>();
                if (room.roomTypeIndex >= 0)
                {
                    foreach (var item in tileSet.rooms[room.roomTypeIndex].RoomSpecificProps)
                    {
                        PropsToPlace.Add(item);
                    }
                    if (tileSet.rooms[room.roomTypeIndex].useGenericProps)
                    {
                        foreach (var item in tileSet.GenericProps)
                        {
                            PropsToPlace.Add(item);
                        }
                    }
                }
                if (room.roomTypeIndex < 0)
                {
                    foreach (var item in tileSet.GenericProps)
                    {
                        PropsToPlace.Add(item);
                    }
                }
                // The float Range includes both ends, so roughly the top 4% of draws pass; for
                // example 0.97 spawns a prop and 0.5 does not.
                if (UnityEngine.Random.Range(0.0f, 1.0f) >= 0.96)
                {
                    yield return StartCoroutine(TrySpawn(tileSet.getRandomIndex(PropsToPlace.ToArray())));
                }

            }
        }
        // The spot turns itself off whether or not anything spawned, so each spot is used once.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Same as the two-argument TrySpawn, with no rotation.
    /// </summary>
    private IEnumerator TrySpawn(GameObject obj)
    {
        yield return StartCoroutine(TrySpawn(obj, Quaternion.identity));
    }
    private IEnumerator TrySpawn(GameObject obj, Quaternion PropRotation)
    {
        // Parented to the spot's parent so the prop stays under the tile after this spot is
        // deactivated.
        GameObject newObj = Instantiate(obj, transform.position, Quaternion.identity);
        newObj.transform.parent = transform.parent;
        newObj.transform.rotation = PropRotation;
        // Waits three frames before reading the prop's CollisionList, so contacts at its new
        // position can be recorded first.
        yield return null;
        yield return null;
        yield return null;
        // Props without a CollisionList are never checked and stay active; the first wall, prop or
        // door contact hides the prop.
        if (newObj.GetComponent<CollisionList>())
        {
            foreach (Collider col in newObj.GetComponent<CollisionList>().colliders)
            {
                if (col.CompareTag("wall") || col.CompareTag("prop") || col.CompareTag("door"))
                {
                    newObj.SetActive(false);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Picks the wall collider whose transform is nearest the spot in straight-line distance, with
    /// ties kept by the earlier one, and stores that collider's parent in ClosestWall; with no wall
    /// contact it returns null and leaves ClosestWall unchanged.
    /// </summary>
    private Transform DetermineClosestWall()
    {
        List<Collider> walls = new List<Collider>();
        foreach (Collider col in collisions.colliders)
        {
            if (col != null && col.CompareTag("wall"))
            {
                walls.Add(col);
            }
        }

        if(walls.Count > 0)
        {
            Collider ClosestCollider = walls[0];
            foreach (Collider col in walls)
            {
                if(Vector3.Distance(transform.position, col.transform.position) < Vector3.Distance(transform.position, ClosestCollider.transform.position))
                {
                    ClosestCollider = col;
                }
            }
            ClosestWall = ClosestCollider.transform.parent;
            return ClosestWall;
        }
        return null;
    }

    /// <summary>
    /// Editor gizmo sized by the spot's BoxCollider: green for an open-floor spot, red once a wall
    /// contact has been seen.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        if (nextToWall)
        {
            Gizmos.color = Color.red;
        }
        Gizmos.DrawWireCube(transform.position, GetComponent<BoxCollider>().size);
    }
}
