/*
 * Treats its child objects as the product catalogue: each query collects the DorvitecStoreItem
 * components in the hierarchy and filters them by category or gift flag, so results keep hierarchy
 * order. Lookups by id scan these lists and return the first match or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class DorvitecStoreItemPackage : MonoBehaviour
{
    public int version;

    public GameObject pharsesContainer;

    /// <summary>
    /// Phrases come from a separate container, not from the items.
    /// </summary>
    public LocalizedTextSwitcher[] getPharses()
    {
        return pharsesContainer.GetComponentsInChildren<LocalizedTextSwitcher>();
    }

    /// <summary>
    /// Items for the store list: anything flagged as a gift or in the GIFTS category is left out.
    /// isGift can be changed at runtime by DorvitecStoreItemViewer.setData, which can move an item
    /// into or out of this list.
    /// </summary>
    public List<DorvitecStoreItem> getStoreItems()
    {
        List<DorvitecStoreItem> list = new List<DorvitecStoreItem>();
        // Without includeInactive, items on inactive objects are not returned.
        foreach (DorvitecStoreItem item in GetComponentsInChildren<DorvitecStoreItem>())
        {
            if (!item.isGift && item.category!= DorvitecStoreItem.Category.GIFTS)
            {
                list.Add(item);
            }
        }
        return list;
    }

    public List<DorvitecStoreItem> getStoreItemsDices()
    {
        List<DorvitecStoreItem> list = new List<DorvitecStoreItem>();
        foreach (DorvitecStoreItem item in GetComponentsInChildren<DorvitecStoreItem>())
        {
            if (item.category == DorvitecStoreItem.Category.DICES)
            {
                list.Add(item);
            }
        }
        return list;
    }

    public List<DorvitecStoreItem> getStoreItemsBoards()
    {
        List<DorvitecStoreItem> list = new List<DorvitecStoreItem>();
        foreach (DorvitecStoreItem item in GetComponentsInChildren<DorvitecStoreItem>())
        {
            if (item.category == DorvitecStoreItem.Category.BOARDS)
            {
                list.Add(item);
            }
        }
        return list;
    }

    public List<DorvitecStoreItem> getStoreItemsWithGifts()
    {
        List<DorvitecStoreItem> list = new List<DorvitecStoreItem>();
        foreach (DorvitecStoreItem item in GetComponentsInChildren<DorvitecStoreItem>())
        {
            list.Add(item);
        }
        return list;
    }

    public List<DorvitecStoreItem> getGifts()
    {
        List<DorvitecStoreItem> list = new List<DorvitecStoreItem>();
        foreach (DorvitecStoreItem item in GetComponentsInChildren<DorvitecStoreItem>())
        {
            if (item.isGift)
            {
                list.Add(item);
            }
        }
        return list;
    }

    public EmojiPackage[] getEmojiPackages()
    {
        return GetComponentsInChildren<EmojiPackage>();
    }

    /// <summary>
    /// Searches gifts too, so any product id in the catalogue resolves; returns null when none
    /// matches.
    /// </summary>
    public DorvitecStoreItem getItemByID(int id)
    {
        foreach (DorvitecStoreItem item in getStoreItemsWithGifts())
        {
            if (item.productID == id)
            {
                return item;
            }
        }
        return null;
    }

    public DorvitecStoreItem getBoardItemByID(int id)
    {
        foreach (DorvitecStoreItem item in getStoreItemsBoards())
        {
            if (item.productID == id)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first DICES item in hierarchy order; the list indexer throws when there is none.
    /// </summary>
    public DorvitecStoreItem getStandartDice()
    {
        return getStoreItemsDices()[0];
    }
}
