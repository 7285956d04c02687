/*
 * Shows a chat panel. addMessage adds a cell for each message to scroller, resizes every cell and
 * scrolls to the bottom. The send button hands the input text to the Action set through
 * setSendListener. Close hides the panel, and clear destroys every cell and empties the input.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChatWindow : MonoBehaviour {

	private Action<string> sendDelegate;

	public GameObject scroller;
	public InputField input;
	public Button btn_send;
	public Button btn_close;
	private List<Chat_Cell> chatCells= new List<Chat_Cell>();

	// Use this for initialization
	void Start () {
		// Listeners are removed first so each button keeps just this one handler.
		btn_close.onClick.RemoveAllListeners();
		btn_close.onClick.AddListener (delegate() {
			hide ();
		});

		btn_send.onClick.RemoveAllListeners();
		btn_send.onClick.AddListener (delegate() {
			sendClicked ();
		});
	}

	public void clear (){
		foreach (Chat_Cell ch in chatCells) {
			ch.gameObject.SetActive (false);
			Destroy (ch.gameObject);
		}
		chatCells = new List<Chat_Cell> ();
		input.text = "";
	}

	private void sendClicked() {
		if (sendDelegate != null) {
			// The input text is passed as it is and is not cleared here.
			sendDelegate (input.text);
		}
	}

	public void setSendListener(Action<string> action) {
		sendDelegate = action;
	}

	public void addMessage (bool isItMe, string name, string msg) {
		string itemStr = "Chat_me";
		if (!isItMe) {
			itemStr = "Chat_op";
		}

		GameObject item = Utils.addGameObject (itemStr, scroller);
		Chat_Cell chat = item.GetComponent<Chat_Cell>();

		chat.setText(msg);
		chat.lbl_name.text = name;

		chatCells.Add (chat);

		foreach (Chat_Cell ch in chatCells) {
			ch.resize ();
		}

		Invoke ("scrollToBottom", 0.2f);
	}

	void scrollToBottom () {
		try {
			// A normalized position of 0 is the bottom of the ScrollRect; any exception, such as
			// no ScrollRect above scroller, is ignored.
			scroller.GetComponentInParent<ScrollRect>().verticalNormalizedPosition = 0;
		} catch (Exception) {
		}
	}

	public void show (){
		gameObject.SetActive (true);
		Invoke ("scrollToBottom", 0.2f);
	}

	public void hide (){
		gameObject.SetActive (false);
	}
}
