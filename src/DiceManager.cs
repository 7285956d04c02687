/*
 * Drives the pair of on-screen dice for a board game. It picks a dice skin for each side and
 * tweens both dice from a start marker, through a turn marker, to an end marker. It then signals
 * when the roll has finished. Markers are RectTransforms found by name under three containers, and
 * the current side field chooses the container, so each play method sets side before animating.
 * playFirstDices rolls in the center and then picks a side from the two values, while playRight
 * and playLeft roll for one side. The played flags record which die values are used and toggle the
 * swap button.
 */
using System;
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class DiceManager : MonoBehaviour
{
	public DiceNew diceA;
	public DiceNew diceB;
	public GameObject positionsRightContainer;
	public GameObject positionsLeftContainer;
	public GameObject positionsCenterContainer;
	RectTransform[] positionsRight;
	RectTransform[] positionsLeft;
	RectTransform[] positionsCenter;

	/// <summary>
	/// Set in Awake, so the most recent Awake wins and Instance stays null until one has run.
	/// </summary>
	static private DiceManager instance;

	static public DiceManager Instance
	{
		get
		{
			return instance;
		}
	}

	public AudioClip sound_zarA;
	public AudioClip sound_zarB;
	public bool swapped;

	public int dice1Value;
	public int dice2Value;

	/// <summary>
	/// Marker index numbers; nothing shown changes them from 1, so lookups use the "_1" markers.
	/// </summary>
	int startPositionNo = 1;
	int turnPositionNo = 1;
	int endPositionNO = 1;


	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// A child whose name contains "_A" becomes die A's skin, and "_B" die B's; a later match
	/// overwrites an earlier one. The skins are applied at once only while side is "left";
	/// otherwise they wait for playLeft or playFirstDices.
	/// </summary>
	public void setLeftDiceItem(DorvitecStoreItem item) {
		foreach(DiceNew d in item.GetComponentsInChildren<DiceNew>()) {

			if (d.name.Contains("_A"))
			{
				leftItemA = d;
			}

			if (d.name.Contains("_B"))
			{
				leftItemB = d;
			}
		}

		if (side == "left") {
			diceA.changeItem(leftItemA);
			diceB.changeItem(leftItemB);
		}
	}

	public void setRightDiceItem(DorvitecStoreItem item) {
		foreach (DiceNew d in item.GetComponentsInChildren<DiceNew>())
		{

			if (d.name.Contains("_A"))
			{
				rightItemA = d;
			}

			if (d.name.Contains("_B"))
			{
				rightItemB = d;
			}
		}

		if (side == "right") {
			diceA.changeItem(rightItemA);
			diceB.changeItem(rightItemB);
		}
	}

	/// <summary>
	/// Builds the marker name from its parts, e.g. type "start", side "right", AB "a", count 1
	/// gives "start_R_A_1". The three marker arrays are cached on the first call. Returns null when
	/// no child of the side's container has that name.
	/// </summary>
	RectTransform findPosition(string type, string AB) {

		if (positionsRight == null) {
			positionsRight = positionsRightContainer.GetComponentsInChildren<RectTransform>();
		}

		if (positionsLeft == null)
		{
			positionsLeft = positionsLeftContainer.GetComponentsInChildren<RectTransform>();
		}

		if (positionsCenter == null)
		{
			positionsCenter = positionsCenterContainer.GetComponentsInChildren<RectTransform>();
		}

		int count = 1;
		if (type == "start") {
			count = startPositionNo;
		}
		if (type == "end")
		{
			count = endPositionNO;
		}
		if (type == "turn")
		{
			count = turnPositionNo;
		}

		string name = type.ToLower() + "_" + side.Substring(0, 1).ToUpper() + "_" + AB.ToUpper() + "_" + count.ToString();

		RectTransform rt = null;

		RectTransform[] containerRt = null;

		if (side == "right") {
			containerRt = positionsRight;
		}

		if (side == "left")
		{
			containerRt = positionsLeft;
		}

		if (side == "center")
		{
			containerRt = positionsCenter;
		}

		foreach (RectTransform r in containerRt) {
			if (r.name == name) {
				rt = r;
				break;
			}
		}
		return rt;
	}

	/// <summary>
	/// Both dice and the swap button stay hidden until the first roll.
	/// </summary>
	void Start()
	{
		diceA.gameObject.SetActive(false);
		diceB.gameObject.SetActive(false);
		btn_swap.gameObject.SetActive(false);


	}
	void swapClicked() {
		swapDices ();
	}

	public bool animationPlayed;

	private Animator animator;
	MainDelegate callback;

	public void playAnimationWithSoundA() {
		playAnimation ();
		Utils.playSound(sound_zarA);
	}
	public void playAnimationWithSoundB() {
		playAnimation ();
		Utils.playSound(sound_zarB);
	}
	/// <summary>
	/// Resets the per-roll flags, snaps the dice to the start markers, then tweens each one 0.4s
	/// linearly to its turn marker and 0.5s with OutSine to its end marker. Only die B's final
	/// tween calls OnAnimationEnd, so the roll is reported after 0.9s. The face animations start
	/// immediately, running alongside the movement.
	/// </summary>
	public void playAnimation() {
		Utils.playSound (GameManager.Instance.sound_zar);
		readyToSwitch = false;
		swapped = false;
		animationPlayed = false;
		showDices ();

		diceA.gameObject.rectTransform().anchoredPosition = findPosition("start", "a").anchoredPosition;
		diceB.gameObject.rectTransform().anchoredPosition = findPosition("start", "b").anchoredPosition;

		diceA.gameObject.rectTransform().DOAnchorPos(findPosition("turn", "a").anchoredPosition, 0.4f).SetEase(Ease.Linear).OnComplete (() => {
			diceA.gameObject.rectTransform().DOAnchorPos(findPosition("end", "a").anchoredPosition, 0.5f).SetEase(Ease.OutSine);
			showDices();
		});

		diceB.gameObject.rectTransform().DOAnchorPos(findPosition("turn", "b").anchoredPosition, 0.4f).SetEase(Ease.Linear).OnComplete(() => {
			diceB.gameObject.rectTransform().DOAnchorPos(findPosition("end", "b").anchoredPosition, 0.5f).SetEase(Ease.OutSine).OnComplete(() => {
				OnAnimationEnd();
				showDices();
			});

		});


		diceA.play(dice1Value);
		diceB.play(dice2Value);
	}

	/// <summary>
	/// Finds the clip named state only to wait for its length, then shows face last. The override
	/// sprite is cleared first so the animated frames are visible.
	/// </summary>
	IEnumerator playAnimation(DiceNew dice, string state, int last) {
		dice.image.overrideSprite = null;
		AnimationClip[] acs = dice.GetComponent<Animator>().runtimeAnimatorController.animationClips;
		AnimationClip clip = null;
		foreach (AnimationClip a in acs) {
			if (a.name == state) {
				clip = a;
				break;
			}
		}
		dice.GetComponent<Animator>().Play(state, -1, 0f);
		yield return new WaitForSeconds(clip.length);
		dice.changeImage(last);

	}


	/// <summary>
	/// Sends each die to the other's end marker; a second call sends them back, because swapped
	/// records the current arrangement.
	/// </summary>
	public void swapDices() {
		
		if (swapped) {
			diceA.gameObject.rectTransform().DOAnchorPos(findPosition("end", "a").anchoredPosition, 0.3f).SetEase(Ease.OutSine);
			diceB.gameObject.rectTransform().DOAnchorPos(findPosition("end", "b").anchoredPosition, 0.3f).SetEase(Ease.OutSine);
		} else {
			diceA.gameObject.rectTransform().DOAnchorPos(findPosition("end", "b").anchoredPosition, 0.3f).SetEase(Ease.OutSine);
			diceB.gameObject.rectTransform().DOAnchorPos(findPosition("end", "a").anchoredPosition, 0.3f).SetEase(Ease.OutSine);
		}
		swapped = !swapped;
	}

	public bool dice1Played;
	public bool dice2Played;

	/// <summary>
	/// Mixes die A's left skin with die B's right skin. startDiceRolling routes the end of this
	/// roll to firstDicesPlayed instead of callCallback.
	/// </summary>
	public void playFirstDices(int z1, int z2, MainDelegate callback) {

		showDices ();
		diceA.changeItem (leftItemA);
		diceB.changeItem (rightItemB);

		this.callback = callback;
		dice1Value = z1;
		dice2Value = z2;

		startDiceRolling = true;
		firstDicePlayed = false;
		side = "center";
		playAnimation ();
	}
	public Button btn_swap;
	private bool startDiceRolling;
	private bool firstDicePlayed;

	void showDices() {
		diceA.gameObject.SetActive (true);
		diceB.gameObject.SetActive (true);
	}

	/// <summary>
	/// The callback runs 0.3s after the roll ends.
	/// </summary>
	public void playRight(int z1, int z2, MainDelegate callback) {
		
		showDices ();
		diceA.changeItem (rightItemA);
		diceB.changeItem (rightItemB);

		firstDicePlayed = true;

		this.callback = callback;
		dice1Value = z1;
		dice2Value = z2;
		side = "right";
		Vars.Instance.automove_rurnning = true;
		playAnimation ();
	}

	/// <summary>
	/// Clears callback, so callCallback does nothing after a left roll.
	/// </summary>
	public void playLeft(int z1, int z2) {

		showDices ();
		diceA.changeItem (leftItemA);
		diceB.changeItem (leftItemB);

		firstDicePlayed = true;

		callback = null;
		dice1Value = z1;
		dice2Value = z2;
		side = "left";
		Vars.Instance.automove_rurnning = true;
		playAnimation ();
	}

	/// <summary>
	/// With equal values on both dice, die A's flag is checked first and die B's second, so either
	/// one being used returns true.
	/// </summary>
	public bool dicePlayed(int z) {
		if (z == dice1Value && dice1Played)
			return true;
		if (z == dice2Value && dice2Played)
			return true;

		return false;
	}

	public void removeDices() {
		diceA.gameObject.SetActive (false);
		diceB.gameObject.SetActive (false);

	}


	public bool readyToSwitch;


	public void diceAnimationRightEnd() {
		OnAnimationEnd ();
	}


	public void OnAnimationStart()
	{
		Vars.Instance.reclickEnable = false;
	}

	/// <summary>
	/// Both the tween and diceAnimationRightEnd can reach this method, and animationPlayed makes
	/// only the first call per roll proceed. Moving the dice to first sibling places them behind
	/// their siblings in the UI draw order. Invoke calls the method by its name string after the
	/// delay.
	/// </summary>
	public void OnAnimationEnd()
	{
		Vars.Instance.reclickEnable = true;
		if (animationPlayed)
			return;
		animationPlayed = true;

		diceA.transform.SetAsFirstSibling ();
		diceB.transform.SetAsFirstSibling ();

		if (startDiceRolling) {
			startDiceRolling = false;
			Invoke ("firstDicesPlayed", 0.5f);
		} else {
			Invoke ("callCallback", 0.3f);
		}
		readyToSwitch = true;
	}

	void callCallback() {
		if (callback != null)
			callback ();
	}


	/// <summary>
	/// A higher first value picks left and anything else picks right, e.g. 5 vs 3 gives "left" and
	/// 4 vs 4 gives "right". The dice then slide to that side's end markers, because findPosition
	/// reads the updated side.
	/// </summary>
	void firstDicesPlayed() {
		if (dice1Value > dice2Value) {
			side = "left";
		} else {
			side = "right";
		}
		diceA.gameObject.rectTransform().DOAnchorPos(findPosition("end", "a").anchoredPosition, 0.3f).SetEase(Ease.OutSine);
		diceB.gameObject.rectTransform().DOAnchorPos(findPosition("end", "b").anchoredPosition, 0.3f).SetEase(Ease.OutSine);


		if (callback != null) {
			callback ();
		}
	}


	public void setDicesPlayed() {
		dice1Played = true;
		dice2Played = true;
		BoardScreenManager.Instance.btn_swapzar.gameObject.SetActive (false);
		diceA.setAsPlayed (true);
		diceB.setAsPlayed (true);
	}

	public void setDicesNotPlayed() {
		dice1Played = false;
		dice2Played = false;
		BoardScreenManager.Instance.btn_swapzar.gameObject.SetActive (true);
		diceA.setAsPlayed (false);
		diceB.setAsPlayed (false);
	}

	/// <summary>
	/// A value that doesn't match dice1Value always marks die B. With doubles, die A is marked
	/// first.
	/// </summary>
	public void setDicePlayed(int i) {
		BoardScreenManager.Instance.btn_swapzar.gameObject.SetActive (false);
		if (i == dice1Value) {
			diceA.setAsPlayed(true);
			dice1Played = true;
		} else {
			diceB.setAsPlayed (true);
			dice2Played = true;
		}
	}

	public void setDiceNotPlayed(int i) {
		if (i == dice1Value) {
			diceA.setAsPlayed(false);
			dice1Played = false;
		} else {
			diceB.setAsPlayed (false);
			dice2Played = false;
		}
	}


	/// <summary>
	/// Takes "left", "right" or "center"; its first letter, upper-cased, becomes the side letter in
	/// marker names.
	/// </summary>
	string side = "center";


	private DiceNew leftItemA;
	private DiceNew leftItemB;
	private DiceNew rightItemA;
	private DiceNew rightItemB;



	/// <summary>
	/// The room variable "d" holds both values as digits, e.g. "35" gives dice1 = 3 and dice2 = 5.
	/// It must have at least two characters, each parseable as an int.
	/// </summary>
	public void randomDice() {

		if (GameManager.Instance.sfs != null && GameManager.Instance.sfs.LastJoinedRoom != null && GameManager.Instance.sfs.LastJoinedRoom.ContainsVariable("d")) {
			string value = GameManager.Instance.sfs.LastJoinedRoom.GetVariable("d").GetStringValue();
			Vars.Instance.dice1 = int.Parse(value.Substring(0, 1));
			Vars.Instance.dice2 = int.Parse(value.Substring(1, 1));
		}
	}

}
