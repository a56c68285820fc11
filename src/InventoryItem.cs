using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItem : MonoBehaviour{

    public ItemData itemData;
    [SerializeField] int itemsInStack = 1;
    private InventoryController invCon;
    public int? itemID = 0;

    //IMAGES

    [SerializeField]
    private Image thisImage; //sprite used for this item
    [SerializeField]
    private Image imageLight; //sprite of lights (if any)

    

    //STACKS
    [Header("Stacking things")]
    public TextMeshProUGUI stackText;
    public Image stackTextBG;

    //GUN THINGS
    public Image equippedSymbol;

    //POSITIONS
    [Header("Position on grid")]
    public int onGridPositionX;
    public int onGridPositionY;
    [Header("Padding")]
    [SerializeField]
    private float padding;

    public bool isEquippedgun = false;

    /// <summary>
    /// Binds this item to its controller and registers it in allItems; a null ID keeps the current
    /// itemID, which starts at 0.
    /// </summary>
    internal void Set(ItemData itemData, int itemsInStack, InventoryController invCon, int? ID)
    {
        this.invCon = invCon;  //set invCon so that the object can be deleted if needed

        if (ID != null)
        {
            this.itemID = ID;
        }

        // Pairs with the removal in OnDestroy, so allItems holds only items that still exist.
        this.invCon.allItems.Add(this);

        name = itemData.itemName; //set name so I know what items are in the inventory at any time
        this.itemData = itemData; // so that this object has access to this info
        this.itemsInStack = itemsInStack;

        //set image
        GetComponent<Image>().sprite = itemData.itemIcon;
        GetComponent<Image>().color = itemData.itemColor;
        if(itemData.itemLight != null)
        {
            imageLight.gameObject.SetActive(true);
            imageLight.sprite = itemData.itemLight;
            imageLight.color = itemData.lightColor;
        }
       
        Vector2 size = new Vector2();
        //set size
        size.x = itemData.width * ItemGrid.tileSizeWidth - padding;
        size.y = itemData.height * ItemGrid.tileSizeHeight - padding;
        GetComponent<RectTransform>().sizeDelta = size;
    }

    private void Update()
    {
        // Stack text and its background follow the icon's visibility, so they hide whenever the
        // icon does.
        if (itemData.canStack)
        {
            stackText.gameObject.SetActive(thisImage.IsActive());
            stackTextBG.gameObject.SetActive(thisImage.IsActive());
        }

        if (itemData.canStack)
        {
            stackText.text = itemsInStack.ToString();
        }

        // The marker is switched off when not equipped, so it clears as soon as the flag drops.
        if (isEquippedgun)
        {
            equippedSymbol.gameObject.SetActive(thisImage.IsActive());
        }
        else
        {
            equippedSymbol.gameObject.SetActive(false);
        }

        imageLight.enabled = thisImage.IsActive();
    }

    public void SetItemsInStack(int amount)
    {
        itemsInStack = amount;
    }

    public int GetItemsInStack()
    {
        return itemsInStack;
    }

    private void OnDestroy()
    {
        invCon.allItems.Remove(this);
    }
}
