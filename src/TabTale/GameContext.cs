/*
 * Sets up the game's StrangeIoC bindings as soon as the context is constructed. The constructor
 * stores the application singleton and calls StartStrange. StartStrange runs the binding groups in
 * a fixed order: lifecycle signals, services, state models, game data with level-loading signals,
 * shared classes with input and UI signals, then scene signals. Nearly every signal is bound
 * ToSingleton, so all injection points share one instance and a dispatch reaches every listener.
 * CrossContext bindings are also visible to other contexts. Signals that are also bound in
 * commandBinder run the named command class when dispatched.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using TabTale;
using TabTale.Zenmenia;

namespace TabTale
{
public class GameContext : BaseContext
{

	IGameApplication _container;

	/// <summary>
	/// StartStrange runs only after base(view) has returned, so whatever the base constructor sets
	/// up exists before any binding is added here.
	/// </summary>
	public GameContext (MonoBehaviour view) : base(view)
	{

		_container = GameApplication.Instance;
		StartStrange ();

		
	}

	public void StartStrange(){
		BindLifecycle();
		BindServices();


        BindStateModels();

		//bind custom datas
		BindCustomDatas();

		//bind custom class
		BindCustomClass();
		//bind sceneSignal

		BindSceneSignal();
	}
     
   
    private void BindLifecycle(){
		// Lifecycle signals are singletons, so one StartSignal or OnDestroySignal dispatch reaches
		// every listener injected in this context.
		injectionBinder.Bind<StartSignal>().ToSingleton();
		injectionBinder.Bind<OnDestroySignal>().ToSingleton();
    }

    private void BindServices() {
        // ReBind drops any existing binding for the analytics interface before adding this one, so
        // an earlier binding of the same type does not clash with it.
        injectionBinder.ReBind<TabTale.Analytics.IAnalyticsService>().To<TabTale.Analytics.AnalyticsService>().ToSingleton().CrossContext();
        //gameService
        injectionBinder.Bind<IRateUsService>().To<RateUsService>().ToSingleton().CrossContext();
    }

    private void BindStateModels() {
		// State models are singletons, so every consumer reads and writes the same record.
		injectionBinder.Bind<GameRecordStateModel>().ToSingleton();
        injectionBinder.Bind<StagramStateModel>().ToSingleton();
        injectionBinder.Bind<RateUsStateModel>().ToSingleton();
    }

	private void BindCustomDatas(){
		
		// Binding the existing GameData.Instance with ToValue means injected GameData is the same
		// object that code reading GameData.Instance directly sees.
		injectionBinder.Bind<GameData>().ToValue(GameData.Instance);

		injectionBinder.Bind<GameLoadLevelSignal>().ToSingleton();
		// Dispatching GameLoadLevelSignal runs GameLoadLevelButtonCommand. The delayed and
		// finished signals below have no command, so they only reach their listeners.
		commandBinder.Bind<GameLoadLevelSignal>().To<GameLoadLevelButtonCommand>();

		injectionBinder.Bind<GameDelayLoadLevelSignal> ().ToSingleton ();

		injectionBinder.Bind<GameLoadLevelFinishedSignal>().ToSingleton();

		injectionBinder.Bind<GameLoadLevelDelayFinishedSignal> ().ToSingleton ();


		injectionBinder.Bind<ShowOrHideMoreAppsSignal>().ToSingleton();
		injectionBinder.Bind<SceneStatusChangedSingal>().ToSingleton();

	}


	private void BindCustomClass(){
		// Without ToSingleton, these classes are created anew for each injection. CrossContext
		// lets other contexts inject them too.
		injectionBinder.Bind<TallenorAssetData> ().CrossContext ();

        injectionBinder.Bind<TallenorUICategoryData>().CrossContext();
		injectionBinder.Bind<TallenorMakeupPaintKit> ().CrossContext ();
		injectionBinder.Bind<GamePluginManager>().ToSingleton();
		
		injectionBinder.Bind<ShowOrHideToolTipSignal>().ToSingleton();
		injectionBinder.Bind<UpdateRvButtonSignal>().ToSingleton();


        //LocalNotification
        injectionBinder.Bind<RequestGeneralLocalNotificationSignal>().ToSingleton();
        commandBinder.Bind<RequestGeneralLocalNotificationSignal>().To<RequestGeneralLocalNotificationCommand>();

		injectionBinder.Bind<GameCommonIdButtonSignal>().ToSingleton();
		injectionBinder.Bind<PlayAllStarFinishSignal>().ToSingleton();

        //Gesture Signal
        injectionBinder.Bind<TapGestureSignal>().ToSingleton().CrossContext();
        injectionBinder.Bind<DragGestureSignal>().ToSingleton().CrossContext();
        injectionBinder.Bind<PinchGestureSignal>().ToSingleton().CrossContext();
        injectionBinder.Bind<SwipeGestureSignal>().ToSingleton().CrossContext();
        injectionBinder.Bind<TwoFingerDragGestureSignal>().ToSingleton().CrossContext();
        injectionBinder.Bind<EnableFingerGestureSignal>().ToSingleton().CrossContext();

        injectionBinder.Bind<DownEventSignal>().ToSingleton().CrossContext();
        injectionBinder.Bind<UpEventSignal>().ToSingleton().CrossContext();

		injectionBinder.Bind<ShowUISplashScreenSignal>().ToSingleton();
		injectionBinder.Bind<HideUISplashScreenSignal>().ToSingleton();


		//Photo Studio Signal
		injectionBinder.Bind<PhotoStudioBgImageMoveSignal>().ToSingleton().CrossContext();
		injectionBinder.Bind<PhotoInitBgImageByTypeSignal>().ToSingleton().CrossContext();
		injectionBinder.Bind<RequestPickImageByAlbumSignal>().ToSingleton().CrossContext();
		// The album-pick request runs RequestPickImageByAlbumCommand. ResultPickImageByAlbumSignal
		// has no command, so only its listeners see a result dispatched on it.
		commandBinder.Bind<RequestPickImageByAlbumSignal>().To<RequestPickImageByAlbumCommand>();
		injectionBinder.Bind<ResultPickImageByAlbumSignal>().ToSingleton().CrossContext();
		injectionBinder.Bind<SaveAndClosePhotoPopupSignal>().ToSingleton().CrossContext();


		injectionBinder.Bind<PlayerGameSignal>().ToSingleton().CrossContext();
		injectionBinder.Bind<EndGameSingal>().ToSingleton().CrossContext();

		injectionBinder.Bind<GamePaueseSignal>().ToSingleton().CrossContext();
		injectionBinder.Bind<GameResumeSignal>().ToSingleton().CrossContext();

		injectionBinder.Bind<GameShowRateUsSignal>().ToSingleton();
		// The rate-us signal and the UI touch-down and touch-up signals each run their own command
		// on dispatch.
		commandBinder.Bind<GameShowRateUsSignal>().To<GameShowRateUsCommand>();
		injectionBinder.Bind<ForbidButtonUITouchSignal>().ToSingleton();

		injectionBinder.Bind<GameUITouchDownAnimationSignal>().ToSingleton();
		commandBinder.Bind<GameUITouchDownAnimationSignal>().To<GameUITouchDownAnimationCommand>();

		injectionBinder.Bind<GameUITouchUpAnimationSignal>().ToSingleton();
		commandBinder.Bind<GameUITouchUpAnimationSignal>().To<GameUITouchUpAnimationCommand>();

		injectionBinder.Bind<StoreUpdatePriceSignal>().ToSingleton();
	}

	private void BindSceneSignal()
	{
		// Scene signals are bound without CrossContext, so only this context can inject them.
		injectionBinder.Bind<SelectHomeSignal>().ToSingleton();

		injectionBinder.Bind<ProcessBarAddSignal> ().ToSingleton();

		injectionBinder.Bind<ShowPromptBubbleSignal> ().ToSingleton();

		injectionBinder.Bind<GiftCarStartSignal>().ToSingleton();
		injectionBinder.Bind<GiftCarEndSignal>().ToSingleton();

		injectionBinder.Bind<SceneProcessSaveSignal> ().ToSingleton ();

		injectionBinder.Bind<RadioMenuSignal> ().ToSingleton ();

		injectionBinder.Bind<PartyBuildSignal> ().ToSingleton ();
		injectionBinder.Bind<PartyCharacterEnableSignal> ().ToSingleton ();
		injectionBinder.Bind<PartyCharacterPlayHatSignal> ().ToSingleton ();
		injectionBinder.Bind<PartyItemClickedSignal> ().ToSingleton ();
		injectionBinder.Bind<PartyCategoryFinishSignal> ().ToSingleton ();
		injectionBinder.Bind<SaveImageSignal>().ToSingleton();
		// SaveImageSignal carries its string payload to SaveImageCommand.
		commandBinder.Bind<SaveImageSignal>().To<SaveImageCommand>();

		injectionBinder.Bind<CCPopupViewCloseSignal> ().ToSingleton ();
		injectionBinder.Bind<OnPopupClosedSingnal> ().ToSingleton ();

		injectionBinder.Bind<CCPopupViewOpenSignal> ().ToSingleton ();
		injectionBinder.Bind<CCPopupClosedByClickCloseBtn>().ToSingleton();
		

		injectionBinder.Bind<DressColorInitSignal> ().ToSingleton ();
		injectionBinder.Bind<DressColorBarShowSignal> ().ToSingleton ();
		injectionBinder.Bind<DressSceneChangeDress> ().ToSingleton ();
		injectionBinder.Bind<DressSceneCategoryBtnClick> ().ToSingleton ();

		injectionBinder.Bind<XrayFinishSingnal> ().ToSingleton ();

        injectionBinder.Bind<FindWormFinishSignal>().ToSingleton();


        injectionBinder.Bind<GameItemFinishSignal> ().ToSingleton ();
		injectionBinder.Bind<DragBtnEnableSingnal> ().ToSingleton ();

		injectionBinder.Bind<PlayMediaSignal> ().ToSingleton ();

		injectionBinder.Bind<SetSceneBaseBackButtonStateSignal>().ToSingleton();
		//HomeGiftEndSignal
		injectionBinder.Bind<HomeGiftEndSignal>().ToSingleton();
		injectionBinder.Bind<ProducteItemClickSingle>().ToSingleton();

		// The name is fully qualified, so the Zenmenia namespace's ShowBallScoreSignal is the one
		// bound.
		injectionBinder.Bind<TabTale.Zenmenia.ShowBallScoreSignal>().ToSingleton ();


		injectionBinder.Bind<CSCoverShowSingal>().ToSingleton();
		injectionBinder.Bind<CSStartSelectedSingal>().ToSingleton();
		injectionBinder.Bind<CSRestartSingal>().ToSingleton();
	}
}
}
