/*
 * Fills each dice statistics cell with two dice sprites chosen from the cell's name and sets both
 * images to 128 by 128.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiceStats : MonoBehaviour {


	public Sprite[] dicesA;
	public Sprite[] dicesB;



	// Use this for initialization
	void Start () {

		RectTransform[] rcs = GetComponentsInChildren<RectTransform> (true);
		foreach (RectTransform rc in rcs) {
			DiceStatsCellNew[] cells = rc.gameObject.GetComponentsInChildren<DiceStatsCellNew> (true);
			foreach (DiceStatsCellNew cell in cells) {
				// A cell named 35 gives a=3 and b=5 and uses dicesA[2] and dicesB[4].
				int a = int.Parse (cell.name.Substring (0, 1));
				int b = int.Parse (cell.name.Substring (1, 1));

				// GetComponentsInChildren returns Images in hierarchy order, starting with one on
				// the cell itself if present; indexes 1 and 2 are taken as the two dice.
				cell.GetComponentsInChildren<Image> (true) [1].sprite = dicesA [a - 1];
				cell.GetComponentsInChildren<Image> (true) [2].sprite = dicesB [b - 1];
				cell.GetComponentsInChildren<Image> (true) [1].GetComponent<RectTransform> ().sizeDelta = new Vector2 (128, 128);
				cell.GetComponentsInChildren<Image> (true) [2].GetComponent<RectTransform> ().sizeDelta = new Vector2 (128, 128);
			}

		}
	}

	void OnEnable () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}
}
