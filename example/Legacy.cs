// Build1: the older dungeon scene, where the legacy Generator walks a grid of Room prefabs and
// marks the doors between them with markers on the door-marker layer.
using UnityEngine;

public static partial class Scenes
{
    private static readonly Vector2 RoomGrid = new Vector2(10f, 10f);

    private static void LegacyDungeon()
    {
        LayerMask doorLayer = 1 << 9;
        GameObject door = Prefab("DoorMarker");
        door.layer = 9;
        Box(door, Vector3.one, Vector3.zero, true);

        GameObject room = Prefab("Room", typeof(Room));
        Wire(Get<Room>(room), "sideRoomPricePrefab", Prefab("SideRoomPrize", typeof(MeshRenderer)), "EndBlockPrefab", Prefab("EndBlock", typeof(MeshRenderer)),
            "Wall", LegacyWall("Wall"), "DoorWall", LegacyWall("DoorWall"), "DoorMarkerLayer", doorLayer);

        GameObject generator = Obj("Generator", typeof(Generator));
        Wire(Get<Generator>(generator), "RoomCount", 6, "sideRoomsMin", 1, "sideRoomsMax", 2, "RoomPrefab", room, "DoorPrefab", door,
            "DoorMarkerLayer", doorLayer, "RoomGridSize", RoomGrid);
    }

    private static GameObject LegacyWall(string name)
    {
        GameObject wall = Prefab(name, typeof(MeshRenderer));
        wall.tag = "wall";
        Box(wall, new Vector3(RoomGrid.x, 3f, 0.3f), new Vector3(0f, 1.5f, 0f));
        return wall;
    }
}
