/*
 * Shows or hides the attached Popup through init, passing the flag straight to show.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_AssetsDownloading : MonoBehaviour
{
	public Text lbl_progress;

	void Start()
	{
	}

	void Update()
	{
	}

	public void init(bool b)
	{
		GetComponent<Popup>().show(b);
	}

}
