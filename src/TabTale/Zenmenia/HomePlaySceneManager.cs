/*
 * Scene controller for the home-play scene, built on CCSceneBase. Adding listeners registers taps
 * and the back-button state signal and starts CheckLock, which waits until the scene is unlocked
 * before setting tempReleaseState. PlayInit sets up the main character's animation data and
 * shadow, and routes the progress bar's finish to a win animation and camera move. Button clicks
 * scroll the UI grid while touch is briefly disabled, or dispatch the end-game signal. The
 * back-button state signal toggles this scene's own back-button subscription.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;


namespace TabTale.Zenmenia
{
	public class HomePlaySceneManager : CCSceneBase
	{
		
		PromptBubbleManager mPromptBubbleManager;
		/// <summary>
		/// Static, so one value is shared across instances. It becomes true once CheckLock sees the
		/// scene unlocked, and PlayEnd clears it.
		/// </summary>
		public static bool tempReleaseState = false;
		[SerializeField]
		private GameObject UIGrid;

        [Inject]
        public TapGestureSignal tapGestureSignal { get; set; }

        [Inject]
        public SetSceneBaseBackButtonStateSignal
            setSceneBaseBackButtonStateSignal { get; set; }

        [Inject]
        public EndGameSingal mEndGameSingal { get; set; }
       

        protected override void AddListeners ()
        {
            base.AddListeners();
            StartCoroutine(CheckLock());
            tapGestureSignal.AddListener(OnSceneTap);
            setSceneBaseBackButtonStateSignal.AddListener(SetBackButtonSinalState);
        }

        protected override void RemoveListeners ()
        {
            tapGestureSignal.RemoveListener(OnSceneTap);
            setSceneBaseBackButtonStateSignal.RemoveListener(SetBackButtonSinalState);
            base.RemoveListeners();
        }

        /// <summary>
        /// A tap reaches the main character's PlayTouch only while the scene status is Play and no
        /// UGUI element was touched.
        /// </summary>
        private void OnSceneTap(TapGesture pTapGesture)
        {
            if (GameMainController.SceneStaus != SceneStatus.Play)
                return;

            if (GameMainController.SceneStaus != SceneStatus.Play)
                return;

            if (m_MainController.IsUGUITouched)
                return;

            if (m_CharacterManager.MainCharacter.PlayTouch ())
                return;
			
		}
		
		CCCharacterAnimation mAnimCtrl;

        protected override void PlayInit ()
        {
            base.PlayInit();
			CCCharacterControl control = m_CharacterManager.MainCharacter;
			
			//state & animation controller init
			mAnimCtrl = control.Animation;
			// Auto-switching is enabled and the data object is set before SwitchAnimation starts
			// the first clip.
			mAnimCtrl.SetAutoSwithEnable (true);
			HomeplayAnimationData animData = new HomeplayAnimationData ();
			mAnimCtrl.SetAnimationData (animData);
			mAnimCtrl.SwitchAnimation ();
			
			
			ShadowController ShadowControl = control.Shadow;
			ShadowControl.followY = false;
			ShadowControl.ResetRootOffset ();
			
			// The shadow's root offset is reset and it follows the main bone with followY turned
			// off.
			ShadowControl.SetFollowRootTrans (control.Bone.MainBone.transform);
			
			GameProcessBarManager mGameProcessBarManager = GameMainController.UICamera.GetComponentInChildren<GameProcessBarManager> ();
			// Assigning replaces any earlier onFinish handler, so the finished progress bar runs
			// this scene's win sequence.
			mGameProcessBarManager.onFinish = OnProcessFinish;
			mPromptBubbleManager = GetComponent<PromptBubbleManager> ();	
					
		}

        void Update()
        {
            // Pressing H runs the same win sequence as a finished progress bar.
            if(Input.GetKeyDown(KeyCode.H))
            {
                OnProcessFinish();
            }
             
        }

		private void OnProcessFinish ()
		{
			mAnimCtrl.PlayAnimation (m_MainController.gameData.CA_Homeplay_Win);
			ShowCameraAnim (mAnimCtrl.gameObject);
		}
		
        protected override void PlayEnd ()
        {
            base.PlayEnd();
			// Cleared so that the next CheckLock run must see the scene unlocked again.
			tempReleaseState = false;
		}
		
		#region ButtonEvent
        protected override void OnButtonClick (CCButton button)
        {
            base.OnButtonClick(button);
			
			// Base handling runs first. Only these three button IDs get scene-specific handling
			// here.
			switch (button.ButtonID)
			{
			case GameButtonID.Grid_Next:
				GridNextClick ();
				break;
			case GameButtonID.Grid_Prev:
				GridPrevClick ();
				break;
			case GameButtonID.Park_Stop_Game:
                mEndGameSingal.Dispatch(HomeGameControl.mCurGameType);
				break;		
			}
			
		}
		
		void GridNextClick ()
		{
			if (UIGrid != null)
			{
				// Next moves the grid to local Y 750 and Prev moves it to -30, each over 0.3 s.
				// TouchEnable blocks touch for 0.3 + 0.05 = 0.35 s so the grid cannot be clicked
				// mid-move.
				CCAction.MoveLocalY (UIGrid, 750, 0.3f,LeanTweenType.linear);
				StartCoroutine (TouchEnable (0.3f));
			}
		}
		
		void GridPrevClick ()
		{
			if (UIGrid != null) {
				CCAction.MoveLocalY (UIGrid, -30, 0.3f,LeanTweenType.linear);
				StartCoroutine (TouchEnable (0.3f));
			}			
		}

		IEnumerator TouchEnable (float tTime)
		{
			// The extra 0.05 s makes touch return only after the 0.3 s tween has finished.
			tTime += 0.05f;
			m_MainController.SetTouchEnable (false);						
			yield return new WaitForSeconds (tTime);			
			m_MainController.SetTouchEnable (true);			
		}
		#endregion
		
		/// <summary>
		/// Waits one frame end, then polls every frame until HomePlay is unlocked. If Park is not
		/// purchased, it marks the daily present message as shown and sets its start time. It runs
		/// once per AddListeners call.
		/// </summary>
		IEnumerator CheckLock()
		{
			yield return new WaitForEndOfFrame();			
			while (storeData.IsSceneLocked(GameSceneID.HomePlay))
			{
				yield return new WaitForEndOfFrame();            
			}
			if ( !storeData.IsPurchased(GameProductID.Park) )
			{
				m_MainController.gameData.DailyPresentMessageHasShowed = true;
				m_MainController.gameData.SetDailyPresentStartTime();
			}
			tempReleaseState = true;
		}

        /// <summary>
        /// Receives the inverse of HomeGameUIControl's stop-button visibility. The scene handles
        /// the back button only while that stop button is hidden.
        /// </summary>
        void SetBackButtonSinalState(bool state)
        {
            if(state)
            {
                SubscribeToBackButtonEvent();
            } 
            else
            {
                UnSubscribeFromBackButtonEvent();
            }
        }

	}
}
