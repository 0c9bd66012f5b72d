/*
 * The device's locale as Android reports it, language and country joined by an underscore (for
 * example "en_US" or "zh_CN"); here it is taken from the current culture.
 */
using System.Globalization;

public static class RenreRiaAndroid
{
	public static string GetCurrentLanguage()
	{
		return CultureInfo.CurrentCulture.Name.Replace('-', '_');
	}
}
