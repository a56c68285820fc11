/*
 * Mirrors the top row of an inventory grid onto three hotbar slots every frame. UpdateHotbar scans
 * the grid's children for InventoryItem components and fills the slot for each item at row 0,
 * columns 0 to 2, with its icon, light and stack count. BoolCheck then blanks every slot that no
 * item claimed during that scan.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GridHotbar : MonoBehaviour
{
    [SerializeField]
    private Transform grid;

    [SerializeField]
    List<Image> hotbarImages;
    [SerializeField]
    List<TextMeshProUGUI> hotbarNumbers;
    [SerializeField]
    List<Image> hotbarNumberBG;
    [SerializeField]
    List<Image> hotbarLights;


    void Start()
    {
        // Appends each child's Image after any entries already assigned in the Inspector; slots 0
        // to 2 use the first three entries of the list.
        for (int i = 0; i < this.transform.childCount; i++)
        {
            hotbarImages.Add(this.transform.GetChild(i).GetComponent<Image>());
        }
    }


    void Update()
    {
        UpdateHotbar();
    }

    public void UpdateHotbar()
    {
        bool panel0 = false;
        bool panel1 = false;
        bool panel2 = false;

        for (int i = 0; i < grid.childCount; i++)
        {
            if (grid.GetChild(i).GetComponent<InventoryItem>())
            {
                InventoryItem inv = grid.GetChild(i).GetComponent<InventoryItem>();
                // Only row 0 feeds the hotbar, and only columns 0, 1 and 2; items anywhere else
                // are ignored.
                if (inv.onGridPositionY == 0)
                {
                    switch (inv.onGridPositionX)
                    {
                        case 0:
                            panel0 = true;
                            HotbarEnabler(inv, 0);
                            break;
                        case 1:
                            panel1 = true;
                            HotbarEnabler(inv, 1);
                            break;
                        case 2:
                            panel2 = true;
                            HotbarEnabler(inv, 2);
                            break;
                    }
                }
               
            }
        }

        BoolCheck(panel0, panel1, panel2);
    }

    /// <summary>
    /// Copies one item's visuals into hotbar slot index, so all four lists need an entry at that
    /// index.
    /// </summary>
    private void HotbarEnabler(InventoryItem inv, int index)
    {
        hotbarImages[index].color = inv.itemData.itemColor;
        hotbarImages[index].sprite = inv.itemData.itemIcon;

        // Items without a light sprite hide the slot's light overlay, so an earlier item's light
        // does not remain.
        if(inv.itemData.itemLight != null)
        {
            hotbarLights[index].gameObject.SetActive(true);
            hotbarLights[index].sprite = inv.itemData.itemLight;
            hotbarLights[index].color = inv.itemData.lightColor;
        }
        else
        {
            hotbarLights[index].gameObject.SetActive(false);
        }

        // Stackable items show their current stack count; other items hide both the number and its
        // background.
        if (inv.GetComponent<InventoryItem>().itemData.canStack)
        {
            hotbarNumbers[index].text = inv.GetComponent<InventoryItem>().GetItemsInStack().ToString();
            hotbarNumbers[index].gameObject.SetActive(true);
            hotbarNumberBG[index].gameObject.SetActive(true);
        }
        else
        {
            hotbarNumbers[index].gameObject.SetActive(false);
            hotbarNumberBG[index].gameObject.SetActive(false);
        }
    }

    private void BoolCheck(bool b0, bool b1, bool b2)
    {
        // Nothing is cleared while hotbarImages is empty, so no index lookup runs before any
        // images were gathered.
        if (hotbarImages.Count > 0)
        {
            if (b0 == false)
            {
                HotbarDisabler(0);
            }
            if (b1 == false)
            {
                HotbarDisabler(1);
            }
            if (b2 == false)
            {
                HotbarDisabler(2);
            }

        }
    }

    private void HotbarDisabler(int index)
    {
        hotbarImages[index].sprite = null;
        // Keeps the RGB values and sets alpha to 0, so the image with no sprite turns invisible
        // instead of drawing a solid block of its color.
        hotbarImages[index].color = new Vector4(hotbarImages[index].color.r, hotbarImages[index].color.g, hotbarImages[index].color.b, 0);
        hotbarNumbers[index].gameObject.SetActive(false);
        hotbarNumberBG[index].gameObject.SetActive(false);
        hotbarLights[index].gameObject.SetActive(false);
    }
}
