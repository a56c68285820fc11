/*
 * Drives the survival inventory grid with simulated keys and mouse drags, and checks its layout,
 * stack sizes, ammo totals, health and save file. Map renders the 10 by 5 grid as text, and At
 * converts a cell into a screen position. Drag and DropOffGrid chain a press, a move and a
 * release, with a frame after each so the grid reacts. Most tests open the grid with Tab and
 * Host.Enter before any pointer action, and inspect state through Map and Stack.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;
using Object = UnityEngine.Object;

public class GridInventoryTests : GameTest
{
    private const string Inv = "SurvivalInventory(Clone)/";

    private static GameObject Grid => Host.Find(Inv + "InventoryPanel/Grid");

    private static InventoryController Controller => Find<InventoryController>();

    private static string Text(string path) => Host.Find(Inv + path).GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// The grid's cells row by row, each the first letter of the item in it.
    /// </summary>
    private static string Map()
    {
        // Each row shows empty cells as dots and trims the trailing ones, and trailing empty rows
        // are trimmed too. For example, "M.L//.....PP" means M at (0,0), L at (2,0), an empty row
        // 1, and a two-wide item at (5,2) and (6,2). An empty grid gives "".
        ItemGrid grid = Grid.GetComponent<ItemGrid>();
        return string.Join("/", Enumerable.Range(0, 5).Select(y => string.Concat(Enumerable.Range(0, 10).Select(x => grid.GetItem(x, y) ? grid.GetItem(x, y).name[0] : '.')).TrimEnd('.'))).TrimEnd('/');
    }

    /// <summary>
    /// Expects an item at the cell; Map treats a falsy GetItem as empty.
    /// </summary>
    private static int Stack(int x, int y) => Grid.GetComponent<ItemGrid>().GetItem(x, y).GetItemsInStack();

    /// <summary>
    /// Points at cell (x, y); x + 0.5 holds a two-wide item by its first cell.
    /// </summary>
    private static void At(float x, float y) => Host.Mouse(384f + 128f * x, 836f - 128f * y);

    /// <summary>
    /// Presses at one cell and releases at another, running a frame after each so the grid sees the
    /// pick-up and the drop separately.
    /// </summary>
    private static void Drag(float x, float y, float toX, float toY)
    {
        At(x, y);
        Host.MouseDown();
        Host.Frame();
        At(toX, toY);
        Host.MouseUp();
        Host.Frame();
    }

    private static void DropOffGrid(float x, float y)
    {
        At(x, y);
        Host.MouseDown();
        Host.Frame();
        // Leaving the grid before the release makes the drop land outside it, so the item becomes
        // a world pickup.
        Host.Exit(Grid);
        Host.MouseUp();
        Host.Frame();
    }

    private static void Walk(KeyCode key, float seconds)
    {
        // Holds the key for the given time, then runs one more frame after the release.
        Host.Hold(key);
        Wait(seconds);
        Host.Release(key);
        Host.Frame();
    }

    [Fact]
    public void PickUpArrangeAndUseItems()
    {
        StartLevel();
        Wait(0.3f);
        // Walking right for 0.4 seconds brings the player to the medium ammo pickup, which the
        // prompt must name before E is pressed.
        Walk(KeyCode.D, 0.4f);
        Assert.Equal("Medium ammo pickup", Find<PickUpPrompt>().promptedItem.name);
        Host.Key(KeyCode.E);
        Wait(0.1f);
        // The pistol takes two cells and the light ammo one, so the picked-up medium ammo of 7
        // lands at (3,0).
        Assert.Equal("PPLM", Map());
        Assert.Equal(7, Controller.mediumAmmoInInv);

        Host.Key(KeyCode.Tab);
        Assert.True(Controller.isActive && Host.Find(Inv + "InventoryPanel").activeSelf);
        Host.Enter(Grid);
        At(3, 0);
        Host.Frame();
        Assert.Equal("Medium ammo", Text("InfoText/Text"));
        // By At's mapping, cell (3,0) is (384 + 3 * 128, 836 - 0 * 128) = (768, 836), where the
        // highlight sits.
        Assert.Equal(new Vector3(768f, 836f, 0f), Host.Find(Inv + "InventoryPanel/Grid/Highlight").transform.position);
        // A right click on a stack splits it: the 7 becomes 4 at (3,0) and 3 in the next free
        // cell, (4,0).
        Host.Click(1);
        Assert.Equal("PPLMM", Map());
        Assert.Equal((4, 3), (Stack(3, 0), Stack(4, 0)));
        // Dragging the 3 back onto the 4 merges them into one stack of 7.
        Drag(4, 0, 3, 0);
        Assert.Equal("PPLM", Map());
        Assert.Equal(7, Stack(3, 0));
        Drag(3, 0, 5, 2);
        // The pistol is grabbed by its first cell and dropped over the ammo now at (5,2). The
        // point (5.5, 2) maps to (1088, 580).
        At(0.5f, 0);
        Host.MouseDown();
        Host.Frame();
        At(5.5f, 2);
        Host.Frame();
        Assert.Equal(new Vector3(1088f, 580f, 0f), Host.Find(Inv + "InventoryPanel/Grid/Highlight").transform.position);
        Host.MouseUp();
        Host.Frame();
        // The ammo it covers is swapped out to the pistol's old cell, (0,0).
        Assert.Equal("M.L//.....PP", Map());
        At(5, 2);
        Host.Frame();
        // A right click on the gun equips it and closes the inventory.
        Host.Click(1);
        Assert.False(Controller.isActive);
        Assert.Equal("Pistol", Controller.equippedGun.name);
        Wait(1f);
        Assert.True(Host.Find("Player(Clone)/Character/Model/Hand/Pistol").activeSelf);

        Walk(KeyCode.S, 0.5f);
        Host.Key(KeyCode.E);
        Wait(0.1f);
        // The item picked up after walking back goes to the first free cell, (1,0).
        Assert.Equal("MSL//.....PP", Map());
        Assert.Equal("7", Text("HUD/Hotbar/Slot0/Count"));
        Find<PlayerHealth>().RemoveHealth(30);
        // Alpha2 uses the item at (1,0); health reads 90 afterwards, and the item leaves the grid.
        Host.Key(KeyCode.Alpha2);
        Host.Frame();
        Assert.Equal(90, Find<PlayerHealth>().GetHealth());
        Assert.Equal("M.L//.....PP", Map());

        // Cloning the ammo's data and retyping it as a SmallHealth active item gives a stack of 3
        // usable kits at (1,0). One use brings health to 100 and leaves 2.
        ItemData kits = Object.Instantiate(Controller.allItems.First(i => i.name == "Medium ammo").itemData);
        kits.type = ItemData.ItemType.ActiveItem;
        kits.activeItemType = ItemData.ActiveItemType.SmallHealth;
        Controller.AddItem(kits, 3, false, false, new Vector2Int(1, 0));
        Host.Frame();
        Host.Key(KeyCode.Alpha2);
        Host.Frame();
        Assert.Equal(100, Find<PlayerHealth>().GetHealth());
        Assert.Equal(2, Stack(1, 0));
        NoErrors();
    }

    [Fact]
    public void TwoPickUpsForTheLastFreeCellLeaveOneInTheWorld()
    {
        StartLevel();
        Wait(0.3f);
        // The starting items take three cells, so 46 more fill 49 of the 50 cells and leave one
        // free.
        for (int i = 0; i < 46; i++)
        {
            Controller.AddItem(Controller.itemDataRefs[2], 1, false, false);
        }
        GameObject kit = Host.Find("Pickups/Small health pickup");
        GameObject first = Object.Instantiate(kit, Find<PlayerHealth>().transform.position, Quaternion.identity);
        GameObject second = Object.Instantiate(kit, Find<PlayerHealth>().transform.position, Quaternion.identity);
        Host.Frame();
        // Both kits sit at the player, but the last free cell takes only one of them, so the other
        // stays in the world.
        Host.Key(KeyCode.E);
        Host.Key(KeyCode.E);
        Wait(0.1f);
        Assert.Single(Controller.allItems, i => i.name == "Small health");
        Assert.True(first == null);
        Assert.True(second != null);
        NoErrors();
    }

    [Fact]
    public void InventoryIsSavedAtTheExitAndRestoredInTheNextLevel()
    {
        StartLevel();
        Wait(0.3f);
        // The level starts with the pistol and a light ammo stack of 30 at (2,0).
        Assert.Equal("PPL", Map());
        Assert.Equal(30, Stack(2, 0));
        Host.Key(KeyCode.Alpha1);
        Wait(1f);
        // Reloading after Alpha1 takes 12 from the stack, leaving 18, which is dragged to (4,3)
        // below.
        Host.Key(KeyCode.R);
        Wait(2.5f);
        Find<PlayerHealth>().RemoveHealth(30);
        Host.Key(KeyCode.Tab);
        Host.Enter(Grid);
        Drag(2, 0, 4, 3);
        Host.Key(KeyCode.Tab);
        // Putting the player on the scene-change trigger ends the level and writes the inventory
        // save.
        Find<PlayerMovement>().transform.position = Find<loadSceneOnTouch>().transform.position;
        Wait(0.1f);
        Assert.Equal("EscapePod_Puppet", ActiveScene);
        byte[] save = File.ReadAllBytes(SavePath("InvSaveFile"));
        // Reads the file as a run of 32-bit integers. The values 18, 70 and 12, 0, 0 reappear
        // below as the restored stack, health and magazines.
        Assert.Equal(new[] { 2, 2, 3, 0, 0, 1, 0, 4, 3, 18, 70, 12, 0, 0 }, Enumerable.Range(0, save.Length / 4).Select(i => BitConverter.ToInt32(save, 4 * i)));
        Host.Key(KeyCode.Return);

        StartLevel();
        // The save is not yet applied when generation finishes; 0.2 seconds later it is.
        Assert.Equal("", Map());
        Wait(0.2f);
        Assert.Equal("PP///....L", Map());
        Assert.Equal(18, Stack(4, 3));
        Assert.Equal(70, Find<PlayerHealth>().GetHealth());
        Assert.Equal(new[] { 12, 0, 0 }, Find<ChangeWeapon>().savedMagazines);

        // A file of only three integers is still read, and its last value, 55, becomes the
        // player's health.
        File.WriteAllBytes(SavePath("InvSaveFile"), new[] { 2, 0, 55 }.SelectMany(BitConverter.GetBytes).ToArray());
        StartLevel();
        Wait(0.2f);
        Assert.Equal(55, Find<PlayerHealth>().GetHealth());
        NoErrors();
    }

    [Fact]
    public void PlacingOverAnItemSwapsItOnlyWhereItFits()
    {
        StartLevel();
        Wait(0.3f);
        Host.Key(KeyCode.Tab);
        Host.Enter(Grid);
        // The right click splits the 30 at (2,0) into 15 and 15, with the second stack at (3,0).
        At(2, 0);
        Host.Frame();
        Host.Click(1);
        // Dropping onto the pistol's second cell leaves (2,0) empty while the inventory is open,
        // and closing it with Tab shows the stack back at (2,0).
        Drag(2, 0, 1, 0);
        Assert.Equal("PP.L", Map());
        Host.Key(KeyCode.Tab);
        Assert.Equal("PPLL", Map());
        Host.Key(KeyCode.Tab);
        Host.Enter(Grid);
        Drag(2, 0, 9, 4);
        // A swap would put the two-wide pistol at (9,4), where it cannot fit in ten columns, so
        // the pistol stays.
        Drag(9, 4, 1, 0);
        Drag(0, 0, 0, 0);
        Assert.Equal("PP.L", Map());
        Drag(0, 0, 9, 4);
        // A swap from (3,0) works: the pistol takes (3,0) and (4,0), and the stack of 15 moves to
        // (1,0).
        Drag(3, 0, 1, 0);
        Assert.Equal(".L.PP////.........L", Map());
        Assert.Equal(15, Stack(1, 0));
        NoErrors();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PickedUpAmmoFillsTheOpenStackFirst(bool gridFull)
    {
        StartLevel();
        Wait(0.3f);
        // 47 items fill every cell besides the three starting ones.
        for (int i = 0; gridFull && i < 47; i++)
        {
            Controller.AddItem(Controller.itemDataRefs[2], 1, false, false);
        }
        // The pickup on the left holds 40 light ammo: 30 go into the open stack, raising it to 60,
        // and 10 need a cell of their own.
        Walk(KeyCode.A, 0.4f);
        Host.Key(KeyCode.E);
        Wait(0.1f);
        Assert.Equal(60, Stack(2, 0));
        if (gridFull)
        {
            // With no free cell, the 10 stay in the world pickup until the item at (9,4) is
            // dropped outside the grid and frees that cell.
            Assert.Equal(10, Host.Find("Pickups/Light ammo pickup").GetComponent<ItemPickUp>().GetItemsInstack());
            Host.Key(KeyCode.Tab);
            Host.Enter(Grid);
            DropOffGrid(9, 4);
            Host.Key(KeyCode.Tab);
            Host.Key(KeyCode.E);
            Wait(0.1f);
        }
        // Either way the total is 60 + 10 = 70 light ammo.
        Assert.Equal(10, Stack(gridFull ? 9 : 3, gridFull ? 4 : 0));
        Assert.Equal(70, Controller.lightAmmoInInv);
        Assert.Null(Host.Find("Pickups/Light ammo pickup"));
        if (gridFull)
        {
            // The grid is full again, so the medium ammo pickup on the right cannot be taken.
            Walk(KeyCode.D, 0.8f);
            Host.Key(KeyCode.E);
            Wait(0.1f);
            Assert.NotNull(Host.Find("Pickups/Medium ammo pickup"));
        }
        NoErrors();
    }

    [Fact]
    public void SplitReloadAndDropKeepTheAmmoTotals()
    {
        StartLevel();
        Wait(0.3f);
        Host.Key(KeyCode.Alpha1);
        Host.Key(KeyCode.Tab);
        Host.Enter(Grid);
        At(2, 0);
        Host.Frame();
        // Two right clicks on (2,0) split 30 into 15 and 15, then that 15 into 8 and 7, giving 8,
        // 15 and 7 with the total still 30.
        Host.Click(1);
        Host.Click(1);
        Assert.Equal((8, 15, 7), (Stack(2, 0), Stack(3, 0), Stack(4, 0)));
        Assert.Equal(30, Controller.lightAmmoInInv);
        Host.Key(KeyCode.Tab);
        Wait(1f);
        Host.Key(KeyCode.R);
        // Reloading takes 12: all 8 from (2,0), which empties, and 4 from (3,0), which drops to
        // 11. The HUD shows 12 loaded and 18 in reserve.
        Wait(2.5f);
        Assert.Equal("PP.LL", Map());
        Assert.Equal((11, 7), (Stack(3, 0), Stack(4, 0)));
        Assert.Equal("12/18", Text("HUD/Ammo0"));

        Host.Key(KeyCode.Tab);
        Host.Enter(Grid);
        // Dropping the 11 outside the grid spawns a Light ammo pickup holding 11. The pistol at
        // (0,0) stays in the grid.
        DropOffGrid(3, 0);
        DropOffGrid(0, 0);
        Assert.Equal("PP..L", Map());
        Assert.Equal(11, Host.Find("Light ammo").GetComponent<ItemPickUp>().GetItemsInstack());
        Assert.Equal(7, Find<PlayerShooting>().currentGunAmmo);
        // After the drop, the shooter's count is already 7, but the HUD text shows it only after a
        // frame.
        Host.Frame();
        Assert.Equal("12/7", Text("HUD/Ammo0"));
        // With every cell filled, a split has nowhere to go, so the stack at (4,0) keeps all 7.
        for (int i = 0; i < 47; i++)
        {
            Controller.AddItem(Controller.itemDataRefs[2], 1, false, false);
        }
        Host.Enter(Grid);
        At(4, 0);
        Host.Frame();
        Host.Click(1);
        Assert.Equal(7, Stack(4, 0));
        NoErrors();
    }
}
