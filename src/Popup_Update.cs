/*
 * Start shows the popup and sends OK clicks to the delegate stored by AddListeners. Until
 * AddListeners is called, OK does nothing. close shuts popups through PopupManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_Update : MonoBehaviour
{
	public Text textObject;
	public Button btn_ok;
	MainDelegate onOk;

	void Start()
	{
		btn_ok.onClick.AddListener(onOkClicked);
		GetComponent<Popup>().show();
	}
	
	public void close()
	{
		PopupManager.closePops();
	}

	public void onOkClicked()
	{
		if (onOk != null) {
			onOk();
		}
	}
	public void AddListeners(MainDelegate onOk)
	{
		this.onOk = onOk;
	}
}
