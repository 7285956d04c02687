/*
 * Shows how much rating the last game changed, with a localized won or lost word, and then sets up
 * the rating indicator.
 */
using UnityEngine;
using UnityEngine.UI;

public class BadgeRating : MonoBehaviour
{
    public Text txt_earned;
    public RatingIndicator ratingIndicator;

    public void setup()
    {
        // For example, 1520 - 1500 gives 20, shown as "20" plus the won text. Zero or a loss such
        // as -15 takes the lost text.
        int earned = Vars.Instance.myRating - Vars.Instance.oldRating;

        string wl = earned > 0 ? LocalizedString.getText(Lang.Texts.ratingWon) : LocalizedString.getText(Lang.Texts.ratingLost);

        txt_earned.text = earned.ToString() + " " + wl;

        ratingIndicator.setup();
    }
}
