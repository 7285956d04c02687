/*
 * Drives a slide-in side menu over a dimming backdrop. Start makes the whole object invisible and
 * parks the panel one panel-width to the left. openCloseClicked flips isMenuOpen, slides the panel
 * in or out with DOTween, fades the backdrop to 0.8 or 0 and swaps the toggle icon. Backdrop
 * clicks and every entry added through addButton go through the same toggle, while show and hide
 * fade the CanvasGroup apart from this open state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;

public class SideMenu : MonoBehaviour {
    public GameObject menuPanel;
    public GameObject menuContainer;
    public Button btn_openclose;
    public bool isMenuOpen;
    public GameObject buttonContainer;
    public ScrollRect scrollRect;
    float speed = 0.3f;
    void Start() {
        transform.localPosition = new Vector3(0, 0);
        this.GetComponent<CanvasGroup>().alpha = 0.0f;
        // With raycasts off, the invisible backdrop lets clicks pass through while the menu is
        // closed.
        GetComponent<Image>().raycastTarget = false;
        GetComponent<Image>().DOFade(0f, 0.0f);
        // One panel-width left of the origin puts the panel just off screen, the same spot the
        // closing slide returns to.
        menuPanel.transform.localPosition = new Vector3(-menuPanel.GetComponent<RectTransform>().rect.width, 0, 0);
        btn_openclose.onClick.AddListener(openCloseClicked);
        // The backdrop's own Button can only close the menu, never open it.
        GetComponent<Button>().onClick.AddListener(emptySpaceClicked);
        menuContainer.SetActive(false);
    }
    void emptySpaceClicked() {
        if (isMenuOpen) {
            openCloseClicked();
        }
    }
    public SideMenuButton addButton(string iconname, string title, UnityEngine.Events.UnityAction onclick) {
        SideMenuButton btn = Utils.addGameObject("SideMenuButton", buttonContainer).GetComponent<SideMenuButton>();
        btn.transform.SetParent(buttonContainer.transform);
        btn.icon.sprite = Utils.loadSprite(iconname);
        btn.label.text = title;
        btn.button.onClick.AddListener(onclick);
        // This listener is added after the caller's action, so choosing an entry runs that action
        // and then toggles the menu, closing it when it is open.
        btn.button.onClick.AddListener(openCloseClicked);
        return btn;
    }
    public void show() {
     gameObject.SetActive(true);
         this.GetComponent<CanvasGroup>().DOFade(1.0f, 0.5f);
    }
    public void hide() {
        GetComponent<CanvasGroup>().DOFade(0.0f, 0.5f).OnComplete(() => {         
            gameObject.SetActive(false);  
        });
    }
    public void openCloseClicked() {
        if (!isMenuOpen) {
            menuContainer.SetActive(true);
            isMenuOpen = true;
            menuPanel.transform.DOLocalMoveX(0, speed).SetEase(Ease.OutQuart);
            GetComponent<Image>().raycastTarget = true;
            GetComponent<Image>().DOFade(0.8f, speed);
            btn_openclose.GetComponentsInChildren<Image>().FirstOrDefault(obj => obj.name == ("Image")).sprite = Utils.loadSprite("back_icon");
            // A value of 1 scrolls the entry list back to its top on every opening.
            scrollRect.verticalNormalizedPosition = 1;
            MainScreenManager.Instance.sideMenuOpened();
        } else {
            isMenuOpen = false;
            // The container is switched off only once the slide-out finishes, so the animation
            // stays visible until then.
            menuPanel.transform.DOLocalMoveX(-menuPanel.GetComponent<RectTransform>().rect.width, speed).SetEase(Ease.OutQuart).OnComplete(() => {         
                menuContainer.SetActive(false);  
            });
            GetComponent<Image>().raycastTarget = false;
            GetComponent<Image>().DOFade(0f, speed);
            btn_openclose.GetComponentsInChildren<Image>().FirstOrDefault(obj => obj.name == ("Image")).sprite = Utils.loadSprite("Menu_icon");
        }

    }
    void Update() {
    }
}
