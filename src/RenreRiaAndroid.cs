/*
 * The device's locale as Android reports it, language and country joined by an underscore (for
 * example "en_US" or "zh_CN"); here it is made from the device's language
 * (Application.systemLanguage) for the languages the game checks, else "en_US".
 */
using UnityEngine;

public static class RenreRiaAndroid
{
	public static string GetCurrentLanguage()
	{
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Chinese:
				return "zh_CN";
			case SystemLanguage.Japanese:
				return "ja_JP";
			case SystemLanguage.Korean:
				return "ko_KR";
			case SystemLanguage.Russian:
				return "ru_RU";
			default:
				return "en_US";
		}
	}
}
