using UnityEngine;

[System.Serializable]

public class ItemSlot
{
    [SerializeField]
    ItemData Item;
    [SerializeField]
    ItemData.ItemType AcceptedType;

    public ItemData GetItem() {
        return Item;
    }

    /// <summary>
    /// A non-null item is taken only if its type matches AcceptedType; null always clears the slot
    /// and returns true.
    /// </summary>
    public bool SetItem(ItemData item) {
        if (!(item == null)) {
            if (item.type == AcceptedType) {
                Item = item;
                return true;
            }
            return false;
        }


        Item = null;

        Debug.Log("got here. Nulled Item");
        return true;
    }

    /// <summary>
    /// Two filled slots swap only when their types match; with one slot empty the item moves
    /// across if that slot accepts it; two empty slots return false.
    /// </summary>
    public bool swapItemsWith(ItemSlot other) {
        if (!(other.GetItem() == null) && !(Item == null)) {
            if (other.GetItem().type == Item.type) {
                ItemData temp = Item;
                Item = other.GetItem();
                other.SetItem(temp);
                return true;
            }
        }
        else if ((other.GetItem() == null) && !(Item == null)) {
            if (other.SetItem(Item)) {
                Item = null;
                return true;
            }
        }
        else if (!(other.GetItem() == null) && (Item == null)) {
            if (SetItem(other.GetItem())) {
                other.SetItem(null);
                return true;
            }
        }
        return false;
    }

    public void SetAcceptedType(ItemData.ItemType type) {
        AcceptedType = type;
    }
    
}
