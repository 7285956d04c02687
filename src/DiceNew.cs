/*
 * Plays a die's rolling frames by elapsed time in FixedUpdate, then shows the face sprite for the
 * value given to play. Sprites come from a loaded item when one is set. setAsPlayed fades the
 * image to mark a used die.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

	public class DiceNew : MonoBehaviour {

		public Sprite[] lastImages;
		public Sprite[] frames;
		public Image image;
		public float length;
		public int framecount;
		private int currentFrame;
		public int no;

		float frameDuration = 0.033f;

		bool playAnimation;

		DiceNew loadedItem;

		float delta;

		// Use this for initialization
		void Awake () {
			image = GetComponent <Image> ();
			framecount = frames.Length;
			length = frames.Length * frameDuration;
		}

		public void setAsPlayed(bool b) {
			if (b) {
				image.DOFade (0.5f, 0.3f);

			} else {
				image.DOFade (1f, 0.3f);

			}
		}

		public void changeItem (DiceNew item) {
			loadedItem = item;
		}

		void FixedUpdate () {
			delta += Time.fixedDeltaTime;
			if (playAnimation) {
				// Frames advance every 0.033 s of accumulated fixed time, so 0.1 s gives frame 3.
				currentFrame = (int)(delta / frameDuration);

				if (currentFrame < framecount) {
					if (loadedItem != null) {
						image.sprite = loadedItem.frames [currentFrame];
					} else {
						image.sprite = frames [currentFrame];
					}

				} else {
					playAnimation = false;
					changeImage (no);
				}
			}

		}
		/// <summary>
		/// Faces 1 to 6 use lastImages indexes 0 to 5; an index outside the array is logged instead
		/// of thrown.
		/// </summary>
		public void changeImage(int i) {
			try {
				if (loadedItem != null) {
					image.sprite = loadedItem.lastImages[i - 1];
				} else {
					image.overrideSprite = lastImages[i - 1];
				}
			} catch (Exception) {
				Debug.Log ("ITEM ERROR: " + i);
			}
		}

		public void play(int no) {
			image.DOFade (1f, 0f);

			this.no = no;

			// Clearing overrideSprite lets the frame sprites set on sprite show, since an override
			// is drawn in their place.
			image.overrideSprite = null;
			currentFrame = 0;
			delta = 0;
			playAnimation = true;

		}

		/// <summary>
		/// Coroutine form of the frame loop: shows one frame, waits one frame's duration and
		/// restarts itself until the last frame, then shows the face.
		/// </summary>
		IEnumerator playFrame() {
			if (loadedItem != null) {
				image.sprite = loadedItem.frames[currentFrame];
			} else {
				image.sprite = frames[currentFrame];
			}

			yield return new WaitForSeconds (frameDuration);
			currentFrame++;

			if (currentFrame < framecount) {
				StartCoroutine(playFrame());
			} else {
				changeImage(no);
			}


		}





	}
