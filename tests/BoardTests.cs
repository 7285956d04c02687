using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BoardTests
{
	static PulManager P => PulManager.Instance;
	static DiceManager D => DiceManager.Instance;
	static BoardScreenManager B => BoardScreenManager.Instance;

	static TestGame Join()
	{
		var g = new TestGame();
		g.Until(() => false, 3);
		if (!g.GuestLogin()) throw new Exception(string.Join("\n", g.Log) + Engine.Show());
		g.Server.Command("join");
		Assert.True(g.Until(() => B.isActiveAndEnabled && P.puls.Count == 30));
		return g;
	}

	[Fact]
	public void Explore()
	{
		using (var g = Join()) {
			foreach (var p in P.puls) Console.WriteLine(p.color + " " + p.slotNo + " " + p.transform.position + " " + p.name);
			foreach (var s in B.slots) { var c = new Vector3[4]; s.GetComponent<RectTransform>().GetWorldCorners(c); Console.WriteLine(s.slotNo + " " + c[0] + " " + c[2]); }
		}
	}
}
