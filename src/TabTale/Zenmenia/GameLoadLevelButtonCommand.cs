/*
 * Runs a StrangeIoC command that changes scene. Execute records the previous and new scene IDs and
 * may add the target to the rate-us list. It then runs a coroutine on the main controller, which
 * keeps a transition object across the level load and stops the main sound layer. It may show an
 * interstitial, then dispatches delayFishedSignal and waits while a listener holds the load
 * through GameDelayLoadLevelSignal. Finally it destroys the transition and unloads unused assets.
 * Retain keeps the command alive for the whole coroutine, until OnSceneLoadFinished removes the
 * listeners, dispatches fishedSignal and calls Release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using TabTale.Published;
using TabTale;
using System.Collections.Generic;
using TabTale.Publishing;

namespace TabTale.Zenmenia
{
    public class GameLoadLevelButtonCommand : Command
    {
        [Inject]
        public GameData mData { get; set; }
        [Inject]
        public GameMainController mainCtrl { get; set; }
        [Inject]
        public GameSceneID targetSceneId { get; set; }
        [Inject]
        public GameDelayLoadLevelSignal delaySignal { get; set; }
        [Inject]
        public GameLoadLevelFinishedSignal fishedSignal { get; set; }
        [Inject]
        public GameLoadLevelDelayFinishedSignal delayFishedSignal { get; set; }
        [Inject]
        public LocationClosedSignal interstitialAdResultSignal { get; set; }
        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }
        [Inject]
        public ILocationManager locationManager { get; set; }
        [Inject]
        public StoreData storeData { get; set; }
        [Inject]
        public SoundManager soundManager { get; set; }
        [Inject]
        public CCCharacterManager m_CharacterManager { get; set; }

        private string targetSceneTransitionResName = "UI Scene Transition";
        private string targetSceneName;
        private bool mIsInterstitlaAdClosed = false;
        private bool delayLoadLevel = false;

        public override void Execute()
        {
            Debug.LogWarning("Scene ID = " + targetSceneId.ToString());

            // Matched by Release in OnSceneLoadFinished; without it the command could be released
            // before the coroutine finishes.
            Retain();

            delaySignal.AddListener(OnFinishedLoadSignalEvent);
            interstitialAdResultSignal.AddListener(OnInterstitialAdResutl);

            // lastSceneId has to be captured before CurSceneID is overwritten. ShowInsterstitial
            // reads it to skip the ad when leaving CoverPage.
            mData.lastSceneId = mData.CurSceneID;
            mData.CurSceneID = targetSceneId;

            if (targetSceneId == GameSceneID.Clinic
                || targetSceneId == GameSceneID.HomePlay
                || targetSceneId == GameSceneID.Feed
                || targetSceneId == GameSceneID.Spa
                || targetSceneId == GameSceneID.Dress
                || targetSceneId == GameSceneID.Bedroom)
            {
                if (!storeData.IsCurSceneLock)
                {
                    mData.AddRateusSceneList(targetSceneId);
                }
            }
            // A StrangeIoC Command is not a MonoBehaviour, so the coroutine is started on
            // mainCtrl.
            mainCtrl.StartCoroutine(LoadNewSceneProcess());
        }

        IEnumerator LoadNewSceneProcess()
        {
            // SceneStaus stays Ready for the whole load and is only set to Play after the cleanup
            // steps.
            GameMainController.SceneStaus = SceneStatus.Ready;

            GameObject pTransition = Object.Instantiate(Resources.Load(targetSceneTransitionResName, typeof(GameObject))) as GameObject;

            // Kept across LoadLevel so the transition screen covers the switch until it is
            // destroyed below.
            Object.DontDestroyOnLoad(pTransition);

            targetSceneName = mData.GetSceneName(targetSceneId);
            Application.LoadLevel(targetSceneName);

            while (Application.isLoadingLevel)
            {
                yield return new WaitForEndOfFrame();
            }

            soundManager.StopSoundLayer(SoundLayer.Main);
            yield return new WaitForEndOfFrame();

            yield return mainCtrl.StartCoroutine(ShowInsterstitial());
            yield return new WaitForSeconds(1f);

            // Listeners may dispatch GameDelayLoadLevelSignal with true to keep the transition up,
            // and with false to let it go. If nobody sets the flag, the process continues at once.
            delayFishedSignal.Dispatch();
            while (delayLoadLevel)
            {
                yield return new WaitForEndOfFrame();
            }

            Object.Destroy(pTransition);

            yield return new WaitForEndOfFrame();

            //destroy game assets which cant be used(icons, maybe textures, but mainly icons.
            //as single objects, other big icons are linked to SO (SO are not putting as destroyable).
            Resources.UnloadUnusedAssets();
            yield return new WaitForEndOfFrame();

            OnSceneLoadFinished();

            GameMainController.SceneStaus = SceneStatus.Play;
        }

        /// <summary>
        /// A close at either the Interstitial or the SceneTransitions location ends the wait in
        /// ShowInsterstitial.
        /// </summary>
        void OnInterstitialAdResutl(LocationResult pLocationResult)
        {
            if(pLocationResult.location == ApplicationLocation.Interstitial
               || pLocationResult.location == ApplicationLocation.SceneTransitions)
            {
                mIsInterstitlaAdClosed = true;
            }
        }

        void OnSceneLoadFinished()
        {
            delaySignal.RemoveListener(OnFinishedLoadSignalEvent);
            interstitialAdResultSignal.RemoveListener(OnInterstitialAdResutl);

            fishedSignal.Dispatch();
            if (EventSystem.current != null)
            {
                // Pixels per centimetre is dpi / 2.54, so at 326 dpi this gives 0.5 * 326 / 2.54 ≈
                // 64 px.
                EventSystem.current.pixelDragThreshold = (int)(0.5f * Screen.dpi / 2.54f);   // 0.5cm drag threshold
            }
            Release();
        }

        void OnFinishedLoadSignalEvent(bool pResult)
        {
            delayLoadLevel = pResult;
        }

        IEnumerator ShowInsterstitial()
        {
            bool tHadBuyNoAds = storeData.IsPurchased(GameProductID.NoAds);

            bool tNeedShowInsterstital = false;
            // Only the listed scenes are eligible for an ad; any other target never shows one.
            switch (targetSceneId)
            {
                case GameSceneID.Map:
                case GameSceneID.Dress:
                case GameSceneID.Spa:
                case GameSceneID.Home:
                case GameSceneID.Clinic:
                case GameSceneID.Bedroom:
                case GameSceneID.Race:
                case GameSceneID.Feed:
                case GameSceneID.Photo:
                case GameSceneID.HomePlay:
                    tNeedShowInsterstital = true;
                    break;
                default:
                    break;
            }

            if (mData.lastSceneId == GameSceneID.CoverPage)
            {
                tNeedShowInsterstital = false;
            }

            // No ad while GameDuration is below 4 in the first session.
            if (CCBehavior.GameDuration < 4 && CCBehavior.SessionNumber == 1)
            {
                tNeedShowInsterstital = false;
            }

            if (tNeedShowInsterstital 
                && locationManager.IsReady(ApplicationLocation.SceneTransitions) 
                && !tHadBuyNoAds)
            {
                // The flag is reset before Show, so a close from an earlier ad cannot end this
                // wait immediately.
                mIsInterstitlaAdClosed = false;

                // The current sound setting is saved here and restored only after the ad reports
                // closed.
                bool tSoundEnabled = CCSound.GetSoundEnable();
                m_CharacterManager.MainCharacter.Animation.SetStopSound();
                CCSound.SetSoundEnable(false);

                locationManager.Show(ApplicationLocation.SceneTransitions);
                while (!mIsInterstitlaAdClosed)
                {
                    yield return new WaitForEndOfFrame();
                }

                CCSound.SetSoundEnable(tSoundEnabled);
            }
        }
    }

    /// <summary>
    /// GameLoadLevelSignal carries the target scene ID. GameDelayLoadLevelSignal carries the hold
    /// flag read by OnFinishedLoadSignalEvent.
    /// </summary>
    public class GameLoadLevelSignal : Signal<GameSceneID> { }
    public class GameLoadLevelFinishedSignal : Signal { }
    public class GameLoadLevelDelayFinishedSignal : Signal { }
    public class GameDelayLoadLevelSignal : Signal<bool> { }
}
