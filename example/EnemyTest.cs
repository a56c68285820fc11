// "EnemyAITest 1": the enemy test room. A floor with a player moved by TestPlayerMovement under its
// camera boom arm, the spawners (Test, TESTSpawner's pad, EnemySpawnDemo), the Respawn pad, a
// removeOnCollide floor below the room with a crate falling past the edge, and the dropdown sample.
using TMPro;
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void EnemyTest()
    {
        // Two identical enemy prefabs; the second is only renamed Leaper for the demo spawner.
        GameObject enemy = EnemyPrefab();
        GameObject leaper = EnemyPrefab();
        leaper.name = "Leaper";
        GameObject floor = Obj("Floor");
        floor.tag = "floor";
        // A 40 by 40 floor whose top is at y 0 and whose edges are at ±20.
        Box(floor, new Vector3(40f, 0.2f, 40f), new Vector3(0f, -0.1f, 0f));

        GameObject player = Obj("Player", typeof(CharacterController), typeof(TestPlayerMovement));
        player.tag = "Player";
        Wire(Get<TestPlayerMovement>(player), "speed", 5f, "RotationSpeed", 90f);
        // The camera hangs on a boom arm under the player, 10 up and 8 back, pitched down 50
        // degrees.
        GameObject camera = Obj(Obj(player, "CameraBoomArm"), "Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0f, 10f, -8f);
        camera.transform.localRotation = Quaternion.Euler(50f, 0f, 0f);

        // Two spawn points at x ±6, z 6, which Test receives along with the cube and sphere
        // prefabs.
        GameObject[] points = { Obj("SpawnPoint0"), Obj("SpawnPoint1") };
        points[0].transform.position = new Vector3(-6f, 1f, 6f);
        points[1].transform.position = new Vector3(6f, 1f, 6f);
        Wire(Get<Test>(Obj("Test", typeof(Test))), "objects", new System.Collections.Generic.List<GameObject> { Prefab("Cube", typeof(MeshRenderer)), Prefab("Sphere", typeof(MeshRenderer)) },
            "spawnPoints", new System.Collections.Generic.List<GameObject>(points));

        GameObject pad = Pad("EnemySpawnPad", typeof(TESTSpawner), 8f);
        GameObject spawnPoint = Obj(pad, "SpawnPoint");
        // The pad stands at x 8, so its spawn point ends up at world (8, 0, 4).
        spawnPoint.transform.localPosition = new Vector3(0f, 0f, 4f);
        Wire(Get<TESTSpawner>(pad), "enemyObject", enemy, "spawnPoint", spawnPoint.transform);
        // The respawn pad mirrors the spawner pad at x -8.
        Pad("RespawnPad", typeof(Respawn), -8f);
        GameObject demo = Obj("EnemySpawnDemo", typeof(EnemySpawnDemo));
        demo.transform.position = new Vector3(-8f, 0f, 8f);
        Get<EnemySpawnDemo>(demo).enemyprefab = enemy;
        Get<EnemySpawnDemo>(demo).leaperprefab = leaper;

        // The kill zone sits 5 below the floor.
        Obj("KillZone", typeof(removeOnCollide)).transform.position = new Vector3(0f, -5f, 0f);
        GameObject crate = Obj("FallingCrate", typeof(Rigidbody));
        // x 25 lies beyond the floor's edge at 20, so the crate falls past the floor toward the
        // kill zone.
        crate.transform.position = new Vector3(25f, 2f, 0f);
        Box(crate, Vector3.one, Vector3.zero);

        GameObject canvas = Ui(null, "Canvas", 960f, 540f, 1920f, 1080f, typeof(Canvas), typeof(GraphicRaycaster), typeof(DropdownSample));
        TMP_Dropdown plain = Get<TMP_Dropdown>(Ui(canvas, "DropdownWithoutPlaceholder", 760f, 700f, 300f, 60f, typeof(Image), typeof(TMP_Dropdown)));
        TMP_Dropdown placeholder = Get<TMP_Dropdown>(Ui(canvas, "DropdownWithPlaceholder", 1160f, 700f, 300f, 60f, typeof(Image), typeof(TMP_Dropdown)));
        // The placeholder dropdown starts at -1 rather than at an option index.
        placeholder.value = -1;
        TextMeshProUGUI text = Get<TextMeshProUGUI>(Ui(canvas, "Text", 960f, 500f, 600f, 120f, typeof(TextMeshProUGUI)));
        GameObject button = Ui(canvas, "Button", 960f, 600f, 200f, 60f, typeof(Image), typeof(Button));
        // The button's click calls DropdownSample.OnButtonClick.
        Host.OnClick(Get<Button>(button), Get<DropdownSample>(canvas), nameof(DropdownSample.OnButtonClick));
        Wire(Get<DropdownSample>(canvas), "text", text, "dropdownWithoutPlaceholder", plain, "dropdownWithPlaceholder", placeholder);
    }

    /// <summary>
    /// A 3 by 2 by 3 trigger box raised 1, so it rests on the floor at (x, 0, 0).
    /// </summary>
    private static GameObject Pad(string name, System.Type script, float x)
    {
        GameObject pad = Obj(name, script);
        pad.transform.position = new Vector3(x, 0f, 0f);
        Box(pad, new Vector3(3f, 2f, 3f), new Vector3(0f, 1f, 0f), true);
        return pad;
    }
}
