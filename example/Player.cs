// The prefabs PlayerSpawn puts into the dungeon scenes: the player with its weapons, the camera,
// the survival inventory with the HUD, and the death screen.
using RootMotion.Dynamics;
using TMPro;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.UI;
using UnityEngine.VFX;

public static partial class Scenes
{
    /// <summary>
    /// The player. With rootController (the Inventory(test) scene) the CharacterController sits on
    /// the root, which is what slot-inventory pickups compare against.
    /// </summary>
    internal static GameObject PlayerPrefab(ChangeWeapon.InventorySystem system, bool rootController)
    {
        // The root carries only PuppetMasterFunctions, and the rest of the player is built under
        // the Character child.
        GameObject root = Prefab("Player", typeof(PuppetMasterFunctions));
        GameObject character = Obj(root, "Character", typeof(AudioSource), typeof(PlayerSounds), typeof(PlayerHealth), typeof(TransformVelocity), typeof(AimRotation), typeof(PlayerMovement), typeof(CapsuleCollider));
        character.tag = "Player";
        // rootController chooses which object gets the CharacterController. Its radius of 0.4
        // matches the trigger capsule below.
        CharacterController controller = (rootController ? root : character).AddComponent<CharacterController>();
        controller.radius = 0.4f;
        // The fields are given by their serialized m_ names. The capsule is a trigger of radius
        // 0.4 centred one unit up.
        Wire(Get<CapsuleCollider>(character), "m_Center", new Vector3(0f, 1f, 0f), "m_IsTrigger", true, "m_Radius", 0.4f);
        Wire(Get<PlayerSounds>(character), "footSteps", Clips("Footstep", 2, 0.3f), "playerDamageSounds", Clips("Hurt", 2, 0.4f),
            "playerBigDamageSound", Clip("BigHurt", 0.6f), "healSound", Clip("Heal", 0.5f));

        // Model holds the animator and the weapon-switching, shooting and rig scripts, and the
        // hand, rigs and aim target hang under it.
        GameObject model = Obj(character, "Model", typeof(Animator), typeof(AudioSource), typeof(ChangeWeapon), typeof(PlayerShooting), typeof(RigControl));
        GameObject body = Obj(model, "Body", typeof(SkinnedMeshRenderer));
        Wire(Get<PuppetMasterFunctions>(root), "baseMesh", Get<SkinnedMeshRenderer>(body), "electricMaterial", Asset<Material>("Electric"));
        Obj(model, "DropPos").tag = "DropPos";
        // DropPos is found again by name to place it half a unit up and one and a half units in
        // front of the model.
        model.transform.Find("DropPos").localPosition = new Vector3(0f, 0.5f, 1.5f);
        GameObject aim = Obj(model, "AimTarget");
        // The aim target is ten units ahead, at the same 1.4 height as the hand.
        aim.transform.localPosition = new Vector3(0f, 1.4f, 10f);

        // Each name here is both a RigControl field and the name of its child, and the loop pairs
        // them one by one.
        string[] rigs = { "pistolRig", "assaultRifleRig", "shotgunRig", "itemRig", "emptyRig", "gravityGunRig", "aimRig" };
        RigControl rigControl = Get<RigControl>(model);
        foreach (string rig in rigs)
        {
            Wire(rigControl, rig, Obj(model, rig, typeof(Rig)).GetComponent<Rig>());
        }
        // The rig is looked up by name after the loop so that currentRig starts as the empty rig.
        Wire(rigControl, "currentRig", Get<Rig>(model.transform.Find("emptyRig").gameObject));

        GameObject hand = Obj(model, "Hand");
        // The hand is 0.3 to the right, 1.4 up and 0.5 forward of the model.
        hand.transform.localPosition = new Vector3(0.3f, 1.4f, 0.5f);
        GameObject laser = Obj(hand, "GunLaser", typeof(LineRenderer), typeof(GunLaser));
        laser.transform.localPosition = new Vector3(0f, 0f, 0.4f);
        GameObject light = Obj(hand, "PointLight", typeof(Light));
        // The order Pistol, Rifle, Shotgun is the order of the inScenePistol, inSceneAssaultRifle
        // and inSceneShotgun entries wired below.
        GameObject[] guns = { Gun(hand, "Pistol"), Gun(hand, "Rifle"), Gun(hand, "Shotgun") };
        GameObject glowStick = Obj(hand, "GlowStick");
        // Like the guns, the grenade models and the gravity gun built by the helpers, the glow
        // stick starts inactive. Only the laser and the light start active on the hand.
        glowStick.SetActive(false);
        GameObject gravityGun = GravityGun(hand);
        GameObject[] grenadeModels = { Model(hand, "GrenadeFrag"), Model(hand, "GrenadeSticky"), Model(hand, "KnockbackGrenade"), Model(hand, "StunGrenade") };
        // The in-hand models and the catalog prefabs follow the same order: frag, sticky,
        // knockback, stun.
        GameObject[] grenades = { catalog.FragGrenade, catalog.StickyGrenade, catalog.KnockbackGrenade, catalog.StunGrenade };

        GameObject thrower = Obj(hand, "GrenadeHand", typeof(GrenadeThrowing));
        GameObject release = Obj(thrower, "ReleasePoint", typeof(LineRenderer));
        // A rotation of -30 about x pitches the release point 30 degrees upward from the hand's
        // forward.
        release.transform.localRotation = Quaternion.Euler(-30f, 0f, 0f);
        // The thrower starts with the frag prefab and is given the first two grenade prefabs as
        // its list.
        Wire(Get<GrenadeThrowing>(thrower), "releasePosition", release.transform, "grenadePrefab", grenades[0], "grenadePrefabs", new[] { grenades[0], grenades[1] });

        // ChangeWeapon gets the inventory system chosen by the caller, the catalog prefabs and
        // every in-hand object.
        Wire(Get<ChangeWeapon>(model), "inventorySystem", system, "grenades", grenades, "inSceneGrenades", new System.Collections.Generic.List<GameObject>(grenadeModels),
            "pistol", catalog.PistolGun, "assaultRifle", catalog.RifleGun, "shotgun", catalog.ShotgunGun,
            "inScenePistol", guns[0], "inSceneAssaultRifle", guns[1], "inSceneShotgun", guns[2], "inSceneGravityGun", gravityGun, "inSceneGlowStick", glowStick);
        // Impact builds three profiles, Default, Flesh and Glass, each with its own hit sounds and
        // sparks.
        ImpactSounds[] profiles = { Impact("Default"), Impact("Flesh"), Impact("Glass") };
        GameObject splatter = Prefab("BloodSplatter", typeof(UnityEngine.Rendering.Universal.DecalProjector));
        // The shooting script starts on the catalog pistol, the same weapon as the inScenePistol
        // model.
        Wire(Get<PlayerShooting>(model), "currentWeapon", catalog.PistolGun, "pistolReloadSound", Clip("Reload", 1f), "noAmmoSound", Clip("Empty", 0.2f),
            "bulletHole", BulletHole(), "impactProfiles", profiles, "bloodSplatter", new[] { splatter }, "pointLight", Get<Light>(light), "aimTarget", aim.transform);

        GameObject puppet = Obj(character, "PuppetMaster", typeof(PuppetMaster));
        // The pelvis stands in as the player's physical body under PuppetMaster, with its own tag
        // and flesh impact material.
        GameObject pelvis = Obj(puppet, "Pelvis", typeof(Rigidbody), typeof(ImpactMaterial));
        pelvis.tag = "PlayerPuppet";
        pelvis.transform.localPosition = new Vector3(0f, 1f, 0f);
        // A kinematic body is moved only by its transform, not pushed by physics.
        Get<Rigidbody>(pelvis).isKinematic = true;
        Get<ImpactMaterial>(pelvis).material = ObjectMaterial.Flesh;
        // The 0.4 by 0.5 by 0.3 box sits at the pelvis, one unit up, the same height as the
        // capsule's centre.
        Box(pelvis, new Vector3(0.4f, 0.5f, 0.3f), Vector3.zero);
        return root;
    }

    private static GameObject Gun(GameObject hand, string name)
    {
        // Each gun gets an Animator, GunActions and a MuzzleFlash effect child, and is hidden
        // until it is switched in.
        GameObject gun = Obj(hand, name, typeof(Animator), typeof(GunActions));
        Obj(gun, "MuzzleFlash", typeof(VisualEffect));
        gun.SetActive(false);
        return gun;
    }

    private static GameObject Model(GameObject hand, string name)
    {
        GameObject model = Obj(hand, name, typeof(MeshRenderer), typeof(GrenadeAnimationSound));
        // Every grenade model gets its own short beep clip.
        Wire(Get<GrenadeAnimationSound>(model), "beepSound", Clip("Beep", 0.2f));
        model.SetActive(false);
        return model;
    }

    private static GameObject GravityGun(GameObject hand)
    {
        GameObject gun = Obj(hand, "GravityGun", typeof(LineRenderer), typeof(AudioSource), typeof(GravityGun));
        GameObject start = Obj(gun, "BeamStart");
        start.transform.localPosition = new Vector3(0f, 0f, 0.5f);
        // The beam starts half a unit in front of the gun. The wall mask holds only layer 0,
        // Unity's Default layer.
        Wire(Get<GravityGun>(gun), "beamStart", start.transform, "beamEnd", start.transform, "outlineMaterial", Asset<Material>("Outline"),
            "wallMask", (LayerMask)(1 << 0), "clips", new[] { Clip("GravityOn", 0.3f), Clip("GravityOff", 0.3f) });
        gun.SetActive(false);
        return gun;
    }

    private static ImpactSounds Impact(string name)
    {
        // The name builds all three asset names, so "Flesh" gives FleshImpact, FleshHit and
        // FleshSparks.
        ImpactSounds profile = Asset<ImpactSounds>(name + "Impact");
        profile.sounds = Clips(name + "Hit", 2, 0.3f);
        profile.VFX = Prefab(name + "Sparks", typeof(AutoDestroy));
        // The sparks prefab is wired to be destroyed after one second.
        Wire(Get<AutoDestroy>(profile.VFX), "seconds", 1f);
        return profile;
    }

    private static GameObject BulletHole()
    {
        GameObject hole = Prefab("BulletHole", typeof(AudioSource), typeof(BloodFlow));
        GameObject flow = Obj(hole, "BloodFlow", typeof(VisualEffect));
        GameObject mega = Obj(hole, "MegaFlow", typeof(VisualEffect));
        // The hole's BloodFlow gets both effect children and the hole's own AudioSource, with a 2
        // s and a 10 s flow sound.
        Wire(Get<BloodFlow>(hole), "bloodflow", Get<VisualEffect>(flow), "megaflow", Get<VisualEffect>(mega), "aud", Get<AudioSource>(hole),
            "bloodFlowSound", Clip("BloodFlow", 2f), "megaBloodFlowSound", Clip("MegaBloodFlow", 10f));
        return hole;
    }

    /// <summary>
    /// The camera rig PlayerSpawn puts at the spawn point: the main camera looks down on the player
    /// and renders to a 960 by 540 target, as the aiming scripts' halved pointer expects.
    /// </summary>
    internal static GameObject CameraPrefab()
    {
        GameObject rig = Prefab("CameraRig");
        GameObject cam = Obj(rig, "MainCamera", typeof(Camera), typeof(CameraEffects));
        cam.tag = "MainCamera";
        // The camera is 12 up and 8 back. atan(12/8) is about 56 degrees, so the 55-degree pitch
        // aims close to the rig's origin.
        cam.transform.localPosition = new Vector3(0f, 12f, -8f);
        cam.transform.localRotation = Quaternion.Euler(55f, 0f, 0f);
        // The render texture is 960 by 540 with a 24-bit depth buffer.
        Get<Camera>(cam).targetTexture = new RenderTexture(960, 540, 24);
        return rig;
    }

    internal static GameObject DeathScreenPrefab()
    {
        GameObject screen = Prefab("DeathScreen", typeof(RectTransform), typeof(Canvas), typeof(DeathScreenFade));
        Wire(Get<DeathScreenFade>(screen), "speed", 1f);
        // The fade covers the full 1920 by 1080 screen and starts fully transparent black.
        GameObject fade = Ui(screen, "Fade", 960f, 540f, 1920f, 1080f, typeof(Image));
        Get<Image>(fade).color = new Color(0f, 0f, 0f, 0f);
        GameObject back = Ui(fade, "TextBack", 960f, 540f, 800f, 200f, typeof(Image));
        GameObject text = Ui(back, "Text", 960f, 540f, 800f, 200f, typeof(TextMeshProUGUI), typeof(DeathTexts));
        // DeathTexts gets three lines to show.
        Get<DeathTexts>(text).text = new System.Collections.Generic.List<string> { "You died.", "The station keeps you.", "Lights out." };
        return screen;
    }

    /// <summary>
    /// The survival inventory: the grid, the item prefab, highlight, info text, hotbar and HUD
    /// beside InventoryController, and the save manager with its item references.
    /// </summary>
    internal static GameObject InventoryPrefab(bool spawnWithWeapon)
    {
        // Every inventory script sits on this one root, so each can be found from the same object.
        GameObject inv = Prefab("SurvivalInventory", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster), typeof(InventoryHighlight), typeof(InventoryController), typeof(HUDValues), typeof(InvSaveManager));
        // 960 by 540 is the centre of the 1920 by 1080 canvas the next line sizes.
        inv.transform.position = new Vector3(960f, 540f, 0f);
        ((RectTransform)inv.transform).sizeDelta = new Vector2(1920f, 1080f);
        InventoryController controller = Get<InventoryController>(inv);

        GameObject panel = Ui(inv, "InventoryPanel", 960f, 600f, 1400f, 760f, typeof(Image));
        GameObject grid = Ui(panel, "Grid", 320f, 900f, 1280f, 640f, typeof(Image), typeof(ItemGrid), typeof(GridInteract));
        ((RectTransform)grid.transform).pivot = new Vector2(0f, 1f);
        GameObject keyInfo = Ui(inv, "KeyInfo", 1800f, 900f, 200f, 300f, typeof(Image));
        GameObject hud = Ui(inv, "HUD", 960f, 100f, 1920f, 200f);
        GameObject highlight = Ui(inv, "Highlight", 0f, 0f, 128f, 128f, typeof(Image));
        // The highlight starts inactive.
        highlight.SetActive(false);
        GameObject info = Ui(inv, "InfoText", 0f, 0f, 300f, 60f, typeof(Image), typeof(SetInfoText));
        Wire(Get<SetInfoText>(info), "objectText", Ui(info, "Text", 0f, 0f, 300f, 60f, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>(), "image", Get<Image>(info));
        GameObject prompt = Ui(inv, "PickUpPrompt", 0f, 0f, 200f, 60f, typeof(Image), typeof(AudioSource), typeof(PickUpPrompt));
        Get<AudioSource>(prompt).clip = Clip("PickUp", 0.3f);
        Ui(prompt, "Text", 0f, 0f, 200f, 60f, typeof(TextMeshProUGUI));
        // The crate-loot prompt is added to this same canvas.
        LootPromptObject(inv);

        GameObject hotbar = Ui(hud, "Hotbar", 960f, 80f, 400f, 128f, typeof(GridHotbar));
        System.Collections.Generic.List<TextMeshProUGUI> numbers = new System.Collections.Generic.List<TextMeshProUGUI>();
        System.Collections.Generic.List<Image> numberBacks = new System.Collections.Generic.List<Image>();
        System.Collections.Generic.List<Image> lights = new System.Collections.Generic.List<Image>();
        // The three slots are 130 apart from x 830, at 830, 960 and 1090, so the middle slot sits
        // at the screen's centre. Each count and its back sit 40 right and 40 lower.
        for (int i = 0; i < 3; i++)
        {
            GameObject slot = Ui(hotbar, "Slot" + i, 830f + 130f * i, 80f, 128f, 128f, typeof(Image));
            numbers.Add(Ui(slot, "Count", 870f + 130f * i, 40f, 40f, 40f, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            numberBacks.Add(Ui(slot, "CountBack", 870f + 130f * i, 40f, 40f, 40f, typeof(Image)).GetComponent<Image>());
            lights.Add(Ui(slot, "Light", 830f + 130f * i, 80f, 128f, 128f, typeof(Image)).GetComponent<Image>());
        }
        Wire(Get<GridHotbar>(hotbar), "grid", grid.transform, "hotbarNumbers", numbers, "hotbarNumberBG", numberBacks, "hotbarLights", lights);

        Slider hp = Ui(hud, "Health", 200f, 150f, 300f, 30f, typeof(Slider)).GetComponent<Slider>();
        Slider grav = Ui(hud, "GravityPower", 200f, 100f, 300f, 30f, typeof(Slider)).GetComponent<Slider>();
        // Both health and gravity power read on a 0 to 100 scale.
        hp.maxValue = grav.maxValue = 100f;
        System.Collections.Generic.List<TextMeshProUGUI> ammoTexts = new System.Collections.Generic.List<TextMeshProUGUI>();
        System.Collections.Generic.List<GameObject> ammoHighlights = new System.Collections.Generic.List<GameObject>();
        // The three ammo texts and their highlights share positions at x 1600, 1700 and 1800.
        for (int i = 0; i < 3; i++)
        {
            ammoTexts.Add(Ui(hud, "Ammo" + i, 1600f + 100f * i, 60f, 90f, 40f, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            ammoHighlights.Add(Ui(hud, "AmmoHighlight" + i, 1600f + 100f * i, 60f, 90f, 40f, typeof(Image)));
        }
        GameObject show = Ui(hud, "WeaponShow", 1700f, 150f, 128f, 128f, typeof(Image), typeof(HUDWeaponShow));
        HUDWeaponShow weaponShow = Get<HUDWeaponShow>(show);
        weaponShow.F_icon = Ui(show, "F", 1650f, 200f, 40f, 40f, typeof(Image)).GetComponent<Image>();
        weaponShow.G_icon = Ui(show, "G", 1750f, 200f, 40f, 40f, typeof(Image)).GetComponent<Image>();
        System.Collections.Generic.List<Sprite> gunImages = new System.Collections.Generic.List<Sprite>();
        System.Collections.Generic.List<Sprite> lightImages = new System.Collections.Generic.List<Sprite>();
        System.Collections.Generic.List<Color32> lightColors = new System.Collections.Generic.List<Color32>();
        // Nine weapons fill three lists at matching indexes: a "<name> slot" sprite, a "<name>
        // light" sprite and the same teal light colour.
        foreach (string weapon in new[] { "GlowStick", "Pistol", "Rifle", "Shotgun", "GrenadeFrag", "GrenadeSticky", "KnockbackGrenade", "StunGrenade", "GravityGun" })
        {
            gunImages.Add(Asset<Sprite>(weapon + " slot"));
            lightImages.Add(Asset<Sprite>(weapon + " light"));
            lightColors.Add(new Color32(16, 149, 180, 255));
        }
        Wire(weaponShow, "invControl", controller, "slotImage", Get<Image>(show), "lightImage", Ui(show, "Light", 1700f, 150f, 128f, 128f, typeof(Image)).GetComponent<Image>(),
            "gunImages", gunImages, "lightImages", lightImages, "lightColors", lightColors);
        Wire(Get<HUDValues>(inv), "hpSlider", hp, "GravSlider", grav, "ammoInMagText", ammoTexts, "ammoHighlight", ammoHighlights, "weapon", weaponShow);

        Wire(Get<InventoryHighlight>(inv), "highlighter", (RectTransform)highlight.transform);
        // The save manager and the controller each get their own list built from catalog.All.
        Wire(Get<InvSaveManager>(inv), "invControl", controller, "itemDataReferences", new System.Collections.Generic.List<ItemData>(catalog.All));
        controller.spawnWithWeapon = spawnWithWeapon;
        controller.itemDataRefs = new System.Collections.Generic.List<ItemData>(catalog.All);
        // Only the panel, key info and HUD are listed as hideable. The highlight, info text and
        // prompts are not.
        Wire(controller, "saveMan", Get<InvSaveManager>(inv), "setInfoText", Get<SetInfoText>(info), "itemPrefab", ItemPrefab(), "canvasTransform", inv.transform,
            "invGrid", Get<ItemGrid>(grid), "hideableObjects", new System.Collections.Generic.List<GameObject> { panel, keyInfo, hud });
        return inv;
    }

    private static GameObject ItemPrefab()
    {
        GameObject item = Prefab("InventoryItem", typeof(RectTransform), typeof(Image), typeof(InventoryItem));
        InventoryItem inventoryItem = Get<InventoryItem>(item);
        // The item's light child starts hidden.
        GameObject light = Ui(item, "Light", 0f, 0f, 128f, 128f, typeof(Image));
        light.SetActive(false);
        // The stack count and its back sit at (40, -40). The equipped mark sits at (-40, 40), on
        // the opposite corner.
        inventoryItem.stackText = Ui(item, "StackText", 40f, -40f, 40f, 40f, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        inventoryItem.stackTextBG = Ui(item, "StackBack", 40f, -40f, 40f, 40f, typeof(Image)).GetComponent<Image>();
        inventoryItem.equippedSymbol = Ui(item, "Equipped", -40f, 40f, 30f, 30f, typeof(Image)).GetComponent<Image>();
        Wire(inventoryItem, "thisImage", Get<Image>(item), "imageLight", Get<Image>(light), "padding", 8f);
        return item;
    }
}
