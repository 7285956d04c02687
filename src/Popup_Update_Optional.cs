/*
 * OK calls the delegate from AddListeners. Cancel runs close, which clears the new-version flag,
 * renames the object, closes popups and then calls the delegate from AddLaterListener.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_Update_Optional : MonoBehaviour
{
	public Text textObject;
	public Button btn_ok;
	MainDelegate onOk;
	MainDelegate onCancel { get; set; }
	public Button btn_cancel;

	void Start()
	{
		btn_ok.onClick.AddListener(onOkClicked);
		btn_cancel.onClick.AddListener(close);
		GetComponent<Popup>().show();
	}
	
	public void close()
	{
		Vars.Instance.newVersionAvailable = false;
		name="pop";
		PopupManager.closePops();
		if (onCancel != null) {
			onCancel();
		}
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
	public void AddLaterListener(MainDelegate later)
	{
		this.onCancel = later;
	}
}
