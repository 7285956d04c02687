/*
 * Flies coin sprites from around obj_from, through around obj_halfway, to around obj_to. run sets
 * how many coins to send and starts startAnimation, which spawns one coin per call and re-invokes
 * itself after a short random pause until the count runs out. Each coin fades in and follows a 1.5
 * s curved path; complete then fades and destroys it and may call the stored completion action.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CoinsParticles : MonoBehaviour {


	public GameObject obj_from;
	public GameObject obj_to;
	public GameObject obj_halfway;
	public AudioClip sound;
	public AudioClip sound_end;

	private int particleCount = 0;
	private GameObject[] particles;
	public Ease ease;

	UnityAction sendCompleted;

	GameObject particle;

	// Use this for initialization
	void Start () {
	}

	public void stop () {
		// Unity's null check skips this when the component has already been destroyed.
		if (this != null) {
			CancelInvoke ("startAnimation");
			particleCount = 0;
			gameObject.SetActive (false);
		}
	}

	public void run (int bonus, UnityAction completed = null) {
		sendCompleted = completed;

		// A bonus of 25 becomes 10 coins; 0 or less gives 5 to 14 coins, since Random.Range's
		// upper bound is exclusive.
		if (bonus > 10) {
			bonus = 10;
		}

		if (bonus <= 0) {
			particleCount = Random.Range (5, 15);
		} else {
			particleCount = bonus;
		}
		startAnimation ();

	}

	void startAnimation () {
		gameObject.SetActive (true);
		particleCount--;

		Utils.playSound (sound);

		float m = 40;

		GameObject pp = Utils.addGameObject ("Coin", gameObject);

		// Each point is jittered by up to 40 units per axis, and the halfway point by up to 160 on
		// x.
		Vector3 from = new Vector3 (Random.Range(obj_from.transform.localPosition.x - m, obj_from.transform.localPosition.x + m), Random.Range(obj_from.transform.localPosition.y - m, obj_from.transform.localPosition.y + m), 0);
		Vector3 to = new Vector3 (Random.Range(obj_to.transform.localPosition.x - m, obj_to.transform.localPosition.x + m), Random.Range(obj_to.transform.localPosition.y - m, obj_to.transform.localPosition.y + m), 0);
		Vector3 halfway = new Vector3 (Random.Range(obj_halfway.transform.localPosition.x - m * 4, obj_halfway.transform.localPosition.x + m * 4), Random.Range(obj_halfway.transform.localPosition.y - m, obj_halfway.transform.localPosition.y + m), 0);

		pp.transform.localPosition = from;
		float sc = 1f;
		pp.transform.localScale = new Vector3 (sc, sc, sc);
		pp.transform.DORotate (new Vector3 (0, 0, Random.Range (0f, 360f)), 0, RotateMode.Fast);

		// The zero-length fade makes the coin transparent at once, so the next fade brings it in
		// over 0.5 s.
		pp.GetComponent<Image>().DOFade (0f, 0);
		pp.GetComponent<Image>().DOFade (1f, 0.5f);
		pp.transform.DOLocalPath (new Vector3[] {halfway, to}, 1.5f, PathType.CatmullRom, PathMode.Full3D, 10)
		.SetEase (ease)
		.OnComplete (delegate () {
			complete (pp);
		});

		if (particleCount > 0) {
			Invoke ("startAnimation", Random.Range (0.01f, 0.2f));
		}

	}
		
	private void partcileAnimationsCompleted () {
		if (sendCompleted != null) {
			sendCompleted ();
		}
	}

	private void complete (GameObject pp) {
		pp.GetComponent<Image>().DOFade (0f, 0.5f).OnComplete (delegate () {
			Destroy (pp);
			// Destroy takes effect at the end of the frame, so the fading coin is still counted
			// here; the action runs after each fade that ends with four or fewer children.
			if (transform.childCount <= 4) {
				partcileAnimationsCompleted ();
			}
		});
		if (particleCount > 0) {
			Utils.playSound (sound_end);
		}
	}

	// Update is called once per frame
	void Update () {
		
	}
}
