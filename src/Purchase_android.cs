using System;

// A Google Play purchase as the Android plug-in reports it.
[Serializable]
public class Purchase_android
{
	public int id;
	public string orderId;
	public string signature;
	public string purchaseData;
}
