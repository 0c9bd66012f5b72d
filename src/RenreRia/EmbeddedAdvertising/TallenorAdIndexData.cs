/*
 * Parses the promotion index JSON into an index record holding a list of per-app records.
 * Platform-specific fields and localised name and image are resolved through the helper's key
 * lookups. Private constructors mean instances come only from the PhaseData methods.
 */
using UnityEngine;
using System.Collections.Generic;

using Boomlagoon.JSON;

namespace RenreRia.EmbeddedAdvertising
{
	public class TallenorAdIndexData
	{
		#region Public Attributes & Methods

		public string UpdateTime
		{
			get; private set;
		}
		
		public long MainAppId
		{
			get; private set;
		}
		
		public double LoopDelay
		{
			get; private set;
		}
		
		public List<TallenorAdIndexAppData> AppDatas
		{
			get; private set;
		}

		/// <summary>
		/// Returns null for null input or a version mismatch. Otherwise it always returns a record,
		/// with defaults for missing fields.
		/// </summary>
		public static TallenorAdIndexData PhaseData(JSONObject pJo)
		{
			if (null == pJo)
			{
				Debug.LogWarning("TallenorAdIndexData->PhaseData: json object is NULL !");
				return null;
			}
			
			string dataVersion = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mDataVersionKey);
			// Only the string "0.1" is accepted. A missing version, or a version written as the
			// number 0.1, reads as an empty string and is rejected.
			if ("0.1" != dataVersion)
			{
				Debug.LogWarning("TallenorAdIndexData->PhaseData: data version [" + dataVersion + "] NOT matched !");
				return null;
			}
			
			TallenorAdIndexData ret = new TallenorAdIndexData();
			ret.UpdateTime = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mUpdateTimeKey);
			// The number arrives as a double and is truncated to long. A missing id becomes 0.
			ret.MainAppId = (long)TallenorAdHelper.PhaseNumberFromJSONObject(pJo, mMainAppIdKey);
			ret.LoopDelay = TallenorAdHelper.PhaseNumberFromJSONObject(pJo, mLoopDelayKey);
			
			// The settings are read once per parse, so every app in this index uses the same
			// platform and language.
			string platform = TallenorAdHelper.DataKey_Platform;
			string language = TallenorAdHelper.DataKey_Language;
			JSONArray appDatasArray = TallenorAdHelper.PhaseArrayFromJSONObject(pJo, mAppDatasKey);
			// When "more_apps" is missing or not an array, AppDatas stays null rather than empty,
			// so callers must check for null.
			if (null != appDatasArray)
			{
				ret.AppDatas = new List<TallenorAdIndexAppData>(appDatasArray.Length);
				foreach (JSONValue appDataJV in appDatasArray)
				{
					// Array entries that are not objects are skipped.
					if ((null == appDataJV) || (JSONValueType.Object != appDataJV.Type))
					{
						continue;
					}
					
					TallenorAdIndexAppData appData = TallenorAdIndexAppData.PhaseData(appDataJV.Obj, platform, language);
					if (null != appData)
					{
						ret.AppDatas.Add(appData);
					}
				}
			}
			
			return ret;
		}

		#endregion
		
		#region Private Attributes & Methods

		private TallenorAdIndexData()
		{
			
		}

		private const string mDataVersionKey = "version";
		private const string mUpdateTimeKey = "time";
		private const string mMainAppIdKey = "main_app_id";
		private const string mLoopDelayKey = "loop_delay";
		private const string mAppDatasKey = "more_apps";

		#endregion
	}
	
	public class TallenorAdIndexAppData
	{
		#region Public Attributes & Methods

		public string BundleId 
		{
			get; private set;
		}
		
		public string UrlScheme
		{
			get; private set;
		}
		
		public long Id
		{
			get; private set;
		}
		
		public string Icon
		{
			get; private set;
		}
		
		public string PromotionUrl
		{
			get; private set;
		}
		
		public string PromotionUrlDeep 
		{
			get; private set;
		}
		
		public string Name
		{
			get; private set;
		}
		
		public string Description
		{
			get; private set;
		}
		
		public string ContentImage
		{
			get; private set;
		}

		/// <summary>
		/// Every store field prefers a platform-suffixed key. With platform "ios", "icon_ios" is
		/// used when present, else "icon".
		/// </summary>
		public static TallenorAdIndexAppData PhaseData(JSONObject pJo, string pPlatform, string pLanguage)
		{
			if (null == pJo)
			{
				Debug.LogWarning("TallenorAdIndexAppData->PhaseData: json object is NULL !");
				return null;
			}
			
			TallenorAdIndexAppData ret = new TallenorAdIndexAppData();
			ret.BundleId = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mBundleIdKey, mBundleIdKey + "_" + pPlatform);
			ret.UrlScheme = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mUrlSchemeKey, mUrlSchemeKey + "_" + pPlatform);
			ret.Id = (long)TallenorAdHelper.PhaseNumberFromJSONObject(pJo, mIdKey, mIdKey + "_" + pPlatform);
			ret.Icon = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mIconKey, mIconKey + "_" + pPlatform);
			ret.PromotionUrl = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mPromotionUrlKey, mPromotionUrlKey + "_" + pPlatform);
			ret.PromotionUrlDeep = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mPromotionUrlDeepKey, mPromotionUrlDeepKey + "_" + pPlatform);
			
			JSONObject objNameJo = TallenorAdHelper.PhaseObjectFromJSONObject(pJo, mNameKey);
			// "name" is an object keyed by language code. The current language is tried first,
			// then "en". For {"en":"Zoo"} with language "ko", Name is "Zoo". A missing "name"
			// object gives an empty string.
			ret.Name = (null == objNameJo) ? string.Empty : TallenorAdHelper.PhaseStringFromJSONObject(objNameJo, TallenorAdHelper.DataKey_Language_Default, pLanguage);
			
			JSONObject objContentImageJo = TallenorAdHelper.PhaseObjectFromJSONObject(pJo, mContentImageKey);
			// content_image is resolved the same way, by language with an "en" fallback.
			ret.ContentImage = (null == objContentImageJo) ? string.Empty : TallenorAdHelper.PhaseStringFromJSONObject(objContentImageJo, TallenorAdHelper.DataKey_Language_Default, pLanguage);
			
			return ret;
		}

		#endregion
		
		#region Private Attributes & Methods

		private TallenorAdIndexAppData()
		{
			
		}

		private const string mBundleIdKey = "bundle_id";
		private const string mUrlSchemeKey = "url_scheme";
		private const string mIdKey = "id";
		private const string mIconKey = "icon";
		private const string mPromotionUrlKey = "promotion_url";
		private const string mPromotionUrlDeepKey = "promotion_url_deep";
		private const string mNameKey = "name";
		private const string mDescriptionKey = "description";
		private const string mContentImageKey = "content_image";
		
		#endregion
	}
}
