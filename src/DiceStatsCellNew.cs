using UnityEngine;

/// <summary>
/// Marker component that DiceStats looks for to find cells.
/// </summary>
public class DiceStatsCellNew : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
