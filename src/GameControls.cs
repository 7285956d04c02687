using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Component with no behaviour yet.
/// </summary>
public class GameControls : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		
	}
}
