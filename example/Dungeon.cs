// Build1_Puppet: the generated dungeon level. RoomgeneratorV2 with three tile sets whose
// placeholder prefabs carry what the generator tests (tags, triggers, collision lists, layers),
// the objects enabled after generation and the loading screen.
using System.Collections.Generic;
using RootMotion.Dynamics;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// World size of one grid tile. Tile sizes, wall and door offsets (-Tile/2 = -2) and custom
    /// room layouts are all derived from it.
    /// </summary>
    private const float Tile = 4f;

    private static void Dungeon()
    {
        // The generator object also carries SaveData, which the pause menu below reuses.
        GameObject generator = Obj("RoomgeneratorV2", typeof(SaveData), typeof(NavigationBaker), typeof(GeneratorV2));
        GameObject anchor = Obj("GenerationPoint");
        Obj("NavMesh", typeof(NavMeshSurface));
        Obj("VerificationDebug", typeof(verificationDebug));
        Obj("EventSystem", typeof(EventSystem));
        GameObject spawn = Obj("PlayerSpawn", typeof(PlayerSpawn));
        // The spawn stands at z -4, and the loot pickups below are laid out around it at z -4 and
        // -6.5.
        spawn.transform.position = new Vector3(0f, 0f, -4f);
        Wire(Get<PlayerSpawn>(spawn), "player", PlayerPrefab(ChangeWeapon.InventorySystem.SurvivalInventory, false), "Camera", CameraPrefab(),
            "SurvivalInventory", InventoryPrefab(true), "DeathScreen", DeathScreenPrefab());
        // Spawn, pause menu and loot start inactive and are passed in enableAfterGeneration, so
        // they appear only after the dungeon is built.
        spawn.SetActive(false);
        // Passing the generator's SaveData keeps PauseMenuObject from adding its own. No screen is
        // given in this scene.
        GameObject pause = PauseMenuObject(Get<SaveData>(generator), null);
        pause.SetActive(false);
        GameObject loot = Obj("Pickups");
        // The pickups hover at y 0.2, 2.5 units to either side of the spawn; the counts (7 medium,
        // 40 light) become the stack sizes.
        Catalog.Pickup(catalog.MediumAmmo, 7, loot).transform.position = new Vector3(2.5f, 0.2f, -4f);
        Catalog.Pickup(catalog.LightAmmo, 40, loot).transform.position = new Vector3(-2.5f, 0.2f, -4f);
        Catalog.Pickup(catalog.SmallHealth, 1, loot).transform.position = new Vector3(2.5f, 0.2f, -6.5f);
        Catalog.Pickup(catalog.Rifle, 1, loot).transform.position = new Vector3(-2.5f, 0.2f, -6.5f);
        loot.SetActive(false);
        Ui(null, "LoadingScreen", 960f, 540f, 1920f, 1080f, typeof(Canvas), typeof(Image), typeof(loadingScreenDisable));

        // One tile set fills all three tile-set slots of the generator.
        TileSet set = TileSetAsset("TileSet");
        // randomSize is on with sizes from 3 to 5, and fixed sizes of 3 by 3 are set as well.
        Wire(Get<GeneratorV2>(generator), "tileSet1", set, "tileSet2", set, "tileSet3", set, "DoorMarker", DoorMarker(), "GenerationPoint", anchor,
            "randomSize", true, "RandomMinSize", 3, "RandomMaxSize", 5, "SizeX", 3, "SizeY", 3, "enableAfterGeneration", new[] { spawn, pause, loot });
        Ambience(Get<GeneratorV2>(generator));
        DungeonProps(Get<GeneratorV2>(generator), set);
    }

    private static TileSet TileSetAsset(string name)
    {
        TileSet set = Asset<TileSet>(name);
        set.defaultCube = Asset<Mesh>("Cube");
        set.UnlitBlack = Asset<Material>("UnlitBlack");
        set.UnlitBlackSemiTransparent = Asset<Material>("UnlitBlackSemiTransparent");
        set.TileSize = new Vector2(Tile, Tile);
        // Generated floor tiles get a prop spot; the preset rooms' tiles are built with false and
        // have none.
        set.floorTiles = new[] { FloorTile(Prefab("FloorTile"), true) };
        set.floorDecals = new[] { Stain() };
        set.BasicWallTile = WallSegment(Prefab("WallSegment", typeof(Wall)));
        set.WallTiles = new[] { WallPiece("Wall", "wall") };
        set.WallLightTiles = new[] { WallPiece("LitWall", "wall") };
        // Only the lit wall piece gets a Light child.
        Obj(set.WallLightTiles[0], "Lamp", typeof(Light));
        set.WallCornerPieceTiles = new[] { WallPiece("Corner", "wall") };
        set.DoorWallTiles = new[] { Prefab("Doorway", typeof(MeshRenderer)) };
        set.StartingRoom = CustomRoom("StartingRoom", true, false);
        set.EndRoom = CustomRoom("EndRoom", false, false);
        // With the end room's near row at z 4, its rows sit at 4, 8 and 12, so 3 * Tile puts the
        // exit at the centre of the far row.
        GameObject exit = Obj(set.EndRoom, "Exit", typeof(loadSceneOnTouch));
        // Layer 2 is Unity's built-in Ignore Raycast layer, the same layer the door markers use.
        exit.layer = 2;
        exit.transform.localPosition = new Vector3(0f, 0f, 3f * Tile);
        Box(exit, new Vector3(2f, 2f, 1f), new Vector3(0f, 1f, 0f), true);
        set.SideRoom = CustomRoom("SideRoom", false, false);
        // Extra and middle rooms are built with exits, so they get three outgoing door markers;
        // start, end and side rooms get none.
        set.ExtraRooms = new[] { CustomRoom("ExtraRoom", false, true) };
        set.CustomMiddleRooms = new[] { CustomRoom("MiddleRoom", false, true) };
        set.GenericProps = new[] { Crate() };
        set.GenericWallProps = new[] { WallProp("Shelf") };
        // Crate() is called again here, so this room type's crate is a separate prefab from the
        // generic one.
        set.rooms = new[] { new TileSet.roomTypeTileSet { useGenericProps = true, RoomSpecificProps = new[] { Crate() }, RoomSpecificWallProps = new[] { WallProp("Locker") } } };
        set.Enemies = new[] { EnemyPrefab() };
        return set;
    }

    /// <summary>
    /// A floor tile (tag floor) centred on its pivot; generated rooms' tiles carry a prop spot.
    /// </summary>
    private static GameObject FloorTile(GameObject tile, bool propSpot)
    {
        tile.tag = "floor";
        // A 0.2 high box centred at -0.1 puts the tile's top face at y 0.
        Box(tile, new Vector3(Tile, 0.2f, Tile), new Vector3(0f, -0.1f, 0f));
        if (propSpot)
        {
            // The kinematic Rigidbody keeps the spot in place while its trigger can still report
            // contacts.
            GameObject spot = Obj(tile, "PropPlacementspot", typeof(Rigidbody), typeof(CollisionList), typeof(PropPlacementspot));
            Get<Rigidbody>(spot).isKinematic = true;
            // 3.8 by 3.8 keeps the spot 0.1 inside each edge of the 4 unit tile; it rises 1 unit
            // from the floor.
            Box(spot, new Vector3(3.8f, 1f, 3.8f), new Vector3(0f, 0.5f, 0f), true);
        }
        return tile;
    }

    /// <summary>
    /// A wall segment sits on a tile's centre; its wall-tagged trigger lies on the tile's edge on
    /// the segment's local -z side, where the door markers of both rooms meet.
    /// </summary>
    private static GameObject WallSegment(GameObject wall)
    {
        GameObject trigger = Obj(wall, "WallTrigger", typeof(Rigidbody), typeof(CollisionList));
        trigger.tag = "wall";
        Get<Rigidbody>(trigger).isKinematic = true;
        // Tile wide, 3 high and 0.4 deep, centred at local z -2, which is the tile's edge.
        Box(trigger, new Vector3(Tile, 3f, 0.4f), new Vector3(0f, 1.5f, -Tile / 2f), true);
        return wall;
    }

    /// <summary>
    /// Same extent as WallSegment's trigger, but solid, with the tag passed in. Every caller here
    /// passes "wall".
    /// </summary>
    private static GameObject WallPiece(string name, string tag)
    {
        GameObject piece = Prefab(name, typeof(MeshRenderer));
        piece.tag = tag;
        // The shared extent lets a piece line up exactly with the segment trigger it stands in
        // for.
        Box(piece, new Vector3(Tile, 3f, 0.4f), new Vector3(0f, 1.5f, -Tile / 2f));
        return piece;
    }

    private static GameObject DoorMarker()
    {
        GameObject marker = Prefab("DoorMarker");
        marker.tag = "door";
        marker.layer = 2;
        // Same box as Marker below: 1.5 wide and 2 high on the tile edge at local z -2.
        Box(marker, new Vector3(1.5f, 2f, 1f), new Vector3(0f, 1f, -Tile / 2f), true);
        return marker;
    }

    private static GameObject Stain()
    {
        GameObject stain = Prefab("Stain", typeof(DecalProjector), typeof(floorStainProjector));
        // Two stain variants with rarities 1 and 3 and size ranges 1 to 2 and 0.5 to 1.5.
        Wire(Get<floorStainProjector>(stain), "allStains", new[]
        {
            new floorStain { stainMaterial = Asset<Material>("Stain0"), rarity = 1, MinSize = 1f, MaxSize = 2f },
            new floorStain { stainMaterial = Asset<Material>("Stain1"), rarity = 3, MinSize = 0.5f, MaxSize = 1.5f }
        });
        return stain;
    }

    /// <summary>
    /// A preset 3 by 3 room. Placed on a door, its root sits on that door's tile facing out, so
    /// its tiles start one tile out along +z; the starting room instead ends at z 0 with its door
    /// toward the first generated room.
    /// </summary>
    private static GameObject CustomRoom(string name, bool start, bool exits)
    {
        GameObject room = Prefab(name, typeof(RoomV2));
        RoomV2 roomV2 = Get<RoomV2>(room);
        // near is the local z of the first row: -8 for the starting room (rows at -8, -4, 0) and 4
        // otherwise (rows at 4, 8, 12).
        float near = start ? -2f * Tile : Tile;
        List<Transform> doors = new List<Transform>();
        // Loops over a 3 by 3 grid, x in -4, 0, 4 and three rows along z, so nine floor tiles are
        // built.
        for (int x = -1; x <= 1; x++)
        {
            for (int z = 0; z < 3; z++)
            {
                Vector3 pos = new Vector3(x * Tile, 0f, near + z * Tile);
                roomV2.floorTiles.Add(FloorTile(Obj(room, "Floor", typeof(MeshRenderer)), false));
                roomV2.floorTiles[roomV2.floorTiles.Count - 1].transform.localPosition = pos;
                // Each wall puts its trigger on its local -z edge, and the yaw turns that edge
                // outward: 0 for the near row, 180 for the far row, 90 for x -1 (edge at -x) and
                // 270 for x 1. Corner tiles get two walls.
                if (z == 0)
                {
                    CustomWall(room, pos, 0f);
                }
                if (z == 2)
                {
                    CustomWall(room, pos, 180f);
                }
                if (x == -1)
                {
                    CustomWall(room, pos, 90f);
                }
                if (x == 1)
                {
                    CustomWall(room, pos, 270f);
                }
            }
        }
        if (start)
        {
            // The starting room's marker sits at z 0 turned 180, so its box lands on that row's
            // far edge at z 2, facing the first generated room.
            Marker(room, new Vector3(0f, 0f, 0f), 180f);
        }
        else
        {
            // Other rooms get an entry marker at z 4 with yaw 0, so its box sits at z 2, the edge
            // between the root's tile and the first row. It is not added to the outgoing doors.
            Marker(room, new Vector3(0f, 0f, Tile), 0f);
        }
        if (exits)
        {
            // Exits: the far edge of the last row, and the left and right edges of the middle row.
            // Only these go into addToOutgoingDoors.
            doors.Add(Marker(room, new Vector3(0f, 0f, near + 2f * Tile), 180f));
            doors.Add(Marker(room, new Vector3(-Tile, 0f, near + Tile), 90f));
            doors.Add(Marker(room, new Vector3(Tile, 0f, near + Tile), 270f));
        }
        GameObject collider = Obj(room, "RoomCollider", typeof(MeshRenderer), typeof(CollisionList), typeof(Rigidbody));
        collider.layer = 7;
        // The collider is centred on the middle row (near + Tile) at height 0.7.
        collider.transform.localPosition = new Vector3(0f, 0.7f, near + Tile);
        // 3 * 4 - 0.1 = 11.9, just under the room's 12 unit width on both axes.
        collider.transform.localScale = new Vector3(3f * Tile - 0.1f, 4.6f, 3f * Tile - 0.1f);
        // Box sizes are scaled by the transform: this box spans 11.9 by 4.6 by 9.52 and the next
        // 9.52 by 4.6 by 11.9.
        Box(collider, new Vector3(1f, 1f, 0.8f), Vector3.zero);
        collider.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1f, 1f);
        Get<Rigidbody>(collider).constraints = RigidbodyConstraints.FreezeAll;
        // SizeX and SizeY of 3 match the 3 by 3 loop above.
        Wire(roomV2, "IsCustom", true, "roomCollider", collider, "addToOutgoingDoors", doors, "SizeX", 3, "SizeY", 3);
        RoomContent(room, name, near);
        return room;
    }

    private static void CustomWall(GameObject room, Vector3 pos, float yaw)
    {
        GameObject wall = WallSegment(Obj(room, "Wall", typeof(Wall)));
        // Walls built for preset rooms are flagged IsCustom.
        Wire(Get<Wall>(wall), "IsCustom", true);
        wall.transform.localPosition = pos;
        wall.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
    }

    private static Transform Marker(GameObject room, Vector3 pos, float yaw)
    {
        GameObject marker = Obj(room, "DoorMarker");
        marker.tag = "door";
        marker.layer = 2;
        Box(marker, new Vector3(1.5f, 2f, 1f), new Vector3(0f, 1f, -Tile / 2f), true);
        // Position and yaw follow the same rule as CustomWall: the box lands on the tile edge on
        // the marker's local -z side.
        marker.transform.localPosition = pos;
        marker.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
        return marker.transform;
    }

    /// <summary>
    /// A free-standing prop, frozen until the level is built, that the gravity gun can carry.
    /// </summary>
    private static GameObject Crate()
    {
        GameObject crate = Prefab("Crate", typeof(MeshRenderer), typeof(Rigidbody), typeof(CollisionList), typeof(DynamicProp), typeof(GravityGunnable));
        crate.tag = "prop";
        // The unit box is raised 0.5, so the crate's bottom sits on its pivot.
        Box(crate, Vector3.one, new Vector3(0f, 0.5f, 0f));
        PropSounds(crate);
        return crate;
    }

    /// <summary>
    /// A prop set against the wall on the spot's local -z side, short of the wall itself.
    /// </summary>
    private static GameObject WallProp(string name)
    {
        GameObject prop = Prefab(name, typeof(MeshRenderer), typeof(Rigidbody), typeof(CollisionList));
        prop.tag = "prop";
        Get<Rigidbody>(prop).isKinematic = true;
        // The 0.8 deep box centred at z -1.3 reaches back to -1.7, leaving 0.1 before the wall
        // piece's face at -1.8 (0.4 deep, centred at -2).
        Box(prop, new Vector3(2f, 2f, 0.8f), new Vector3(0f, 1f, -1.3f));
        return prop;
    }

    /// <summary>
    /// An enemy: health, AI state and sounds over a puppet whose limbs are flesh, the head a weak
    /// spot.
    /// </summary>
    internal static GameObject EnemyPrefab()
    {
        // Internal so the enemy test scene can build the same prefab.
        GameObject enemy = Prefab("Enemy", typeof(Entity), typeof(EnemyAI), typeof(PuppetMasterFunctions));
        GameObject body = Obj(enemy, "Body", typeof(SkinnedMeshRenderer));
        Wire(Get<PuppetMasterFunctions>(enemy), "isAI", true, "baseMesh", Get<SkinnedMeshRenderer>(body), "electricMaterial", Asset<Material>("Electric"));
        GameObject sounds = Obj(enemy, "Sounds", typeof(AudioSource), typeof(EnemySounds));
        Wire(Get<EnemySounds>(sounds), "headshot", Clip("Headshot", 0.5f), "deathSounds", Clips("EnemyDeath", 2, 1f),
            "idleSounds", Clips("EnemyIdle", 2, 1f), "alertedSounds", Clips("EnemyAlert", 2, 1f));
        GameObject puppet = Obj(enemy, "PuppetMaster", typeof(PuppetMaster));
        // Pelvis: 0.5 by 1 by 0.3 at height 1. Head: 0.3 cube at 1.7 and the only weak spot.
        Limb(puppet, "Pelvis", new Vector3(0f, 1f, 0f), new Vector3(0.5f, 1f, 0.3f), false);
        Limb(puppet, "Head", new Vector3(0f, 1.7f, 0f), new Vector3(0.3f, 0.3f, 0.3f), true);
        return enemy;
    }

    private static void Limb(GameObject puppet, string name, Vector3 pos, Vector3 size, bool weakSpot)
    {
        GameObject limb = Obj(puppet, name, typeof(Rigidbody), typeof(ImpactMaterial));
        limb.transform.localPosition = pos;
        // Limbs are kinematic and flesh, with weakSpot set per limb.
        Get<Rigidbody>(limb).isKinematic = true;
        Box(limb, size, Vector3.zero);
        Get<ImpactMaterial>(limb).material = ObjectMaterial.Flesh;
        Get<ImpactMaterial>(limb).isWeakSpot = weakSpot;
    }
}
