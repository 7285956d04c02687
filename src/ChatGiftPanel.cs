/*
 * Slide-in chat and gift panel for the board screen, reached through a static instance set in
 * `Awake`. `Start` wires the tabs and buttons and builds the phrase, emoji and gift buttons from
 * the store's current package. It then parks the panel off-screen and deactivates it. Outgoing
 * text, emoji codes and phrase codes all go through the one `sendListener` registered by
 * `addSendListener`. Incoming messages come in through `addMessage`. Gift buttons send a store
 * request, and `useSendgift` handles the server's answer by updating the local item balances.
 * `emojiOpen` and `pharsesOpen` are shared by the tab handlers, and `setPanelVisibilty` turns them
 * into visible scrollers and tab sprites.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Sfs2X.Entities.Data;

public class ChatGiftPanel : MonoBehaviour
{
    public Button btn_close;

    public Button btn_chat;
    public Button btn_gift;

    public Button btn_emoji;
    public Button btn_pharses;

    public GameObject panel_chat;
    public GameObject panel_gifts;

    public ScrollRect emojiScroller;
    public ScrollRect pharsesScroller;

    public GameObject panel_chatMessages;

    public Sprite emojiTab_spriteSelected;
    public Sprite emojiTab_spriteNormal;

    public Sprite spriteSelected;
    public Sprite spriteNormal;

    public Button btn_sendMessage;
    public InputField inp_message;

    public Image lockIcon;
    public Text lockText;

    public DorvitecStoreGiftViewer giftViewerPrefab;

    public ScrollRect giftScroller;

    public ScrollRect chatScroller;

    static ChatGiftPanel instance;
    public static ChatGiftPanel Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// One viewer per gift in the package, kept so balances and button states can be refreshed
    /// after a gift is used.
    /// </summary>
    List<DorvitecStoreGiftViewer> giftViewers;

    /// <summary>
    /// At most one of these two flags is true, because each toggle clears the other.
    /// </summary>
    bool emojiOpen = false;
    bool pharsesOpen = false;

    /// <summary>
    /// Single receiver for outgoing chat. With no receiver set, sends are skipped, but the phrase
    /// and emoji buttons still return to the message list.
    /// </summary>
    Action<string> sendListener;


    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        btn_close.onClick.RemoveAllListeners();
        btn_close.onClick.AddListener(closeClicked);

        emojiScroller.gameObject.SetActive(false);
        pharsesScroller.gameObject.SetActive(false);

        panel_chat.SetActive(true);
        panel_gifts.SetActive(false);

        btn_chat.image.sprite = spriteSelected;

        btn_gift.image.sprite = spriteNormal;

        btn_emoji.image.sprite = emojiTab_spriteSelected;

        btn_pharses.image.sprite = emojiTab_spriteNormal;

        btn_chat.onClick.AddListener(chatClicked);
        btn_gift.onClick.AddListener(giftClicked);
        btn_emoji.onClick.AddListener(emojiClicked);
        btn_pharses.onClick.AddListener(pharsesClicked);

        btn_sendMessage.onClick.AddListener(sendMessageClicked);

        // Moves the panel left by its own width, the same hidden position that `hide` tweens back
        // to.
        transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-GetComponent<RectTransform>().sizeDelta.x, 0);

        // The rest of `Start` still runs after this, so the cells below are built while the panel
        // is inactive.
        gameObject.SetActive(false);

        addGifts();
        addEmojis();
        addPharses();
    }

    void addPharses()
    {
        Utils.destroyAllChildren(pharsesScroller.content);
        foreach (LocalizedTextSwitcher localized in DorvitecStore.Instance.actualItemPackage.getPharses())
        {
            GameObject go = Utils.addGameObject("PharsesCell", pharsesScroller.content.gameObject);
            go.name = localized.name;
            Button btn = go.GetComponent<Button>();
            Text txt = go.GetComponentInChildren<Text>(true);

            Utils.CopyComponent<LocalizedTextSwitcher>(localized, txt.gameObject);

            // The lambda reads the button's name when clicked. That name is the object name set
            // from the localized entry just above.
            btn.onClick.AddListener(() => sendPharses(btn.name));
        }
    }

    void sendPharses(string txt)
    {
        if (sendListener != null)
        {
            // Sends only the part after the first underscore, with the phrase prefix in front. For
            // example, a name "x_3" sends the prefix plus "3". A name with no underscore makes
            // `Split` return one element and throws.
            sendListener(Constants.PHARSES_PREFIX + txt.Split('_')[1]);
        }
        showChatMessages();
    }

    void addEmojis()
    {
        Utils.destroyAllChildren(emojiScroller.content);
        // Emoji buttons are built only from the first emoji package.
        foreach (Sprite emo in DorvitecStore.Instance.actualItemPackage.getEmojiPackages()[0].emojis)
        {
            GameObject go = new GameObject(emo.name);
            go.transform.SetParent(emojiScroller.content);
            Image img = go.AddComponent<Image>();
            img.sprite = emo;
            img.SetNativeSize();
            img.transform.localScale = Vector2.one;

            Button btn = go.AddComponent<Button>();
            // As with phrases, the object name (the sprite name) supplies the code after its first
            // underscore.
            btn.onClick.AddListener(() => sendEmoji(btn.name));
        }
    }

    void sendEmoji(string txt)
    {
        if (sendListener != null)
        {
            sendListener(Constants.EMOJI_PREFIX + txt.Split('_')[1]);
        }
        showChatMessages();
    }

    void addGifts()
    {
        // Indexing by position works because `Destroy` takes effect at the end of the frame, so
        // `childCount` does not shrink during the loop.
        for (int i = 0; i < giftScroller.content.transform.childCount; i++)
        {
            Destroy(giftScroller.content.transform.GetChild(i).gameObject);
        }
        giftViewers = new List<DorvitecStoreGiftViewer>();
        foreach (DorvitecStoreItem item in DorvitecStore.Instance.actualItemPackage.getGifts())
        {
            DorvitecStoreGiftViewer viewer = Instantiate(giftViewerPrefab, giftScroller.content.transform);
            viewer.transform.localScale = Vector3.one;
            viewer.setData(item,giftItemClicked);

            checkMyItems(viewer);

            giftViewers.Add(viewer);
        }
    }

    /// <summary>
    /// A viewer shows USE with a balance when any owned item matches its product and has a positive
    /// balance. Otherwise it shows BUY, which includes when the items array is null.
    /// </summary>
    void checkMyItems(DorvitecStoreGiftViewer viewer)
    {
        bool found = false;
        if (Vars.Instance.myItems != null)
        {
            foreach (Vars.MyItem myItem in Vars.Instance.myItems)
            {
                if (myItem.product_id == viewer.item.productID && myItem.balance > 0)
                {
                    viewer.setBalance(myItem.balance);
                    found = true;
                }
            }
        }
        if (found)
        {
            viewer.setButtonState(DorvitecStoreGiftViewer.ButtonState.USE);
        }
        else
        {
            viewer.setButtonState(DorvitecStoreGiftViewer.ButtonState.BUY);
        }
    }

    /// <summary>
    /// The request code is "b" in BUY state and "s" in USE state, and stays empty for any other
    /// state. The panel closes right after sending.
    /// </summary>
    void giftItemClicked(DorvitecStoreGiftViewer obj)
    {
        string c = string.Empty;
        if (obj.state == DorvitecStoreGiftViewer.ButtonState.BUY)
        {
            c = "b";
        }

        if (obj.state == DorvitecStoreGiftViewer.ButtonState.USE)
        {
            c = "s";
        }

        SFSObject sfso = new SFSObject();
        sfso.PutUtfString("c", c);
        sfso.PutInt("pid", obj.item.productID);
        Utils.sendExtRequest("vp", sfso);

        closeClicked();
    }

    /// <summary>
    /// Handles a used gift: a gift from another sender only goes to the board screen's received
    /// handler and leaves local balances untouched.
    /// </summary>
    public void useSendgift(int id,string sender)
    {
        DorvitecStoreItem item = DorvitecStore.Instance.actualItemPackage.getItemByID(id);
        if (sender != Vars.Instance.username)
        {
            BoardScreenManager.Instance.giftReceived(item);
            return;
        }

        List<Vars.MyItem> newList = new List<Vars.MyItem>();
        bool found = false;
        if (Vars.Instance.myItems != null && Vars.Instance.myItems.Length > 0)
        {
            foreach (Vars.MyItem myItem in Vars.Instance.myItems)
            {
                if (myItem.product_id == id)
                {
                    found = true;
                }
            }
        }

        // An item not yet owned is added from the package's count, using a copy of the old array
        // plus the new entry. The loop below then lowers its balance for this use.
        if (!found)
        {
            if (Vars.Instance.myItems != null && Vars.Instance.myItems.Length > 0)
            {
                foreach (Vars.MyItem myItem in Vars.Instance.myItems)
                {
                    newList.Add(myItem);
                }
            }
            // Built as JSON text so `JsonUtility` can fill a `Vars.MyItem` without a constructor.
            string newItem = "{\"balance\":" + item.count + ",\"product_id\":" + item.productID + "}";

            newList.Add(JsonUtility.FromJson<Vars.MyItem>(newItem));

            Vars.Instance.myItems = newList.ToArray();
        }

        for (int i=0;i < Vars.Instance.myItems.Length;i++)
        {
            Vars.MyItem myItem = Vars.Instance.myItems[i];
            if (myItem.product_id == id)
            {
                myItem.balance--;
            }
        }

        // Every viewer is checked again, so a gift whose balance reached zero switches back to
        // BUY.
        foreach (DorvitecStoreGiftViewer viewer in giftViewers)
        {
            checkMyItems(viewer);
        }

        BoardScreenManager.Instance.giftSended(item);
    }

    void chatClicked()
    {
        panel_gifts.SetActive(false);
        panel_chat.SetActive(true);

        showChatMessages();

        btn_chat.image.sprite = spriteSelected;

        btn_gift.image.sprite = spriteNormal;
    }

    void giftClicked()
    {
        panel_gifts.SetActive(true);
        panel_chat.SetActive(false);

        btn_chat.image.sprite = spriteNormal;

        btn_gift.image.sprite = spriteSelected;
    }

    /// <summary>
    /// Resets to the message list scrolled to the bottom (normalized 0) and closes both the emoji
    /// and phrase scrollers.
    /// </summary>
    void showChatMessages()
    {
        panel_chatMessages.SetActive(true);

        panel_chatMessages.GetComponent<ScrollRect>().verticalNormalizedPosition = 0;

        emojiOpen = false;
        pharsesOpen = false;
        setPanelVisibilty();
    }

    /// <summary>
    /// Opening emojis closes phrases. Closing emojis returns to the message list.
    /// </summary>
    void emojiClicked()
    {
        emojiOpen = !emojiOpen;

        pharsesOpen = false;

        if (!emojiOpen)
        {
            showChatMessages();
        }

        setPanelVisibilty();
    }

    /// <summary>
    /// Turns the two flags into scroller visibility and tab sprites. Call it after changing either
    /// flag.
    /// </summary>
    void setPanelVisibilty()
    {
        emojiScroller.gameObject.SetActive(emojiOpen);
        pharsesScroller.gameObject.SetActive(pharsesOpen);

        if (pharsesOpen)
        {
            btn_pharses.image.sprite = emojiTab_spriteSelected;
        }
        else
        {
            btn_pharses.image.sprite = emojiTab_spriteNormal;
        }

        if (emojiOpen)
        {
            btn_emoji.image.sprite = emojiTab_spriteSelected;
        }
        else
        {
            btn_emoji.image.sprite = emojiTab_spriteNormal;
        }
    }

    void pharsesClicked()
    {
        pharsesOpen = !pharsesOpen;
        emojiOpen = false;
        
        if (!pharsesOpen)
        {
            showChatMessages();
        }
        setPanelVisibilty();
    }

    /// <summary>
    /// Slides in over 0.3 seconds and registers `hide` with the board's black overlay. Typing and
    /// sending are enabled only for VIP players, who also do not see the lock icon or text.
    /// </summary>
    public void show()
    {
        gameObject.SetActive(true);

        transform.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 0.3f);

        BoardScreenManager.Instance.showBlack(hide);

        btn_sendMessage.interactable = Utils.isVip();
        inp_message.interactable = Utils.isVip();

        lockIcon.gameObject.SetActive(!Utils.isVip());
        lockText.gameObject.SetActive(!Utils.isVip());

        showChatMessages();
    }

    /// <summary>
    /// Closing goes through the board's overlay instead of calling `hide` directly.
    /// </summary>
    void closeClicked()
    {
        BoardScreenManager.Instance.blackClicked();
    }

    public void hide()
    {
         // The panel is deactivated only once the slide-out tween completes, so it stays visible
         // while it moves.
         transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-GetComponent<RectTransform>().sizeDelta.x, 0), 0.3f)
        .OnComplete(delegate () { gameObject.SetActive(false); });
    }

    void sendMessageClicked()
    {
        if (sendListener != null)
        {
            sendListener(inp_message.text);
            inp_message.text = string.Empty;
        }
    }

    /// <summary>
    /// An emoticon message is shown as an icon with no text. A recognized phrase then replaces the
    /// text and drops any icon. For example, an emoji code shows only its sprite.
    /// </summary>
    public void addMessage(bool isMe,string msg,Sprite icon = null)
    {
        Sprite emoticon = MainScreenManager.Instance.emoticonForChatMessage(msg);
        if (emoticon != null)
        {
            msg = string.Empty;
            icon = emoticon;
        }

        string pharses = MainScreenManager.Instance.pharsesForChatMessage(msg);
        if (pharses != null)
        {
            msg = pharses;
            icon = null;
        }


        ChatCellNew cell = Utils.addGameObject("ChatCellNew", chatScroller.content.gameObject).GetComponent<ChatCellNew>();

        if (isMe)
        {
            cell.setData(ChatCellNew.Player.ME, msg, icon);
        }
        else
        {
            cell.setData(ChatCellNew.Player.OPPONENT, msg, icon);
        }

        // The scroll waits 0.2 seconds so the new cell is part of the content before it moves to
        // the bottom.
        Invoke("scrollToBottom",0.2f);
    }

    void scrollToBottom()
    {
        chatScroller.verticalNormalizedPosition = 0;
    }

    public void clearChats()
    {
        // This clears the chat cells and any unsent typed text. Gift and emoji buttons are kept.
        for (int i = 0; i < chatScroller.content.transform.childCount; i++)
        {
            Destroy(chatScroller.content.transform.GetChild(i).gameObject);
        }

        inp_message.text = string.Empty;
    }

    /// <summary>
    /// Replaces any earlier listener; only the most recent one receives messages.
    /// </summary>
    public void addSendListener(Action<string> action)
    {
        sendListener = action;
    }

    /// <summary>
    /// False when the chat scroller or any of its parents is inactive, for example while the gift
    /// tab is shown or the panel is hidden.
    /// </summary>
    public bool isChatOpen()
    {
        return chatScroller.gameObject.activeInHierarchy;
    }
}
