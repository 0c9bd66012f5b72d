// Stand-in for the publisher SDK's ads: rewarded videos are never ready (a request answers "not watched"),
// ad locations (interstitials, more-apps) are never ready (Show answers "closed" at once).
// For tests only: RewardedAds.VideoReadyForTests (nothing else sets it) makes IsAdReady answer true; a
// request then gets no answer from here, the test dispatches RewardedAdResultSignal as the SDK would;
// LocationManager.ReadyForTests makes a location ready.
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale
{
	public enum GameElementType
	{
		State,
	}

	public class GameElementData
	{
		public GameElementType type;
		public string key;
		public int value;

		public GameElementData(GameElementType type, string key, int value = 0)
		{
			this.type = type;
			this.key = key;
			this.value = value;
		}
	}

	public interface IRewardedAds
	{
		bool IsAdReady();
	}

	public class RewardedAds : IRewardedAds
	{
		// For tests only: set true to have a video ready. Cleared by Host.Reset.
		public static bool VideoReadyForTests;

		static RewardedAds()
		{
			Host.ResetHooks.Add(() => VideoReadyForTests = false);
		}

		[Inject]
		public RequestRewardedAdsSignal requestSignal { get; set; }

		[Inject]
		public RewardedAdResultSignal resultSignal { get; set; }

		[PostConstruct]
		public void Init()
		{
			requestSignal.AddListener(OnRequest);
		}

		public bool IsAdReady()
		{
			return VideoReadyForTests;
		}

		void OnRequest(GameElementData data)
		{
			if (!IsAdReady())
			{
				Debug.Log("[RewardedAds] no video ready: " + data.key + " not watched");
				resultSignal.Dispatch(false, data);
			}
		}
	}

	public class RequestRewardedAdsSignal : Signal<GameElementData>
	{
	}

	// Whether the video was watched to the end, and the request it answers.
	public class RewardedAdResultSignal : Signal<bool, GameElementData>
	{
	}

	public enum ApplicationLocation
	{
		MoreApps,
		Interstitial,
		SceneTransitions,
	}

	public class LocationResult
	{
		public ApplicationLocation location;
	}

	public class LocationClosedSignal : Signal<LocationResult>
	{
	}

	public interface ILocationManager
	{
		bool IsReady(ApplicationLocation location);
		void Show(ApplicationLocation location);
	}

	public class LocationManager : ILocationManager
	{
		// For tests only: the locations a test has made ready, as the SDK would. Cleared by Host.Reset.
		public static readonly HashSet<ApplicationLocation> ReadyForTests = new HashSet<ApplicationLocation>();

		static LocationManager()
		{
			Host.ResetHooks.Add(() => ReadyForTests.Clear());
		}

		[Inject]
		public LocationClosedSignal locationClosedSignal { get; set; }

		public bool IsReady(ApplicationLocation location)
		{
			return ReadyForTests.Contains(location);
		}

		// Nothing to show: the location reports closed at once.
		public void Show(ApplicationLocation location)
		{
			Debug.Log("[LocationManager] " + location + " not ready, closed");
			locationClosedSignal.Dispatch(new LocationResult { location = location });
		}
	}

	public class RequestAppShelfSignal : Signal
	{
	}

	public class ShowOrHideMoreAppsSignal : Signal<bool>
	{
	}
}

namespace TabTale.Plugins.Ads
{
	public class RewardedAdReadySignal : Signal<bool>
	{
	}
}
