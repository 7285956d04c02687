/*
 * Moves a shine sprite to a random preset position and scale and plays its animation;
 * OnAnimationEnd schedules the next shine 0.5 to 5 s later unless disable is set.
 */
using UnityEngine;

public class CoinShine : MonoBehaviour {

	public Vector2[] positions;
	public Vector2 lastPosition;
	public bool disable;

	// Use this for initialization
	void Start () {
	}

	public void shine () {
		CancelInvoke ("shine");
		Vector2 r = Vector2.zero;
		// Up to 100 draws avoid repeating lastPosition; with only one position, the repeat is
		// kept.
		for (int i = 0; i < 100; i++) {
			r = positions [Random.Range (0, positions.Length)];
			if (r != lastPosition) {
				break;
			}
		}
		lastPosition = r;
		transform.localPosition = r;
		float sc = Random.Range (0.5f, 1.5f);
		transform.localScale = new Vector3 (sc, sc);
		GetComponent<Animator> ().Play ("coinShine", -1, 0f);
	}

	public void OnAnimationEnd () {
		if (!disable) {
			Invoke ("shine", Random.Range (0.5f, 5f));
		}
	}

	// Update is called once per frame
	void Update () {
		
	}
}
