/*
 * Holds a chat message and its sender label and sizes its LayoutElement to fit them: text height
 * 60 with label y -20 and text y -50 gives 60+40+50=150.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class Chat_Cell : MonoBehaviour {

	public Text text;
	public Text lbl_name;

	public void setText(string str) {
		text.text = str;

		resize ();
	}

	public void resize () {
		try {
			LayoutElement layout = GetComponent<LayoutElement> ();
			layout.preferredHeight = text.preferredHeight + Math.Abs (lbl_name.transform.localPosition.y) * 2 + Math.Abs(text.transform.localPosition.y);
		} catch (Exception) {
		}
	}
	

}
