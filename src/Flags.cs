/*
 * Keeps flag sprites and finds one by country name, ignoring case, returning null when none
 * matches; Instance is the component that ran Awake last unless it is set.
 */
using UnityEngine;

public class Flags : MonoBehaviour {

	public Sprite[] flags;
	private static Flags instance;

	public static Flags Instance
	{
		get
		{
			return instance;
		}
		set {
			instance = value;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public Sprite getFlag(string country) {
		foreach (Sprite sr in flags) {
			if (sr.name.ToLower() == country.ToLower()) {
				return sr;
			}
		}
		return null;
	}
}
