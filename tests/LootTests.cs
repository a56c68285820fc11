/*
 * Tests crate opening, end-of-level rewards, loot odds and ammo drops in a generated level, then
 * the route from the menu through a level to the pod or the end screen. Pickups counts every
 * ItemPickUp in the scene, so tests take a count before an action and compare it afterwards.
 * Host.Get reads fields by name, such as the crate's lootCount and the prompt's images.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.UI;
using Xunit;

public class LootTests : GameTest
{
    private static ItemPickUp[] Pickups => Object.FindObjectsOfType<ItemPickUp>();

    /// <summary>
    /// The tests use the crate at negative z, which the player reaches by walking back with S.
    /// </summary>
    private static LootSystem StartCrate => Object.FindObjectsOfType<LootSystem>().First(l => l.transform.position.z < 0f);

    [Fact]
    public void HoldingEOpensACrateOnce()
    {
        StartLevel();
        Wait(0.5f);
        LootSystem crate = StartCrate;
        LootPrompt prompt = Find<LootPrompt>();
        Image fill = Host.Get<Image>(prompt, "fill");
        // Walking back for 0.6 seconds puts the player in the crate's prompt, with the fill still
        // at 0.
        Host.Hold(KeyCode.S);
        Wait(0.6f);
        Host.Release(KeyCode.S);
        Wait(0.2f);
        Assert.True(prompt.isPrompted);
        Assert.Same(crate, prompt.promptedItem);
        Assert.Equal(0f, fill.fillAmount);

        Host.Hold(KeyCode.E);
        Wait(0.5f);
        // Half a second of holding fills the bar about halfway and plays the crate's sound.
        // Letting go drains it to 0 within 0.6 seconds without opening the crate.
        Assert.InRange(fill.fillAmount, 0.4f, 0.6f);
        Assert.True(crate.GetComponent<AudioSource>().isPlaying);
        Host.Release(KeyCode.E);
        Wait(0.6f);
        Assert.Equal(0f, fill.fillAmount, 2);
        Assert.False(crate.used);

        int before = Pickups.Length;
        Host.Hold(KeyCode.E);
        // A 1.1 second hold opens the crate. One pickup appears at once and the rest over the next
        // 1.1 seconds, 1 to 3 in total, matching lootCount.
        Wait(1.1f);
        Host.Release(KeyCode.E);
        Assert.True(crate.used);
        Assert.Equal(before + 1, Pickups.Length);
        Wait(1.1f);
        int items = Pickups.Length - before;
        Assert.InRange(items, 1, 3);
        Assert.Equal(items, Host.Get<int>(crate, "lootCount"));
        // Starting the loot again on a used crate spawns nothing.
        crate.StartLootProcedure();
        Wait(1.6f);
        Assert.Equal(before + items, Pickups.Length);

        Wait(0.2f);
        Assert.False(prompt.isPrompted);
        // Walking away hides the prompt image.
        Host.Hold(KeyCode.W);
        Wait(1f);
        Assert.False(Host.Get<Image>(prompt, "img").enabled);
        NoErrors();
    }

    [Fact]
    public void LevelEndRewardFollowsTheMapsLootKind()
    {
        // Reward kind 1 leaves medium ammo at the end room's loot spawn when the level is built.
        StartLevel(0, 1);
        Wait(0.2f);
        LootSpawn end = Object.FindObjectsOfType<LootSpawn>().First(l => l.Type == LootSpawn.LootType.EndRoom);
        SaveData data = Find<SaveData>();
        string[] expected = { "Pistol|Rifle|Shotgun", "Medium ammo", "Frag grenade", "Big health" };
        Assert.Contains(Pickups, p => p.itemData.itemName == "Medium ammo" && Vector3.Distance(p.transform.position, end.transform.position) < 1f);
        for (int reward = 0; reward < 4; reward++)
        {
            // Each reward value from 0 to 3 makes a fresh SpawnLoot give, two frames later, a gun,
            // medium ammo, a frag grenade or big health, in that order.
            data.mapData.SetValues(0, 2, reward, 0, 0);
            int before = Pickups.Length;
            end.SpawnLoot();
            Host.Frames(2);
            ItemPickUp spawned = Pickups.Last();
            Assert.Equal(before + 1, Pickups.Length);
            Assert.Contains(spawned.itemData.itemName, expected[reward].Split('|'));
        }
        Assert.Contains(Object.FindObjectsOfType<LootSpawn>(), l => l.Type == LootSpawn.LootType.MobDrop);
    }

    [Fact]
    public void CratesDrawFromTheirTableByChance()
    {
        StartLevel();
        LootSystem crate = StartCrate;
        for (int i = 0; i < 40; i++)
        {
            // Forty copies, placed 3 units apart at z -200, each roll their own loot count on
            // their first frame.
            Object.Instantiate(crate.gameObject, new Vector3(i * 3f, 0f, -200f), Quaternion.identity);
        }
        Host.Frame();
        foreach (LootSystem copy in Object.FindObjectsOfType<LootSystem>().Where(l => l.transform.position.z < -100f))
        {
            Assert.InRange(Host.Get<int>(copy, "lootCount"), 1, 3);
            copy.StartLootProcedure();
        }
        Wait(1.6f);
        ItemPickUp[] loot = Pickups.Where(p => p.transform.position.z < -150f).ToArray();
        int Count(string name) => loot.Count(p => p.itemData.itemName == name);
        // Across this sample, light ammo outnumbers small health, and small health outnumbers frag
        // grenades. The failure message lists the three counts.
        Assert.True(Count("Light ammo") > Count("Small health") && Count("Small health") > Count("Frag grenade"), Count("Light ammo") + " " + Count("Small health") + " " + Count("Frag grenade"));
    }

    [Fact]
    public void AmmoDropFavoursTheScarcestKindUnderFifty()
    {
        StartLevel();
        AmmoDrop drop = Object.Instantiate(Find<LootSpawn>().items.survivalInventoryMobDropItems[0]).GetComponent<AmmoDrop>();
        Host.Frame();
        InventoryController inventory = Find<InventoryController>();
        string Drops()
        {
            int before = Pickups.Length;
            // Makes 150 drops and lists the dropped item names, most frequent first.
            for (int i = 0; i < 150; i++)
            {
                drop.DropAmmo();
            }
            Host.Frame();
            return string.Join(",", Pickups.Skip(before).GroupBy(p => p.itemData.itemName).OrderByDescending(g => g.Count()).Select(g => g.Key));
        }
        inventory.lightAmmoInInv = 10;
        inventory.mediumAmmoInInv = 20;
        inventory.heavyAmmoInInv = 30;
        // When light ammo is the lowest, at 10, it is dropped most often. When every kind is at 60
        // or more, all three kinds appear.
        Assert.StartsWith("Light ammo", Drops());
        inventory.lightAmmoInInv = 60;
        inventory.mediumAmmoInInv = 70;
        inventory.heavyAmmoInInv = 80;
        Assert.Equal(3, Drops().Split(',').Length);
    }

    [Fact]
    public void ExitReturnsToThePodOrTheEndScreen()
    {
        Load("MainMenu_Puppet");
        Wait(0.1f);
        Host.ClickUi("PlayButton");
        Wait(0.5f);
        Host.Key(KeyCode.Space);
        Wait(3f);
        // Press reports whether the start button was pressed, and the level scene loads on the
        // next frame.
        Assert.True(Host.Press(Host.Find("MapCanvas/Buttons/Start_Button")));
        Host.Frame();
        Assert.Equal("Build1_Puppet", ActiveScene);
        while (!Find<GeneratorV2>().GenerationDone)
        {
            Host.Frame();
        }
        Wait(0.5f);
        PlayerHealth player = Find<PlayerHealth>();
        player.transform.position = Host.Find("RoomgeneratorV2/EndRoom(Clone)/Exit").transform.position;
        Wait(0.1f);
        Assert.Equal("EscapePod_Puppet", ActiveScene);
        Assert.True(File.Exists(SavePath("InvSaveFile")));
        Assert.Contains("\"mapCompletion\":1", File.ReadAllText(SavePath("CompletionCheck.json")));
        Wait(1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains(Object.FindObjectsOfType<EPButtonIdentifier>(), b => b.GetLineID() == 1);

        EPMapManager.buttonLineID = 7;
        File.WriteAllText(SavePath("MapData.json"), "{\"mapSize\":0,\"mapBiome\":2}");
        Load("Build1_Puppet");
        while (!Find<GeneratorV2>().GenerationDone)
        {
            Host.Frame();
        }
        Wait(0.5f);
        Find<PlayerHealth>().transform.position = Host.Find("RoomgeneratorV2/EndRoom(Clone)/Exit").transform.position;
        Wait(0.1f);
        Assert.Equal("EndScreen_Puppet", ActiveScene);

        foreach (string scene in new[] { "EndScreen_Puppet", "Credits_Puppet" })
        {
            Load(scene);
            Wait(0.2f);
            // On both the end screen and the credits, Escape plays the Escape sound and returns to
            // the main menu one frame later.
            Host.Key(KeyCode.Escape);
            Assert.Contains(Host.Sounds, s => s.clip == "Escape");
            Host.Frame();
            Assert.Equal("MainMenu_Puppet", ActiveScene);
        }
        NoErrors();
    }
}
