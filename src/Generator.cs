/*
 * Builds a level on a grid of cells. A random walk from (0,0) places a starter room and then basic
 * rooms, stepping right, left or up, with a door between each pair of rooms it links. Side rooms
 * are then hung off rooms already placed, and finally every room builds its walls and then its
 * content. Cell coordinates are kept in RoomPositions and scaled by RoomGridSize into world
 * positions. Open sides are found with physics queries on DoorMarkerLayer, so they depend on the
 * door objects placed in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Generator : MonoBehaviour
{
    [SerializeField]
    private int RoomCount;
    [SerializeField]
    private int sideRoomsMin;
    [SerializeField]
    private int sideRoomsMax;

    /// <summary>
    /// stepsLeft counts rooms still to add to the main path; failures counts walk steps that may
    /// still land on a taken cell.
    /// </summary>
    private int stepsLeft;
    private int failures;

    private List<Vector2Int> RoomPositions = new List<Vector2Int>();
    private List<Room> rooms = new List<Room>();
    [SerializeField]
    private GameObject RoomPrefab;
    [SerializeField]
    private GameObject DoorPrefab;
    /// <summary>
    /// Records each linked cell pair; nothing in this class reads it back.
    /// </summary>
    private List<Door> doors = new List<Door>();

    private Vector2Int WalkerPosition;



    [SerializeField]
    private LayerMask DoorMarkerLayer;

    [SerializeField]
    private Vector2 RoomGridSize;
    public Vector2 GetRoomGridSize()
    {
        return RoomGridSize;
    }

    void Start()
    {
        StartCoroutine(startGeneration());
    }

    IEnumerator startGeneration()
    {
        // Destroy is deferred to the end of the frame, so childCount stays fixed during this loop
        // and the old rooms and their markers are gone only after the yield below.
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
        //wait a tick
        yield return null;
        stepsLeft = RoomCount;
        // The walk may hit existing rooms at most 10 times. After that it stops, even with steps
        // left, and the last room placed becomes the end room.
        failures = 10;
        RoomPositions = new List<Vector2Int>();
        rooms = new List<Room>();
        doors = new List<Door>();
        WalkerPosition = new Vector2Int(0, 0);
        generate();
    }

    void generate()
    {
        // The starter room does not use up a step, so a finished walk holds RoomCount + 1 rooms.
        generateRoom(WalkerPosition, Room.RoomType.starter);
        while (stepsLeft > 0 && failures > 0)
        {
            step();
        }
        // A finished walk already placed its end room on the last step, so the relabel only
        // happens when failures ran out first.
        if (stepsLeft > 0)
        {
            rooms[rooms.Count - 1].SetRoomType(Room.RoomType.end);
        }
        generateSideRooms();

        // Every room gets its walls before any room generates content.
        foreach (Room r in rooms)
        {
            r.generateWalls();
        }
        foreach (Room r in rooms)
        {
            r.generateContent();
        }
    }

    void step()
    {
        // Only three directions exist, so the walk never goes down. Its current cell is always the
        // highest on the path, which leaves the cell above free; failures come only from stepping
        // left or right into a visited cell.
        int STEP = Random.Range(1, 4);
        Vector2Int VectorStep;
        if (STEP == 1)
        {
            VectorStep = new Vector2Int(1, 0);
        }
        else if (STEP == 2)
        {
            VectorStep = new Vector2Int(-1, 0);
        }
        else
        {
            VectorStep = new Vector2Int(0, 1);
        }

        if (!RoomPositions.Contains(WalkerPosition + VectorStep))
        {
            // The room made by the last step is the end room.
            if (stepsLeft == 1)
            {
                generateRoom(WalkerPosition + VectorStep, Room.RoomType.end);
            }
            else
            {
                generateRoom(WalkerPosition + VectorStep, Room.RoomType.basic);
            }
            // The door is placed from the current cell to the new cell before the walker moves
            // onto it.
            generateDoor(WalkerPosition, WalkerPosition + VectorStep);
            WalkerPosition += VectorStep;
            stepsLeft -= 1;
        }
        else
        {
            failures -= 1;
        }
    }

    void generateRoom(Vector2Int position, Room.RoomType roomtype)
    {
        RoomPositions.Add(position);
        GameObject NewRoom;
        // Grid x maps to world x and grid y to world z; e.g. cell (2,3) with RoomGridSize (20,15)
        // lands at (40, 0, 45).
        NewRoom = Instantiate(RoomPrefab, new Vector3(position.x * RoomGridSize.x, 0, position.y * RoomGridSize.y), Quaternion.identity);
        NewRoom.transform.parent = transform;
        NewRoom.GetComponent<Room>().generator = this;
        NewRoom.GetComponent<Room>().SetRoomType(roomtype);
        rooms.Add(NewRoom.GetComponent<Room>());
    }
    void generateSideRooms()
    {
        // The integer upper bound is exclusive, so adding 1 makes sideRoomsMax reachable.
        int SideRoomsToGenerate = Random.Range(sideRoomsMin, sideRoomsMax + 1);

        for (int i = 0; i < SideRoomsToGenerate; i++)
        {
            // The exclusive upper bound gives indices 1 to Count-3, which skips the starter room
            // and the last two entries. Side rooms are appended to RoomPositions, so later rounds
            // can pick an earlier side room as a parent.
            int randomRoom = Random.Range(1, RoomPositions.Count - 2);

            // Open sides are those with no door marker and no room on the cell beyond.
            if (getOpenSides(RoomPositions[randomRoom]).Count != 0)
            {
                // Nothing is placed between these calls, so each rebuilt list has the same sides
                // in the same order and the chosen index means the same side.
                int sideToGenerate = Random.Range(0, getOpenSides(RoomPositions[randomRoom]).Count);
                Vector2Int sidePosition = getOpenSides(RoomPositions[randomRoom])[sideToGenerate];
                generateRoom(sidePosition, Room.RoomType.side);
                generateDoor(RoomPositions[randomRoom], sidePosition);

            }
        }
    }
    void generateDoor(Vector2Int positionA, Vector2Int positionB)
    {
        doors.Add(new Door(positionA, positionB));
        GameObject Door;

        // The door sits at the midpoint of the two room centres; e.g. cells (0,0) and (1,0) with
        // grid x 20 put it at (10, 0, 0).
        Door = Instantiate(DoorPrefab, new Vector3((positionA.x * RoomGridSize.x + positionB.x * RoomGridSize.x) / 2, 0,
            (positionA.y * RoomGridSize.y + positionB.y * RoomGridSize.y) / 2), Quaternion.identity);
        Door.transform.parent = transform;

    }

    List<Vector2Int> getOpenSides(Vector2Int Position)
    {
        // World centre of the room's cell.
        Vector3 Pos = multiplyVectorByGridSize(new Vector3(Position.x, 0, Position.y));
        List<Vector2Int> OpenSide = new List<Vector2Int>();
        // Each probe is a tiny sphere half a cell from the centre, exactly where generateDoor puts
        // a door between this cell and that neighbour.
        if (Physics.OverlapSphere(Pos + multiplyVectorByGridSize(Vector3.right) * 0.5f, 0.01f, DoorMarkerLayer).Length == 0)
        {
            OpenSide.Add(Position + Vector2Int.right);
        }
        if (Physics.OverlapSphere(Pos + multiplyVectorByGridSize(Vector3.left) * 0.5f, 0.01f, DoorMarkerLayer).Length == 0)
        {
            OpenSide.Add(Position + Vector2Int.left);
        }
        if (Physics.OverlapSphere(Pos + multiplyVectorByGridSize(Vector3.forward) * 0.5f, 0.01f, DoorMarkerLayer).Length == 0)
        {
            OpenSide.Add(Position + Vector2Int.up);
        }
        if (Physics.OverlapSphere(Pos + multiplyVectorByGridSize(Vector3.back) * 0.5f, 0.01f, DoorMarkerLayer).Length == 0)
        {
            OpenSide.Add(Position + Vector2Int.down);
        }
        // A side whose neighbouring cell already holds a room is not open, even without a door
        // marker.
        OpenSide.RemoveAll(RoomPositions.Contains);
        return OpenSide;
    }

    /// <summary>
    /// Scales x by the grid width and z by the grid depth, leaving y as given.
    /// </summary>
    public Vector3 multiplyVectorByGridSize(Vector3 input)
    {
        input.x *= GetRoomGridSize().x;
        input.z *= GetRoomGridSize().y;

        return input;
    }

    private struct Door
    {
        Vector2Int room1;
        Vector2Int room2;

        public Door(Vector2Int r1, Vector2Int r2)
        {
            room1 = r1;
            room2 = r2;
        }
    }
}
