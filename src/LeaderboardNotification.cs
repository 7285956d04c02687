using UnityEngine;
using UnityEngine.UI;

// A new leaderboard position with an up or down arrow and the places gained or lost.
public class LeaderboardNotification : BottomNotification
{
	public Text txt_position;
	public Text txt_change;
	public GameObject arrowUp;
	public GameObject arrowDown;

	public void setup(int position, int oldPosition)
	{
		int change = oldPosition - position;
		txt_position.text = "#" + position;
		txt_change.text = Mathf.Abs(change).ToString();
		arrowUp.SetActive(change > 0);
		arrowDown.SetActive(change < 0);
	}
}
