/*
 * Analytics events. Count sends an event with parameters given as alternating names and values;
 * CountWithLuanchInfo adds the session number. Scenes are named for analytics by SceneName (an
 * empty name for the cover page and the other scenes that are not reported), and their lock state
 * by GetSceneState. TimeStart and TimeEnd time an event, for example the time spent in a scene
 * under the key from SceneDurationKey. Store and rewarded-video helpers send the matching events.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class CCFlurry
{
	static Dictionary<string, float> m_TimedEvents = new Dictionary<string, float>();

	/// <summary>
	/// Sends eventName with the parameters ("name", value, "name", value, ...).
	/// </summary>
	public static void Count(string eventName, params object[] keyValues)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		for (int i = 0; i + 1 < keyValues.Length; i += 2)
		{
			parameters[keyValues[i].ToString()] = keyValues[i + 1];
		}
		Send(eventName, parameters);
	}

	/// <summary>
	/// Count with "Session_Number" (which launch of the app this is) added.
	/// </summary>
	public static void CountWithLuanchInfo(string eventName, params object[] keyValues)
	{
		object[] all = new object[keyValues.Length + 2];
		keyValues.CopyTo(all, 0);
		all[keyValues.Length] = "Session_Number";
		all[keyValues.Length + 1] = CCBehavior.SessionNumber;
		Count(eventName, all);
	}

	/// <summary>
	/// The scene's name in analytics; empty for scenes that are not reported (none, the cover page
	/// and the opening animation).
	/// </summary>
	public static string SceneName(GameSceneID id)
	{
		switch (id)
		{
		case GameSceneID.None:
		case GameSceneID.CoverPage:
		case GameSceneID.OpenAnim:
			return string.Empty;
		case GameSceneID.HomePlay:
			return "Park";
		default:
			return id.ToString();
		}
	}

	public static string GetSceneState(bool locked)
	{
		return locked ? "locked" : "unlocked";
	}

	/// <summary>
	/// Key of the timed event for the time spent in a scene in its lock state, such as
	/// "Park_Duration_unlocked"; empty for a scene that is not reported.
	/// </summary>
	public static string SceneDurationKey(GameSceneID id, bool locked)
	{
		return SceneDurationKey(SceneName(id), locked);
	}

	public static string SceneDurationKey(string sceneName, bool locked)
	{
		if (string.IsNullOrEmpty(sceneName))
		{
			return string.Empty;
		}
		return string.Format("{0}_Duration_{1}", sceneName, GetSceneState(locked));
	}

	public static void TimeStart(string eventName)
	{
		m_TimedEvents[eventName] = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Sends a timed event with the whole seconds since its TimeStart; nothing if it was not
	/// started.
	/// </summary>
	public static void TimeEnd(string eventName)
	{
		float start;
		if (!m_TimedEvents.TryGetValue(eventName, out start))
		{
			return;
		}
		m_TimedEvents.Remove(eventName);
		Count(eventName, "Duration_sec", (int)(Time.realtimeSinceStartup - start));
	}

	/// <summary>
	/// A purchase made in a store, with the scene it was made in.
	/// </summary>
	public static void OnPurchase(GameSceneID scene, mStoreType store)
	{
		Count("Purchase", "Store", store.ToString(), "Scene", SceneName(scene));
	}

	/// <summary>
	/// A product clicked in a store: the event is the store's name, like "MainStore".
	/// </summary>
	public static void OnStoreClick(string store, string item)
	{
		Count(store, "Clicks", item);
	}

	public static void RewardedVideosImpression(string name)
	{
		Count("Rewarded_Videos", "Impression", name);
	}

	public static void RewardedVideosClicked(string name)
	{
		Count("Rewarded_Videos", "Clicked", name);
	}

	static void Send(string eventName, Dictionary<string, object> parameters)
	{
		StringBuilder text = new StringBuilder("Analytics: ").Append(eventName);
		foreach (KeyValuePair<string, object> pair in parameters)
		{
			text.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
		}
		Debug.Log(text.ToString());
	}
}
