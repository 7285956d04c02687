using UnityEngine.UI;

// The leaderboard position finished at and its coin reward.
public class LeaderboardRewardNotification : BottomNotification
{
	public Text txt_position;
	public Text txt_reward;

	public void setup(int position, int reward)
	{
		txt_position.text = "#" + position;
		txt_reward.text = "+" + Utils.thousandSeperator(reward);
	}
}
