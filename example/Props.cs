// The small world behaviours: the dungeon's fittings and extra props, the pod's glitch volume and
// the map screen's raycaster.
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.VFX;

public static partial class Scenes
{
    /// <summary>
    /// The start room's sign, banner and hologram, the end room's doors, props that change after
    /// generation, and the start room's fittings that need the player, enabled after generation.
    /// </summary>
    private static void DungeonProps(GeneratorV2 generator, TileSet set)
    {
        // The sign and banner are placed in the start room's local space, 9.6 back from its
        // centre.
        Obj(set.StartingRoom, "Sign", typeof(MeshRenderer), typeof(spin)).transform.localPosition = new Vector3(-4f, 2.5f, -9.6f);
        Obj(set.StartingRoom, "Banner", typeof(SkinnedMeshRenderer), typeof(Cloth), typeof(findplayer)).transform.localPosition = new Vector3(4f, 1.5f, -9.6f);
        GameObject hologram = Obj(set.StartingRoom, "Hologram", typeof(VisualEffect), typeof(ChangeSimulationSpeed));
        hologram.transform.localPosition = new Vector3(-4f, 1f, 0f);
        Get<ChangeSimulationSpeed>(hologram).simulationScale = 0.5f;
        GameObject doors = Obj(set.EndRoom, "EndDoors", typeof(Animator), typeof(EndDoors));
        // A 3 high trigger with its floor at the doors' base, centred two Tile lengths along z.
        Box(doors, new Vector3(10f, 3f, 10f), new Vector3(0f, 1.5f, 2f * Tile), true);

        GameObject barrel = FreeProp("Barrel", typeof(PropRandomizeRotation), typeof(CenterofMass2), typeof(resizeColliderPostGeneration));
        // This overrides the unit box FreeProp made: 1.6 wide during generation, then 0.8 once
        // resizeColliderPostGeneration runs.
        Get<BoxCollider>(barrel).size = new Vector3(1.6f, 1f, 1.6f);
        Wire(Get<PropRandomizeRotation>(barrel), "maxRotation", 45f);
        Wire(Get<resizeColliderPostGeneration>(barrel), "PostGenerationSize", new Vector3(0.8f, 1f, 0.8f));
        Get<CenterofMass2>(barrel).com2 = new Vector3(0f, 0.2f, 0f);
        GameObject cart = FreeProp("Cart", typeof(CenterOfMass));
        GameObject mass = Obj(cart, "CenterOfMass");
        mass.transform.localPosition = new Vector3(0f, 0.3f, 0.2f);
        Get<CenterOfMass>(cart).com_transform = mass.transform;
        GameObject terminal = WallProp("Terminal");
        // The terminal's CollisionList and Rigidbody are handed over for removal after generation.
        terminal.AddComponent<removeComponentsPostGeneration>().components = new Component[] { Get<CollisionList>(terminal), Get<Rigidbody>(terminal) };
        // The arrays are rebuilt with the new props added at the end, keeping the existing entries
        // and their order.
        set.GenericProps = set.GenericProps.Append(barrel).Append(cart).ToArray();
        set.GenericWallProps = set.GenericWallProps.Append(terminal).ToArray();

        // A scene root, so the fittings' positions below are world positions.
        GameObject fittings = Obj("StartRoomFittings");
        GameObject eye = Obj(fittings, "Eye", typeof(SkinnedMeshRenderer), typeof(EyeBlink), typeof(EyeSpinning));
        eye.transform.position = new Vector3(0f, 2.5f, -9.4f);
        Get<SkinnedMeshRenderer>(eye).sharedMesh = Asset<Mesh>("Eye");
        Wire(Get<EyeBlink>(eye), "blinkSpeed", 10f, "randomness", 5f);
        Get<EyeSpinning>(eye).rotation = new Vector3(0f, 180f, 0f);
        GameObject fan = Obj(fittings, "Fan", typeof(MeshRenderer), typeof(FanRotate));
        fan.transform.position = new Vector3(0f, 3.5f, -4f);
        Wire(Get<FanRotate>(fan), "y", true, "speedMultiplier", 6f, "speedRandomizer", 20f);
        GameObject steam = Obj(fittings, "Steam", typeof(VisualEffect), typeof(AutoDestroy));
        steam.transform.position = new Vector3(4f, 0f, -8f);
        Wire(Get<AutoDestroy>(steam), "seconds", 5f);
        // Built inactive and appended to the generator's list, keeping earlier entries, so these
        // behaviours start only once generation ends.
        fittings.SetActive(false);
        Host.Set(generator, "enableAfterGeneration", Host.Get<GameObject[]>(generator, "enableAfterGeneration").Append(fittings).ToArray());
    }

    private static GameObject FreeProp(string name, params System.Type[] parts)
    {
        // The base components come first, then the extras.
        GameObject prop = Prefab(name, new[] { typeof(MeshRenderer), typeof(Rigidbody), typeof(CollisionList), typeof(DynamicProp) }.Concat(parts).ToArray());
        prop.tag = "prop";
        // A unit box centred 0.5 up, so its bottom sits at the prop's pivot.
        Box(prop, Vector3.one, new Vector3(0f, 0.5f, 0f));
        return prop;
    }

    /// <summary>
    /// The pod's glitch volume, and the screen's raycaster handing hits on its face to the map
    /// canvas through the render texture of the map's camera.
    /// </summary>
    private static void PodProps(GameObject screen, GameObject mapCanvas)
    {
        GameObject glitch = Obj("GlitchVolume", typeof(Volume), typeof(AudioSource), typeof(GlitchControl));
        Get<AudioSource>(glitch).clip = Clip("Glitch", 2f);
        GameObject camera = Obj("MapCamera", typeof(Camera));
        // The map renders to 1024 by 512 with a 24-bit depth buffer; the screen shows it on a
        // world-space canvas.
        Get<Camera>(camera).targetTexture = new RenderTexture(1024, 512, 24);
        screen.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        Wire(screen.AddComponent<MapScreen>(), "screenCamera", Get<Camera>(camera), "screenCaster", Get<GraphicRaycaster>(mapCanvas));
    }
}
