/*
 * Asset grouping the mesh, materials, tile size and prefab arrays that generation draws from:
 * floors, decals, walls, rooms, props, per-room-type entries and enemies. getRandomIndex picks one
 * element uniformly from any of these arrays.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "tileset", menuName = "Custom/tileset")]
public class TileSet : ScriptableObject
{
    [Header("static things")]
    public Mesh defaultCube;
    public Material UnlitBlack;
    public Material UnlitBlackSemiTransparent;

    [Header("Settings")]
    public Vector2 TileSize;

    [Header("Floors")]
    public GameObject[] floorTiles;
    [Header("Floor decals")]
    public GameObject[] floorDecals;

    [Header("Walls")]
    public GameObject BasicWallTile;
    public GameObject[] WallTiles;
    public GameObject[] WallLightTiles;
    public GameObject[] WallCornerPieceTiles;
    public GameObject[] DoorWallTiles;

    [Header("Rooms")]
    public GameObject StartingRoom;
    public GameObject EndRoom;
    public GameObject SideRoom;
    public GameObject[] ExtraRooms;
    public GameObject[] CustomMiddleRooms;

    [Header("Generic props")]
    public GameObject[] GenericProps;
    public GameObject[] GenericWallProps;

    [Header("Special rooms")]
    public roomTypeTileSet[] rooms;

    [Header("Enemies")]
    public GameObject[] Enemies;

    /// <summary>
    /// Serializable so its instances appear as an editable array in the inspector, holding a
    /// useGenericProps flag beside the room-specific prop arrays.
    /// </summary>
    [System.Serializable]
    public class roomTypeTileSet //attached to their own room types. overwrites generic props and object
    {
        public bool useGenericProps;
        public GameObject[] RoomSpecificProps;
        public GameObject[] RoomSpecificWallProps;
    }
    public GameObject getRandomIndex(GameObject[] objects)
    {
        // The int overload excludes the maximum, so three objects give 0, 1 or 2; an empty array
        // gives 0, which takes the branch below, where reading objects[0] throws.
        int RandomResult = Random.Range(0, objects.Length);

        if (RandomResult >= objects.Length)
        {
            Debug.LogError("WTF");//this is here to point me in the direction of whats going on.
            return objects[0];
        }

        return objects[RandomResult];
    }
}
