/*
 * Shows the level-up popup with the player's current level and an optional coin reward, and closes
 * itself four seconds after init.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class Popup_LevelUp : MonoBehaviour
{
    public Text txt_level;
    public TextPic txt_reward;
    public Button btn;

    public void init(string level, int reward)
    {
        GetComponent<Popup>().show(true);
        // The level shown comes from LevelCalculator, not from the level argument.
        txt_level.text = LevelCalculator.getMyLevel().level.ToString();
        if (reward > 0)
        {
            txt_reward.text = reward + "  coins  REWARD";
        } else
        {
            txt_reward.text = string.Empty;
        }

        Invoke("close", 4);
    }

    public void close()
    {
        PopupManager.closeLastPops();
    }
}
