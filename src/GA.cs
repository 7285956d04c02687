using UnityEngine;

/// <summary>
/// Holder for the analytics component; Instance creates a bare object when none exists yet.
/// </summary>
public class GA : MonoBehaviour {

	public GoogleAnalyticsV4 googleAnalytics;

	private static GA instance;
	public static GA Instance
	{
		get
		{
			if(instance == null) {
				GameObject go = new GameObject ();
				instance = go.AddComponent <GA> ();
			}
			return instance;
		}
	}

	// Use this for initialization
	void Start () {
		// The scene's holder replaces a bare one that Instance created before this Start.
		if(instance == null || googleAnalytics != null) {
			instance = this;
		}
	}

	// Update is called once per frame
	void Update () {

	}
}
