/*
 * Holds a package number and its emoji sprites.
 */
using UnityEngine;

public class EmojiPackage : MonoBehaviour {
	public int packageNo;
	public Sprite[] emojis;

}
