/*
 * Holds small tournament data classes and PagedScroller, which turns a ScrollRect into
 * page-by-page navigation with optional indicator dots. PagedScroller counts pages from the
 * children of its layout group and records the drag direction while the user drags. On release it
 * steps actualPage by one and tweens the normalized position to that page. actualPage is 1-based
 * inside the class and clamped to 1..count, while onPageChanged receives the 0-based index after
 * each move.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Requests;
using Lang;
using UnityEngine.EventSystems;
using DG.Tweening;

public class TournamentRemainingSecond
{
	public int tid;
	public int seconds;
}

[Serializable]
public class TournamentTicket
{
	public int tid;
	public string tournament_name;
	/// <summary>
	/// Kept as text; Start_Date parses it on each read.
	/// </summary>
	public string start_date;

	/// <summary>
	/// Parses with the current culture; a null or unparsable string gives DateTime.Now instead of
	/// throwing.
	/// </summary>
	public DateTime Start_Date
	{
		get
		{
			DateTime date_time = DateTime.Now;
			try {
				date_time = DateTime.Parse(start_date);
			} catch (Exception) {
			}
			return date_time;
		}
	}
}

public class PagedScroller : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
{
    private ScrollRect scroller;
    /// <summary>
    /// Normalized distance between neighbouring pages, set in refresh.
    /// </summary>
    private float one;
    /// <summary>
    /// Number of pages, taken as the child count of the layout group.
    /// </summary>
    private float count;
    public Action<int> onPageChanged;
    public Action onCreated;
    public GameObject indicatorArea;
    public Sprite indicatorNormal, indicatorActive;
    private List<Image> pageIndicators;
    private int page;
    /// <summary>
    /// Normalized scroll values of the current drag, at its start and at the last OnDrag.
    /// </summary>
    private float lastPosition, startPosition;
    public int actualPage=0;
    /// <summary>
    /// One of right, left, up, down or release; set in OnDrag, read in OnEndDrag and kept until a
    /// later drag changes it.
    /// </summary>
    private string direction;
    


    // Use this for initialization
    void Awake()
    {
        scroller = GetComponent<ScrollRect>();
        pageIndicators = new List<Image>();
        // Zero sensitivity stops the mouse wheel from scrolling between pages.
        scroller.scrollSensitivity = 0;
        refresh();
    }

    public void refresh()
    {
        count = GetComponentInChildren<HorizontalOrVerticalLayoutGroup>().transform.childCount;
        // Normalized width of one page: with 5 children one is 0.25, so page 3 sits at 0.5. A
        // single page sits at 0, so one is then 1.
        one = 1f / Mathf.Max(count - 1, 1);
        if (indicatorArea != null)
        {
            pageIndicators = new List<Image>();
            for (int i = 0; i < indicatorArea.transform.childCount; i++)
            {
                // Old dots are hidden at once and destroyed at the end of the frame.
                indicatorArea.transform.GetChild(i).gameObject.SetActive(false);
                Destroy(indicatorArea.transform.GetChild(i).gameObject);
            }
            for (int i = 0; i < count; i++)
            {
                GameObject indicator = new GameObject();
                Image indicatorImage = indicator.AddComponent<Image>();
                LayoutElement layout = indicator.AddComponent<LayoutElement>();
                // Dots are 50 units square, scaled by the game's width aspect.
                layout.preferredWidth = 50f*GameManager.Instance.getWidthAspect();
                layout.preferredHeight =50f*GameManager.Instance.getWidthAspect();
                indicatorImage.sprite = indicatorNormal;
                indicator.GetComponent<RectTransform>().SetParent(indicatorArea.transform);
                indicator.SetActive(true);
                pageIndicators.Add(indicatorImage);
            }
            // page is never assigned in this class, so this marks the first dot.
            pageIndicators[page].sprite = indicatorActive;
        }
        // Fires after every refresh, the first one during Awake.
        if (onCreated != null) onCreated();
    }


    // Update is called once per frame
    void Update()
    {
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (scroller.horizontal)
        {
            startPosition = scroller.normalizedPosition.x;
            lastPosition = scroller.normalizedPosition.x;
        }
        else
        {
            startPosition = scroller.normalizedPosition.y;
            lastPosition = scroller.normalizedPosition.y;
        }
    }

    /// <summary>
    /// Horizontally, a value below the start means moving back (right) and above means forward
    /// (left). A horizontal step that reverses against the last frame becomes release, which
    /// OnEndDrag ignores, so the page stays.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (scroller.horizontal)
        {
            if (startPosition > scroller.normalizedPosition.x)
            {
                direction = "right";
            }
            else
            {
                direction = "left";
            }
        }
        else
        {
            // Only "right" and "left" can become "release".
            if (startPosition > scroller.normalizedPosition.y)
            {
                direction = "up";
            }
            else
            {
                direction = "down";
            }
        }
        if (direction == "right" & lastPosition < scroller.normalizedPosition.x)
        {
            direction = "release";
        }
        if (direction == "left" & lastPosition > scroller.normalizedPosition.x)
        {
            direction = "release";
        }
        if (scroller.horizontal)
        {
            lastPosition = scroller.normalizedPosition.x;
        }
        else
        {
            lastPosition = scroller.normalizedPosition.y;
        }
    }

    /// <summary>
    /// Steps one page by the drag direction and snaps there; for example, with 5 pages at page 2
    /// and direction left, the page becomes 3 and the target 0.5. release keeps the page, and the
    /// result is clamped to 1..count.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        float a = 0;

        if (scroller.horizontal)
        {
            a = scroller.normalizedPosition.x;
        }
        else
        {
            a = scroller.normalizedPosition.y;
        }

        if (scroller.horizontal)
        {
            if (direction == "left")
            {
                actualPage++;
            }
            else if (direction == "right")
            {
                actualPage--;
            }
        }
        else
        {
            if (direction == "up")
            {
                actualPage++;
            }
            else if (direction == "down")
            {
                actualPage--;
            }
        }

        if (actualPage < 1) actualPage = 1;
        if (actualPage > count) actualPage = (int)count;

        scrollToPage(actualPage, true);
    }

    /// <summary>
    /// Takes a 1-based page and turns it into a 0-based offset times one. Without animation it
    /// jumps and reports at once; with animation a 0.2 s OutQuad tween from the current value
    /// writes each step through tweenOnUpdateCallBack and reports on completion. Either way the
    /// other axis is set to 0.
    /// </summary>
    public void scrollToPage(int page, bool anim)
    {
        page -= 1;
        actualPage = page + 1;
        float value = 0;
        float targetValue = 0;
        if (scroller.horizontal)
        {
            value = scroller.normalizedPosition.x;
        }
        else
        {
            value = scroller.normalizedPosition.y;
        }
        targetValue = page * one;
        float duration = 0.2f;
        if (!anim)
        {
            if (scroller.horizontal)
            {
                scroller.normalizedPosition = new Vector2(targetValue, 0);
            }
            else
            {
                scroller.normalizedPosition = new Vector2(0, targetValue);
            }
            pageChangeComplete();
        }
        else
        {
            DOTween.To(() => value, x => value = x, targetValue, duration).SetEase(Ease.OutQuad).OnUpdate(() => tweenOnUpdateCallBack(value)).OnComplete(pageChangeComplete);
        }
    }

    /// <summary>
    /// Reports actualPage, whichever axis scrolls.
    /// </summary>
    private void pageChangeComplete()
    {
        int page = (int)Mathf.Round(scroller.normalizedPosition.x / one);
        if (scroller.horizontal)
        {
            pageChanged(actualPage);
        }
        else
        {
            pageChanged(actualPage);
        }
    }

    /// <summary>
    /// Clamps to 1..count, lights only the matching dot and passes the 0-based index to
    /// onPageChanged.
    /// </summary>
    private void pageChanged(int page)
    {
        actualPage = page;
        if (actualPage < 1) actualPage = 1;
        if (actualPage > count) actualPage = (int)count;

        if (pageIndicators != null)
        {
            if (pageIndicators.Count > 0)
            {
                foreach (Image image in pageIndicators)
                {
                    image.sprite = indicatorNormal;
                }
                pageIndicators[actualPage - 1].sprite = indicatorActive;
            }
        }

        if (onPageChanged != null) onPageChanged(actualPage - 1);
    }

    /// <summary>
    /// Writes the tweened value to the scrolled axis and sets the other to 0.
    /// </summary>
    private void tweenOnUpdateCallBack(float newValue)
    {
        if (scroller.horizontal)
        {
            scroller.normalizedPosition = new Vector2(newValue, 0);
        }
        else
        {
            scroller.normalizedPosition = new Vector2(0, newValue);
        }
    }

    public void OnScroll(PointerEventData eventData)
    {
    }
}
