/*
 * Drives level generation end to end: each test loads or starts a level through the GameTest
 * helpers, steps frames or holds movement keys, then inspects the live scene. Rooms are counted by
 * their roomCollider components and generated pieces by their exact clone names, and log lines
 * show verification, retries and scene loads. Several tests call Restart before starting another
 * level in the same test, and one test writes MapData.json itself to pick a map size before
 * loading the scene directly. The last test covers the older Generator, whose room grid positions
 * are read back through Host.Get.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

public class DungeonTests : GameTest
{
    /// <summary>
    /// Names must match exactly, so prefab instances are found by Unity's "(Clone)" suffix:
    /// "Wall(Clone)" matches, a scene object named "Wall" does not.
    /// </summary>
    private static GameObject[] Named(string name) => Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Select(t => t.gameObject).ToArray();

    private static int Rooms => Object.FindObjectsOfType<roomCollider>().Length;

    [Fact]
    public void LevelIsGeneratedFromTheMapChoice()
    {
        StartLevel();

        Assert.True(Logged("all rooms verified"));
        Assert.Equal(1, Host.Bakes(Find<UnityEngine.AI.NavMeshSurface>()));
        Assert.Single(Named("StartingRoom(Clone)"));
        Assert.Single(Named("EndRoom(Clone)"));
        Assert.InRange(Rooms, 9, 10);
        Assert.Empty(Object.FindObjectsOfType<Wall>());
        int doorways = Named("Doorway(Clone)").Length;
        // Each of the Rooms - 1 links needs at least two doorways and the total must be even; with
        // 10 rooms that means at least 18.
        Assert.True(doorways >= 2 * (Rooms - 1) && doorways % 2 == 0, "doorways " + doorways);
        Assert.NotEmpty(Named("Corner(Clone)"));
        Assert.NotEmpty(Named("LitWall(Clone)"));
        Assert.NotEmpty(Named("Wall(Clone)"));
        foreach (CollisionList prop in Object.FindObjectsOfType<CollisionList>().Where(c => c.CompareTag("prop")))
        {
            // A prop may list its own collider, but no wall, door or other prop may touch it.
            Assert.DoesNotContain(prop.colliders, c => c.CompareTag("wall") || c.CompareTag("door") || (c.CompareTag("prop") && c.gameObject != prop.gameObject));
        }
        int tiles = Named("FloorTile(Clone)").Length + Named("Floor").Length;
        // Integer division sets the stain range: 40 floor tiles allow 12 to 28 stains.
        Assert.InRange(Named("Stain(Clone)").Length, tiles * 3 / 10, tiles * 7 / 10);
        Assert.NotNull(Find<PlayerHealth>());
        Assert.NotNull(Camera.main);
        Assert.NotNull(Find<InventoryController>());
        Assert.NotNull(Find<DeathScreenFade>());
        Wait(0.3f);
        Assert.False(Host.Find("LoadingScreen").activeSelf);
        Assert.Contains(Find<InventoryController>().allItems, i => i.itemData.itemName == "Pistol");
        NoErrors();
    }

    [Fact]
    public void EnteringARoomSpawnsItsEnemiesOnceAndHidesItsCover()
    {
        Host.Seed(1);
        StartLevel();
        // Host.Seed(1) fixes the layout, so the first room found by the roomCollider name prefix
        // is the same on every run.
        roomCollider first = Object.FindObjectsOfType<roomCollider>().First(r => r.name.StartsWith("roomCollider"));
        MeshRenderer cover = first.GetComponent<MeshRenderer>();
        int points = first.SpawnPoints.Count;
        Assert.True(points > 0);
        Assert.True(cover.enabled);

        // Holding W for two seconds walks the player into that room; every spawn point must then
        // hold exactly one child, and the room's cover renderer must be hidden.
        Host.Hold(KeyCode.W);
        Wait(2f);
        Host.Release(KeyCode.W);
        Wait(0.2f);
        Assert.Equal(points, first.SpawnPoints.Sum(p => p.transform.childCount));
        Assert.False(cover.enabled);

        // Walking back out restores the cover; walking in again must leave the same total of
        // spawned children, so enemies are not spawned a second time.
        Host.Hold(KeyCode.S);
        Wait(2f);
        Host.Release(KeyCode.S);
        Wait(0.2f);
        Assert.True(cover.enabled);
        Host.Hold(KeyCode.W);
        Wait(2f);
        Assert.Equal(points, first.SpawnPoints.Sum(p => p.transform.childCount));
        NoErrors();
    }

    [Fact]
    public void RoomCountsFollowTheMapSize()
    {
        StartLevel(1);
        Assert.InRange(Rooms, 14, 17);

        Restart();
        // The map size is chosen by writing MapData.json before a direct scene load, with
        // randomSize switched off; up to 600 frames are stepped until GenerationDone, and only one
        // load of the scene may appear in the log.
        File.WriteAllText(SavePath("MapData.json"), "{\"mapSize\":0,\"mapBiome\":2}");
        Load("Build1_Puppet");
        Host.Set(Find<GeneratorV2>(), "randomSize", false);
        for (int i = 0; i < 600 && !Find<GeneratorV2>().GenerationDone; i++)
        {
            Host.Frame();
        }
        Assert.Single(Host.Log, l => l.Contains("Loaded scene Build1_Puppet"));
        Assert.InRange(Rooms, 9, 10);

        Restart();
        StartLevel(5);
        Assert.True(Logged("invalid map size: 5"));
    }

    [Fact]
    public void TheSameSeedGivesTheSameLevelAndEachLevelVerifiesItsOwnRooms()
    {
        StartLevel();
        string first = string.Join(" ", Object.FindObjectsOfType<roomCollider>().Select(r => r.transform.position));
        Restart();
        StartLevel();
        Assert.Equal(first, string.Join(" ", Object.FindObjectsOfType<roomCollider>().Select(r => r.transform.position)));
        // A third level, started without Restart, must verify exactly the rooms now present, so
        // the static VerifiedRooms list does not carry rooms over from the earlier level.
        StartLevel();
        Assert.Equal(RoomV2.VerifiedRooms.Count, Rooms);
        int loads = Host.Log.Count(l => l.Contains("Loaded scene"));
        // Pressing H and waiting eight seconds must not load any scene.
        Host.Key(KeyCode.H);
        Wait(8f);
        Assert.Equal(loads, Host.Log.Count(l => l.Contains("Loaded scene")));
    }

    [Fact]
    public void RoomsNeverOverlapEachOther()
    {
        StartLevel(2);
        // Each room box is shrunk to 99% so that rooms which only share an edge are not counted as
        // overlapping.
        List<Bounds> rooms = Object.FindObjectsOfType<roomCollider>().Select(r => new Bounds(r.transform.position, Extent(r.transform) * 0.99f)).ToList();
        for (int i = 0; i < rooms.Count; i++)
        {
            for (int j = i + 1; j < rooms.Count; j++)
            {
                Assert.False(Overlaps(rooms[i], rooms[j]), rooms[i].center + " and " + rooms[j].center);
            }
        }
    }

    /// <summary>
    /// Returns the world-space footprint of a box with the transform's scale after its rotation:
    /// TransformDirection rotates without scaling, so scale (10, 3, 20) turned 90° about y gives x
    /// = |0| + |20| = 20 and z = |-10| + |0| = 10, while y is kept unrotated.
    /// </summary>
    private static Vector3 Extent(Transform t)
    {
        Vector3 x = t.TransformDirection(new Vector3(t.lossyScale.x, 0f, 0f));
        Vector3 z = t.TransformDirection(new Vector3(0f, 0f, t.lossyScale.z));
        return new Vector3(Mathf.Abs(x.x) + Mathf.Abs(z.x), t.lossyScale.y, Mathf.Abs(x.z) + Mathf.Abs(z.z));
    }

    /// <summary>
    /// Only x and z are compared, and the strict &lt; lets boxes that just touch pass.
    /// </summary>
    private static bool Overlaps(Bounds a, Bounds b)
    {
        Vector3 d = a.center - b.center;
        Vector3 reach = (a.size + b.size) * 0.5f;
        return Mathf.Abs(d.x) < reach.x && Mathf.Abs(d.z) < reach.z;
    }

    [Fact]
    public void ALevelThatFailsVerificationIsGeneratedAgain()
    {
        File.WriteAllText(SavePath("MapData.json"), "{\"mapSize\":0,\"mapBiome\":2}");
        Load("Build1_Puppet");
        while (Object.FindObjectsOfType<RoomV2>().All(r => r.name != "EndRoom(Clone)"))
        {
            Host.Frame();
        }
        // Moving a room 500 units away after the EndRoom appears breaks verification; the test
        // then expects a "failed to verify" line, a second scene load, and no room listed as
        // connected to itself.
        Object.FindObjectsOfType<RoomV2>().First(r => r.name.StartsWith("RoomGameObject")).transform.position += new Vector3(500f, 0f, 0f);
        while (!Logged("all rooms verified"))
        {
            Host.Frame();
        }

        Assert.True(Logged("failed to verify"));
        Assert.Equal(2, Host.Log.Count(l => l.Contains("Loaded scene Build1_Puppet")));
        Assert.All(Object.FindObjectsOfType<RoomV2>(), r => Assert.DoesNotContain(r, r.connectedRooms()));
    }

    [Fact]
    public void LegacyGeneratorWalksUpOrSidewaysAndWallsEveryRoom()
    {
        Load("Build1");
        Host.Frames(2);
        Generator generator = Find<Generator>();
        List<Vector2Int> positions = Host.Get<List<Vector2Int>>(generator, "RoomPositions");

        // Seven path rooms plus two more positions.
        Assert.Equal(7 + 2, positions.Count);
        for (int i = 1; i < 7; i++)
        {
            // For each step along the path |dx| + dy must be 1: (0,0)→(1,0) gives 1 + 0,
            // (1,0)→(1,1) gives 0 + 1.
            Assert.Equal(1, Mathf.Abs(positions[i].x - positions[i - 1].x) + positions[i].y - positions[i - 1].y);
        }
        Assert.Single(Named("EndBlock(Clone)"));
        Assert.Equal(2, Named("SideRoomPrize(Clone)").Length);
        // Each room has four wall slots, and each slot is filled by either a Wall or a DoorWall.
        Assert.Equal(4 * positions.Count, Named("Wall(Clone)").Length + Named("DoorWall(Clone)").Length);
        Assert.Equal(2 * Named("DoorMarker(Clone)").Length, Named("DoorWall(Clone)").Length);
        Assert.Equal(positions.Count, positions.Distinct().Count());

        // Fifteen seeds with RoomCount from 6 to 34 must each still give a single EndBlock and no
        // repeated positions.
        for (int seed = 0; seed < 15; seed++)
        {
            Host.Seed(seed);
            Load("Build1");
            Host.Set(Find<Generator>(), "RoomCount", 6 + 2 * seed);
            Host.Frames(2);
            positions = Host.Get<List<Vector2Int>>(Find<Generator>(), "RoomPositions");
            Assert.Single(Named("EndBlock(Clone)"));
            Assert.Equal(positions.Count, positions.Distinct().Count());
        }
    }
}
