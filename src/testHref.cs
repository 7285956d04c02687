using UnityEngine;
using UnityEngine.UI.Extensions;

/// <summary>
/// Hyperlink text click test.
/// </summary>

public class testHref : MonoBehaviour
{

    public TextPic textPic;

    private void Awake()
    {
        textPic = GetComponent<TextPic>();
    }

    //event subscribe
    private void OnEnable()
    {
        // Awake runs before OnEnable, so textPic is already fetched here. Removing the listener in
        // OnDisable keeps repeated enables from adding it twice.
        textPic.onHrefClick.AddListener(OnHrefClick);

    }

    //remove subscribe
    private void OnDisable()
    {
        textPic.onHrefClick.RemoveListener(OnHrefClick);
    }

    // sample hyperlink click event with click information
    private void OnHrefClick(string hrefName)
    {
        Debug.Log("Click on the " + hrefName);
    }
}
