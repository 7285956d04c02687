/*
 * Shows a numeric badge and pins it to a corner, edge midpoint or centre of its parent. `align`
 * sets anchors and pivot to one shared point and then zeroes the offset. `Update` copies `number`
 * into the label whenever they differ. It also hides the badge through its `CanvasGroup` when the
 * number is zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class Badge : MonoBehaviour
{
    public Text txt_number;
    public Image img_color;
    public int number = 0;

    public enum Align
    {
        CENTER,
        CENTER_LEFT,
        CENTER_RIGHT,
        CENTER_TOP,
        CENTER_BOTTOM,
        LEFT_TOP,
        RIGHT_TOP,
        LEFT_BOTTOM,
        RIGHT_BOTTOM,
    }


    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Both anchors and the pivot go to the same normalized point, so the badge keeps its own size
    /// and sits flush against that spot. For example, `RIGHT_TOP` uses (1,1), which puts the
    /// badge's top-right corner on the parent's top-right corner. An `Align` value that matches no
    /// branch leaves the anchors and pivot unchanged.
    /// </summary>
    public void align(Align al)
    {
        RectTransform rect = GetComponent<RectTransform>();

        if (al == Align.LEFT_BOTTOM)
        {
            rect.anchorMax = new Vector2(0, 0);
            rect.anchorMin = new Vector2(0, 0);
            rect.pivot = new Vector2(0, 0);
        }

        if (al == Align.CENTER_LEFT)
        {
            rect.anchorMax = new Vector2(0, 0.5f);
            rect.anchorMin = new Vector2(0, 0.5f);
            rect.pivot = new Vector2(0, 0.5f);
        }

        if (al == Align.LEFT_TOP)
        {
            rect.anchorMax = new Vector2(0, 1);
            rect.anchorMin = new Vector2(0, 1);
            rect.pivot = new Vector2(0, 1);
        }

        if (al == Align.CENTER_TOP)
        {
            rect.anchorMax = new Vector2(0.5f, 1);
            rect.anchorMin = new Vector2(0.5f, 1);
            rect.pivot = new Vector2(0.5f, 1);
        }

        if (al == Align.RIGHT_TOP)
        {
            rect.anchorMax = new Vector2(1, 1);
            rect.anchorMin = new Vector2(1, 1);
            rect.pivot = new Vector2(1, 1);
        }

        if (al == Align.CENTER_RIGHT)
        {
            rect.anchorMax = new Vector2(1, 0.5f);
            rect.anchorMin = new Vector2(1, 0.5f);
            rect.pivot = new Vector2(1, 0.5f);
        }

        if (al == Align.RIGHT_BOTTOM)
        {
            rect.anchorMax = new Vector2(1, 0f);
            rect.anchorMin = new Vector2(1, 0f);
            rect.pivot = new Vector2(1, 0f);
        }

        if (al == Align.CENTER_BOTTOM)
        {
            rect.anchorMax = new Vector2(0.5f, 0f);
            rect.anchorMin = new Vector2(0.5f, 0f);
            rect.pivot = new Vector2(0.5f, 0f);
        }

        if (al == Align.CENTER)
        {
            rect.anchorMax = new Vector2(0.5f, 0.5f);
            rect.anchorMin = new Vector2(0.5f, 0.5f);
            rect.pivot = new Vector2(0.5f, 0.5f);
        }

        // Zeroing the offset drops any earlier placement, so the badge lands exactly on the new
        // anchor point.
        rect.anchoredPosition = new Vector2(0, 0);
    }


    // Update is called once per frame
    void Update()
    {
        // The label text must parse as an integer. Work is done only when the value changed, so
        // steady frames do not rewrite the text.
        if (number != int.Parse(txt_number.text))
        {
            // Positive counts show the badge and zero hides it. A negative count keeps whatever
            // alpha was set before.
            if (number > 0)
            {
                GetComponent<CanvasGroup>().alpha = 1;
            }

            if (number == 0)
            {
                GetComponent<CanvasGroup>().alpha = 0;
            }

            txt_number.text = number.ToString();
        }
    }
}
