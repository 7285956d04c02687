/*
 * Draws one store tile and reports clicks on the tile to the listener passed in setData. setData
 * pulls price, count and gift flag from Vars.Instance.storePrices into the item, fills the texts
 * and starts in BUY; the store then moves the tile to USE or INUSE. setButtonState keeps one click
 * listener on the whole tile and shows the matching buy, use or in-use view, and the store reads
 * state to decide what a click means.
 */
using Sfs2X.Entities.Data;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DorvitecStoreItemViewer : MonoBehaviour
{

    public Image icon;
    public Text txt_count;
    public GameObject btn_use;
    public GameObject btn_buy;
    public GameObject view_inUse;
    public Text txt_name;
    public Text txt_price;
    public DorvitecStoreItem item;
    /// <summary>
    /// The Button on the tile itself, cached in Awake; btn_use and btn_buy are only shown or
    /// hidden.
    /// </summary>
    private Button button;

    public ButtonState state;

    public enum ButtonState
    {
        BUY, USE, INUSE
    }

    private Action<DorvitecStoreItemViewer> listener;

    void Awake()
    {
        button = GetComponent<Button>();
    }

    /// <summary>
    /// Free items show a dash instead of a count.
    /// </summary>
    public void setBalance(int balance)
    {
        txt_count.text = "X" + balance;
        if (item.isFree)
        {
            txt_count.text = "-";
        }
    }

    /// <summary>
    /// A free item asking for BUY is turned into USE, so a free item never shows the buy view.
    /// Switching to BUY also resets the count text to the pack size.
    /// </summary>
    public void setButtonState(ButtonState state)
    {
        if (state == ButtonState.BUY && item.isFree)
        {
            state = ButtonState.USE;
        }
        this.state = state;
        btn_buy.SetActive(state == ButtonState.BUY);
        btn_use.SetActive(state == ButtonState.USE);
        view_inUse.SetActive(state == ButtonState.INUSE);
        button.onClick.RemoveAllListeners();
        if (state == ButtonState.BUY)
        {
            button.onClick.AddListener(buyClicked);
            setBalance(item.count);
        }
        else if (state == ButtonState.USE)
        {
            button.onClick.AddListener(useClicked);
        }
        else if (state == ButtonState.INUSE)
        {
            button.onClick.AddListener(inUseClicked);
        }
    }

    void inUseClicked()
    {
        listener.Invoke(this);
    }

    private void useClicked()
    {
        listener.Invoke(this);
    }

    public void setInUse()
    {
        setButtonState(ButtonState.INUSE);
    }

    /// <summary>
    /// Blocks clicks on the whole tile; nothing here re-enables it, and show rebuilds the tiles
    /// each time.
    /// </summary>
    public void setDisableForBuy()
    {
        button.interactable = false;
    }

    void buyClicked()
    {
        listener.Invoke(this);
    }

    public void resetCount()
    {
        txt_count.text = "X" + item.count.ToString();
        if (item.isFree)
        {
            txt_count.text = "-";
        }
    }

    public void setData(DorvitecStoreItem item, Action<DorvitecStoreItemViewer> listener)
    {
        this.listener = listener;
        this.item = item;

        StoreItem storeI = null;
        // The first price entry with a matching id wins; with no entry the inspector values stay.
        foreach (StoreItem storeItem in Vars.Instance.storePrices)
        {
            if (storeItem.id == item.productID)
            {
                storeI = storeItem;
                break;
            }
        }
        // Server prices override the inspector values on the shared DorvitecStoreItem, so the change
        // is also seen by every later reader of that item.
        if (storeI != null)
        {
            item.price = storeI.price;
            item.count = storeI.qty;
            item.isGift = storeI.isgift == 1;
        }

        icon.sprite = item.icon.sprite;
        txt_name.text = item.itemName.txt;
        txt_count.text = "X" + item.count.ToString();
        txt_price.text = item.price.ToString();

        // Free items show a dash and the localized free text in place of count and price.
        if (item.isFree)
        {
            txt_count.text = "-";
            txt_price.text = LocalizedString.getText(Lang.Texts.freeItem);
        }
        setButtonState(ButtonState.BUY);
    }
}
