/*
 * Keeps the game's records by key in the base model's _data and calls Save right after every
 * change, so each one is persisted at once. Values are kept as text: numbers and flags are parsed
 * on reading, and a key that was never set reads as 0, false or "" (callers hand strings straight
 * to LitJson or to string methods). Guides are the exception: a guide is enabled until it is set
 * off. The named properties are records of their own: session minutes, scene entries, home gifts
 * opened and removed, the next daily gift time and its invitation flag. The two tip lists hold the
 * names of the gesture and sticker tips already done, joined by commas.
 */
using System;
using System.Globalization;
using TabTale;

namespace TabTale.Zenmenia
{
	public class GameRecordStateModel : StateModel<GameRecordStateData>
	{
		private const string PhotoGestureTipsKey = "PhotoGestureTips";
		private const string StickerControlTipsKey = "StickerControlTips";

		public GameRecordStateModel()
			: base()
		{
		}

		[Inject]
		public IAppInfo appInfo { get; set; }

		/// <summary>
		/// True until a launch has been counted under PlayerKey.UB_LuanchTimes, which CCBehavior
		/// does once per start. GameMainController reads it in Start, before that count, so it is
		/// true through the first session after install.
		/// </summary>
		public bool AppIsNewInstalled
		{
			get { return GetInt(PlayerKey.UB_LuanchTimes) == 0; }
		}

		/// <summary>
		/// The running app's version, from the app info service.
		/// </summary>
		public string AppVersion
		{
			get { return appInfo.BundleVersion; }
		}

		public bool dailyInvitationShowed
		{
			get { return GetBool("dailyInvitationShowed"); }
			set { SetData("dailyInvitationShowed", value); }
		}

		/// <summary>
		/// Whole minutes played over all sessions.
		/// </summary>
		public int DurationTime
		{
			get { return GetInt("DurationTime"); }
			set { SetData("DurationTime", value); }
		}

		public int HomeGiftOpened
		{
			get { return GetInt("HomeGiftOpened"); }
			set { SetData("HomeGiftOpened", value); }
		}

		public int HomeGiftRemoved
		{
			get { return GetInt("HomeGiftRemoved"); }
			set { SetData("HomeGiftRemoved", value); }
		}

		/// <summary>
		/// Never set reads as DateTime.MinValue, a time already past, so the first daily gift is
		/// due at once.
		/// </summary>
		public DateTime nextDailyTime
		{
			get
			{
				string value = GetString("nextDailyTime");
				if (value == string.Empty)
				{
					return DateTime.MinValue;
				}
				return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			}
			set { SetData("nextDailyTime", value.ToString("o", CultureInfo.InvariantCulture)); }
		}

		public int SceneEntryCount
		{
			get { return GetInt("SceneEntryCount"); }
			set { SetData("SceneEntryCount", value); }
		}

		public string GetString(string key)
		{
			string value;
			if (_data.records.TryGetValue(key, out value))
			{
				return value;
			}
			return string.Empty;
		}

		public int GetInt(string key)
		{
			int value;
			int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
			return value;
		}

		public bool GetBool(string key)
		{
			bool value;
			bool.TryParse(GetString(key), out value);
			return value;
		}

		public void SetData(string key, string value)
		{
			_data.records[key] = value;
			Save();
		}

		public void SetData(string key, int value)
		{
			SetData(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public void SetData(string key, bool value)
		{
			SetData(key, value.ToString());
		}

		/// <summary>
		/// A guide that was never set is enabled.
		/// </summary>
		public bool GetGuideEnale(string key)
		{
			if (GetString(key) == string.Empty)
			{
				return true;
			}
			return GetBool(key);
		}

		public void SetGuideEnable(string key, bool enable)
		{
			SetData(key, enable);
		}

		public string GetFinishedPhotoGestureTips()
		{
			return GetString(PhotoGestureTipsKey);
		}

		/// <summary>
		/// Adds one tip name to the list, for example "bgTip" makes "pinchTip" into
		/// "pinchTip,bgTip".
		/// </summary>
		public void SetFinishedPhotoGestureTips(string tipName)
		{
			SetData(PhotoGestureTipsKey, AddName(GetString(PhotoGestureTipsKey), tipName));
		}

		public string GetStickerControlTips()
		{
			return GetString(StickerControlTipsKey);
		}

		public void SetFinishStickerTips(string tipName)
		{
			SetData(StickerControlTipsKey, AddName(GetString(StickerControlTipsKey), tipName));
		}

		private static string AddName(string list, string name)
		{
			if (list == string.Empty)
			{
				return name;
			}
			return list + "," + name;
		}
	}
}
