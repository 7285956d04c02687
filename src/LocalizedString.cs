// The current language and the lookup of "English|Türkçe" text pairs.
public static class LocalizedString
{
	public enum Languages { en, tr }

	public static Languages defaultLanguage = Languages.en;

	public static void changeLanguage(Languages language)
	{
		defaultLanguage = language;
		Vars.Instance.defaultLanguageString = language == Languages.tr ? "TR" : "EN";
	}

	// "Close|Kapat" gives "Kapat" in Turkish; a text without a Turkish half stays as it is.
	public static string getText(string pair)
	{
		if (pair == null)
			return string.Empty;
		string[] parts = pair.Split('|');
		return defaultLanguage == Languages.tr && parts.Length > 1 ? parts[1] : parts[0];
	}
}
