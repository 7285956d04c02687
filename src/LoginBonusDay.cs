/*
 * Shows a login-bonus day as completed (multiplier hidden) or as current or upcoming (multiplier
 * shown).
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusDay : MonoBehaviour {

	public enum LoginDayState{
		COMPLETED,
		CURRENT,
		UPCOMING
	}

	Image image;
	public Text txt_title;
	public Text txt_multiplier;

	/// <summary>
	/// image is fetched in Awake, so this must run after the object has woken.
	/// </summary>
	public void changeState(LoginDayState state){
		if (state == LoginDayState.COMPLETED) {
			image.sprite = Utils.loadSprite("Day_Completed");
			txt_multiplier.gameObject.SetActive(false);
		}
		if (state == LoginDayState.UPCOMING) {
			image.sprite = Utils.loadSprite("Day_Current");
			txt_multiplier.gameObject.SetActive(true);
		}
		if (state == LoginDayState.CURRENT) {
			image.sprite = Utils.loadSprite("Day_Current");
			txt_multiplier.gameObject.SetActive(true);
		}
	}

	void Awake(){
		image = GetComponent<Image> ();
	}
}
