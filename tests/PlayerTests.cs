/*
 * Checks the player in a started level: walking, sprinting and falling, health limits and death,
 * the death lockout and return to the menu, puppet recovery after electrocution, and the pause
 * menu. Play starts the level, waits half a second and stores the PlayerHealth it finds, which
 * each test then drives directly. Played searches every recorded sound by clip name, and Laser
 * finds the gun laser under the hand.
 */
using System.IO;
using System.Linq;
using RootMotion.Dynamics;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.Hosting;
using UnityEngine.UIElements;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// Set by Play and null until Play has run.
    /// </summary>
    private PlayerHealth health;

    private void Play()
    {
        StartLevel();
        Wait(0.5f);
        health = Find<PlayerHealth>();
    }

    /// <summary>
    /// Searches every sound recorded so far, so a clip heard earlier in the test still counts.
    /// </summary>
    private static bool Played(string clip) => Host.Sounds.Any(s => s.clip == clip);

    private static GameObject Laser => Host.Find("Player(Clone)/Character/Model/Hand/GunLaser");

    [Fact]
    public void PlayerWalksSprintsAndFalls()
    {
        Play();
        Transform player = health.transform;
        Vector3 start = player.position;
        Host.Hold(KeyCode.W);
        Wait(1f);
        // One second walking forward covers about 5 units along z, to one decimal place; a further
        // second with Shift held brings the total to 12 to 13.2.
        Assert.Equal(5f, player.position.z - start.z, 1);

        Host.Hold(KeyCode.LeftShift);
        Wait(1f);
        Assert.InRange(player.position.z - start.z, 12f, 13.2f);
        // While sprinting, the laser is off and the aim rig weight is 0. Half a second after the
        // keys are released, aiming is enabled again with the laser on and rig weight 1.
        Assert.False(Laser.activeSelf);
        Assert.Equal(0f, Host.Find("Player(Clone)/Character/Model/aimRig").GetComponent<Rig>().weight, 3);
        Host.Release(KeyCode.LeftShift);
        Host.Release(KeyCode.W);
        Wait(0.5f);
        Assert.True(health.GetComponent<AimRotation>().enabled);
        Assert.True(Laser.activeSelf);
        Assert.Equal(1f, Host.Find("Player(Clone)/Character/Model/aimRig").GetComponent<Rig>().weight);

        // Lifting the player 3 units and waiting 0.1 s must lower y, so gravity acts on the
        // character.
        player.position += Vector3.up * 3f;
        float y = player.position.y;
        Wait(0.1f);
        Assert.True(player.position.y < y);

        // One second after 50 is removed, the gravity gun power reads 51 to the nearest whole
        // number.
        health.RemoveGravityGunPower(50f);
        Wait(1f);
        Assert.Equal(51f, health.GetGravityGunPower(), 0);
        NoErrors();
    }

    [Fact]
    public void HealthClampsAndDeathComesAtZero()
    {
        Play();
        // 19 damage plays a normal hurt clip and not BigHurt, and 20 more plays BigHurt. Healing
        // 90 after losing 39 reads exactly 100, so health is capped.
        health.RemoveHealth(19);
        Assert.True(Played("Hurt0") || Played("Hurt1"));
        Assert.False(Played("BigHurt"));
        health.RemoveHealth(20);
        Assert.True(Played("BigHurt"));
        health.AddHealth(90);
        Assert.Equal(100, health.GetHealth());
        Assert.True(Played("Heal"));

        // From 100, losing 99 leaves 1 with the puppet alive. Losing 5 more would give -4, but
        // health reads 0 and the puppet is dead.
        health.RemoveHealth(99);
        Assert.Equal(1, health.GetHealth());
        Assert.Equal(PuppetMaster.State.Alive, Find<PuppetMaster>().state);
        health.RemoveHealth(5);
        Assert.Equal(0, health.GetHealth());
        Assert.Equal(PuppetMaster.State.Dead, Find<PuppetMaster>().state);
    }

    [Fact]
    public void DeathLocksThePlayerShowsTheDeathScreenAndReturnsToTheMenu()
    {
        Play();
        // These save files are written so the checks after death can show that both are deleted.
        File.WriteAllText(SavePath("EPSaveFile"), "map");
        File.WriteAllText(SavePath("InvSaveFile"), "items");
        // Tab opens the inventory first, so the checks below show that death closes it and blocks
        // interaction.
        Host.Key(KeyCode.Tab);
        health.RemoveHealth(100);

        PuppetMaster puppet = Find<PuppetMaster>();
        Assert.Equal(PuppetMaster.State.Dead, puppet.state);
        Assert.False(puppet.angularLimits);
        Assert.False(Find<RigControl>().enabled);
        Assert.False(Find<GunLaser>().enabled);
        Assert.False(Find<ChangeWeapon>().enabled);
        Assert.False(Find<PlayerMovement>().enabled);
        Wait(1f);
        Assert.False(Find<PlayerMovement>().enabled);
        InventoryController inventory = Find<InventoryController>();
        Assert.False(inventory.canInteract);
        Assert.False(inventory.isActive);
        Assert.False(File.Exists(SavePath("EPSaveFile")));
        Assert.False(File.Exists(SavePath("InvSaveFile")));
        Assert.True(Host.Find("DeathScreen(Clone)/Fade/TextBack/Text").GetComponent<TMPro.TextMeshProUGUI>().color.a > 0.5f);
        // Escape during death must not pause the game, and 3.1 s later the menu scene is active.
        Host.Key(KeyCode.Escape);
        Assert.False(Find<PauseMenu>().isPaused);
        Wait(3.1f);
        Assert.Equal("MainMenu_Puppet", ActiveScene);
    }

    [Fact]
    public void PuppetRecoversItsPinsAndElectrocutionWearsOff()
    {
        Play();
        PuppetMaster puppet = Find<PuppetMaster>();
        PuppetMasterFunctions functions = Find<PuppetMasterFunctions>();
        Renderer body = Host.Find("Player(Clone)/Character/Model/Body").GetComponent<Renderer>();
        int materials = body.materials.Length;
        // Freezing, zeroing the pin weight and electrocuting twice add only one material to the
        // body before UnFreeze(1f).
        puppet.Freeze();
        puppet.pinWeight = 0f;
        functions.ApplyElectricution();
        functions.ApplyElectricution();
        Assert.Equal(materials + 1, body.materials.Length);
        functions.UnFreeze(1f);

        // Just past one second the puppet is alive but its pins are still 0. After 1.5 s more the
        // pin weight has risen to 0.906 with rig control still off and internal collisions on, and
        // half a second later the extra material is gone.
        Wait(1.05f);
        Assert.Equal(PuppetMaster.State.Alive, puppet.state);
        Assert.Equal(0f, puppet.pinWeight);
        Wait(1.5f);
        Assert.Equal(0.906f, puppet.pinWeight, 3);
        Assert.False(Find<RigControl>().enabled);
        Assert.True(puppet.internalCollisions);
        Wait(0.5f);
        Assert.Equal(materials, body.materials.Length);
    }

    [Fact]
    public void PauseMenuInTheDungeon()
    {
        Play();
        InventoryController inventory = Find<InventoryController>();
        // The inventory is opened before pausing, so the checks show that Escape closes it, stops
        // time and locks interaction.
        Host.Key(KeyCode.Tab);
        Assert.True(inventory.isActive);
        Host.Key(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Find<PauseMenu>().isPaused);
        Assert.False(inventory.canInteract);
        Assert.False(inventory.isActive);
        Host.Frame();
        Assert.False(Find<PlayerMovement>().enabled);
        Assert.True(Host.ClickUi("SettingsButton"));
        Assert.True(Host.ClickUi("VolumeSettings"));
        // The music slider is set to -10, and after resume SoundData.json holds musicVolume -10.
        Host.SetUi("MusicSlider", "-10");
        Host.ClickUi("Back");
        Host.ClickUi("BackButton");
        Assert.True(Host.ClickUi("ResumeButton"));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(inventory.canInteract);
        Assert.Contains("\"musicVolume\":-10", File.ReadAllText(SavePath("SoundData.json")));

        // Answering No at the main-menu prompt returns to the pause buttons. Answering Yes after a
        // save is written deletes it, writes mapCompletion 0 and loads the menu within one frame.
        Host.Key(KeyCode.Escape);
        Host.ClickUi("MainMenuButton");
        Assert.NotNull(Host.ShownElement<Button>("YesButton"));
        Host.ClickUi("NoButton");
        Assert.NotNull(Host.ShownElement<Button>("ResumeButton"));
        File.WriteAllText(SavePath("EPSaveFile"), "map");
        Host.ClickUi("MainMenuButton");
        Host.ClickUi("YesButton");
        Host.Frame();
        Assert.False(File.Exists(SavePath("EPSaveFile")));
        Assert.Contains("\"mapCompletion\":0", File.ReadAllText(SavePath("CompletionCheck.json")));
        Assert.Equal("MainMenu_Puppet", ActiveScene);
    }
}
