// The music player every scene's MusicPlayerChecker spawns, and the sound parts of the dungeon:
// the random ambience and the props' impact sounds.
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;

public static partial class Scenes
{
    private static GameObject MusicPlayerPrefab()
    {
        GameObject player = Prefab("MusicPlayer", typeof(MusicPlayer));
        foreach (string name in new[] { "Ambient", "SoundFX", "Music0", "Music1", "Music2", "Music3", "Music4" })
        {
            AudioSource source = Get<AudioSource>(Obj(player, name, typeof(AudioSource)));
            source.outputAudioMixerGroup = mixerGroup;
            source.loop = name != "SoundFX";
        }
        AudioSource ambient = Get<AudioSource>(player.transform.Find("Ambient").gameObject);
        ambient.clip = Clip("StationHum", 30f);
        ambient.playOnAwake = true;
        Wire(Get<MusicPlayer>(player), "mainMenuMusic", Clip("MenuMusic", 120f), "travelMenuMusic", Clip("PodMusic", 120f), "dungeonMusic", Clip("DungeonMusic", 180f),
            "sandboxMusic", Clip("SandboxMusic", 120f), "endMusic", Clip("EndMusic", 90f), "sfxMixerg", Host.MixerGroup(mixer, "SFX"));
        return player;
    }

    private static void MusicChecker(GameObject player) => Wire(Get<MusicPlayerChecker>(Obj("MusicPlayerChecker", typeof(MusicPlayerChecker))), "bananaPrefab", player);

    /// <summary>
    /// The random ambience, switched on with the player once the level is built: its Start looks up
    /// the music player's SoundFX, which a level loaded directly only gets in its first frame.
    /// </summary>
    private static void Ambience(GeneratorV2 generator)
    {
        GameObject sfx = Obj("RandomSFX", typeof(randomizedSfx));
        Wire(Get<randomizedSfx>(sfx), "randomSoundElements", Clips("Ambience", 3, 8f));
        Wire(generator, "enableAfterGeneration", Host.Get<GameObject[]>(generator, "enableAfterGeneration").Append(sfx).ToArray());
    }

    private static void PropSounds(GameObject prop)
    {
        AudioSource source = prop.AddComponent<AudioSource>();
        RigidbodyCollisionSoundProfile profile = Asset<RigidbodyCollisionSoundProfile>("CrateSounds");
        profile.hardHit = Clips("CrateHardHit", 2, 0.5f);
        profile.mediumHit = Clips("CrateHit", 2, 0.3f);
        Wire(prop.AddComponent<RigidbodyCollisionSounds>(), "profile", profile);
        prop.AddComponent<silenceSfxAtStart>().ass = source;
    }
}
