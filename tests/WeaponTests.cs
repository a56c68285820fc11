/*
 * Plays a started level with the survival inventory and checks equipping, reloading, firing and
 * the HUD. Begin adds a shotgun, a rifle and their ammo and takes the pistol; Equip right-clicks a
 * grid cell with the inventory open, and Reload presses R and waits out the reload. The other
 * helpers read model parts, HUD texts and icon alpha, the laser's point count and the clips
 * recorded since a given count. Each test steps time with Wait and compares magazines, reserve
 * ammo and HUD text.
 */
using System.Linq;
using RootMotion.Dynamics;
using TMPro;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.Hosting;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

public class WeaponTests : GameTest
{
    private const string Model = "Player(Clone)/Character/Model/";

    private static InventoryController Inv => Find<InventoryController>();

    private static PlayerShooting Shooting => Find<PlayerShooting>();

    private static GameObject Part(string path) => Host.Find(Model + path);

    private static string Hud(string path) => Host.Find("SurvivalInventory(Clone)/HUD/" + path).GetComponent<TextMeshProUGUI>().text;

    private static string Icon => Host.Find("SurvivalInventory(Clone)/HUD/WeaponShow").GetComponent<Image>().sprite.name;

    private static float Alpha(string icon) => Host.Find("SurvivalInventory(Clone)/HUD/WeaponShow/" + icon).GetComponent<Image>().color.a;

    /// <summary>
    /// 0 while the laser draws nothing and 2 once it draws its line.
    /// </summary>
    private static int Laser => Part("Hand/GunLaser").GetComponent<LineRenderer>().positionCount;

    /// <summary>
    /// Joins, with single spaces, the clips recorded after the first from sounds; pass a count
    /// taken before the action.
    /// </summary>
    private static string Played(int from) => string.Join(" ", Host.Sounds.Skip(from).Select(s => s.clip));

    /// <summary>
    /// A right click on the item at grid cell (x, 0) in the opened inventory.
    /// </summary>
    private static void Equip(int x)
    {
        Host.Key(KeyCode.Tab);
        Host.Enter(Host.Find("SurvivalInventory(Clone)/InventoryPanel/Grid"));
        // Cell x sits at 384 + 128·x pixels across, so 3 gives 768 and 7 gives 1280. The mouse is
        // then parked at 1700, 600, the same point Begin uses.
        Host.Mouse(384f + 128f * x, 836f);
        Host.Frame();
        Host.Click(1);
        Host.Mouse(1700f, 600f);
    }

    private static void Reload()
    {
        Host.Key(KeyCode.R);
        // 2.1 s covers a reload: the shots test finds the magazine still at 0 at 1.9 s and filled
        // at 2.1 s.
        Wait(2.1f);
    }

    /// <summary>
    /// The level with a shotgun at (3, 0), 12 heavy rounds, a rifle at (7, 0) and 40 medium rounds
    /// beside the starting pistol and light ammo; the player aims east at a wall and takes the
    /// pistol.
    /// </summary>
    private void Begin()
    {
        StartLevel();
        Wait(0.3f);
        Inv.AddItem(Inv.itemDataRefs[5], 1, false, false);
        Inv.AddItem(Inv.itemDataRefs[2], 12, false, false);
        Inv.AddItem(Inv.itemDataRefs[4], 1, false, false);
        Inv.AddItem(Inv.itemDataRefs[1], 40, false, false);
        Host.Mouse(1700f, 600f);
        Host.Key(KeyCode.Alpha1);
    }

    [Fact]
    public void EquippingSwapsOnTimeKeepsEachMagazineAndShowsTheWeapon()
    {
        Begin();
        RigControl rigs = Find<RigControl>();
        // The pistol swap from Begin is still running: F at 0.15 s finds currentRig at emptyRig,
        // which becomes pistolRig 0.1 s later. The pistol model shows 0.3 s after that with rig
        // weight and laser still off, and both come on 0.2 s later.
        Assert.True(Part("emptyRig").GetComponent<Rig>().weight < 1f);
        Wait(0.15f);
        Host.Key(KeyCode.F);
        Assert.Equal("emptyRig", Host.Get<Rig>(rigs, "currentRig").name);
        Wait(0.1f);
        Assert.Equal("pistolRig", Host.Get<Rig>(rigs, "currentRig").name);
        Assert.False(Part("Hand/Pistol").activeSelf);
        Wait(0.3f);
        Assert.True(Part("Hand/Pistol").activeSelf && !Part("Hand/GlowStick").activeSelf);
        Assert.Equal((0f, 0), (Part("pistolRig").GetComponent<Rig>().weight, Laser));
        Wait(0.2f);
        Assert.True(Part("pistolRig").GetComponent<Rig>().weight > 0f && Laser == 2);
        Assert.Equal("GlowStick slot", Icon);
        Wait(0.1f);
        Assert.Equal(("Pistol slot", "0/30"), (Icon, Hud("Ammo0")));

        // The first right-click on the shotgun during the reload leaves the pistol equipped with
        // 12 loaded; the second one swaps to the shotgun.
        Host.Key(KeyCode.R);
        Equip(3);
        Host.Key(KeyCode.Tab);
        Wait(2.1f);
        Assert.Equal(("Pistol", 12), (Inv.equippedGun.name, Shooting.currentInMagazine));
        Equip(3);
        Wait(1f);
        Assert.True(Part("Hand/Shotgun").activeSelf && !Part("Hand/Pistol").activeSelf);
        // With the shotgun out, Ammo0 shows the light reserve 18 and Ammo2 shows 0 of 12 heavy.
        // Returning to the pistol finds its 12 rounds kept.
        Assert.Equal(("Shotgun slot", "18", "0/12"), (Icon, Hud("Ammo0"), Hud("Ammo2")));
        Host.Key(KeyCode.Alpha1);
        Wait(1f);
        Assert.Equal((12, "12/18"), (Shooting.currentInMagazine, Hud("Ammo0")));
        Host.Key(KeyCode.G);
        Wait(1f);
        Assert.True(Part("Hand/GravityGun").activeSelf);
        Assert.Equal(("GravityGun slot", 1f, 100f / 255f), (Icon, Alpha("G"), Alpha("F")));
        Host.Key(KeyCode.F);
        Wait(1f);
        Assert.True(Part("Hand/GlowStick").activeSelf);
        Assert.Equal(("GlowStick slot", 1f, "18"), (Icon, Alpha("F"), Hud("Ammo0")));
        // 12 for the pistol and 0 for the two guns that were never reloaded.
        Assert.Equal(new[] { 12, 0, 0 }, Find<ChangeWeapon>().savedMagazines);
        NoErrors();
    }

    [Fact]
    public void ShotsHitDamageBleedAndEmptyTheMagazine()
    {
        Begin();
        Wait(1f);
        Transform player = Find<PlayerMovement>().transform;
        // The enemy stands 4.8 units ahead, and a reload moves 12 of the 30 light rounds into the
        // magazine, leaving 18.
        GameObject enemy = Object.Instantiate(Find<GeneratorV2>().GetTileSet().Enemies[0], player.position + player.forward * 4.8f, player.rotation);
        Entity entity = enemy.GetComponent<Entity>();
        Host.Key(KeyCode.R);
        Wait(1.9f);
        Assert.Equal(0, Shooting.currentInMagazine);
        Wait(0.2f);
        Assert.Equal((12, 18, "12/18"), (Shooting.currentInMagazine, Inv.lightAmmoInInv, Hud("Ammo0")));

        int heard = Host.Sounds.Count();
        Vector3 rest = Camera.main.transform.localPosition;
        // One shot kicks the camera, which is back at rest 0.3 s later. A body shot leaves 80 hp,
        // and a head shot takes 50 more and plays Headshot.
        Host.Click();
        Assert.NotEqual(rest, Camera.main.transform.localPosition);
        Assert.Equal((11, 80f), (Shooting.currentInMagazine, entity.hp));
        Assert.Equal("BulletHole(Clone)", enemy.transform.Find("PuppetMaster/Pelvis").GetChild(0).name);
        Assert.Matches("^PistolShot[01] FleshHit[01]$", Played(heard));
        Wait(0.3f);
        Assert.Equal(rest, Camera.main.transform.localPosition);
        Part("AimTarget").transform.position = enemy.transform.Find("PuppetMaster/Head").position;
        Host.Click();
        Assert.Equal(30f, entity.hp);
        Assert.Contains("Headshot", Played(heard));
        Wait(0.3f);
        Host.Click();
        Assert.Equal(PuppetMaster.State.Dead, enemy.GetComponentInChildren<PuppetMaster>().state);
        Assert.Contains("EnemyDeath", Played(heard));
        // Three hits plus nine more shots use all 12 rounds; NoAmmo stays false until after the
        // last one.
        for (int i = 0; i < 9; i++)
        {
            Assert.False(Part("Hand/Pistol").GetComponent<Animator>().GetBool("NoAmmo"));
            Wait(0.3f);
            Host.Click();
        }
        Assert.True(Part("Hand/Pistol").GetComponent<Animator>().GetBool("NoAmmo"));
        Assert.Contains(" BloodFlow ", Played(heard));
        // Each of the 12 shots leaves a blood decal parented to a LitWall object, and a further
        // click plays only Empty.
        Assert.Equal(12, Object.FindObjectsOfType<DecalProjector>().Count(d => d.name == "BloodSplatter(Clone)" && d.transform.parent.name.StartsWith("LitWall")));
        heard = Host.Sounds.Count();
        Wait(0.3f);
        Host.Click();
        Assert.Equal("Empty", Played(heard));
        NoErrors();
    }

    [Theory]
    [InlineData(30, 10, 5, 12, 23, 2)]
    [InlineData(4, 3, 0, 7, 0, 0)]
    [InlineData(5, 30, 12, 12, 11, 1)]
    public void ReloadMovesWhatTheReserveHasAndRemovesThoseRounds(int first, int second, int shots, int magazine, int left, int stacks)
    {
        // first sets the starting light ammo by removing 30 - first, and second adds another
        // stack. For 30, 10: the reload takes 12 and leaves 28, five shots leave 7 loaded, and a
        // second reload moves 5, giving 12 with 23 left over 2 stacks.
        StartLevel();
        Wait(0.3f);
        Inv.RemoveMultipleItems(Inv.itemDataRefs[0], 30 - first);
        Inv.AddItem(Inv.itemDataRefs[0], second, false, false);
        Host.Key(KeyCode.Alpha1);
        Wait(1f);
        Reload();
        for (int i = 0; i < shots; i++)
        {
            Host.Click();
            Wait(0.25f);
        }
        Reload();
        Assert.Equal((magazine, left, magazine + "/" + left), (Shooting.currentInMagazine, Inv.lightAmmoInInv, Hud("Ammo0")));
        Assert.Equal(stacks, Inv.allItems.Count(i => i.itemData == Inv.itemDataRefs[0]));
        NoErrors();
    }

    [Fact]
    public void EachGunKeepsItsMagazineAndFiresAsItIsBuilt()
    {
        Begin();
        Wait(1f);
        Reload();
        Host.Click();
        Equip(7);
        Wait(1f);
        Reload();
        int heard = Host.Sounds.Count();
        Host.MouseDown();
        Wait(0.5f);
        Host.MouseUp();
        // Holding the button for 0.5 s with the rifle fires exactly 5 shots.
        Assert.Equal(5, Host.Sounds.Skip(heard).Count(s => s.clip.StartsWith("AssaultRifleShot")));
        Equip(3);
        Wait(1f);
        Reload();
        // BloodFlow objects found after this count are taken as the shotgun's new holes: eight
        // pellets, each 1 to 14.2 degrees off the laser-to-aim line.
        int holes = Object.FindObjectsOfType<BloodFlow>().Length;
        Host.Click();
        Transform laser = Part("Hand/GunLaser").transform;
        Vector3 aim = Part("AimTarget").transform.position - laser.position;
        BloodFlow[] pellets = Object.FindObjectsOfType<BloodFlow>().Skip(holes).ToArray();
        Assert.Equal(8, pellets.Length);
        Assert.All(pellets, p => Assert.InRange(Vector3.Angle(aim, p.transform.position - laser.position), 1f, 14.2f));
        Host.Key(KeyCode.Alpha1);
        Wait(1f);
        // Pistol 11 after one shot, rifle 25 after five, shotgun 5 after one blast; the HUD shows
        // 11/18 with reserves of 10 and 6.
        Assert.Equal(new[] { 11, 25, 5 }, Find<ChangeWeapon>().savedMagazines);
        Assert.Equal((11, "11/18", "10", "6"), (Shooting.currentInMagazine, Hud("Ammo0"), Hud("Ammo1"), Hud("Ammo2")));
        NoErrors();
    }
}
