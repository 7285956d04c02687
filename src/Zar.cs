/*
 * Animator-driven die whose role comes from its GameObject name in Start, which sets the flags and
 * animation names for one of four positions. startDice resets to idle, rolls two values and passes
 * them as Animator integers only on the right-side dice. played and notPlayed set the Image alpha,
 * and animation events go to DiceManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Animation))]
public class Zar : MonoBehaviour
{
	public int number;
	public string str_remove;
	public string str_zar;
	public bool zar1;
	public bool left;
	public bool zar2;
	public bool right;
	public bool zar1Left;
	public bool zar1Right;

	public bool zar2Left;
	public bool zar2Right;

	private Vector3 originalPosition;
	public Animator animator;

	void Awake()
	{
		animator = GetComponent<Animator>();
	}
	void Start()
	{
		transform.SetAsFirstSibling();
		// Name checks are exact and case-sensitive; any other name leaves every flag false and
		// both strings unset, so startDice then sets no parameter.
		if (name == "zar1_left")
		{
			str_zar = "zar1_left";
			str_remove = "remove1_left";
			zar1 = true;
			left = true;
			zar1Left = true;
		}
		if (name == "zar2_left")
		{
			str_zar = "zar2_left";
			str_remove = "remove2_left";
			zar2 = true;
			left = true;
			zar2Left = true;
		}
		if (name == "zar1_right")
		{
			str_zar = "zar1_right";
			str_remove = "remove1_right";
			zar1 = true;
			right = true;
			zar1Right = true;
		}
		if (name == "zar2_right")
		{
			str_zar = "zar2_right";
			str_remove = "remove2_right";
			zar2 = true;
			right = true;
			zar2Right = true;
		}
	}


	public void startDice()
	{
		removeZar();
		// Integer Random.Range excludes the upper bound, so bir and iki are each 1 to 6.
		int bir = Random.Range(1, 7);
		int iki = Random.Range(1, 7);

		Utils.Log("ZAR: " + bir + " / " + iki);


		// Each call rolls its own pair, so when both right dice call startDice, each takes a value
		// from a different roll.
		if (zar1Right)
		{
			GetComponent<Animator>().SetInteger("zar1_right", bir);
		}
		if (zar2Right)
		{
			GetComponent<Animator>().SetInteger("zar2_right", iki);
		}

	}
	public void removeZar()
	{
		GetComponent<Animator>().Play("idle", -1, 0f);
	}
	public void played()
	{
		Image im = GetComponent<Image>();
		// Only the alpha channel changes, so any tint on the Image is kept.
		Color newColor = im.color;
		newColor.a = 0.5f;
		im.color = newColor;
	}
	public void notPlayed()
	{
		Image im = GetComponent<Image>();
		Color newColor = im.color;
		newColor.a = 1f;
		im.color = newColor;
	}

	void Update()
	{
	}
	public void stopAnimation()
	{
		GetComponent<Animator>().enabled = false;
	}
	public void OnAnimationStart()
	{
		DiceManager.Instance.OnAnimationStart();
	}
	public void OnAnimationEnd()
	{
		DiceManager.Instance.OnAnimationEnd();
	}
	void LateUpdate()
	{
	}
	public void playAnimation(int bir, int iki)
	{
		if (name == "zar1_left")
		{
		}
		if (name == "zar2_left")
		{
		}
		if (name == "zar1_right")
		{
		}
		if (name == "zar2_right")
		{
		}
	}


}
