using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short-lived speech bubble over a player that decodes emoji and phrase codes like the chat panel
/// and hides after 3 seconds.
/// </summary>
public class ChatMessageBaloon : MonoBehaviour
{
    public Text txt;
    public Image image;

    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(false);
    }

    public void show(string msg, Sprite spr = null)
    {
        Sprite emoticon = MainScreenManager.Instance.emoticonForChatMessage(msg);
        if (emoticon != null)
        {
            msg = string.Empty;
            spr = emoticon;
        }

        string pharses = MainScreenManager.Instance.pharsesForChatMessage(msg);
        if (pharses != null)
        {
            msg = pharses;
            spr = null;
        }

        txt.text = msg;
        image.sprite = spr;
        txt.gameObject.SetActive(!string.IsNullOrEmpty(msg));
        image.gameObject.SetActive(spr != null);
        gameObject.SetActive(true);
        // The earlier message's timer is cancelled, so each message shows for its 3 seconds.
        CancelInvoke("hide");
        Invoke("hide", 3f);
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }
}
