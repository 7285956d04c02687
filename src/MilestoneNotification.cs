using UnityEngine.UI;

// A games-played milestone reached and its coin reward.
public class MilestoneNotification : BottomNotification
{
	public Text txt_milestone;
	public Text txt_reward;

	public void setup(int milestone, int reward)
	{
		txt_milestone.text = milestone.ToString();
		txt_reward.text = "+" + Utils.thousandSeperator(reward);
	}
}
