/*
 * Loads the dungeon, the pod and an enemy test scene, and checks their props and effects by
 * stepping frames and sampling transforms, blend shapes, volume weights and the log. The first
 * test places a barrel and a cart before generation ends, then follows generation, the turning
 * props, the eye, the cloth, centre of mass, the end doors, the pod's glitch bursts and a raycast
 * onto the map screen. The second works the test scene's dropdowns, spawn keys, timed spawner and
 * reload keys against a time taken after the first frame. Spawned finds the first cube or sphere
 * clone, and Space presses Space until a condition holds.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Hosting;
using UnityEngine.Rendering;
using UnityEngine.VFX;
using Xunit;

public class PropTests : GameTest
{
    [Fact]
    public void WorldPropsAndEffectsPlayInTheDungeonAndThePod()
    {
        File.WriteAllText(SavePath("MapData.json"), "{\"mapSize\":0,\"mapBiome\":2}");
        Load("Build1_Puppet");
        GeneratorV2 generator = Find<GeneratorV2>();
        TileSet set = Host.Get<TileSet>(generator, "tileSet1");
        // Both props are placed before generation completes so the loop below can watch their
        // state during generation.
        GameObject barrel = Object.Instantiate(set.GenericProps[1], new Vector3(2f, 0f, -8f), Quaternion.identity);
        GameObject cart = Object.Instantiate(set.GenericProps[2], new Vector3(-2f, 0f, -8f), Quaternion.identity);
        Host.Frame();
        bool frozen = true, bodies = false;
        // frozen is ANDed over every generation frame: the barrel must stay fully frozen with a
        // 1.6-wide box throughout. bodies is ORed: on at least one frame, some
        // removeComponentsPostGeneration object must carry a Rigidbody.
        while (!generator.GenerationDone)
        {
            frozen &= barrel.GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezeAll && barrel.GetComponent<BoxCollider>().size.x == 1.6f;
            bodies |= Object.FindObjectsOfType<removeComponentsPostGeneration>().Any(t => t.GetComponent<Rigidbody>());
            Host.Frame();
        }
        Assert.True(frozen && bodies);
        // After generation the barrel is unconstrained with a 0.8 by 1 by 0.8 box, and it is
        // turned by a nonzero yaw of at most 45 degrees while staying upright. Every marked object
        // has lost its Rigidbody and CollisionList.
        Assert.Equal(RigidbodyConstraints.None, barrel.GetComponent<Rigidbody>().constraints);
        Assert.Equal(new Vector3(0.8f, 1f, 0.8f), barrel.GetComponent<BoxCollider>().size);
        Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(0f, barrel.transform.eulerAngles.y)), 0.01f, 45f);
        Assert.True(barrel.transform.up == Vector3.up);
        Assert.All(Object.FindObjectsOfType<removeComponentsPostGeneration>(), t => Assert.False(t.GetComponent<Rigidbody>() || t.GetComponent<CollisionList>()));
        Assert.Equal(0.5f, Find<ChangeSimulationSpeed>().GetComponent<VisualEffect>().playRate);

        Transform sign = Find<spin>().transform, fan = Find<FanRotate>().transform, eye = Find<EyeSpinning>().transform, player = Find<PlayerHealth>().transform;
        List<float> turns = new List<float>(), blinks = new List<float>();
        Host.Frame();
        Assert.NotNull(Host.Find("StartRoomFittings/Steam"));
        DeathTexts death = Find<DeathTexts>();
        Assert.Contains(death.GetComponent<TextMeshProUGUI>().text, death.text);
        // Steps at least 600 frames, then keeps going up to 3000 in all until the eye's blend
        // weight, after first rising above 99, falls below 1.
        for (int i = 0; i < 600 || (i < 3000 && !blinks.SkipWhile(w => w <= 99f).Any(w => w < 1f)); i++)
        {
            float z = sign.eulerAngles.z, y = fan.eulerAngles.y;
            Host.Frame();
            // The sign turns exactly 40/60 degrees per frame, about 0.667, to three places.
            Assert.Equal(40f / 60f, Mathf.DeltaAngle(z, sign.eulerAngles.z), 3);
            // Fan yaw per frame is divided by 6, so 1 means 6 degrees per frame. Every value must
            // lie in 0 to 2, between three quarters and five sixths of them must be 1, and at
            // least one must be neither 0 nor 1.
            turns.Add(Mathf.DeltaAngle(y, fan.eulerAngles.y) / 6f);
            blinks.Add(eye.GetComponent<SkinnedMeshRenderer>().GetBlendShapeWeight(0));
        }
        // The start room's steam exists after the first frame and is gone by the end of the loop.
        Assert.Null(Host.Find("StartRoomFittings/Steam"));
        Assert.True(fan.up == Vector3.up);
        Assert.All(turns, t => Assert.InRange(t, 0f, 2f));
        Assert.InRange(turns.Count(t => Mathf.Abs(t - 1f) < 1e-3f), turns.Count * 3 / 4, turns.Count * 5 / 6);
        Assert.Contains(turns, t => t > 1e-3f && Mathf.Abs(t - 1f) > 1e-3f);
        Assert.True(blinks.SkipWhile(w => w <= 99f).Any(w => w < 1f) && blinks.Max() <= 100f);
        // The eye faces the player within 0.1 degrees, and the cloth's only capsule collider is
        // the player's.
        Assert.True(Vector3.Angle(eye.forward, player.position - eye.position) < 0.1f);
        Assert.Equal(new[] { player.GetComponent<CapsuleCollider>() }, Find<findplayer>().GetComponent<Cloth>().capsuleColliders);

        Rigidbody body = cart.GetComponent<Rigidbody>();
        Transform mass = cart.transform.Find("CenterOfMass");
        // The cart's centre of mass follows its CenterOfMass child and picks up a move of that
        // child within 0.05 s; the barrel's centre of mass equals its com2 value.
        Assert.Equal(mass.localPosition, body.centerOfMass);
        mass.localPosition = Vector3.up;
        Wait(0.05f);
        Assert.Equal(Vector3.up, body.centerOfMass);
        Assert.Equal(barrel.GetComponent<CenterofMass2>().com2, barrel.GetComponent<Rigidbody>().centerOfMass);

        Animator doors = Find<EndDoors>().GetComponent<Animator>();
        Vector3 home = player.position;
        // The player is moved 8 units in front of the doors, back home, then in front again; Open
        // must be false while the player is there and true while away.
        foreach (bool inside in new[] { true, false, true })
        {
            player.position = inside ? doors.transform.TransformPoint(new Vector3(0f, 0f, 8f)) : home;
            Wait(0.1f);
            Assert.Equal(!inside, doors.GetBool("Open"));
        }
        NoErrors();

        Load("EscapePod_Puppet");
        // After Return in the pod, 900 frames record whether the glitch volume is at full weight
        // and whether its sound is playing.
        Host.Key(KeyCode.Return);
        Volume volume = Find<GlitchControl>().volume;
        AudioSource sound = volume.GetComponent<AudioSource>();
        List<bool> on = new List<bool>(), playing = new List<bool>();
        for (int i = 0; i < 900; i++)
        {
            Host.Frame();
            on.Add(volume.weight == 1f);
            playing.Add(sound.isPlaying);
        }
        // Frames become a string of 1s and 0s, and bursts are runs of 1s with a 0 on each side, so
        // runs cut off at either end are skipped. Each burst must last 1, 2 or 3 times 0.38 s
        // within 0.03 s; for example, 23 frames is 0.383 s. Each gap between bursts must last 0.49
        // to 2.93 s.
        string runs = string.Concat(on.Select(b => b ? '1' : '0'));
        int[] bursts = Regex.Matches(runs, "(?<=0)1+(?=0)").Select(m => m.Length).ToArray();
        Assert.True(bursts.Length >= 2);
        Assert.All(bursts, n => Assert.True(new[] { 1, 2, 3 }.Any(k => Mathf.Abs(n / 60f - k * 0.38f) < 0.03f), n + " frames"));
        Assert.All(Regex.Matches(runs, "(?<=1)0+(?=1)"), m => Assert.InRange(m.Length / 60f, 0.49f, 2.93f));
        // The sound plays on exactly the frames where the volume is at full weight.
        Assert.Equal(on, playing);

        Transform screen = Host.Find("Screen").transform;
        Transform start = Host.Find("MapCanvas/Buttons/Start_Button").transform;
        // The button's x over 1024 and y over 512, each less 0.5, give a local point on the Screen
        // object at z -0.5, which the main camera maps to viewport and then pixel coordinates.
        Vector3 view = Camera.main.WorldToViewportPoint(screen.TransformPoint(new Vector3(start.position.x / 1024f - 0.5f, start.position.y / 512f - 0.5f, -0.5f)));
        Vector2 onScreen = new Vector2(view.x * Screen.width, view.y * Screen.height);
        PointerEventData pointer = new PointerEventData(null) { position = onScreen };
        List<RaycastResult> hits = new List<RaycastResult>();
        // The map screen's raycast must hit the start button and leave the pointer position
        // unchanged.
        Find<MapScreen>().Raycast(pointer, hits);
        Assert.Contains(hits, h => h.gameObject == start.gameObject);
        Assert.Equal(onScreen, pointer.position);
        NoErrors();
    }

    /// <summary>
    /// Null when no cube or sphere clone exists.
    /// </summary>
    private static GameObject Spawned => Object.FindObjectsOfType<MeshRenderer>().Select(r => r.gameObject).FirstOrDefault(g => g.name == "Cube(Clone)" || g.name == "Sphere(Clone)");

    /// <summary>
    /// Presses Space up to three times, stopping as soon as done holds, then requires it to hold.
    /// </summary>
    private static void Space(System.Func<bool> done)
    {
        for (int i = 0; i < 3 && !done(); i++)
        {
            Host.Key(KeyCode.Space);
        }
        Assert.True(done());
    }

    [Fact]
    public void TestSceneToolsSpawnMoveReloadAndReport()
    {
        // Quality is set to 0 before loading, and one frame after the load it reads 3; the same
        // happens after F1 below.
        QualitySettings.SetQualityLevel(0);
        Load("EnemyAITest 1");
        Host.Frame();
        float start = Time.time;
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        TextMeshProUGUI text = Host.Find("Canvas/Text").GetComponent<TextMeshProUGUI>();
        // Pressing the button with nothing selected reports an error; once the dropdowns are set
        // to 1 and 2, it lists both values.
        Host.Press(Host.Find("Canvas/Button"));
        Assert.Equal("Error: Please make a selection", text.text);
        Assert.True(Host.SetUi("Canvas/DropdownWithoutPlaceholder", "1") && Host.SetUi("Canvas/DropdownWithPlaceholder", "2"));
        Host.Press(Host.Find("Canvas/Button"));
        Assert.Equal("Selected values:\n1 - 2", text.text);

        // X and Z put an Enemy clone and a Leaper clone at (-8, 0, 8). A FallingCrate exists at
        // 4.8 s and is gone 0.3 s later.
        Host.Key(KeyCode.X);
        Host.Key(KeyCode.Z);
        Assert.Equal(new Vector3(-8f, 0f, 8f), Host.Find("Enemy(Clone)").transform.position);
        Assert.Equal(new Vector3(-8f, 0f, 8f), Host.Find("Leaper(Clone)").transform.position);
        Wait(4.8f);
        Assert.NotNull(Host.Find("FallingCrate"));
        Wait(0.3f);
        Assert.Null(Host.Find("FallingCrate"));

        Transform player = Host.Find("Player").transform, arm = player.Find("CameraBoomArm");
        // Holding D for 1.6 s puts the player exactly on (8, 0, 0).
        Host.Hold(KeyCode.D);
        Wait(1.6f);
        Host.Release(KeyCode.D);
        Assert.True(player.position == new Vector3(8f, 0f, 0f));
        Space(() => Object.FindObjectsOfType<EnemyAI>().Any(e => e.transform.position == new Vector3(8f, 0f, 4f)));

        // Waits until 10.1 s after start, when a cube or sphere stands at one of two points and
        // turns 0.5 degrees in z per frame. Counting from start, the later waits find it present
        // at 16.9 s, gone at 17.2 s, still absent at 19.8 s and back by 29.2 s.
        Wait(10.1f - (Time.time - start));
        GameObject spawned = Spawned;
        Assert.Contains(spawned.transform.position, new[] { new Vector3(-6f, 1f, 6f), new Vector3(6f, 1f, 6f) });
        float z = spawned.transform.eulerAngles.z;
        Host.Frame();
        Assert.Equal(0.5f, spawned.transform.eulerAngles.z - z, 3);
        Wait(6.8f);
        Assert.NotNull(Spawned);
        Wait(0.3f);
        Assert.Null(Spawned);
        Wait(2.6f);
        Assert.Null(Spawned);
        Wait(9.4f);
        Assert.NotNull(Spawned);

        // E for one second turns the camera arm to 270 degrees of yaw, and W for 3.2 s brings the
        // player within 0.1 of (-8, 0, 0).
        Host.Hold(KeyCode.E);
        Wait(1f);
        Host.Release(KeyCode.E);
        Assert.Equal(270f, arm.eulerAngles.y, 0);
        Host.Hold(KeyCode.W);
        Wait(3.2f);
        Host.Release(KeyCode.W);
        Assert.True(Vector3.Distance(player.position, new Vector3(-8f, 0f, 0f)) < 0.1f);
        // Space reloads the scene, shown by a second load message in the log. F1 then gives a
        // third and brings quality back to 3 one frame later.
        Space(() => Host.Log.Count(l => l.Contains("Loaded scene EnemyAITest 1")) == 2);
        QualitySettings.SetQualityLevel(0);
        Host.Key(KeyCode.F1);
        Assert.Equal(3, Host.Log.Count(l => l.Contains("Loaded scene EnemyAITest 1")));
        Host.Frame();
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        NoErrors();
    }
}
