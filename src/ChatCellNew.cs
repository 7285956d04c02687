/*
 * Fills one chat bubble with text, a gift image or both. It tints the bubble by sender and pivots
 * it on the sender's side.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatCellNew : MonoBehaviour
{

    public enum Player
    {
        OPPONENT,ME
    }

    public Color color_op;
    public Color color_me;

    public Text txt_message;
    public Image img_content;
    public Image img_background;

    public GameObject textContainer;


    /// <summary>
    /// Parts with no content are deactivated. A null gift hides the image, and a null or empty
    /// message hides the text and its container.
    /// </summary>
    public void setData(Player player,string msg, Sprite gift = null)
    {
        if (gift != null)
        {
            img_content.sprite = gift;
            // The gift image takes its sprite's own pixel size.
            img_content.SetNativeSize();
            img_content.gameObject.SetActive(true);
        }
        else
        {
            img_content.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(msg))
        {
            txt_message.text = msg;
            txt_message.gameObject.SetActive(true);
            textContainer.SetActive(true);
        }
        else
        {
            txt_message.gameObject.SetActive(false);
            textContainer.SetActive(false);
        }

        if (player == Player.OPPONENT)
        {
            img_background.color = color_op;

            // The top-left pivot grows an opponent cell from the left. The top-right pivot in the
            // other branch grows the player's own cell from the right.
            gameObject.rectTransform().pivot = new Vector2(0, 1);
        }
        else
        {
            img_background.color = color_me;

            gameObject.rectTransform().pivot = new Vector2(1, 1);
        }
    }
}
