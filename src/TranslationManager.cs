/// <summary>
/// Static wrapper that returns the Localization entry for a key.
/// </summary>
public static class TranslationManager
{

	public static string translate (string key)
	{
		return Localization.Get (key);
	}
}
