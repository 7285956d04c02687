/*
 * Picks English or Turkish text for a Text component. In builds with another bundle id, a
 * per-partner override from clones is used when it is non-empty.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class LocalizedTextSwitcher : MonoBehaviour {
	public string EN;
	public string TR;
	public texts[] clones;

	[Serializable]
	public struct texts
	{
		public string EN;
		public string TR;
	}
	Text text;
	string Content;

	public string txt{
		get{
			refresh();
			return Content;
		}
	}

	void Start(){
		refresh();
	}

	public void refresh(){
		// PARTNER_ID is one-based, so partner 1 reads clones[0].
		int position = int.Parse (GameManager.Instance.PARTNER_ID) - 1;

		if (Vars.Instance.defaultLanguageString == "TR" && !string.IsNullOrEmpty (TR)) {
			Content = TR;
		}else if(!string.IsNullOrEmpty (EN)){
			Content = EN;
		}

		// An out-of-range partner index is caught here and leaves the base EN or TR text in place.
		try {      
			if (Application.bundleIdentifier != "com.dorvitec.backgammon") {
				if (Vars.Instance.defaultLanguageString == "TR" && !string.IsNullOrEmpty (this.clones [position].TR)) {
					Content = this.clones [position].TR;
				} else if(!string.IsNullOrEmpty (this.clones [position].EN)){
					Content = this.clones [position].EN;
				}
			}
		} catch (System.Exception) {
		}


		// "<br>" in the inspector strings becomes a real line break.
		Content = Content.Replace ("<br>", "\n");
		
		text = GetComponent<Text> ();
		if (text != null) {
			text.text = Content;
		}
	}
}
