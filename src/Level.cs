/// <summary>
/// A level number and the XP range it covers.
/// </summary>
public class Level
{
	public int level;
	public int levelStartXP;
	public int levelEndXP;
}
