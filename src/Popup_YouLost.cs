/*
 * Start shows the popup; showButtons toggles replay and exit together, and close shuts popups
 * through PopupManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_YouLost : MonoBehaviour
{
	public Text textObject;
	public Button btn_replay;
	public Button btn_exit;
	
	public void showButtons(bool show)
	{
		btn_replay.gameObject.SetActive(show);
		btn_exit.gameObject.SetActive(show);
	}

	void Start()
	{
		GetComponent<Popup>().show();
	}
	
	public void close()
	{
		PopupManager.closePops();
	}
}
