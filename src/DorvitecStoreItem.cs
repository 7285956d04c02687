using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inspector data for one shop product. DorvitecStoreItemViewer.setData overwrites price, count and
/// isGift from the server's price list.
/// </summary>
public class DorvitecStoreItem : MonoBehaviour {
    public int productID;
    public Image icon;
    public LocalizedTextSwitcher itemName;
    public bool isGift;
    public int count;
    public int price;
    public bool isFree;
    public bool excludeFromStore;
    public int balance;

    public Category category;

    public enum Category
    {
        GIFTS, DICES, BOARDS, LUCK_ITEMS
    }
    
    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
