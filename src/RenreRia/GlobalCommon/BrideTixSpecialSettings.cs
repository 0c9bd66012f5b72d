/*
 * Settings the embedded advertising and the photo feed read: the store platform and the device
 * language (which pick the keys in the ad data), the prefix that turns a local path into a URL
 * for WWW, and the URL of the persistent data folder where the photos are saved.
 */
using UnityEngine;

namespace RenreRia.GlobalCommon
{
	public static class BrideTixSpecialSettings
	{
		public static string LocalPathProtocalHeader
		{
			get
			{
				return "file://";
			}
		}

		/// <summary>
		/// Ends with a slash, so a file name can be appended directly.
		/// </summary>
		public static string AssetpersistentDataRootUrl
		{
			get
			{
				return LocalPathProtocalHeader + Application.persistentDataPath + "/";
			}
		}

		/// <summary>
		/// iOS builds are for the App Store and Android builds for Google Play; any other platform
		/// is Unknown.
		/// </summary>
		public static BrideTix Platform
		{
			get
			{
				switch (Application.platform)
				{
				case RuntimePlatform.IPhonePlayer:
					return BrideTix.iOS;
				case RuntimePlatform.Android:
					return BrideTix.GooglePlay;
				default:
					return BrideTix.Unknown;
				}
			}
		}

		/// <summary>
		/// The system language; Chinese counts as Simplified and any language without ad texts as
		/// English.
		/// </summary>
		public static TallenorLanguage Language
		{
			get
			{
				switch (Application.systemLanguage)
				{
				case SystemLanguage.Chinese:
					return TallenorLanguage.ChineseSimplified;
				case SystemLanguage.Japanese:
					return TallenorLanguage.Japanese;
				case SystemLanguage.Korean:
					return TallenorLanguage.Korean;
				default:
					return TallenorLanguage.English;
				}
			}
		}
	}
}
