// Fixed keys and values shared by the scripts.
public static class Constants
{
	public const string PREFS_TUTORIAL_SHOWED = "tutorialShowed";
	public const string PREFS_TUTORIAL_LEADERBOARD_SHOWED = "tutorialLeaderboardShowed";
	public const string DEFAULT_SETTINGS = "defaultSettings";
	public const string IN_USE_DICE = "inUseDice";
	public const string IN_USE_BOARD = "inUseBoard";
	public const string IN_USE_LUCK = "inUseLuck";

	// Chat messages that start with these carry an emoji or phrase code instead of text.
	public const string EMOJI_PREFIX = "#emo_";
	public const string PHARSES_PREFIX = "#phr_";

	public const string PUL_BLACK = "black";
	public const string PUL_WHITE = "white";

	public enum ShareType { DAILY_BONUS }

	// ISO country codes to names; RB marks the robot opponent.
	public const string countryNames = "{\"RB\":\"Robot\",\"TR\":\"Turkey\",\"US\":\"United States\",\"GB\":\"United Kingdom\",\"DE\":\"Germany\",\"FR\":\"France\",\"IT\":\"Italy\",\"ES\":\"Spain\",\"PT\":\"Portugal\",\"NL\":\"Netherlands\",\"BE\":\"Belgium\",\"CH\":\"Switzerland\",\"AT\":\"Austria\",\"SE\":\"Sweden\",\"NO\":\"Norway\",\"DK\":\"Denmark\",\"FI\":\"Finland\",\"PL\":\"Poland\",\"CZ\":\"Czech Republic\",\"HU\":\"Hungary\",\"RO\":\"Romania\",\"BG\":\"Bulgaria\",\"GR\":\"Greece\",\"CY\":\"Cyprus\",\"RU\":\"Russia\",\"UA\":\"Ukraine\",\"AZ\":\"Azerbaijan\",\"GE\":\"Georgia\",\"IR\":\"Iran\",\"IQ\":\"Iraq\",\"SY\":\"Syria\",\"IL\":\"Israel\",\"SA\":\"Saudi Arabia\",\"AE\":\"United Arab Emirates\",\"EG\":\"Egypt\",\"IN\":\"India\",\"CN\":\"China\",\"JP\":\"Japan\",\"KR\":\"South Korea\",\"AU\":\"Australia\",\"CA\":\"Canada\",\"MX\":\"Mexico\",\"BR\":\"Brazil\",\"AR\":\"Argentina\"}";
}
