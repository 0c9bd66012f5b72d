// Stand-in for the publisher SDK's base context: binds every SDK service and signal the game injects (as
// singletons) before the game's own bindings; plus the application object and the lifecycle signals.
using UnityEngine;
using strange.extensions.context.impl;
using strange.extensions.signal.impl;
using TabTale.Analytics;
using TabTale.Plugins.Ads;

namespace TabTale
{
	public class BaseContext : CrossContext
	{
		public BaseContext(MonoBehaviour view) : base(view)
		{
			injectionBinder.Bind<IAnalyticsService>().To<AnalyticsService>().ToSingleton();
			injectionBinder.Bind<IAppInfo>().To<AppInfo>().ToSingleton();
			injectionBinder.Bind<GeneralParameterConfigModel>().ToSingleton();
			injectionBinder.Bind<IAndroidPermissionWrapper>().ToValue(AndroidPermissionsWrapper.Instance);
			injectionBinder.Bind<NetworkCheck>().ToSingleton();
			injectionBinder.Bind<SoundManager>().ToSingleton();
			injectionBinder.Bind<BackButtonService>().ToSingleton();
			injectionBinder.Bind<IModalityManager>().To<ModalityManager>().ToSingleton();

			// Store
			injectionBinder.Bind<IBillingService>().To<BillingService>().ToSingleton();
			injectionBinder.Bind<StoreManager>().ToSingleton();
			injectionBinder.Bind<IAPConfigModel>().ToSingleton();
			injectionBinder.Bind<ItemConfigModel>().ToSingleton();
			injectionBinder.Bind<InventoryStateModel>().ToSingleton();
			injectionBinder.Bind<IAPPurchaseDoneSignal>().ToSingleton();
			injectionBinder.Bind<RequestRestoreSignal>().ToSingleton();
			injectionBinder.Bind<PurchasesRestoredSignal>().ToSingleton();

			// Ads and locations
			injectionBinder.Bind<IRewardedAds>().To<RewardedAds>().ToSingleton();
			injectionBinder.Bind<RequestRewardedAdsSignal>().ToSingleton();
			injectionBinder.Bind<RewardedAdResultSignal>().ToSingleton();
			injectionBinder.Bind<RewardedAdReadySignal>().ToSingleton();
			injectionBinder.Bind<ILocationManager>().To<LocationManager>().ToSingleton();
			injectionBinder.Bind<LocationClosedSignal>().ToSingleton();
			injectionBinder.Bind<RequestAppShelfSignal>().ToSingleton();

			// The rewarded-ads service answers requests from now on.
			injectionBinder.GetInstance<IRewardedAds>();
		}
	}

	public interface IGameApplication
	{
	}

	public class GameApplication : IGameApplication
	{
		static readonly GameApplication instance = new GameApplication();

		public static IGameApplication Instance
		{
			get { return instance; }
		}
	}

	public class StartSignal : Signal
	{
	}

	public class OnDestroySignal : Signal
	{
	}
}
