/*
 * Title header. Start wires its close button to MainScreenManager.Instance.backClicked with a
 * delay of 0, and callers can replace the title text or the sprite of the Image on the same
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleBar : MonoBehaviour {
    public Button btn_close;
    public Text lbl_title;
    public Text lbl_info;
    public Sprite sprite_main;
    public Sprite sprite_masters;
    public Sprite sprite_highRollers;
    public Sprite sprite_tournaments;
    public string roomname;

    void Start() {
        btn_close.onClick.AddListener(() => { MainScreenManager.Instance.backClicked(0f); });
    }

    public void changeTitleName(string txt) {
        lbl_title.text = txt;
    }

    public void changeTitleImage(Sprite spr) {
        GetComponent<Image>().sprite = spr;
    }
}
