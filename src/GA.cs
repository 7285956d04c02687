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
		// An instance already in place, possibly a created one, is kept.
		if(instance == null) {
			instance = this;
		}
	}

	// Update is called once per frame
	void Update () {

	}
}
