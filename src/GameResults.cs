/// <summary>
/// One game's outcome, handed to the game results popup.
/// </summary>
public class GameResults
{
	public bool isWinner;
	public string message;
	public int earnedXP;
	public bool isLevelUp;
}
