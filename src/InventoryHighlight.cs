/*
 * Keeps one highlight rectangle over an item's footprint on an ItemGrid. SetSize scales it to the
 * item's width and height in tiles. The two-argument SetPosition reparents it to the grid and uses
 * the item's own cell. The four-argument SetPosition uses a given cell and doesn't reparent, so
 * SetParent must already have been called for that grid.
 */
using UnityEngine;

public class InventoryHighlight : MonoBehaviour
{
    [SerializeField] private RectTransform highlighter;

    public void Show(bool b)
    {
        highlighter.gameObject.SetActive(b);
    }

    /// <summary>
    /// For example, a 2x3 item gives 2 × tileSizeWidth by 3 × tileSizeHeight.
    /// </summary>
    public void SetSize(InventoryItem targetItem)
    {
        Vector2 size = new Vector2();
        size.x = targetItem.itemData.width * ItemGrid.tileSizeWidth;
        size.y = targetItem.itemData.height * ItemGrid.tileSizeHeight;
        highlighter.sizeDelta = size;
    }

    public void SetPosition(ItemGrid targetGrid, InventoryItem targetItem)
    {
        SetParent(targetGrid);
        Vector2 pos = targetGrid.CalculatePositionOnGrid(targetItem,targetItem.onGridPositionX,targetItem.onGridPositionY);
        highlighter.localPosition = pos;
    }

    /// <summary>
    /// A null grid leaves the highlighter under its current parent.
    /// </summary>
    public void SetParent(ItemGrid targetGrid)
    {
        if (targetGrid == null)
        {
            return;
        }
        
        highlighter.SetParent(targetGrid.GetComponent<RectTransform>());
    }

    public void SetPosition(ItemGrid targetGrid, InventoryItem targetItem, int posX, int posY)
    {
        Vector2 pos = targetGrid.CalculatePositionOnGrid(targetItem,posX, posY);
        highlighter.localPosition = pos;
    }
}
