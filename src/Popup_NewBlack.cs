/*
 * A configurable message popup that extends Popup and can carry a title, message, icon, header,
 * generated buttons or content loaded from Resources. Awake marks it as the new style, resets its
 * scale and hides its background image at once. Start shows it and wires the close button. Callers
 * build it with addButton, setIcon or setContent, and closing goes through PopupManager.closePops.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Popup_NewBlack : Popup
{
    public Button btn_close;

    public Text txt_title;

    public Text txt_message;
    public GameObject content;

    public GameObject buttonArea;
    public GameObject buttonPrefab;
    public Image icon;
    public Image iconContainer;
    public GameObject header;

    public Button btn_facebook;

    bool overlay;
    MainDelegate closeListener;

    public void init(bool b)
    {
        overlay = b;

        show(b);
    }

    public void removeButtons()
    {
        buttonArea.SetActive(false);
    }

    /// <summary>
    /// Any typ other than "warning" or "normal" keeps the current container sprite and changes only
    /// the icon.
    /// </summary>
    public void setIcon(string typ, string icon)
    {
        this.icon.sprite = Utils.loadSprite(icon);

        if (typ == "warning")
        {
            iconContainer.sprite = Utils.loadSprite("Negative_massage_bg");
        }
        else if (typ == "normal")
        {
            iconContainer.sprite = Utils.loadSprite("Neutral_massage_bg");
        }
    }

    void Awake()
    {
        isNewBlack = true;

        transform.localScale = new Vector3(1, 1, 1);

        // Alpha drops to 0 over zero seconds, so the background starts invisible.
        GetComponent<Image>().CrossFadeAlpha(0, 0, true);
        played = false;

        // A child button named btn_close is found by name and closes the popups directly, without
        // calling closeListener.
        Button btn_close = GetComponentsInChildren<Button>().FirstOrDefault(obj => obj.name == "btn_close");
        if (btn_close != null)
        {
            btn_close.onClick.AddListener(() => {
                PopupManager.closePops();
            });
        }
    }

    public void close()
    {
        if (closeListener != null)
            closeListener();

        PopupManager.closePops();
    }

    public void addCloseListener(UnityAction onClose)
    {
        this.onClose = onClose;
    }

    void Start()
    {
        show();
        btn_close.onClick.AddListener(close);
    }

    public void showHeader(bool b)
    {
        header.SetActive(b);
    }

    public void showFacebookButton(UnityAction onClick)
    {
        buttonPrefab.SetActive(false);
        btn_facebook.gameObject.SetActive(true);
        btn_facebook.onClick.AddListener(onClick);
    }

    public void addButton(string txt, UnityAction listener)
    {
        // Each call clones the template into buttonArea; the second Image found in the clone
        // (index 1) is destroyed so the text label remains.
        GameObject obj = Instantiate(buttonPrefab, buttonArea.transform);
        Button btn = obj.GetComponent<Button>();
        btn.GetComponentInChildren<Text>().text = txt;

        Destroy(btn.GetComponentsInChildren<Image>()[1].gameObject);

        btn.transform.localScale = Vector3.one;

        btn.onClick.AddListener(listener);

        btn.gameObject.SetActive(true);
        // The template itself is hidden after cloning, so it never appears as an extra button.
        buttonPrefab.SetActive(false);
    }

    public void addButton(Sprite sprite, UnityAction listener)
    {
        GameObject obj = Instantiate(buttonPrefab, buttonArea.transform);
        Button btn = obj.GetComponent<Button>();

        // The icon variant removes the label instead and puts the sprite on that same second
        // Image, keeping its aspect ratio.
        Destroy(btn.GetComponentInChildren<Text>().gameObject);


        Image iconImg = btn.GetComponentsInChildren<Image>()[1];

        iconImg.sprite = sprite;
        iconImg.preserveAspect = true;

        btn.transform.localScale = Vector3.one;

        btn.onClick.AddListener(listener);

        btn.gameObject.SetActive(true);
        buttonPrefab.SetActive(false);
    }


    public void hideContent()
    {
        for (int i = 0; i < content.transform.childCount; i++)
        {
            content.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public T setContent<T>(string objName, bool removeButtons) where T : Component
    {
        txt_message.gameObject.SetActive(false);
        buttonArea.SetActive(!removeButtons);

        // The prefab is loaded by name from Resources/Popups and placed under content; the message
        // text is hidden, and the button area is shown unless removeButtons is true.
        T prefab = (T)Resources.Load("Popups/" + objName, typeof(T));
        buttonArea.SetActive(!removeButtons);
        T obj = Instantiate(prefab, content.transform);

        // Scale is reset to one after parenting.
        obj.transform.localScale = Vector3.one;

        return obj;
    }
}
