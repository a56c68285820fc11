/*
 * Drives the game through scene loads and gameplay and checks the music player's five channels,
 * their fades and the sounds each object makes, all read back from the host's record of played
 * sounds. Source finds a channel by child name under the cloned music player, Playing lists which
 * of channels 0 to 4 are playing, and Heard filters the recorded sounds down to one object's
 * clips. The fact walks from the menu through the pod, a level, the end screen and back, while the
 * theory loads scenes in order and checks the single channel left playing.
 */
using System.IO;
using System.Linq;
using RootMotion.Dynamics;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Hosting;
using Xunit;

public class MusicTests : GameTest
{
    /// <summary>
    /// The child is looked up on every call, so it reads whichever MusicPlayer(Clone) exists at
    /// that moment; the checks at the end of the fact require there to be only one.
    /// </summary>
    private static AudioSource Source(string name) => Host.Find("MusicPlayer(Clone)/" + name).GetComponent<AudioSource>();

    /// <summary>
    /// Only indices 0 to 4 are checked and the result is ascending, so asserting { 1 } means
    /// channel 1 plays and no other.
    /// </summary>
    private static int[] Playing => Enumerable.Range(0, 5).Where(i => Source("Music" + i).isPlaying).ToArray();

    /// <summary>
    /// Matches on the source GameObject, so every component on the same object counts; clips keep
    /// the order in which the host recorded them.
    /// </summary>
    private static string[] Heard(Component c) => Host.Sounds.Where(s => s.source == c.gameObject).Select(s => s.clip).ToArray();

    /// <summary>
    /// Raises the object and then waits 1.5 s so it has fallen and landed before the next check;
    /// the height sets how hard it lands.
    /// </summary>
    private static void Drop(Component c, float height)
    {
        c.transform.position += Vector3.up * height;
        Wait(1.5f);
    }

    [Fact]
    public void MusicFadesPerSceneAndTheLevelMakesItsSounds()
    {
        Load("MainMenu_Puppet");
        Wait(0.1f);
        Assert.Equal(new[] { 0 }, Playing);
        Assert.True(Source("Ambient").isPlaying);
        Host.ClickUi("OptionsButton");
        Host.ClickUi("VolumeSettings");
        // The SFX slider takes decibels: -20 shows as 60 on the label, and the mixer's SFX
        // parameter still reads -20 after the later scene changes.
        Host.SetUi("SFXSlider", "-20");
        Assert.Equal("60", Host.ShownElement<UnityEngine.UIElements.Label>("SFXVolume").text);
        Host.ClickUi("Back");
        Host.ClickUi("BackButton");
        Host.ClickUi("PlayButton");
        Host.Frames(128);
        Assert.Equal("EscapePod_Puppet", ActiveScene);
        // After 128 frames the pod scene is active and Music0, Music1 and Ambient each sit near
        // 0.5, compared to one decimal place, so they are mid-fade.
        Assert.Equal(0.5f, Source("Music0").volume, 1);
        Assert.Equal(0.5f, Source("Music1").volume, 1);
        Assert.Equal(0.5f, Source("Ambient").volume, 1);
        Host.Frames(128);
        // Another 128 frames finish the fade: only channel 1 plays PodMusic, and Ambient has
        // stopped with its volume back at 1.
        Assert.Equal(new[] { 1 }, Playing);
        Assert.Equal("PodMusic", Source("Music1").clip.name);
        Assert.False(Source("Ambient").isPlaying);
        Assert.Equal(1f, Source("Ambient").volume);

        Host.Key(KeyCode.Space);
        // Seed 6 is set before the level starts; the clip and timing checks below are written
        // against that seed.
        Host.Seed(6);
        StartLevel();
        float start = Time.time;
        RigidbodyCollisionSounds crate = Find<RigidbodyCollisionSounds>();
        Assert.Equal(1f, crate.GetComponent<AudioSource>().volume);
        // The first 4-unit drop, right after the level starts, is silent. After four more seconds
        // the level channel 2 is playing, and a second 4-unit drop gives exactly one hard-hit
        // clip.
        Drop(crate, 4f);
        Assert.Empty(Heard(crate));
        Wait(4f);
        Assert.Equal(new[] { 2 }, Playing);
        Drop(crate, 4f);
        Assert.StartsWith("CrateHardHit", Assert.Single(Heard(crate)));
        // A 2-unit drop adds the ordinary hit clip, and a 0.5-unit drop adds nothing, so the total
        // stays at two clips.
        Drop(crate, 2f);
        Assert.StartsWith("CrateHit", Heard(crate).Last());
        Drop(crate, 0.5f);
        Assert.Equal(2, Heard(crate).Length);

        GameObject player = Host.Find("Player(Clone)/Character");
        // Three footstep messages, two of them back to back, yield only two footstep clips in the
        // joined list below.
        Host.Send(player, "PlayFootStep");
        Host.Send(player, "PlayFootStep");
        Wait(0.4f);
        Host.Send(player, "PlayFootStep");
        PlayerHealth health = player.GetComponent<PlayerHealth>();
        // Losing 19 plays one of the two hurt clips, losing 20 plays BigHurt, and healing plays
        // Heal; the regex fixes that order with nothing in between.
        health.RemoveHealth(19);
        health.RemoveHealth(20);
        health.AddHealth(10);
        Assert.Matches("^Footstep0 Footstep1 Hurt[01] BigHurt Heal$", string.Join(" ", Heard(health)));
        GameObject grenade = Host.Find("Player(Clone)/Character/Model/Hand/GrenadeFrag");
        grenade.SetActive(true);
        Host.Frame();
        // One frame after the grenade is activated, the beep message must produce the newest
        // recorded sound.
        Host.Send(grenade, "PlayBeep");
        Assert.Equal("Beep", Host.Sounds.Last().clip);

        // Spawns the tile set's first enemy; six seconds later it has made exactly one idle sound.
        EnemySounds enemy = Object.Instantiate(Find<GeneratorV2>().GetTileSet().Enemies[0]).GetComponentInChildren<EnemySounds>();
        Wait(6f);
        Assert.StartsWith("EnemyIdle", Assert.Single(Heard(enemy)));
        // Two alert messages and two 100-point hits still give only one alert clip and one death
        // clip in the final pattern below.
        Host.Send(enemy.gameObject, "AlertSound");
        Host.Send(enemy.gameObject, "AlertSound");
        // Two copies of the player's bullet-hole prefab. The one given a blood flow on the enemy's
        // puppet stops playing by 3.1 s and loses its AudioSource by 6.1 s. The untouched copy has
        // no AudioSource by 3.1 s.
        GameObject hole = Object.Instantiate(Host.Get<GameObject>(Find<PlayerShooting>(), "bulletHole"));
        GameObject dry = Object.Instantiate(hole);
        hole.GetComponent<BloodFlow>().StartFlow(enemy.GetComponentInParent<Entity>().GetComponentInChildren<PuppetMaster>());
        enemy.GetComponentInParent<Entity>().TakeDamage(100f);
        enemy.GetComponentInParent<Entity>().TakeDamage(100f);
        Wait(3.1f);
        Assert.False(hole.GetComponent<AudioSource>().isPlaying);
        Assert.Null(dry.GetComponent<AudioSource>());
        Wait(3f);
        Assert.Null(hole.GetComponent<AudioSource>());
        Assert.Equal(new[] { "BloodFlow" }, Heard(hole.transform));
        Host.Send(enemy.gameObject, "HeadShot");
        Wait(12f);
        Assert.Matches("^EnemyIdle[01] EnemyAlert[01] EnemyDeath[01] Headshot$", string.Join(" ", Heard(enemy)));

        (string clip, float time)[] Ambience() => Host.Sounds.Where(s => s.source == Source("SoundFX").gameObject).Select(s => (s.clip, s.time - start)).ToArray();
        // Ambience lists the SoundFX clips with times measured from the level start. Up to 3600
        // frames are stepped until two exist; the first must come 10 to 10.5 s in, and the second
        // 30 to 54 s after the first.
        for (int i = 0; i < 3600 && Ambience().Length < 2; i++)
        {
            Host.Frame();
        }
        Assert.InRange(Ambience()[0].time, 10f, 10.5f);
        Assert.InRange(Ambience()[1].time - Ambience()[0].time, 30f, 54f);
        Assert.All(Ambience(), a => Assert.StartsWith("Ambience", a.clip));

        AudioMixer mixer = Resources.Load<AudioMixerGroup>("AudioMixer").audioMixer;
        Assert.Equal(-20f, Host.Parameter(mixer, "SFX"));
        Load("EndScreen_Puppet");
        Host.Frames(256);
        // The end screen leaves only channel 4 playing, and SoundFX is stopped with its volume at
        // 1.
        Assert.Equal(new[] { 4 }, Playing);
        Assert.False(Source("SoundFX").isPlaying);
        Assert.Equal(1f, Source("SoundFX").volume);
        Assert.Equal(-20f, Host.Parameter(mixer, "SFX"));
        Load("MainMenu_Puppet");
        Wait(4.3f);
        Assert.Equal(new[] { 0 }, Playing);
        // Back in the menu there is still a single MusicPlayer. Instantiating the checker's banana
        // prefab must add no plays on the menu channel and no second player.
        Assert.Single(Object.FindObjectsOfType<MusicPlayer>());
        GameObject menuMusic = Source("Music0").gameObject;
        int plays = Host.Sounds.Count(s => s.source == menuMusic);
        Object.Instantiate(Host.Get<GameObject>(Find<MusicPlayerChecker>(), "bananaPrefab"));
        Wait(0.1f);
        Assert.Equal(plays, Host.Sounds.Count(s => s.source == menuMusic));
        Assert.Single(Object.FindObjectsOfType<MusicPlayer>());
        NoErrors();
    }

    [Theory]
    [InlineData("MainMenu_Puppet", 0)]
    [InlineData("Build1", 2)]
    [InlineData("Build1_Puppet,MainMenu_Puppet", 0)]
    [InlineData("Inventory(test)_Puppet", 3)]
    [InlineData("Inventory(test)_Puppet,Build1_Puppet", 2)]
    [InlineData("Inventory(test)_Puppet,EscapePod_Puppet", 1)]
    [InlineData("Inventory(test)_Puppet,MainMenu_Puppet", 0)]
    [InlineData("EscapePod_Puppet,Inventory(test)_Puppet", 1)]
    [InlineData("Build1_Puppet,EndScreen_Puppet", 4)]
    [InlineData("EscapePod_Puppet,EndScreen_Puppet", 1)]
    [InlineData("Build1_Puppet,EndScreen_Puppet,EscapePod_Puppet", 1)]
    [InlineData("Build1_Puppet,Credits_Puppet", 2)]
    [InlineData("EscapePod_Puppet,EnemyAITest 1", 1)]
    public void EachSceneFadesToItsChannel(string scenes, int channel)
    {
        File.WriteAllText(SavePath("MapData.json"), "{\"mapSize\":0,\"mapBiome\":2}");
        Load("MainMenu_Puppet");
        Wait(0.1f);
        // Each scene is loaded in turn with 256 frames after it, and the last scene decides the
        // channel. For example, Build1_Puppet then EndScreen_Puppet ends on 4, while
        // EscapePod_Puppet then EndScreen_Puppet stays on 1.
        foreach (string scene in scenes.Split(','))
        {
            Load(scene);
            Host.Frames(256);
        }
        Assert.Equal(new[] { channel }, Playing);
        Assert.InRange(Source("Music" + channel).volume, 0.99f, 1f);
        // Contains is case-sensitive, so EnemyAITest 1 expects the unknown-scene message but
        // Inventory(test)_Puppet does not; Credits_Puppet expects it too.
        Assert.Equal(scenes.Contains("Test") || scenes.Contains("Credits"), Logged("MusicPlayer got to unknown scene."));
    }
}
