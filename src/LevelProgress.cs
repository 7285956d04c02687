/*
 * Sizes a progress bar to the player's XP within the current level and shows the level number.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelProgress : MonoBehaviour {
	public Text txt_level;
	public RectTransform progressBack;
	public RectTransform progres;

	public void setLevel(int level, int xp){

	}
	
	public void updateProgress () {
		Level l = LevelCalculator.getMyLevel ();

		// Level 0 leaves the bar and text untouched. Level 1 is measured from 0 XP.
		if (l.level == 0)
						return;

		int startXP = l.levelStartXP;
		if (l.level == 1)
						startXP = 0;

		int levelRange = l.levelEndXP - startXP;
		int myLevelRange = Vars.Instance.myXp - startXP;
		txt_level.text = "Level " + l.level;

		float backwidth = this.progressBack.rect.width;
		// With a range of 100 to 300 XP, 250 XP and a 400-wide back, the bar is 150*400/200 = 300
		// wide.
		float realw = myLevelRange * backwidth / levelRange;

		progres.sizeDelta = new Vector2 (realw, progres.sizeDelta.y);

	}
}
