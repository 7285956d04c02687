using UnityEngine;

// Level n spans 5*n*(n-1) .. 5*n*(n+1) XP: level 1 is 0-10, level 2 is 10-30, level 3 is 30-60.
public static class LevelCalculator
{
	public static Level getMyLevel()
	{
		int xp = Mathf.Max(0, Vars.Instance.myXp);
		int n = 1;
		while (5 * n * (n + 1) <= xp)
			n++;
		Level l = new Level();
		l.level = n;
		l.levelStartXP = 5 * n * (n - 1);
		l.levelEndXP = 5 * n * (n + 1);
		return l;
	}
}
