using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// Fades in an item's icon over the screen; unless kept, it fades out after 1.5 s, then onHide runs.
public class ItemHalo : MonoBehaviour
{
	public Image icon;
	Action onHide;

	public void show(Sprite sprite, Action onHide, bool keep)
	{
		this.onHide = onHide;
		CancelInvoke("hide");
		gameObject.SetActive(true);
		icon.sprite = sprite;
		Color c = icon.color;
		c.a = 0;
		icon.color = c;
		icon.DOFade(1, 0.3f);
		if (!keep)
			Invoke("hide", 1.5f);
	}

	public void hide()
	{
		icon.DOFade(0, 0.3f).OnComplete(() => {
			gameObject.SetActive(false);
			if (onHide != null)
				onHide();
		});
	}
}
