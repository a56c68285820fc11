/*
 * Holds one generated room, including its size, floor tiles, doors, placement spots and enemy
 * spawn points, and builds its parts relative to the entrance door. initializeRoom sets the size,
 * tile set and a random room type, and FindCenterPosition computes the centre; RoomCollider reads
 * both, so these two must run before it. GenerateWalls, generateProps and SpawnEnemies also use
 * the stored size and tile set. Custom rooms skip wall, prop and enemy generation and ask their
 * child Wall parts to build themselves. A static list of live rooms lets DestroyAll hand each
 * room's spawn points to a roomCollider, while VerifiedRooms grows from rooms already in it to
 * rooms whose box touches one of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class RoomV2 : MonoBehaviour
{
    [SerializeField] private bool IsCustom = false;
    [SerializeField] public List<GameObject> floorTiles = new List<GameObject>();
    [SerializeField] public List<Transform> outGoingDoors = new List<Transform>();
    public List<EnemySpawnPoint> SpawnPoints = new List<EnemySpawnPoint>();
    /// <summary>
    /// Filled in Awake and emptied in OnDestroy, so DestroyAll reaches every live room.
    /// </summary>
    private static List<RoomV2> AllRooms = new List<RoomV2>();


    [SerializeField] private List<Transform> addToOutgoingDoors = new List<Transform>();
    private TileSet tileSet;
    [SerializeField] private int SizeX;
    [SerializeField] private int SizeY;
    [SerializeField] private Vector3 centerPosition;
    private Vector3 MaxCorner;
    private Vector3 MinCorner;
    private Vector3 zeroZeroTilePositionInLocalSpace;
    [SerializeField] public Transform entranceDoor;
    [SerializeField] public GameObject roomCollider;
    public int roomTypeIndex { get; private set; }
    [SerializeField] public int entranceOffset;
    public bool propsGenerated = false;

    void Awake()
    {
        AllRooms.Add(this);
        // After this assignment both fields refer to the same list set in the inspector.
        outGoingDoors = addToOutgoingDoors;
    }

    void OnDestroy()
    {
        AllRooms.Remove(this);
    }

    public static void DestroyAll()
    {
        foreach (var item in AllRooms)
        {
            // Each room's dark box becomes an active roomCollider that owns the room's spawn
            // points. Only the RoomV2 component is destroyed, so the box, tiles and walls remain,
            // and because Destroy is deferred, the OnDestroy removals don't disturb this loop.
            item.roomCollider.AddComponent<roomCollider>().Begin();
            foreach (var enemyPoint in item.SpawnPoints)
            {
                item.roomCollider.GetComponent<roomCollider>().SpawnPoints.Add(enemyPoint);
            }
            Destroy(item);
        }
    }
    public void initializeRoom(int _SizeX, int _SizeY, TileSet _tileSet)
    {
        SizeX = _SizeX;
        SizeY = _SizeY;
        tileSet = _tileSet;
        // Integer Range excludes its upper bound, so with three room types the result is -1, 0, 1
        // or 2.
        roomTypeIndex = UnityEngine.Random.Range(-1, tileSet.rooms.Length);
    }

    public void FindCenterPosition()
    {
        // centerPosition is the mean of the tiles' world positions; with an empty floorTiles list
        // the division by zero gives NaN components.
        Vector3 sum = Vector3.zero;
        foreach (GameObject tile in floorTiles)
        {
            sum += tile.transform.position;
        }
        centerPosition = sum / floorTiles.Count;
        MaxCorner = centerPosition;
        MinCorner = centerPosition;
        foreach (GameObject tile in floorTiles)
        {
            if (tile.transform.localPosition.x > MaxCorner.x)
            {
                MaxCorner = tile.transform.localPosition;
            }
            if (tile.transform.localPosition.y > MaxCorner.y)
            {
                MaxCorner = tile.transform.localPosition;
            }
            if (tile.transform.localPosition.x < MinCorner.x)
            {
                MinCorner = tile.transform.localPosition;
            }
            if (tile.transform.localPosition.y < MinCorner.y)
            {
                MinCorner = tile.transform.localPosition;
            }

        }
    }

    public void RoomCollider()
    {
        // Parented to the entrance door, so the local 180-degree turn about y follows the door's
        // facing.
        roomCollider = new GameObject();
        roomCollider.transform.parent = entranceDoor.transform;
        roomCollider.name = "roomCollider" + Time.time.ToString();
        // Layer 7 marks room boxes, and connectedRooms looks for this layer among contacts.
        roomCollider.layer = 7;
        roomCollider.transform.position = centerPosition;
        roomCollider.transform.localRotation = Quaternion.Euler(0, 180, 0);
        // Two unit boxes, each cut to 0.8 on one axis, form a plus-shaped footprint that leaves
        // the corners of the scaled box uncovered.
        roomCollider.AddComponent<BoxCollider>().size = new Vector3(1, 1, .8f);
        roomCollider.AddComponent<BoxCollider>().size = new Vector3(.8f, 1, 1);
        roomCollider.AddComponent<CollisionList>();
        roomCollider.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
        // Scale is the room's footprint less 0.1 per axis; for example 3 by 2 tiles of size 4 give
        // 11.9 by 7.9, at a height of 4.6.
        roomCollider.transform.localScale = new Vector3(SizeX * tileSet.TileSize.x - 0.1f, 4.6f, SizeY * tileSet.TileSize.y - .1f);
        roomCollider.transform.position = roomCollider.transform.position + Vector3.up * 0.7f;
        // The black cube covers the room until roomCollider hides it, and NavMeshModifier keeps it
        // out of navmesh builds.
        roomCollider.AddComponent<MeshFilter>().mesh = tileSet.defaultCube;
        roomCollider.AddComponent<MeshRenderer>().material = tileSet.UnlitBlack;
        roomCollider.AddComponent<NavMeshModifier>().ignoreFromBuild = true;
    }

    public List<GameObject> GenerateWalls()
    {
        if (!IsCustom)
        {
            // Pieces sit in the entrance door's local space at tile column i - entranceOffset, so
            // with SizeX 3, an offset of 1 and 4-unit tiles the near and far rows land at x = -4,
            // 0 and 4. The far row is at z = TileSize.y × (SizeY - 1). Each corner receives two
            // overlapping pieces, which Wall later resolves.
            List<GameObject> newObjs = new List<GameObject>();
            for (int i = 0; i < SizeX; i++)
            {
                GameObject temp = Instantiate(tileSet.BasicWallTile, entranceDoor.transform.position, Quaternion.identity);
                temp.transform.parent = entranceDoor.transform;
                temp.transform.localRotation = Quaternion.Euler(0, 0, 0);
                temp.transform.localPosition += new Vector3((i - entranceOffset) * tileSet.TileSize.x, 0, 0);
                newObjs.Add(temp);

                temp = Instantiate(tileSet.BasicWallTile, entranceDoor.transform.position, Quaternion.identity);
                temp.transform.parent = entranceDoor.transform;
                temp.transform.localRotation = Quaternion.Euler(0, 180, 0);
                temp.transform.localPosition += new Vector3((i - entranceOffset) * tileSet.TileSize.x, 0, tileSet.TileSize.y * (SizeY - 1));
                newObjs.Add(temp);
            }
            for (int i = 0; i < SizeY; i++)
            {
                GameObject temp = Instantiate(tileSet.BasicWallTile, entranceDoor.transform.position, Quaternion.identity);
                temp.transform.parent = entranceDoor.transform;
                temp.transform.localRotation = Quaternion.Euler(0, 90, 0);
                temp.transform.localPosition += new Vector3(-entranceOffset * tileSet.TileSize.x, 0, i * tileSet.TileSize.y);
                newObjs.Add(temp);

                temp = Instantiate(tileSet.BasicWallTile, entranceDoor.transform.position, Quaternion.identity);
                temp.transform.parent = entranceDoor.transform;
                temp.transform.localRotation = Quaternion.Euler(0, 270, 0);
                temp.transform.localPosition += new Vector3((SizeX - 1 - entranceOffset) * tileSet.TileSize.x, 0, i * tileSet.TileSize.y);
                newObjs.Add(temp);
            }
            return newObjs;
        }
        else
        {
            foreach (var wallPiece in this.GetComponentsInChildren<Wall>())
            {
                wallPiece.CustomWalls();
            }
            // Custom rooms return an empty list, because their Wall children build the doors and
            // walls.
            return new List<GameObject>();
        }
    }

    /// <summary>
    /// Starts each placement spot's coroutine on the spot itself, two frames apart; propsGenerated
    /// turns true once all have started, not when they finish.
    /// </summary>
    public IEnumerator generateProps()
    {
        if (!IsCustom)
        {
            foreach (GameObject tile in floorTiles)
            {
                foreach (PropPlacementspot prop in tile.GetComponentsInChildren<PropPlacementspot>())
                {
                    //wait for corners to be generated
                    yield return null;
                    yield return null;
                    prop.StartCoroutine(prop.generateProp(this));
                }
            }
        }
        propsGenerated = true;
    }
    public void SpawnEnemies(int minEnemes, int MaxEnemies)
    {
        if (!IsCustom)
        {
            // Integer Range excludes its max, hence the +1: a min of 1 and a max of 3 give 1 to 3
            // spawn points, each on a random tile, so one tile can get several.
            int Amount = UnityEngine.Random.Range(minEnemes, MaxEnemies + 1);
            for (int i = 0; i < Amount; i++)
            {
                NewEnemySpawn(floorTiles[UnityEngine.Random.Range(0, floorTiles.Count)]);
            }
        }
    }
    private void NewEnemySpawn(GameObject floorTile)
    {
        if (!IsCustom)
        {
            // A child of the room placed at the tile's world position; it only records a place,
            // and enemies appear later through roomCollider.
            GameObject tempObj = new GameObject() { name = "Enemy spawnpoint", transform = { parent = transform, position = floorTile.transform.position } };
            EnemySpawnPoint temp = tempObj.AddComponent<EnemySpawnPoint>();
            SpawnPoints.Add(temp);
        }
    }

    public void verifyRoom()
    {
        // Adds this room to VerifiedRooms once any contact of its box belongs to a room already
        // verified, so verification spreads outward over repeated calls; with an empty list
        // nothing is ever added.
        List<Collider> r = this.roomCollider.GetComponent<CollisionList>().colliders;
        for (int i = 0; i < r.Count; i++)
        {
            if (VerifiedRooms.Contains(r[i].GetComponentInParent<RoomV2>()) && !VerifiedRooms.Contains(this))
            {
                VerifiedRooms.Add(this);
            }
        }
    }
    /// <summary>
    /// Static, so its contents persist across scene loads unless cleared.
    /// </summary>
    public static List<RoomV2> VerifiedRooms = new List<RoomV2>();

    /// <summary>
    /// Collects room boxes on layer 7 and door-tagged colliders from this box's contacts, and adds
    /// a room whenever its box also touches one of those doors. The pair check reruns after each
    /// contact, so the result can hold duplicates. Any exception, such as a contact with no RoomV2
    /// parent, is swallowed and that pair is skipped.
    /// </summary>
    public List<RoomV2> connectedRooms()
    {
        List<RoomV2> r = new List<RoomV2>();
        List<Collider> doors = new List<Collider>();
        List<Collider> roomColliders = new List<Collider>();
        foreach (Collider col in roomCollider.GetComponent<CollisionList>().colliders)
        {

            if (col.gameObject.layer == 7)
            {
                roomColliders.Add(col);
            }


            if (col.CompareTag("door"))
            {
                doors.Add(col);
            }

            foreach (Collider aCollider in roomColliders)
            {
                foreach (Collider aDoor in doors)
                {
                    try
                    {
                        if (aCollider.GetComponentInParent<RoomV2>().roomCollider.GetComponent<CollisionList>().colliders.Contains(aDoor))
                        {
                            r.Add(aCollider.GetComponentInParent<RoomV2>());
                        }
                    } catch
                    {

                    }

                }
            }


        }

        return r;
    }

    /// <summary>
    /// Scales x by tile width and z by TileSize.y and leaves y unchanged; for example (2, 1, 3)
    /// with a tile size of (4, 4) gives (8, 1, 12).
    /// </summary>
    private Vector3 multiplyVectorByGridSize(Vector3 input)
    {
        input.x *= tileSet.TileSize.x;
        input.z *= tileSet.TileSize.y;
        return input;
    }
}
