/*
 * Plays grenade and gravity-gun scenarios in a generated level using the host's simulated input,
 * frames and clock, then checks positions, health, ragdoll state and sounds. Equip puts a grenade
 * kind into the inventory and selects it through the grid. Aim turns a world point into a mouse
 * position, and Throw clicks and returns the spawned projectile. Each test calls StartLevel first,
 * because Enemy and Equip look up the generator and inventory that it creates.
 */
using System.Linq;
using RootMotion.Dynamics;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

public class GrenadeTests : GameTest
{
    /// <summary>
    /// Path prefix of the player's hand, under which the grenade release point and the gravity gun
    /// are found.
    /// </summary>
    private const string Hand = "Player(Clone)/Character/Model/Hand/";

    /// <summary>
    /// Spawns a copy of the first enemy prefab of the current tile set, so a generated level must
    /// exist.
    /// </summary>
    private static GameObject Enemy(Vector3 at) => Object.Instantiate(Find<GeneratorV2>().GetTileSet().Enemies[0], at, Quaternion.identity);

    private static float Hp(GameObject enemy) => enemy.GetComponent<Entity>().hp;

    private static void Aim(Vector3 world)
    {
        // Viewport coordinates run from 0 to 1, so they are scaled to a pixel position on a 1920
        // by 1080 screen.
        Vector3 v = Camera.main.WorldToViewportPoint(world);
        Host.Mouse(v.x * 1920f, v.y * 1080f);
    }

    /// <summary>
    /// Adds two grenades to the inventory, equips them with a right click in the open grid and aims
    /// at the point until the swap is over.
    /// </summary>
    private static InventoryItem Equip(string grenade, Vector3 target)
    {
        InventoryController inventory = Find<InventoryController>();
        ItemData data = inventory.itemDataRefs.First(d => d.itemName == grenade);
        // Two are added so that one is left after Throw, which asserts a stack of 1.
        inventory.AddItem(data, 2, false, true);
        Host.Frame();
        InventoryItem item = inventory.allItems.First(i => i.itemData == data);
        GameObject grid = Host.Find("SurvivalInventory(Clone)/InventoryPanel/Grid");
        Host.Key(KeyCode.Tab);
        Host.Enter(grid);
        // Maps the item's grid cell to a pixel as the grid tests do: 128 pixels per cell from
        // (384, 836), with y growing downward.
        Host.Mouse(384f + 128f * item.onGridPositionX, 836f - 128f * item.onGridPositionY);
        Host.Frame();
        // A right click on the grid item equips it. The cursor then leaves the grid, and the 0.8
        // second wait covers the weapon swap.
        Host.Click(1);
        Host.Exit(grid);
        Aim(target);
        Wait(0.8f);
        return item;
    }

    private static GameObject Throw(InventoryItem item, string prefab)
    {
        Host.Click();
        // The stack count drops on the click itself, but the projectile exists only after the
        // quarter-second wait.
        Assert.Equal(1, item.GetItemsInStack());
        Assert.Null(Host.Find(prefab + "(Clone)"));
        Wait(0.25f);
        return Host.Find(prefab + "(Clone)");
    }

    [Fact]
    public void GrenadesFollowTheirLineAndBlastStunOrStick()
    {
        StartLevel();
        GameObject enemy = Enemy(new Vector3(2.5f, 0f, -1.5f));
        PuppetMaster puppet = enemy.GetComponentInChildren<PuppetMaster>();
        LineRenderer line = Host.Find(Hand + "GrenadeHand/ReleasePoint").GetComponent<LineRenderer>();
        InventoryItem frags = Equip("Frag grenade", new Vector3(0f, 0f, -1.5f));
        // The aim line is read before the throw: its first point is the release point and its last
        // point is on the ground at y 0.
        Vector3 start = line.GetPosition(0), end = line.GetPosition(line.positionCount - 1);
        Assert.InRange(line.positionCount, 3, 250);
        Assert.Equal(0f, end.y, 3);
        GameObject frag = Throw(frags, "FragGrenade");
        // The projectile starts within 0.05 of the line's start, and 2.1 seconds later it lies
        // within 0.6 of the line's end.
        Assert.True(Vector3.Distance(start, frag.transform.position) < 0.05f);
        Wait(2.1f);
        Assert.True(Vector3.Distance(end, frag.transform.position) < 0.6f);
        Assert.Contains(Host.Sounds, s => s.clip == "FragGrenadeBlast");
        // The frag blast hurts the enemy without killing it and drops its puppet's pin weight to
        // 0; 1.45 seconds later the pin weight reads 0.906.
        Assert.InRange(Hp(enemy), 1f, 99f);
        Assert.Equal(0f, puppet.pinWeight);
        Wait(1.45f);
        Assert.Equal(0.906f, puppet.pinWeight, 3);

        float hp = Hp(enemy);
        Renderer body = enemy.GetComponentInChildren<SkinnedMeshRenderer>();
        Throw(Equip("Stun grenade", new Vector3(0.5f, 0f, -1.5f)), "StunGrenade");
        Wait(2.1f);
        // The stun grenade deals exactly 20 damage, freezes the puppet and adds a second material;
        // three seconds later both effects are undone.
        Assert.Equal(hp - 20f, Hp(enemy));
        Assert.True(enemy.GetComponent<EnemyAI>().stunned);
        Assert.Equal((PuppetMaster.State.Frozen, 2), (puppet.state, body.materials.Length));
        Wait(3f);
        Assert.Equal((PuppetMaster.State.Alive, 1), (puppet.state, body.materials.Length));

        GameObject sticky = Throw(Equip("Sticky grenade", new Vector3(7f, 0f, -2f)), "StickyLaserGrenade");
        Wait(1f);
        LineRenderer beam = sticky.GetComponent<LineRenderer>();
        // The sticky grenade is parented to an object tagged wall, loses its Rigidbody and casts a
        // beam that ends at x -5.8.
        Assert.Equal("wall", sticky.transform.parent.tag);
        Assert.Null(sticky.GetComponent<Rigidbody>());
        Assert.Equal(-5.8f, beam.GetPosition(1).x, 2);
        Transform wall = sticky.transform.parent;
        // Lifting the wall 50 units carries its child grenade with it. With nothing in front, the
        // beam then ends 100 units along the grenade's forward axis.
        wall.position += Vector3.up * 50f;
        Wait(0.05f);
        Assert.True(Vector3.Distance(sticky.transform.position + sticky.transform.forward * 100f, beam.GetPosition(1)) < 0.01f);
        wall.position -= Vector3.up * 50f;
        Wait(0.05f);
        // An enemy placed at the grenade's z stands in the beam. Within 0.1 seconds the beam is
        // cleared and the enemy is hurt but alive.
        GameObject second = Enemy(new Vector3(3f, 0f, sticky.transform.position.z));
        Wait(0.1f);
        Assert.Equal(0, beam.positionCount);
        Assert.InRange(Hp(second), 1f, 99f);
        NoErrors();
    }

    [Theory]
    [InlineData(0, 1f, 4f, 76)]
    [InlineData(0, 2.5f, 40f, 85)]
    [InlineData(0, 4f, 76f, 94)]
    [InlineData(0, 6f, 100f, 100)]
    [InlineData(2, 2.5f, 90f, 98)]
    public void BlastDamageFallsWithDistanceDoubledOnEnemiesHalvedOnThePlayer(int kind, float distance, float enemyHp, int playerHealth)
    {
        StartLevel();
        // The enemy sits at z = -4 + 2d and the grenade at z = -4 + d, so they are d apart. For d
        // = 2.5 the grenade is at -1.5 and the enemy at 1.
        GameObject enemy = Enemy(new Vector3(0f, -1f, -4f + 2f * distance));
        GameObject grenade = Object.Instantiate(Find<ChangeWeapon>().grenades[kind], new Vector3(0f, 0f, -4f + distance), Quaternion.identity);
        // Kinematic, so the grenade stays at its set distance until it goes off within 2.1
        // seconds.
        grenade.GetComponent<Rigidbody>().isKinematic = true;
        Wait(2.1f);
        Assert.Equal(enemyHp, Hp(enemy));
        Assert.Equal(playerHealth, Find<PlayerHealth>().GetHealth());
    }

    [Fact]
    public void GravityGunCarriesACrateWhilePowerAndSightLast()
    {
        StartLevel();
        GravityGunnable crate = Object.FindObjectsOfType<GravityGunnable>().First(c => c.name.StartsWith("Crate"));
        Renderer look = crate.MainMaterialRenderer;
        PlayerHealth health = Find<PlayerHealth>();
        LineRenderer beam = Host.Find(Hand + "GravityGun").GetComponent<LineRenderer>();
        // Aims half a unit above the crate, presses the button and checks that the crate moved to
        // layer 8.
        void Grab()
        {
            Aim(crate.transform.position + Vector3.up * 0.5f);
            Host.MouseDown();
            Host.Frame();
            Assert.Equal(8, crate.gameObject.layer);
        }
        // Checks that every effect of a grab is undone: layer 0, a single material, angular drag
        // 0.05 and an empty beam.
        void Dropped() => Assert.Equal((0, 1, 0.05f, 0), (crate.gameObject.layer, look.materials.Length, crate.GetComponent<Rigidbody>().angularDrag, beam.positionCount));

        // G switches to the gravity gun before the first grab.
        Host.Key(KeyCode.G);
        Wait(0.8f);
        Grab();
        Assert.Equal("Outline", look.materials[1].name);
        Aim(new Vector3(2f, 0f, -2f));
        Wait(1f);
        Assert.Equal(2, beam.positionCount);
        // Aimed at (2, 0, -2), the crate hovers one unit above that point.
        Assert.True(Vector3.Distance(new Vector3(2f, 1f, -2f), crate.transform.position) < 0.1f);
        // After about a second of carrying the power reads 96; once the crate is released, it
        // refills to 100 within 4.1 seconds.
        Assert.Equal(96f, health.GetGravityGunPower(), 1);
        Host.MouseUp();
        Host.Frame();
        Dropped();
        Wait(4.1f);
        Assert.Equal(100f, health.GetGravityGunPower());

        Grab();
        // A box collider halfway between the gun and the crate blocks the line of sight, and the
        // crate is dropped on the next frame.
        GameObject wall = Host.Create("Wall", typeof(BoxCollider));
        wall.transform.position = (beam.transform.position + crate.transform.position) / 2f;
        Host.Frame();
        Dropped();
        Object.Destroy(wall);
        Host.MouseUp();
        Host.Frame();

        Grab();
        // With only 0.05 power left the carry cannot go on, so the crate falls within 0.1 seconds.
        health.RemoveGravityGunPower(99.95f);
        Wait(0.1f);
        Dropped();
        NoErrors();
    }
}
