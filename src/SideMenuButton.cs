/*
 * Holds one side-menu entry's icon, label and button, which SideMenu.addButton fills in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SideMenuButton : MonoBehaviour {
    public Image icon;
    public Text label;
    public Button button;

}
