/*
 * Shows one gift tile with icon, name, count and price, plus a buy button and a use button that
 * both report to the single listener given in setData. The listener tells them apart by the state
 * field, which setButtonState sets while showing only the matching button; setData starts every
 * tile in BUY.
 */
using Sfs2X.Entities.Data;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DorvitecStoreGiftViewer : MonoBehaviour
{

    public Image icon;
    public Text txt_count;
    public Button btn_use;
    public Button btn_buy;
    public Text txt_name;
    public Text txt_price;
    public DorvitecStoreItem item;
    public ButtonState state;

    public enum ButtonState
    {
        BUY, USE
    }

    private Action<DorvitecStoreGiftViewer> listener;

    /// <summary>
    /// Rewires both buttons on each call, removing old listeners first so a click never fires the
    /// listener twice.
    /// </summary>
    public void setButtonState(ButtonState state)
    {
        this.state = state;
        btn_buy.gameObject.SetActive(state == ButtonState.BUY);
        btn_use.gameObject.SetActive(state == ButtonState.USE);
        btn_buy.onClick.RemoveAllListeners();
        btn_use.onClick.RemoveAllListeners();
        btn_buy.onClick.AddListener(buyClicked);
        btn_use.onClick.AddListener(useClicked);
    }

    public void setBalance(int balance)
    {
        // Shows the count as X followed by the number, for example X3.
        txt_count.text = "X" + balance;
    }

    private void useClicked()
    {
        listener.Invoke(this);
    }
    
    public void setInUse()
    {
    }

    void buyClicked()
    {
        listener.Invoke(this);
    }

    public void resetCount()
    {
        txt_count.text = "X" + item.count.ToString();
    }

    public void setData(DorvitecStoreItem item, Action<DorvitecStoreGiftViewer> listener)
    {
        this.listener = listener;
        this.item = item;
        icon.sprite = item.icon.sprite;
        txt_name.text = item.itemName.txt;
        txt_count.text = "X" + item.count.ToString();
        txt_price.text = item.price.ToString();
        setButtonState(ButtonState.BUY);
    }
}
