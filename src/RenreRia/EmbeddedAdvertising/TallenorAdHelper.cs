/*
 * Turns the current platform and language settings into the key strings used in the ad data, and
 * reads typed values from JSON objects. Each typed reader goes through one lookup that tries a
 * priority key before the plain key. Each reader then returns a default when the value is missing
 * or has the wrong type.
 */
using UnityEngine;

using Boomlagoon.JSON;
using RenreRia.GlobalCommon;

namespace RenreRia.EmbeddedAdvertising
{
	public class TallenorAdHelper
	{
		#region Public Attributes & Methods

		/// <summary>
		/// An unlisted platform gives an empty string, so the priority keys built by callers end in
		/// a bare underscore.
		/// </summary>
		public static string DataKey_Platform
		{
			get
			{
				switch (BrideTixSpecialSettings.Platform)
				{
				case BrideTix.iOS:
					return "ios";
					
				case BrideTix.Amazon:
					return "amazon";
					
				case BrideTix.GooglePlay:
					return "googleplay";
					
				default:
					return string.Empty;
				}
			}
		}
		
		public static string DataKey_Language
		{
			get
			{
				// Any language not listed falls back to "en".
				switch (BrideTixSpecialSettings.Language)
				{
				case TallenorLanguage.ChineseSimplified:
					return "zh-Hans";
					
				case TallenorLanguage.Japanese:
					return "ja";
					
				case TallenorLanguage.Korean:
					return "ko";
					
				case TallenorLanguage.ChineseTraditional:
					return "zh-Hant";
					
				default:
					return DataKey_Language_Default;
				}
			}
		}
		
		public static string DataKey_Language_Default
		{
			get
			{
				return "en";
			}
		}

		/// <summary>
		/// Returns an empty string, never null, when the key is missing or the value is not a JSON
		/// string.
		/// </summary>
		public static string PhaseStringFromJSONObject(JSONObject pJo, string pKey, string pPriorityKey = null)
		{
			JSONValue value = PhaseValueFromJSONObject(pJo, pKey, pPriorityKey);
			if ((null != value) && (JSONValueType.String == value.Type))
			{
				return value.Str;
			}
			else
			{
				return string.Empty;
			}
		}
		
		/// <summary>
		/// A missing or non-numeric value gives 0, so callers cannot tell an absent value from a
		/// zero.
		/// </summary>
		public static double PhaseNumberFromJSONObject(JSONObject pJo, string pKey, string pPriorityKey = null)
		{
			JSONValue value = PhaseValueFromJSONObject(pJo, pKey, pPriorityKey);
			if ((null != value) && (JSONValueType.Number == value.Type))
			{
				return value.Number;
			}
			else
			{
				return 0;
			}
		}
		
		/// <summary>
		/// Returns null when the key is missing or the value is not an object.
		/// </summary>
		public static JSONObject PhaseObjectFromJSONObject(JSONObject pJo, string pKey, string pPriorityKey = null)
		{
			JSONValue value = PhaseValueFromJSONObject(pJo, pKey, pPriorityKey);
			if ((null != value) && (JSONValueType.Object == value.Type))
			{
				return value.Obj;
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Returns null when the key is missing or the value is not an array.
		/// </summary>
		public static JSONArray PhaseArrayFromJSONObject(JSONObject pJo, string pKey, string pPriorityKey = null)
		{
			JSONValue value = PhaseValueFromJSONObject(pJo, pKey, pPriorityKey);
			if ((null != value) && (JSONValueType.Array == value.Type))
			{
				return value.Array;
			}
			else
			{
				return null;
			}
		}
		
		#endregion
		
		#region Private Attributes & Methods

		/// <summary>
		/// pJo must not be null. The priority key wins whenever it is present, even when its type
		/// is wrong. So for {"icon":"a.png","icon_ios":5} with priority key "icon_ios", the string
		/// reader returns empty rather than "a.png".
		/// </summary>
		private static JSONValue PhaseValueFromJSONObject(JSONObject pJo, string pKey, string pPriorityKey = null)
		{
			if (!string.IsNullOrEmpty(pPriorityKey) && pJo.ContainsKey(pPriorityKey))
			{
				return pJo[pPriorityKey];
			}
			else if (!string.IsNullOrEmpty(pKey) && pJo.ContainsKey(pKey))
			{
				return pJo[pKey];
			}
			else
			{
				return null;
			}
		}
		
		#endregion
	}
}
