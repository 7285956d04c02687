/*
 * Animates two dice across the board. playFirstDices, playRight and playLeft store the values and
 * a side; playAnimation then places each die on its start marker for that side and tweens it to a
 * turn marker and on to an end marker while DiceNew plays the rolling frames. When die B arrives,
 * OnAnimationEnd re-enables clicks and schedules a follow-up by name. The swap button exchanges
 * the dice between their end markers, and the played methods fade the dice and hide that button.
 * Instance returns the component that ran Awake last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

	public class DiceAnimations : MonoBehaviour {

		public DiceNew diceA;	
		public DiceNew diceB;	
		public GameObject positionsRightContainer;
		public GameObject positionsLeftContainer;
		public GameObject positionsCenterContainer;

		private RectTransform[] positionsRight;
		private RectTransform[] positionsLeft;
		private RectTransform[] positionsCenter;

		private static DiceAnimations instance;


		public AudioClip sound_zarA;
		public AudioClip sound_zarB;

		public bool swapped = false;

		public int dice1Value;
		public int dice2Value;
		private int startPositionNo = 1;
		private int turnPositionNo = 1;
		private int endPositionNO = 1;

		private bool startDiceRolling = false;
		private bool firstDicePlayed = false; 


		Animator animator;


		public bool animationPlayed = false;

		MainDelegate callback;


		public bool dice1Played = false;
		public bool dice2Played = false;

		string side = "center";

		public Button btn_swap;

		#region Singleton
		public static DiceAnimations Instance
		{
			get
			{
				return instance;
			}
		}

		void Awake()
		{
			instance = this;
		}
		#endregion

		/// <summary>
		/// Looks up a marker by name among the children of the current side's container, caching
		/// each array on first use; returns null when no name matches.
		/// </summary>
		private RectTransform findPosition(string type, string AB) {
			if (positionsRight == null) {
				positionsRight = positionsRightContainer.GetComponentsInChildren<RectTransform> ();
			}

			if (positionsLeft == null) {
				positionsLeft = positionsLeftContainer.GetComponentsInChildren<RectTransform> ();
			}

			if (positionsCenter == null) {
				positionsCenter = positionsCenterContainer.GetComponentsInChildren<RectTransform> ();
			}

			int no = 1;
			if (type == "start") {
				no = startPositionNo;
			}
			if (type == "end") {
				no = endPositionNO;
			}
			if (type == "turn") {
				no = turnPositionNo;
			}

			// For example, type end, side right, AB b and number 1 give end_R_B_1.
			string name = type.ToLower () + "_" + side.Substring (0, 1).ToUpper () + "_" + AB.ToUpper () +"_" + no;
			RectTransform ret = null;

			RectTransform[] rt  = null;
			if (side == "right") {
				rt = positionsRight;
			}
			if (side == "left") {
				rt = positionsLeft;
			}
			if (side == "center") {
				rt = positionsCenter;
			}

			foreach (RectTransform rect in rt) {
				if (rect.name == name) {
					ret = rect;
					break;
				}
			}
			return ret;
		}

		// Use this for initialization
		void Start () {
			diceA.gameObject.SetActive (false);
			diceB.gameObject.SetActive (false);

			btn_swap.onClick.AddListener (delegate() {
				swapClicked ();
			});
		}

		void swapClicked() {
			swapDices ();
		}

		public void playAnimationWithSoundA() {		
			playAnimation ();
			Utils.playSound (sound_zarA);
		}

		public void playAnimationWithSoundB() {		
			playAnimation ();
			Utils.playSound (sound_zarB);
		}

		public void playAnimation() {
			diceA.gameObject.SetActive (true);
			diceB.gameObject.SetActive (true);
			// Each roll ends with the dice in their own end markers, not swapped.
			swapped = false;

			diceA.gameObject.rectTransform().anchoredPosition = findPosition ("start", "a").anchoredPosition;
			diceB.gameObject.rectTransform().anchoredPosition = findPosition ("start", "b").anchoredPosition;

			// Both dice tween at the same time; only die B's chain calls OnAnimationEnd, so it
			// runs once per roll.
			diceA.gameObject.rectTransform().DOAnchorPos(findPosition ("turn", "a").anchoredPosition, 0.4f, false)
				.SetEase(Ease.Linear)
				.OnComplete (delegate() {
					diceA.gameObject.rectTransform().DOAnchorPos(findPosition ("end", "a").anchoredPosition, 0.5f, false)
						.SetEase(Ease.OutSine);
				});
			diceB.gameObject.rectTransform().DOAnchorPos(findPosition ("turn", "b").anchoredPosition, 0.4f, false)
				.SetEase(Ease.Linear)
				.OnComplete (delegate() {
					diceB.gameObject.rectTransform().DOAnchorPos(findPosition ("end", "b").anchoredPosition, 0.5f, false)
						.SetEase(Ease.OutSine)
						.OnComplete (delegate() {
							OnAnimationEnd ();
					});
				});
			
			// The frame animation starts together with the movement tweens.
			diceA.play (dice1Value);
			diceB.play (dice2Value);	
		}

		/// <summary>
		/// Plays the named Animator state, waits for the length of the clip with that name, then
		/// shows face last.
		/// </summary>
		IEnumerator playAnimation(DiceNew dice, string state,int last) {
			dice.image.overrideSprite = null;

			AnimationClip[] acs = dice.GetComponent<Animator>().runtimeAnimatorController.animationClips;
			AnimationClip clip = null;

			foreach (AnimationClip ac in acs) {
				if (ac.name == state) {
					clip = ac;
					break;
				}
			}

			dice.GetComponent<Animator>().Play(state, -1, 0f);
			yield return new WaitForSeconds (clip.length);

			dice.changeImage (last);
		}

		/// <summary>
		/// Both branches move the dice to end markers; the swapped flag tells whether each die sits in
		/// the other's end marker, so the first call after a roll swaps them and the next puts them back.
		/// </summary>
		public void swapDices() {
			if (!swapped) {
				diceA.gameObject.rectTransform().DOAnchorPos(findPosition ("end", "b").anchoredPosition, 0.3f, false)
					.SetEase(Ease.OutSine);
				diceB.gameObject.rectTransform().DOAnchorPos(findPosition ("end", "a").anchoredPosition, 0.3f, false)
					.SetEase(Ease.OutSine);
			} else {
				diceA.gameObject.rectTransform().DOAnchorPos(findPosition ("end", "a").anchoredPosition, 0.3f, false)
					.SetEase(Ease.OutSine);
				diceB.gameObject.rectTransform().DOAnchorPos(findPosition ("end", "b").anchoredPosition, 0.3f, false)
					.SetEase(Ease.OutSine);
			}
			


			swapped = !swapped;
		}

		public void playFirstDices (int z1, int z2, MainDelegate callback) {
			this.callback = callback;
			dice1Value = z1;
			dice2Value = z2;
			// The side chooses which marker set findPosition searches.
			side = "center";

			playAnimation ();
		}

		public void playRight(int z1, int z2, MainDelegate callback) {
			this.callback = callback;
			dice1Value = z1;
			dice2Value = z2;
			side = "right";
			playAnimation ();
		}

		public void playLeft(int z1, int z2) {
			// The left roll stores no callback, so the previous roll's callback is not kept.
			this.callback = null;
			dice1Value = z1;
			dice2Value = z2;
			side = "left";
			playAnimation ();
		}

		/// <summary>
		/// True when z equals a die's value and that die's played flag is set; with dice 3 and 5
		/// and only dice1Played set, 3 gives true and 5 gives false.
		/// </summary>
		public bool dicePlayed(int z) {
			if (z == dice1Value && dice1Played) {
				return true;
			}
			if (z == dice2Value && dice2Played) {
				return true;
			}
			return false;
		}

		public void removeDices() {
			diceA.gameObject.SetActive (false);

			diceB.gameObject.SetActive (false);
		}

		public void diceAnimationRightEnd() {
			OnAnimationEnd ();
		}

		public void OnAnimationEnd() {
			// Clicks are re-enabled on every call, before the animationPlayed check.
			Vars.Instance.reclickEnable = true;
			// Once a run has set animationPlayed, later calls return here until the flag is set
			// back to false.
			if (animationPlayed) {
				return;
			}
			Utils.gc ();
			animationPlayed = true;

			// Moving each die to first sibling draws it behind its siblings; die B ends up first.
			diceA.transform.SetAsFirstSibling ();
			diceB.transform.SetAsFirstSibling ();


			// The first-roll path waits 0.5 s for firstDicesPlayed; any other path waits 0.3 s for
			// callCallback.
			if (startDiceRolling) {
				startDiceRolling = false;
				Invoke("firstDicesPlayed", 0.5f);
			} else {
				Invoke ("callCallback", 0.3f);
			}
		}

		/// <summary>
		/// Marks both dice as played: sets both flags, hides the swap button and fades both dice to
		/// half opacity.
		/// </summary>
		public void setDicesPlayed () {
			dice1Played = true;
			dice2Played = true;
			btn_swap.gameObject.SetActive (false);
			diceA.setAsPlayed (true);
			diceB.setAsPlayed (true);
		}

		public void setDicesNotPlayed () {
			dice1Played = false;
			dice2Played = false;
			btn_swap.gameObject.SetActive (true);
			diceA.setAsPlayed (false);
			diceB.setAsPlayed (false);
		}

		/// <summary>
		/// Fades the die whose value equals i; any other value fades die B, and with doubles die A
		/// is always the one chosen.
		/// </summary>
		public void setDicePlayed (int i) {
			btn_swap.gameObject.SetActive (false);
			if (i == dice1Value) {
				diceA.setAsPlayed (true);
			} else {
				diceB.setAsPlayed (true);
			}
		}

		/// <summary>
		/// Uses the same value match as setDicePlayed to restore full opacity.
		/// </summary>
		public void setDiceNotPlayed (int i) {
			if (i == dice1Value) {
				diceA.setAsPlayed (false);
			} else {
				diceB.setAsPlayed (false);
			}
		}

	}
