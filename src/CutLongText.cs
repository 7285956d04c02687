/*
 * Stores the width of its RectTransform in w when it starts; FixedUpdate does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CutLongText : MonoBehaviour {


	public float w;
	public float pw;

	private string oldText = "";

	// Use this for initialization
	void Start () {
		w = GetComponent<RectTransform> ().rect.width;
	}
	
	void FixedUpdate () {
		
	}
}
