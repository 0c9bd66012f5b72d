/*
 * Looks up display text by key. The game ships no translation tables, so a key is shown as its
 * own text.
 */
public static class GameLocalization
{
	public static string Get(string key)
	{
		return key;
	}
}
