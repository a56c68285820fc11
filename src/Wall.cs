/*
 * Turns one wall slot into its final piece two frames after it starts: a door piece when its
 * CollisionList touches two or more door markers, otherwise a corner piece, an empty slot, or a
 * plain or lit wall. Non-custom walls begin in Start, while custom ones wait for
 * RoomV2.GenerateWalls to call CustomWalls. The old children are deactivated and a random prefab
 * from the tile set is instantiated under the wall. A static list of live walls lets DestroyAll
 * remove every Wall component after generation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Wall : MonoBehaviour
{
    private static List<Wall> AllWalls = new List<Wall>();
    private CollisionList collisionList;
    private TileSet tileSet;
    private int doorMarkerCount;
    [SerializeField] private bool IsCustom = false;

    private void Start()
    {
        if (!IsCustom)
        {
            collisionList = GetComponentInChildren<CollisionList>();
            tileSet = FindObjectOfType<GeneratorV2>().GetTileSet();
            StartCoroutine(GenerateDoors());
            AllWalls.Add(this);
        }
    }
    public void CustomWalls()
    {
        collisionList = GetComponentInChildren<CollisionList>();
        tileSet = FindObjectOfType<GeneratorV2>().GetTileSet();
        StartCoroutine(GenerateDoors());
        AllWalls.Add(this);
    }

    private void OnDestroy()
    {
        AllWalls.Remove(this);
    }

    private IEnumerator GenerateDoors()
    {
        // Two frames give the CollisionList time to record contacts before door markers are
        // counted.
        yield return null;
        yield return null;
        GameObject collidedObj = null;
        foreach (Collider col in collisionList.colliders)
        {
            if (col.gameObject.CompareTag("door"))
            {
                doorMarkerCount++;
                collidedObj = col.gameObject;
            }
        }
        // With exactly one door marker touching, that marker is destroyed and the slot is built as
        // a wall.
        if (collidedObj != null && doorMarkerCount == 1)
        {
            Destroy(collidedObj);
        }


        if (doorMarkerCount >= 2)
        {
            becomeDoor();
        } else
        {
            becomeWall(); 
        }
    }

    /// <summary>
    /// Children are deactivated rather than destroyed, and the new piece is added as the last
    /// child.
    /// </summary>
    private void deleteChildrenAndTransform(GameObject objectToTransformTo)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        Instantiate(objectToTransformTo, transform);
    }
    private void deleteChildren()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    private void becomeWall()
    {
        foreach (Collider col in collisionList.colliders)
        {
            if(col.gameObject.CompareTag("wall"))
            {
                // Another wall within 0.1 of this one is an overlapping piece, such as the pair
                // RoomV2 places at each corner.
                if(Vector3.Distance(col.transform.parent.position,collisionList.transform.parent.position) < 0.1f)
                {
                    int doors = 0;
                    foreach (Collider otherCollider in col.GetComponent<CollisionList>().colliders)
                    {
                        if (otherCollider.CompareTag("door"))
                        {
                            doors++;
                        }
                    }
                    // The overlap is resolved only if the other piece is not becoming a door: one
                    // piece of the pair becomes a corner and the other is emptied, and because
                    // each piece applies the same rule the outcomes match. When the angles differ
                    // by more than 91 degrees the larger angle gets the corner, so 0 and 270 give
                    // it to the 270 piece; otherwise the smaller one does, so 0 and 90 give it to
                    // the 0 piece.
                    if(doors < 2)
                    {
                        if (col.transform.parent.rotation.eulerAngles.y - collisionList.transform.parent.rotation.eulerAngles.y > 91 || collisionList.transform.parent.rotation.eulerAngles.y - col.transform.parent.rotation.eulerAngles.y > 91)
                        {
                            if (col.transform.parent.rotation.eulerAngles.y < collisionList.transform.parent.rotation.eulerAngles.y)
                            {
                                deleteChildrenAndTransform(tileSet.getRandomIndex(tileSet.WallCornerPieceTiles));
                            }
                            else
                            {
                                deleteChildren();
                            }
                        }
                        else
                        {
                            if (col.transform.parent.rotation.eulerAngles.y > collisionList.transform.parent.rotation.eulerAngles.y)
                            {
                                deleteChildrenAndTransform(tileSet.getRandomIndex(tileSet.WallCornerPieceTiles));
                            }
                            else
                            {
                                deleteChildren();
                            }
                        }
                        // Only the first matching overlap is handled, and the lit or plain choice
                        // below is skipped.
                        return;
                    }
                }
            }
        }

        // Drops the fractional parts of x and z, divides each by 4 and sums them; an even sum
        // gives a lit piece. For example, x 5.2 and z 9 give 1 + 2 = 3, so the piece is plain.
        if (((int)((transform.position.x - transform.position.x % 1) / 4) + (int)((transform.position.z - transform.position.z % 1) / 4)) % 2 == 0)
        {
            deleteChildrenAndTransform(tileSet.getRandomIndex(tileSet.WallLightTiles));
        }
        else
        {
            deleteChildrenAndTransform(tileSet.getRandomIndex(tileSet.WallTiles));
        }
    }

    private void becomeDoor()
    {
        deleteChildrenAndTransform(tileSet.getRandomIndex(tileSet.DoorWallTiles));
    }

    /// <summary>
    /// Removes only the Wall components, so the chosen pieces stay in place.
    /// </summary>
    public static void DestroyAll()
    {
        foreach (Wall wall in AllWalls)
        {
            Destroy(wall);
        }
    }
}
