/*
 * Fills the XP badge with the XP just earned and the current total against the end of the player's
 * level.
 */
using UnityEngine;
using UnityEngine.UI;

public class BadgeXP : MonoBehaviour
{
    public Text txt_earnedXP;
    public Text txt_totalXP;

    public void setup(GameResults gr)
    {
        Level level = LevelCalculator.getMyLevel();

        txt_earnedXP.text = "+" + gr.earnedXP + " " + LocalizedString.getText(Lang.Texts.xpPoints);
        // For example, "1200 / 1500", where 1500 is the XP at which the current level ends.
        txt_totalXP.text = Vars.Instance.myXp + " / " + level.levelEndXP;
    }
}
