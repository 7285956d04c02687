using System;

// A store purchase handed to the game server for checking: p product, o purchase data, s signature.
public class Purchase_sfs
{
	public string version;
	public int productId;
	public string request_id;
	public int p;
	public string o;
	public string s;
	public Action<int> tournamentBuySuccess;
	public int troomid;
}
