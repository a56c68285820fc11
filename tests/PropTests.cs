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
    private static Transform At(string path) => Host.Find(path)?.transform;

    [Fact]
    public void WorldPropsAndEffectsPlayInTheDungeonAndThePod()
    {
        File.WriteAllText(SavePath("MapData.json"), "{\"mapSize\":0,\"mapBiome\":2}");
        Load("Build1_Puppet");
        GeneratorV2 generator = Find<GeneratorV2>();
        TileSet set = Host.Get<TileSet>(generator, "tileSet1");
        GameObject barrel = Object.Instantiate(set.GenericProps[1], new Vector3(2f, 0f, -8f), Quaternion.identity);
        GameObject cart = Object.Instantiate(set.GenericProps[2], new Vector3(-2f, 0f, -8f), Quaternion.identity);
        Host.Frame();
        bool frozen = true, bodies = false;
        while (!generator.GenerationDone)
        {
            frozen &= barrel.GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezeAll && barrel.GetComponent<BoxCollider>().size.x == 1.6f;
            bodies |= Object.FindObjectsOfType<removeComponentsPostGeneration>().Any(t => t.GetComponent<Rigidbody>());
            Host.Frame();
        }
        Assert.True(frozen && bodies);
        Assert.Equal(RigidbodyConstraints.None, barrel.GetComponent<Rigidbody>().constraints);
        Assert.Equal(new Vector3(0.8f, 1f, 0.8f), barrel.GetComponent<BoxCollider>().size);
        Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(0f, barrel.transform.eulerAngles.y)), 0.01f, 45f);
        Assert.True(barrel.transform.up == Vector3.up);
        Assert.All(Object.FindObjectsOfType<removeComponentsPostGeneration>(), t => Assert.False(t.GetComponent<Rigidbody>() || t.GetComponent<CollisionList>()));
        Assert.Equal(0.5f, Find<ChangeSimulationSpeed>().GetComponent<VisualEffect>().playRate);

        Transform sign = Find<spin>().transform, fan = Find<FanRotate>().transform, eye = Find<EyeSpinning>().transform, player = Find<PlayerHealth>().transform;
        List<float> turns = new List<float>(), blinks = new List<float>();
        Host.Frame();
        Assert.NotNull(At("StartRoomFittings/Steam"));
        DeathTexts death = Find<DeathTexts>();
        Assert.Contains(death.GetComponent<TextMeshProUGUI>().text, death.text);
        for (int i = 0; i < 600 || (i < 3000 && !blinks.SkipWhile(w => w <= 99f).Any(w => w < 1f)); i++)
        {
            float z = sign.eulerAngles.z, y = fan.eulerAngles.y;
            Host.Frame();
            Assert.Equal(40f / 60f, Mathf.DeltaAngle(z, sign.eulerAngles.z), 3);
            turns.Add(Mathf.DeltaAngle(y, fan.eulerAngles.y) / 6f);
            blinks.Add(eye.GetComponent<SkinnedMeshRenderer>().GetBlendShapeWeight(0));
        }
        Assert.Null(At("StartRoomFittings/Steam"));
        Assert.True(fan.up == Vector3.up);
        Assert.All(turns, t => Assert.InRange(t, 0f, 2f));
        Assert.InRange(turns.Count(t => Mathf.Abs(t - 1f) < 1e-3f), turns.Count * 3 / 4, turns.Count * 5 / 6);
        Assert.Contains(turns, t => t > 1e-3f && Mathf.Abs(t - 1f) > 1e-3f);
        Assert.True(blinks.SkipWhile(w => w <= 99f).Any(w => w < 1f) && blinks.Max() <= 100f);
        Assert.True(Vector3.Angle(eye.forward, player.position - eye.position) < 0.1f);
        Assert.Equal(new[] { player.GetComponent<CapsuleCollider>() }, Find<findplayer>().GetComponent<Cloth>().capsuleColliders);

        Rigidbody body = cart.GetComponent<Rigidbody>();
        Transform mass = cart.transform.Find("CenterOfMass");
        Assert.Equal(mass.localPosition, body.centerOfMass);
        mass.localPosition = Vector3.up;
        Wait(0.05f);
        Assert.Equal(Vector3.up, body.centerOfMass);
        Assert.Equal(barrel.GetComponent<CenterofMass2>().com2, barrel.GetComponent<Rigidbody>().centerOfMass);

        Animator doors = Find<EndDoors>().GetComponent<Animator>();
        Vector3 home = player.position;
        foreach (bool inside in new[] { true, false, true })
        {
            player.position = inside ? doors.transform.TransformPoint(new Vector3(0f, 0f, 8f)) : home;
            Wait(0.1f);
            Assert.Equal(!inside, doors.GetBool("Open"));
        }
        NoErrors();

        Load("EscapePod_Puppet");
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
        string runs = string.Concat(on.Select(b => b ? '1' : '0'));
        int[] bursts = Regex.Matches(runs, "(?<=0)1+(?=0)").Select(m => m.Length).ToArray();
        Assert.True(bursts.Length >= 2);
        Assert.All(bursts, n => Assert.True(new[] { 1, 2, 3 }.Any(k => Mathf.Abs(n / 60f - k * 0.38f) < 0.03f), n + " frames"));
        Assert.All(Regex.Matches(runs, "(?<=1)0+(?=1)"), m => Assert.InRange(m.Length / 60f, 0.49f, 2.93f));
        Assert.Equal(on.Skip(runs.IndexOf('0')), playing.Skip(runs.IndexOf('0')));

        Transform screen = At("Screen");
        Vector3 view = Camera.main.WorldToViewportPoint(screen.TransformPoint(new Vector3(0f, 0f, -0.5f)));
        PointerEventData pointer = new PointerEventData(null) { position = new Vector2(view.x * Screen.width, view.y * Screen.height) };
        Find<MapScreen>().Raycast(pointer, new List<RaycastResult>());
        Assert.Equal(512f, pointer.position.x, 1);
        Assert.Equal(256f, pointer.position.y, 1);
        NoErrors();
    }
}
