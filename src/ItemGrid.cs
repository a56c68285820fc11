using UnityEngine;

/// <summary>
/// The cells behind a grid inventory, 128 units each, counted from the grid's top-left corner.
/// Placed items become children of the grid.
/// </summary>
public class ItemGrid : MonoBehaviour
{
    public const float tileSizeWidth = 128;
    public const float tileSizeHeight = 128;

    [SerializeField] private int gridSizeWidth = 10;
    [SerializeField] private int gridSizeHeight = 5;

    private InventoryItem[,] inventoryItemSlot;
    private RectTransform rectTransform;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        inventoryItemSlot = new InventoryItem[gridSizeWidth, gridSizeHeight];
        rectTransform.sizeDelta = new Vector2(gridSizeWidth * tileSizeWidth, gridSizeHeight * tileSizeHeight);
    }

    public Vector2Int GetTileGridPosition(Vector2 mousePosition)
    {
        Vector2 positionOnTheGrid;
        positionOnTheGrid.x = mousePosition.x - rectTransform.position.x;
        positionOnTheGrid.y = rectTransform.position.y - mousePosition.y;

        return new Vector2Int(Mathf.FloorToInt(positionOnTheGrid.x / tileSizeWidth), Mathf.FloorToInt(positionOnTheGrid.y / tileSizeHeight));
    }

    public InventoryItem PickUpItem(int x, int y)
    {
        InventoryItem toReturn = GetItem(x, y);

        if (toReturn == null)
        {
            return null;
        }

        CleanGridReference(toReturn);
        return toReturn;
    }

    private void CleanGridReference(InventoryItem item)
    {
        for (int ix = 0; ix < item.itemData.width; ix++)
        {
            for (int iy = 0; iy < item.itemData.height; iy++)
            {
                inventoryItemSlot[item.onGridPositionX + ix, item.onGridPositionY + iy] = null;
            }
        }
    }

    /// <summary>
    /// Fails outside the grid or over more than one item; a single item in the way is taken off
    /// the grid and handed back in overlapItem, to go where the placed item came from. It fails
    /// too when that item would not fit there.
    /// </summary>
    public bool PlaceItem(InventoryItem inventoryItem, int posX, int posY, ref InventoryItem overlapItem)
    {
        overlapItem = null;

        if (!BoundaryCheck(posX, posY, inventoryItem.itemData.width, inventoryItem.itemData.height))
        {
            return false;
        }

        if (!OverlapCheck(posX, posY, inventoryItem.itemData.width, inventoryItem.itemData.height, ref overlapItem))
        {
            overlapItem = null;
            return false;
        }

        if (overlapItem != null)
        {
            CleanGridReference(overlapItem);
        }

        int fromX = inventoryItem.onGridPositionX;
        int fromY = inventoryItem.onGridPositionY;
        PlaceItem(inventoryItem, posX, posY);
        if (overlapItem != null && !(BoundaryCheck(fromX, fromY, overlapItem.itemData.width, overlapItem.itemData.height)
            && CheckAvailableSpace(fromX, fromY, overlapItem.itemData.width, overlapItem.itemData.height)))
        {
            CleanGridReference(inventoryItem);
            PlaceItem(overlapItem, overlapItem.onGridPositionX, overlapItem.onGridPositionY);
            inventoryItem.onGridPositionX = fromX;
            inventoryItem.onGridPositionY = fromY;
            overlapItem = null;
            return false;
        }
        return true;
    }

    public void PlaceItem(InventoryItem inventoryItem, int posX, int posY)
    {
        RectTransform itemRect = inventoryItem.GetComponent<RectTransform>();
        itemRect.SetParent(rectTransform);

        for (int x = 0; x < inventoryItem.itemData.width; x++)
        {
            for (int y = 0; y < inventoryItem.itemData.height; y++)
            {
                inventoryItemSlot[posX + x, posY + y] = inventoryItem;
            }
        }

        inventoryItem.onGridPositionX = posX;
        inventoryItem.onGridPositionY = posY;
        itemRect.localPosition = CalculatePositionOnGrid(inventoryItem, posX, posY);
    }

    public Vector2 CalculatePositionOnGrid(InventoryItem inventoryItem, int posX, int posY)
    {
        Vector2 position = new Vector2();
        position.x = posX * tileSizeWidth + tileSizeWidth * inventoryItem.itemData.width / 2;
        position.y = -(posY * tileSizeHeight + tileSizeHeight * inventoryItem.itemData.height / 2);
        return position;
    }

    private bool OverlapCheck(int posX, int posY, int width, int height, ref InventoryItem overlapItem)
    {
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                InventoryItem cell = inventoryItemSlot[posX + x, posY + y];
                if (cell != null)
                {
                    if (overlapItem == null)
                    {
                        overlapItem = cell;
                    }
                    else if (overlapItem != cell)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    private bool CheckAvailableSpace(int posX, int posY, int width, int height)
    {
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                if (inventoryItemSlot[posX + x, posY + y] != null)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public Vector2Int? FindSpaceForObject(InventoryItem itemToInsert)
    {
        int height = gridSizeHeight - itemToInsert.itemData.height + 1;
        int width = gridSizeWidth - itemToInsert.itemData.width + 1;

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                if (CheckAvailableSpace(x, y, itemToInsert.itemData.width, itemToInsert.itemData.height))
                {
                    return new Vector2Int(x, y);
                }
            }
        }
        return null;
    }

    private bool PositionCheck(int posX, int posY)
    {
        return posX >= 0 && posY >= 0 && posX < gridSizeWidth && posY < gridSizeHeight;
    }

    public bool BoundaryCheck(int posX, int posY, int width, int height)
    {
        return PositionCheck(posX, posY) && PositionCheck(posX + width - 1, posY + height - 1);
    }

    public InventoryItem GetItem(int x, int y)
    {
        return PositionCheck(x, y) ? inventoryItemSlot[x, y] : null;
    }

    public InventoryItem GetDataFromCell(int x, int y)
    {
        return GetItem(x, y);
    }
}
