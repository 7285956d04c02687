using DG.Tweening;
using Shared;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Component with no behaviour yet.
/// </summary>
public class GameControls : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		
	}
}
