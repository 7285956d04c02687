using UnityEngine;
using UnityEngine.UI;

// Shows the rating and an up or down arrow for its change since the last game (no change counts as down, as BadgeRating).
public class RatingIndicator : MonoBehaviour
{
	public Text txt_rating;
	public GameObject arrowUp;
	public GameObject arrowDown;

	public void setup()
	{
		bool up = Vars.Instance.myRating - Vars.Instance.oldRating > 0;
		txt_rating.text = Vars.Instance.myRating.ToString();
		arrowUp.SetActive(up);
		arrowDown.SetActive(!up);
	}
}
