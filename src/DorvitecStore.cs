/*
 * Runs the shop panel: show slides it up under a parent and fills the scroll list with one viewer
 * per sellable item from actualItemPackage. Each viewer's button is set from the player's owned
 * items and in-use ids in Vars. Clicks come back to itemListener, which buys (coin check, then a
 * "b" request), uses (local equip in the menu, or a "u" request or local success in a game) or
 * unequips. buySuccess and useSuccess update Vars.Instance.myItems, and useItemSuccessful records
 * the in-use product. inGame, set by show and useItem, decides whether coins disable tiles and
 * whether the board is redrawn.
 */
using Lang;
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class DorvitecStore : MonoBehaviour
{

    public Button btn_close;
    public DorvitecStoreItemPackage actualItemPackage;
    public ScrollRect scroller;
    public Text txt_coins;
    /// <summary>
    /// Read through Instance; it is null until a store has run Awake.
    /// </summary>
    private static DorvitecStore instance;
    private List<DorvitecStoreItemViewer> storeItemViewers;
    /// <summary>
    /// True when the store was opened on the board screen; it gates the coin check in addItems, the
    /// server round trip in useItem, the immediate decrement in buySuccess and the board redraws in
    /// useItemSuccessful.
    /// </summary>
    private bool inGame;
    /// <summary>
    /// Assigned to buySuccess in buyItem and to useSuccess in useItem, before the matching "vp"
    /// request goes out; the store itself never invokes it.
    /// </summary>
    public Action<int> buyUseSuccessListener;
    /// <summary>
    /// When false, useItemSuccessful shows the item halo; a click to buy or use clears it, while
    /// useItem defaults it to true for calls from elsewhere.
    /// </summary>
    public bool silent;

    public static DorvitecStore Instance
    {
        get
        {
            return instance;
        }
    }
    private void Awake()
    {
        // The last Awake wins, so only one DorvitecStore should exist in the scene.
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        // Clearing first keeps exactly one closeClicked listener on the close button.
        btn_close.onClick.RemoveAllListeners();
        btn_close.onClick.AddListener(closeClicked);

        // Parks the panel one panel height below its anchor, for example a height of 800 gives (0,
        // -800), which is where show tweens up from and hide tweens back to.
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -GetComponent<RectTransform>().sizeDelta.y);
        gameObject.SetActive(false);
    }

    public void show(GameObject parentObject)
    {
        // Only the board screen as parent counts as in game; any other parent is treated as the
        // menu.
        inGame = parentObject == BoardScreenManager.Instance.gameObject;
        txt_coins.text = Utils.numberFormat(Vars.Instance.myCoins);
        gameObject.SetActive(true);
        transform.parent = parentObject.transform;
        // Destroy is deferred to the end of the frame, so childCount does not shrink during this
        // loop and every old tile is removed.
        for (int i = 0; i < scroller.content.transform.childCount; i++)
        {
            Destroy(scroller.content.transform.GetChild(i).gameObject);
        }
        transform.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 0.3f, false);
        // The black overlay belongs to whichever screen is active and gets hide as its callback.
        if (BoardScreenManager.Instance.gameObject.activeSelf)
            BoardScreenManager.Instance.showBlack(new UnityAction(hide));
        else
            MainScreenManager.Instance.showBlack(new UnityAction(hide));
        addItems();
    }

    /// <summary>
    /// Reapplies checkMyItems to the tiles from the last addItems without rebuilding them.
    /// </summary>
    private void updateStoreItems()
    {
        foreach (DorvitecStoreItemViewer viewer in storeItemViewers)
        {
            checkMyItems(viewer);
        }
    }

    private void addItems()
    {
        // A fresh list each time, since show destroys the previous tiles.
        storeItemViewers = new List<DorvitecStoreItemViewer>();
        foreach (DorvitecStoreItem item in actualItemPackage.getStoreItems())
        {
            // getStoreItems already leaves out gifts; excludeFromStore hides further items.
            if (item.excludeFromStore) continue;
            GameObject viewObj = Utils.addGameObject("StoreItem", scroller.content.gameObject);
            viewObj.name = item.name;
            DorvitecStoreItemViewer viewer = viewObj.GetComponent<DorvitecStoreItemViewer>();
            viewer.transform.localScale = Vector3.one;
            viewer.gameObject.SetActive(true);
            // setData may overwrite price and count from the server prices, so the coin check
            // below reads the updated price.
            viewer.setData(item, itemListener);
            checkMyItems(viewer);
            // Only in a game does having too few coins disable the tile; in the menu buyItem does
            // the check and shows a popup.
            if (inGame && Vars.Instance.myCoins < item.price)
            {
                viewer.setDisableForBuy();
            }
            storeItemViewers.Add(viewer);
        }
    }

    /// <summary>
    /// Picks a tile's button from owned stock and in-use ids. Entries with a negative balance are
    /// ignored, and the last matching entry sets the balance. An in-use dice, board or luck id
    /// gives INUSE. Otherwise a positive balance gives USE and zero gives BUY; for example, 3 units
    /// of a product not in use shows USE and X3. Not owned gives BUY, which the viewer turns into
    /// USE for free items.
    /// </summary>
    private void checkMyItems(DorvitecStoreItemViewer viewer)
    {
        bool found = false;
        int actualBalance = 0;
        if (Vars.Instance.myItems != null)
            foreach (Vars.MyItem myitem in Vars.Instance.myItems)
            {
                if (myitem.product_id == viewer.item.productID && myitem.balance>=0)
                {
                    viewer.setBalance(myitem.balance);
                    actualBalance = myitem.balance;
                    found = true;
                }
            }

        if (found)
        {
            if (viewer.item.productID == Vars.Instance.inUseDiceItem)
            {
                viewer.setButtonState(DorvitecStoreItemViewer.ButtonState.INUSE);
            }
            else if (viewer.item.productID == Vars.Instance.inUseBoardItem)
            {
                viewer.setButtonState(DorvitecStoreItemViewer.ButtonState.INUSE);
            }
            else if (viewer.item.productID == Vars.Instance.inUseLuckItem)
            {
                viewer.setButtonState(DorvitecStoreItemViewer.ButtonState.INUSE);
            }
            else
            {
                if (actualBalance > 0)
                {
                    viewer.setButtonState(DorvitecStoreItemViewer.ButtonState.USE);
                }
                else
                {
                    viewer.setButtonState(DorvitecStoreItemViewer.ButtonState.BUY);
                }
            }
        }
        else
        {
            viewer.setButtonState(DorvitecStoreItemViewer.ButtonState.BUY);
        }
        // Repeats the board check after the branches, so a board in use shows INUSE even when no
        // owned entry was found.
        if (viewer.item.productID == Vars.Instance.inUseBoardItem)
        {
            viewer.setButtonState(DorvitecStoreItemViewer.ButtonState.INUSE);
        }
    }

    private Vars.MyItem getMyItemByID(int id)
    {
        // Returns an empty MyItem, not null, when the id is absent or has no units left, so
        // callers read a balance of 0. With duplicate entries, the first one with units is taken.
        Vars.MyItem item = new Vars.MyItem();
        if (Vars.Instance.myItems != null)
        for (int i = 0; i < Vars.Instance.myItems.Length; i++)
        {
            Vars.MyItem myItem = Vars.Instance.myItems[i];
            if (myItem.product_id == id && myItem.balance > 0)
            {
                item = myItem;
                break;
            }
        }
        return item;
    }

    /// <summary>
    /// Dispatches on the tile's current state. BUY and USE close the store after sending or
    /// applying; INUSE unequips and keeps the store open so the tile can show its new state.
    /// </summary>
    private void itemListener(DorvitecStoreItemViewer obj)
    {
        if (obj.state == DorvitecStoreItemViewer.ButtonState.BUY)
        {
            // A click to buy always allows the halo.
            silent = false;
            buyItem(obj.item);
        }
        else if (obj.state == DorvitecStoreItemViewer.ButtonState.USE)
        {
            useItem(obj.item, inGame, false);
        }
        else if (obj.state == DorvitecStoreItemViewer.ButtonState.INUSE)
        {
            removeInUseItem(obj);
            return;
        }
        // Runs even when buyItem stopped at the coin check and showed its popup.
        closeClicked();
    }

    /// <summary>
    /// Unequips the tile's product: dice fall back to 9999 and the board's dice are redrawn in a
    /// game, luck items go to 0, and boards keep their in-use id. The button then shows USE if
    /// getMyItemByID finds units left, else BUY.
    /// </summary>
    private void removeInUseItem(DorvitecStoreItemViewer viewer)
    {
        if (viewer.item.category == DorvitecStoreItem.Category.DICES)
        {
            Vars.Instance.inUseDiceItem = 9999;
            if (inGame)
            {
                BoardScreenManager.Instance.changeInUseDices();
            }
        }
        if (viewer.item.category == DorvitecStoreItem.Category.LUCK_ITEMS)
        {
            Vars.Instance.inUseLuckItem = 0;
        }
        Vars.MyItem item = getMyItemByID(viewer.item.productID);
        if (item.balance == 0)
        {
            viewer.setButtonState(DorvitecStoreItemViewer.ButtonState.BUY);
        }
        else
        {
            viewer.setButtonState(DorvitecStoreItemViewer.ButtonState.USE);
        }
    }

    /// <summary>
    /// Equips a product. In the menu it sets the in-use id locally without spending a unit; in a
    /// game a paid item goes to the server as a "u" request and a free one goes straight to
    /// useSuccess. The silent argument defaults to true, so callers outside the store suppress the
    /// halo unless they pass false.
    /// </summary>
    public void useItem(DorvitecStoreItem obj, bool ingame, bool silent = true)
    {
        this.silent = silent;
        buyUseSuccessListener = new Action<int>(useSuccess);
        // Overwrites the inGame set by show, so a call from outside the store decides the path.
        inGame = ingame;
        if (!inGame)//çarşı
        {
            if (obj.category == DorvitecStoreItem.Category.DICES)
            {
                Vars.Instance.inUseDiceItem = obj.productID;
            }
            if (obj.category == DorvitecStoreItem.Category.BOARDS)
            {
                Vars.Instance.inUseBoardItem = obj.productID;
            }
            if (obj.category == DorvitecStoreItem.Category.LUCK_ITEMS)
            {
                Vars.Instance.inUseLuckItem = obj.productID;
            }
            useItemSuccessful(obj);
        }
        else
        {
            if (!obj.isFree)
            {
                SFSObject dt = new SFSObject();
                dt.PutUtfString("c", "u");
                dt.PutInt("pid", obj.productID);
                Utils.sendExtRequest("vp", dt);
            }
            else
            {
                useSuccess(obj.productID);
            }
        }
    }

    /// <summary>
    /// Takes one unit off every myItems entry with this id, then equips the product, so with
    /// duplicate entries for one product each loses a unit.
    /// </summary>
    public void useSuccess(int id)
    {
        for (int i = 0; i < Vars.Instance.myItems.Length; i++)
        {
            Vars.MyItem item = Vars.Instance.myItems[i];
            if (item.product_id == id)
            {
                item.balance -= 1;
            }
        }
        // getItemByID also searches gifts and returns null for an unknown id.
        useItemSuccessful(actualItemPackage.getItemByID(id));
    }

    /// <summary>
    /// Handles a confirmed purchase by appending a new entry whose balance is the product's pack
    /// count rather than adding to an existing one, so a product bought twice has two entries. The
    /// bought product is always equipped afterwards.
    /// </summary>
    public void buySuccess(int id)
    {
        DorvitecStoreItem spi = actualItemPackage.getItemByID(id);

        List<Vars.MyItem> itemsList = new List<Vars.MyItem>();
        // A null or empty myItems starts the list empty.
        if (Vars.Instance.myItems != null && Vars.Instance.myItems.Length > 0)
        {
            foreach (Vars.MyItem m in Vars.Instance.myItems)
            {
                itemsList.Add(m);
            }
        }

        // Builds the entry from JSON; for example, count 5 and productID 12 give
        // {"balance":5,"product_id":12}.
        Vars.MyItem newMyItem = JsonUtility.FromJson<Vars.MyItem>("{\"balance\":" + spi.count + ",\"product_id\":" + spi.productID + "}");
        itemsList.Add(newMyItem);
        Vars.Instance.myItems = itemsList.ToArray();

        // In a game the purchase is used right away, so every entry with this id, older ones
        // included, loses one unit.
        if (inGame)
        {
            for (int i = 0; i < Vars.Instance.myItems.Length; i++)
            {
                Vars.MyItem item = Vars.Instance.myItems[i];
                if (item.product_id == id)
                {
                    item.balance -= 1;
                }
            }
        }
        useItemSuccessful(spi);
    }

    /// <summary>
    /// Records the product as in use for its category and, in a game, asks the board to redraw its
    /// dice or board; luck items only change the id, and gifts change nothing but the halo.
    /// </summary>
    private void useItemSuccessful(DorvitecStoreItem item)
    {
        if (item.category == DorvitecStoreItem.Category.DICES)
        {
            Vars.Instance.inUseDiceItem = item.productID;
            if (inGame)
            {
                BoardScreenManager.Instance.changeInUseDices();
            }
        }
        if (item.category == DorvitecStoreItem.Category.BOARDS)
        {
            Vars.Instance.inUseBoardItem = item.productID;
            if (inGame)
            {
                BoardScreenManager.Instance.changeInUseBoard();
            }
        }
        if (item.category == DorvitecStoreItem.Category.LUCK_ITEMS)
        {
            Vars.Instance.inUseLuckItem = item.productID;
        }
        // silent was last set by itemListener or useItem.
        if (!silent)
        {
            GameManager.Instance.itemHalo.show(item.icon.sprite, null, false);
        }
    }

    /// <summary>
    /// Checks coins locally before asking the server; with too few coins it shows a popup whose buy
    /// action leads to MainScreenManager.buyNowClicked, and nothing is sent.
    /// </summary>
    public void buyItem(DorvitecStoreItem obj)
    {
        if (Vars.Instance.myCoins < obj.price)
        {
            PopupManager.popup_notEnoughCoins(LocalizedString.getText(Texts.youDontHaveCoins), new UnityAction(MainScreenManager.Instance.buyNowClicked), null, MainScreenManager.Instance.gameObject);
            return;
        }
        buyUseSuccessListener = new Action<int>(buySuccess);
        SFSObject dt = new SFSObject();
        dt.PutUtfString("c", "b");
        dt.PutInt("pid", obj.productID);
        Utils.sendExtRequest("vp", dt);
    }

    /// <summary>
    /// Uses the same board-or-main test as show, so the manager that got the overlay is the one
    /// asked to close it.
    /// </summary>
    private void closeClicked()
    {
        if (BoardScreenManager.Instance.gameObject.activeSelf)
            BoardScreenManager.Instance.blackClicked();
        else
            MainScreenManager.Instance.blackClicked();
    }

    /// <summary>
    /// Reverses show: the panel slides down by its own height over 0.3 s, and only when the tween
    /// finishes are the tiles destroyed, the panel deactivated and Utils.gc called.
    /// </summary>
    public void hide()
    {
        transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -GetComponent<RectTransform>().sizeDelta.y), 0.3f, false).OnComplete(() =>
        {
            Utils.destroyAllChildren(scroller.content.gameObject);
            gameObject.SetActive(false);
            Utils.gc();
        });

    }
}
