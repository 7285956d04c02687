/*
 * Plays one die's Animator states by name: roll and rollStart store the value, showNumber later
 * plays the state named after it, and swapWithString shows that face before invoking a swap method
 * by name. Animation events go to DiceManager, and CanvasGroup alpha dims a used die.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Animation))]
public class Dice : MonoBehaviour
{
	public int number;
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
	}


	public void removeZar()
	{
		animator.Play("idle", -1, 0f);
	}
	public void played()
	{
		GetComponent<CanvasGroup>().alpha = 0.5f;
	}
	public void notPlayed()
	{
		GetComponent<CanvasGroup>().alpha = 1f;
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
	public void swapWithString(string swap)
	{
		float sure = 0.4f;
		// With no pending value the swap runs at once; otherwise it waits 0.4 s after the face
		// animation starts.
		if (number == 0)
			sure = 0f;

		showNumber();
		Invoke(swap, sure);
	}
	public void swapReverse_start()
	{
		animator.Play("swapReverse_start", -1, 0f);
	}
	public void swap_start()
	{
		animator.Play("swap_start", -1, 0f);
	}
	public void swapReverse()
	{
		animator.Play("swapReverse", -1, 0f);
	}
	public void swap()
	{
		animator.Play("swap", -1, 0f);
	}
	public void roll(int z)
	{
		number = z;
		animator.Play("roll", -1, 0f);
	}
	public void rollStart(int z)
	{
		number = z;
		animator.Play("roll_start", -1, 0f);
	}
	public void showNumber()
	{
		if (number == 0)
			return;
		animator.Play(number + "", -1, 0f);
		// Reset so repeated showNumber calls play the face only once per roll.
		number = 0;
	}
}
