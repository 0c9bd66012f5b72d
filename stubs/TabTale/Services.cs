// Stand-ins for the publisher SDK's small services: network check, Android permissions (a desktop host holds
// every permission, but those a test puts in RefusedForTests), app info, general parameters (no config: defaults), DictionaryMapper, and the sound
// manager (records what plays per layer and whether all layers are muted; no audio).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
	public class NetworkCheck
	{
		// How many times the no-connection popup was asked for.
		public int NoConnectionPopupCount { get; private set; }

		public bool HasInternetConnection()
		{
			return Application.internetReachability != NetworkReachability.NotReachable;
		}

		public void ShowNoConnectionPopup()
		{
			NoConnectionPopupCount++;
			Debug.Log("[NetworkCheck] no internet connection");
		}
	}

	public interface IAndroidPermissionWrapper
	{
	}

	public class AndroidPermissionsWrapper : IAndroidPermissionWrapper
	{
		static AndroidPermissionsWrapper instance;

		// For tests only: permissions the user refuses. Cleared by Host.Reset.
		public static readonly HashSet<string> RefusedForTests = new HashSet<string>();

		static AndroidPermissionsWrapper()
		{
			Host.ResetHooks.Add(() => { instance = null; RefusedForTests.Clear(); });
		}

		public static AndroidPermissionsWrapper Instance
		{
			get
			{
				if (instance == null)
					instance = new AndroidPermissionsWrapper();
				return instance;
			}
		}

		public event Action<string[], bool[]> OnRequestPermissionsResultEvent;

		readonly HashSet<string> held = new HashSet<string>();

		// Held only once a request has granted it.
		public bool CheckSelfPermission(string permission)
		{
			return held.Contains(permission);
		}

		// Answers at once: every permission asked for is granted, but the refused ones.
		public void RequestPermissions(string[] permissions)
		{
			bool[] granted = new bool[permissions.Length];
			for (int i = 0; i < granted.Length; i++)
			{
				granted[i] = !RefusedForTests.Contains(permissions[i]);
				if (granted[i])
					held.Add(permissions[i]);
			}
			if (OnRequestPermissionsResultEvent != null)
				OnRequestPermissionsResultEvent(permissions, granted);
		}
	}

	public interface IAppInfo
	{
		string ApplicationId { get; }
		string BundleVersion { get; }
	}

	public class AppInfo : IAppInfo
	{
		public string ApplicationId
		{
			get { return "com.example.app"; }
		}

		public string BundleVersion
		{
			get { return "1.0.0"; }
		}
	}

	// No remote config: every parameter has its default.
	public class GeneralParameterConfigModel
	{
		public int GetInt(string key, int defaultValue)
		{
			return defaultValue;
		}
	}

	public class DictionaryMapper<TKey, TValue> : Dictionary<TKey, TValue>
	{
		// Starts as a copy of source, or empty when source is null.
		public DictionaryMapper(IDictionary<TKey, TValue> source)
		{
			if (source == null)
				return;
			foreach (KeyValuePair<TKey, TValue> pair in source)
				Add(pair.Key, pair.Value);
		}
	}

	public enum SoundLayer
	{
		Main,
		Music,
	}

	public class SoundManager
	{
		readonly Dictionary<SoundLayer, List<string>> playing = new Dictionary<SoundLayer, List<string>>();

		public bool IsMuted { get; private set; }

		// The sounds started on a layer and not stopped since.
		public List<string> GetPlaying(SoundLayer layer)
		{
			List<string> names;
			if (!playing.TryGetValue(layer, out names))
			{
				names = new List<string>();
				playing[layer] = names;
			}
			return names;
		}

		public void PlaySound(List<string> sounds, SoundLayer layer, bool loop)
		{
			GetPlaying(layer).AddRange(sounds);
		}

		public void PlayTimedSound(List<string> sounds, SoundLayer layer, float timeToPlay)
		{
			GetPlaying(layer).AddRange(sounds);
		}

		public void StopSound(List<string> sounds, SoundLayer layer)
		{
			List<string> names = GetPlaying(layer);
			foreach (string sound in sounds)
				names.Remove(sound);
		}

		public void StopSoundLayer(SoundLayer layer)
		{
			GetPlaying(layer).Clear();
		}

		public void MuteAllLayers()
		{
			IsMuted = true;
		}

		public void UnMuteAllLayers(bool resume)
		{
			IsMuted = false;
		}
	}
}
