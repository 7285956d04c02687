/*
 * Builds a ten-segment prize wheel scaled to a bonus and animates it. generate fills the prizes,
 * binds spin and adds one invisible segment image and one label per prize under circleBase.
 * spinTo(0) starts an endless free spin; any other value turns the wheel to the segment holding
 * that value while the arrow ticks slow down. One second after the tween ends the callback runs,
 * and after three seconds the popup closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System;

public class Popup_Wheel : MonoBehaviour
{
	public AudioClip click;
	public Image highlight;
	public GameObject buttonEffect;
	public Image circleBase;
	public Image arrow;
	public Button btn_spin;
	public Image wheelImage;
	public Sprite[] circles;
	public GameObject wheelText;
	public string[] prizes;
	public string[] prizesInt;
	public float degree;
	float arrowInterval = 0.01f;
	public float arrowIntervalIncrease = 0.16f;
	public int selected = 2;
	bool spinStarted = false; 
	event MainDelegate wheelCompleted;

	UnityAction closeListener;

	public GameObject titleDaily;
	public GameObject titleMega;

	public void close()
	{
		if (GetComponentInParent<Popup>() != null) {
			if (closeListener != null) {
				closeListener();
			}
			PopupManager.closePops();
		}
	}

	public void setType(string typ)
	{
		if (typ == "daily") {
			titleMega.SetActive(false);
			titleDaily.SetActive(true);
		}
		else if (typ == "mega") {
			titleMega.SetActive(true);
			titleDaily.SetActive(false);
		}
	}

	public void onClose(UnityAction onClose)
	{
		this.closeListener = onClose;
	}

	void Start()
	{
		highlight.DOFade(0,0);
		GetComponent<Popup>().show();
		buttonEffectStart();
	}

	/// <summary>
	/// The pulse scales from 0.5 to 2 while fading out over two seconds, then repeats one second
	/// later. Once a spin has started the image is no longer reset to opaque.
	/// </summary>
	void buttonEffectStart()
	{
		if (!spinStarted) {
			buttonEffect.GetComponent<Image>().DOFade(1,0f);
		}
		buttonEffect.transform.DOScale(0.5f, 0f);
		buttonEffect.GetComponent<Image>().DOFade(0,2f);
		buttonEffect.transform.DOScale(2f, 2f).OnComplete(()=>{
			Invoke("buttonEffectStart",1);
		});
	}

	public void clear()
	{
		for (int i = 0; i < circleBase.transform.childCount; i++) {
			Destroy(circleBase.transform.GetChild(i).gameObject);
		}

	}

	int bonus = 0;
	/// <summary>
	/// Picks the power-of-ten range holding the bonus, or 2000 when the bonus is 0, and fills the
	/// prizes with ten multiples of its lower bound. Example: 2000 lies in [1000, 10000], so the
	/// prizes are 1000 to 10000, shuffled. A bonus below 1 matches no range and leaves both arrays
	/// full of nulls.
	/// </summary>
	void setPrizes()
	{
		var tempBonus = bonus;
		if (bonus == 0) {
			tempBonus = 2000;
		}
		prizes = new string[10];
		prizesInt = new string[10];
		for (int i = 0; i < 10; i++) {
			double min = Math.Pow(10,i);
			double max = Math.Pow(10,i+1);
			if (tempBonus >= min && tempBonus <= max) {
				for (int j = 0; j < 10; j++) {
					prizesInt[j] = ((j+1)*min).ToString();
				}
				prizesInt = Utils.RandomizeArray(prizesInt);
				for (int j = 0; j < prizesInt.Length; j++) {
					prizes[j] = Utils.numberFormat(int.Parse(prizesInt[j]));
				}
				break;
			}
		}
	}

	public void generate(bool spin, MainDelegate wheelcompleted, int bonus)
	{
		wheelCompleted = wheelcompleted;
		this.bonus = bonus;
		setPrizes();
		this.btn_spin.onClick.RemoveAllListeners();
		this.btn_spin.onClick.AddListener(spinClicked);
		circleBase.transform.rotation = Quaternion.Euler(new Vector3(0,0,0));
		// With ten prizes, degree is 36 and each filled image covers a tenth of the circle.
		// circles must hold at least ten sprites.
		int max = prizes.Length;
		for (int i = 0; i < max; i++) {
			int ii = i%max;
			degree = 360f/max;
			GameObject g = new GameObject();
			Image bim = g.AddComponent<Image>();
			bim.sprite = circles[ii];
			g.transform.SetParent(circleBase.transform);
			g.transform.localPosition = new Vector2(0,0);
			g.GetComponent<RectTransform>().sizeDelta = circleBase.GetComponent<RectTransform>().sizeDelta;
			g.transform.localScale = new Vector2(1,1);
			bim.type = Image.Type.Filled;
			bim.fillMethod = Image.FillMethod.Radial360;
			bim.fillAmount = 1f/max;
			g.transform.rotation = Quaternion.Euler(new Vector3(0,0,degree*i));
			Color clr = g.GetComponent<Image>().color;
			clr.a = 0f;
			g.GetComponent<Image>().color = clr;
			
		}
		for (int i = 0; i < max; i++) {
			float rot = 360f/max;
			float wheelrot = rot/2f;
			// Each label is placed half a segment back (rot*i - 18 degrees).
			GameObject tx = Instantiate(wheelText, new Vector3(0,0,0), Quaternion.Euler(new Vector3(0,0,(rot*i)-wheelrot)));
			tx.transform.SetParent(circleBase.transform);
			tx.GetComponent<RectTransform>().sizeDelta = circleBase.GetComponent<RectTransform>().sizeDelta;
			tx.transform.localPosition = new Vector2(0,0);
			tx.transform.localScale = new Vector2(1,1);
			tx.GetComponent<Text>().text = "\n\n"+prizes[i];
		}

		if (spin) {
			spinClicked();
		}
	}

	void spinClicked()
	{
		btn_spin.interactable = false;

		spinTo(bonus);
	}

	/// <summary>
	/// The argument is not used; three seconds later the wheel spins to
	/// Vars.Instance.collectNowBonus.
	/// </summary>
	public void stopAt(int bonus)
	{

		Invoke("spinForCollect", 3f);
	}

	void spinForCollect()
	{
		spinTo(Vars.Instance.collectNowBonus);
	}

	public void spinTo(int a)
	{
		if (a == 0) {
			disableSound = true;
			spinAround = true;
			InvokeRepeating("rotateArrowFree", 0f, 0.05f);
		}
		else {
			CancelInvoke("rotateArrowFree");
			spinAround = false;
			isCompleted = false;
			totalArrowTime = 0f;
			arrowInterval = 0.01f;
			spinStarted = true;
			// Converts the target's shuffled index i into selected = 10 - i. A value not in
			// prizesInt keeps the previous selected.
			for (int i = 0; i < prizes.Length; i++) {
				if (a == int.Parse(prizesInt[i])) {
					selected = prizes.Length - i;
				}
			}

			// Example with selected 7: angle = 36*3 - 18 + 180 = 270, so totalAngle = (0.75 + 2) *
			// 360 = 990, two full turns plus 270 degrees.
			float angle = (degree*(prizes.Length-selected))-(degree/2f)+180;
			float turns = angle/360f;
			float totalAngle = (turns+2f)*360f;
			circleBase.transform.DORotate(new Vector3(0, 0, -totalAngle), 6f, RotateMode.FastBeyond360).SetEase(Ease.OutQuint).OnComplete(completed);
			Invoke("rotateArrow", arrowInterval);
		}


	}
	bool disableSound = false;

	void rotateArrowFree()
	{
		Utils.playSound(click);
		float arrowInterval = 0.05f;
		arrow.transform.DORotate(new Vector3(0, 0, 20), arrowInterval/2f, RotateMode.Fast).SetEase(Ease.OutQuint).OnComplete(()=>{
			arrow.transform.DORotate(new Vector3(0, 0, 0), arrowInterval/2f, RotateMode.Fast).SetEase(Ease.OutQuint);
		});
	}

	bool spinAround = false;
	void Update()
	{
		if (spinAround) {
			Vector3 rot = circleBase.transform.rotation.eulerAngles;
			rot.z -= 10;
			circleBase.transform.rotation = Quaternion.Euler(rot);
		}
	}

	bool isCompleted = false;
	float totalArrowTime = 0;
	/// <summary>
	/// Each tick adds its interval to the total, then grows the interval by arrowIntervalIncrease
	/// (0.01, then 0.0116, and so on). Past five seconds it shows the highlight, plays the win
	/// sound and stops ticking.
	/// </summary>
	void rotateArrow()
	{
		if (!spinAround) {
			totalArrowTime += arrowInterval;

			if (totalArrowTime > 5) {
				highlight.DOFade(1,0.5f);
				Utils.playSound(GameManager.Instance.sound_win);
				return;
			}
			arrowInterval += arrowInterval*arrowIntervalIncrease;
		}
		Utils.playSound(click);
		arrow.transform.DORotate(new Vector3(0, 0, 20), arrowInterval/2f, RotateMode.Fast).SetEase(Ease.OutQuint).OnComplete(()=>{
			arrow.transform.DORotate(new Vector3(0, 0, 0), arrowInterval/2f, RotateMode.Fast).SetEase(Ease.OutQuint);
		});

		if (!isCompleted) {
			Invoke("rotateArrow", arrowInterval);
		}
	}

	void completed()
	{
		isCompleted = true;
		Invoke("completedComplete", 1f);
		Invoke("removePopup", 3);
	}

	void removePopup()
	{
		close();
	}

	void completedComplete()
	{
		if (wheelCompleted != null) {
			wheelCompleted();
		}
	}


}
