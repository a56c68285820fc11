// The host's build list and the builders of each scene the game loads, made of blank placeholders
// as the scene and prefab files would have held them: objects, components, serialized field
// values, prefabs and assets, with no art.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Hosting;
using UnityEngine.UIElements;

public static partial class Scenes
{
    /// <summary>
    /// The position here is the build index: Program loads [0], and the builders array in Register
    /// must stay in the same order and be at least as long.
    /// </summary>
    public static readonly string[] BuildList =
    {
        "MainMenu_Puppet", "EscapePod_Puppet", "Inventory(test)_Puppet", "Build1_Puppet",
        "EndScreen_Puppet", "Credits_Puppet", "Build1", "EnemyAITest 1"
    };

    private static AudioMixer mixer;
    private static Catalog catalog;
    private static AudioMixerGroup mixerGroup;

    /// <summary>
    /// Registers the build list and the session's shared assets; call it after each Host.Reset.
    /// </summary>
    public static void Register()
    {
        Host.Layer(7, "RoomCollider");
        Host.Layer(8, "GravityGunned");
        Host.Layer(9, "DoorMarker");
        mixer = Host.Mixer("AudioMixer", "Volume", "Music", "SFX", "PitchBend2");
        mixerGroup = Host.MixerGroup(mixer, "Master");
        Host.Resource("AudioMixer", mixerGroup);
        catalog = new Catalog();
        Action[] builders = { MainMenu, EscapePod, InventoryTest, Dungeon, EndScreen, Credits, LegacyDungeon, EnemyTest };
        // One music prefab is shared by every scene, and MusicChecker runs after each scene's
        // builder.
        GameObject music = MusicPlayerPrefab();
        for (int i = 0; i < BuildList.Length; i++)
        {
            // Copied into a local so each lambda keeps its own builder; capturing i would leave
            // every scene seeing the final value. A null entry builds only the music check.
            Action build = builders[i];
            Host.AddScene(BuildList[i], () => { build?.Invoke(); MusicChecker(music); });
        }
    }

    internal static GameObject Obj(string name, params Type[] components) => Host.Create(name, components);

    internal static GameObject Obj(GameObject parent, string name, params Type[] components) => Host.Child(parent, name, components);

    internal static GameObject Prefab(string name, params Type[] components) => Host.Prefab(name, components);

    /// <summary>
    /// Sets serialized fields by name, as the scene file would: Wire(target, "field", value, ...).
    /// </summary>
    internal static T Wire<T>(T target, params object[] namesAndValues)
    {
        // Arguments come in name-value pairs: an odd count throws on the last pair, and a name
        // that is not a string fails the cast.
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            Host.Set(target, (string)namesAndValues[i], namesAndValues[i + 1]);
        }
        return target;
    }

    internal static T Get<T>(GameObject go) where T : Component => go.GetComponent<T>();

    /// <summary>
    /// A UGUI object at a screen position (pixels, 1920 by 1080) with a size.
    /// </summary>
    internal static GameObject Ui(GameObject parent, string name, float x, float y, float w, float h, params Type[] components)
    {
        Type[] all = new Type[components.Length + 1];
        // RectTransform always comes first, so callers list only the extra components.
        all[0] = typeof(RectTransform);
        components.CopyTo(all, 1);
        // A null parent makes a scene root.
        GameObject go = parent != null ? Obj(parent, name, all) : Obj(name, all);
        go.transform.position = new Vector3(x, y, 0f);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        return go;
    }

    internal static BoxCollider Box(GameObject go, Vector3 size, Vector3 center, bool trigger = false)
    {
        // An existing BoxCollider is reused, so a second Box call overwrites its size, centre and
        // trigger flag.
        BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
        box.size = size;
        box.center = center;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Loaded from the UI folder beside the executable, not from the working directory.
    /// </summary>
    internal static VisualTreeAsset View(string name) => Host.Uxml(Path.Combine(AppContext.BaseDirectory, "UI", name + ".uxml"));

    internal static AudioClip Clip(string name, float seconds = 1f) => Host.Clip(name, seconds);

    internal static AudioClip[] Clips(string name, int count, float seconds = 1f)
    {
        // Clips named name0 up to name(count-1); a count of 0 gives an empty array.
        AudioClip[] clips = new AudioClip[count];
        for (int i = 0; i < count; i++)
        {
            clips[i] = Clip(name + i, seconds);
        }
        return clips;
    }

    internal static T Asset<T>(string name) where T : UnityEngine.Object => Host.Asset<T>(name);

    private static void MainMenu()
    {
        GameObject howToPlay = Obj("HowToPlayCanvas", typeof(RectTransform), typeof(Canvas));
        GameObject menu = Obj("MainMenu", typeof(UIDocument), typeof(AudioSource), typeof(SaveData), typeof(AudioManager), typeof(MenuController));
        Get<UIDocument>(menu).visualTreeAsset = View("MainMenu");
        Wire(Get<AudioManager>(menu), "audioMixer", mixer, "saveData", Get<SaveData>(menu));
        Wire(Get<MenuController>(menu),
            "settingsTemplate", View("Settings"),
            "audioSettings", View("AudioSettings"),
            "qualitySettingsTemplate", View("QualitySettings"),
            "creditsTemplate", View("Credits"),
            "howToPlayCanvas", howToPlay,
            "audioMixer", mixer,
            "saveData", Get<SaveData>(menu),
            "audioManager", Get<AudioManager>(menu),
            "ac", new[] { Clip("MenuClick", 0.2f), Clip("MenuChange", 0.2f) });
    }
}
