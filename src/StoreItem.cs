using System;

// A server price entry for a store item; isgift is 1 for items that can be sent as gifts.
[Serializable]
public class StoreItem
{
	public int id;
	public int price;
	public int qty;
	public int isgift;
}
