/*
 * Numbered slot whose getCount asks PulManager for its current puls, not the count field.
 */
using UnityEngine;

public class Slot : MonoBehaviour {
	public int count;
	public int slotNo;
	public string color = Constants.PUL_WHITE;

	public int getCount()
	{
		return PulManager.Instance.getPulsOfSlot(slotNo).Count;
	}
}
