/*
 * Acts as the scene's central controller. Start publishes the instance statically, copies the
 * install flag, holds back interstitials for three minutes in the first session, initialises game
 * data and attaches the session-counting CCBehavior. Static accessors expose the record, a scene
 * status whose setter broadcasts a signal, cached lookups of tagged objects, scene loading and the
 * guide manager. Instance methods handle touch masking, popups, the activity indicator, texture
 * loading and the daily gift countdown. When the app pauses or quits, it builds an "App_Closed"
 * event from the current scene and the state left by CCBehavior.
 */
using UnityEngine;
using TabTale.Plugins.Ads;
using TabTale.Zenmenia;
using System.Collections;
using TabTale.Applications;
using TabTale.IAPs;
using TabTale.Services;
using TabTale;
using System;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using System.IO;
using UnityEngine.EventSystems;

	public class GameMainController : GameView
	{
		/// <summary>
		/// Assigned in Start, so the static members that go through it (Record, the SceneStaus
		/// setter, EnterScene) throw a NullReferenceException if used before then.
		/// </summary>
		public static GameMainController Instance;
		#region inject

		Transform canvasDialogTrans;

		[Inject]
		public GameRecordStateModel gameRecord 
		{
			get;
			set;
		}
		
		[Inject]
		public GameData gameData {
			get;
			set;
		}

		[Inject]
		public InventoryStateModel inventoryStateModel {
			get;
			set;
		}

		[Inject]
		public RequestRestoreSignal requestRestoreSignal {
			get;
			set;
		}

		[Inject]
		public PurchasesRestoredSignal purchasesRestoredSignal {
			get;
			set;
		}

		[Inject]
		public NetworkCheck networkCheck {
			get;
			set;
		}

		[Inject]
		public GameLoadLevelSignal loadLevelSignal{
			get;
			set;
		}

		[Inject]
		public IModalityManager modalityManager {
			get;
			set;
		}
		
		[Inject]
		public ProcessBarAddSignal m_ProcessBarAddSignal {
			get;
			set;
		}

		[Inject]
		public InventoryStateModel m_Inventory {
			get;
			set;
		}

		[Inject]
		public IBillingService m_BillingService {
			get;
			set;
		}

		[Inject]
		public PurchasesRestoredSignal purchaseRestoredSingal {
			get;
			set;
		}

		[Inject]
		public IBillingService billingService {
			get;
			set;
		}

		[Inject]
		public ItemConfigModel itemConfigModel {
			get;
			set;
		}

		[Inject]
		public IAPConfigModel m_IAPConfigModel {
			get;
			set;
		}

		[Inject]
		public StoreUpdatePriceSignal m_StoreUpdatePriceSignal {
			get;
			set;
		}

		public static GameRecordStateModel Record
		{
			get{
				return Instance.gameRecord;
			}
		}

		[Inject]
		public SceneStatusChangedSingal m_StatusChangedSignal {
			get;
			set;
		}
		//--------------------------------StaState

		protected static SceneStatus m_SceneStaus = SceneStatus.Play;
		public static SceneStatus SceneStaus
		{

			get{
				return m_SceneStaus;
			}
			set{
				m_SceneStaus = value;
				// Dispatches on every assignment, even when the value is unchanged.
				Instance.m_StatusChangedSignal.Dispatch(value);
			}
		}

		public static bool StatusEnableTouch()
		{
			// Returns true for every status except Play.
			return (SceneStaus == SceneStatus.Play ? false : true);
		}
			
		#endregion
		
		protected override void Start ()
		{
			Instance = this;

			base.Start ();

			gameData.AppIsNewInstalled = gameRecord.AppIsNewInstalled;

			UnityEngine.Debug.LogWarning( "Is App New Installed ? " + gameData.AppIsNewInstalled + " Current Version : " + gameRecord.AppVersion);

			shouldShowInsterstitial = true;

			//Limited for the first time open
			if(CCBehavior.SessionNumber == 1)
			{
				shouldShowInsterstitial = false;
				StartCoroutine( LimitInsterstitialShow() );
			}

			AllowUiTouch = true;

			gameData.Init ();

			// Adds the child object whose CCBehavior counts the session and starts the minute
			// timer.
			AddBehavior();
		}
		
		
		[Inject]
		public SelectHomeSignal selectHomeSignal { get; set; }

		protected override void AddListeners()
		{
			base.AddListeners ();
			selectHomeSignal.AddListener (EnterNextScene);
		}
		//--------------------------------Remove observer
		protected override void RemoveListeners()
		{
			base.RemoveListeners ();
			selectHomeSignal.RemoveListener (EnterNextScene);
		}

		void OnApplicationQuit()
		{
			SendAppClosedFlurry ();
		}

		void OnApplicationPause(bool isPause)
		{
			// isPause is true when the app goes to the background. Resuming (false) sends nothing.
			if (isPause) {
				
				SendAppClosedFlurry();
			}
		}
		/// <summary>
		/// Worked cases: an empty scene name sets the state to "From_Other"/"Cover", so the event
		/// carries "From_Other" and "Cover". With a name and any other event, the value becomes
		/// "&lt;scene&gt;_&lt;state&gt;", where the state comes from the scene's lock status. With
		/// a name and "From_Other", the stored state name is sent unchanged. The Cover case
		/// overwrites CCBehavior's statics for later reads.
		/// </summary>
		void SendAppClosedFlurry()
		{
			//Last Event: State + Scene Name
			string sceneName = CCFlurry.SceneName( gameData.CurSceneID );
			//Cover
			if(string.IsNullOrEmpty( sceneName ))
			{
				CCBehavior.SetSceneState("From_Other", "Cover");
			}
			string val = CCBehavior.m_SceneStateName;

			if( CCBehavior.m_SceneEnterEvent != "From_Other" )
			{
				val = string.Format( "{0}_{1}", sceneName, CCFlurry.GetSceneState( StoreData.Instance.IsSceneLocked( gameData.CurSceneID )));
			}

			//Send App closed flurry
			CCFlurry.CountWithLuanchInfo ("App_Closed", CCBehavior.m_SceneEnterEvent, val);
		}
		#region Rate us

		public bool AllowUiTouch
		{
			get;
			set;
		}

		string indicatorText=string.Empty;
		bool mIndicatorIsShowing;
		public void StartActivityIndicator(string pIndicatorText)
		{
			// The flag makes repeated starts and stops harmless, so the native indicator is
			// started or stopped once per transition.
			if(mIndicatorIsShowing)
				return;
			mIndicatorIsShowing=true;
			indicatorText=pIndicatorText;
			Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
			Handheld.StartActivityIndicator();
		}
		
		public void StopActivityIndicator()
		{

			if(!mIndicatorIsShowing)
				return;
			mIndicatorIsShowing=false;
			indicatorText=string.Empty;
			Handheld.StopActivityIndicator();
		}
		
		GameObject shieldMaskObj;

		public void ShowShieldMask(bool enableMask)
		{
			if(enableMask)
			{
				// One mask at a time: a second show keeps the mask already there.
				if(shieldMaskObj != null)
					return;
				// The mask is parented under the sibling "DialogCanvas" so that it sits in the
				// dialog layer.
				canvasDialogTrans = transform.parent.FindChild("DialogCanvas");
				shieldMaskObj = GameObject.Instantiate(Resources.Load("UIPrefabs/Shield_Mask",typeof(GameObject))) as GameObject;	
				shieldMaskObj.transform.SetParent( canvasDialogTrans );
				// SetParent keeps world scale by default, so local scale is reset to match the
				// canvas.
				shieldMaskObj.transform.localScale = Vector3.one;
				StartActivityIndicator(string.Empty);
			}
			else
			{
				if(shieldMaskObj != null)
				{
					Destroy(shieldMaskObj);
					shieldMaskObj = null;
				}
				StopActivityIndicator();
			}
		}
		
		public bool IsUGUITouched {

			get{
				// The parameterless IsPointerOverGameObject checks the mouse pointer, so on mobile
				// the first touch's finger id is passed instead.
				if( Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
				{
					return EventSystem.current.IsPointerOverGameObject(Input.GetTouch (0).fingerId);	
				}
				else{

					return EventSystem.current.IsPointerOverGameObject();
				}
			}
		}
	
		IEnumerator TestCoro()
		{
			Debug.LogWarning ("GameMainController - > 000");

			yield return new WaitForSeconds (10);

			Debug.LogWarning ("GameMainController - > 111");
		}
		
		#endregion
		
		#region Interstitial
		public bool shouldShowInsterstitial {
			get;
			set;
		}
		IEnumerator LimitInsterstitialShow()
		{
			// Example: a start at Time.time 12 unlocks at 192. Time.time is scaled, so a lower
			// time scale stretches the wait.
			float pLimitTime = Time.time + 3 * 60;
			while( pLimitTime > Time.time )
			{
				yield return new WaitForEndOfFrame();
			}
			shouldShowInsterstitial = true;
			
		}
		#endregion
		
		#region RateUS
		public bool canShowRateus
		{
			get{
				return gameData.FinishRateusShowedLimit();
			}
		}

		public bool rateUsPlayed {
			get;
			set;
		}
		#endregion
		
		#region GiftPresent
		public bool isDailyFinish
		{
			get{
				// Zero or a negative value, for example when nextDailyTime is already past, counts
				// as finished.
				if( dailyRemaining.TotalSeconds > 0 )
				{
					return false;
				}
				return true;
			}
		}
		
		public TimeSpan dailyRemaining
		{
			get{
				// Uses local device time, so changing the clock moves the countdown.
				return gameRecord.nextDailyTime - System.DateTime.Now ;
			}
		}
		
		public void SetNextDailyTime()
		{
			// Example: a giftTime of 24 sets the next gift to exactly 24 hours from now and clears
			// the invitation-shown flag for the new cycle.
			gameRecord.nextDailyTime = System.DateTime.Now.AddHours ( gameData.giftTime );
			gameRecord.dailyInvitationShowed = false;
		}
		#endregion
		
		#region Scenes
		private void EnterNextScene( GameSceneID ID)
		{
			loadLevelSignal.Dispatch(ID);
		}
		
		public static void EnterScene(GameSceneID ID)
		{
			// Scene changes go through loadLevelSignal rather than loading directly.
			Instance.EnterNextScene(ID);
		}
		#endregion
		
		#region Display
		[SerializeField] ScreenMaskControl m_ScreenMask;
		[SerializeField] FingerGestures m_FingerGestures;
		public void SetTouchEnable( bool enable)
		{
			m_ScreenMask.SetTouchEnable( enable );
		}
		public bool GetTouchEnable()
		{
			// Touch counts as enabled exactly when no screen mask is present.
			return ! m_ScreenMask.IsMaskPresent;
		}
		public void SetFingerEnable ( bool enable )
		{
			m_FingerGestures.enabled = enable;
		}
		
		public void ShowPopup(string name, IModalMaskType type = IModalMaskType.Masked)
		{
			Debug.LogFormat ("name : " + name + "   IsModalPresent :" + modalityManager.IsModalPresent);
			modalityManager.Add (new AppModalHandle (name, type), true, false);
		}
		
		public bool isPopupShowing{
			get{
				return modalityManager.IsModalPresent;
			}
		}
		
		/// <summary>
		/// Each lookup below resolves lazily and caches the result in a static field. A destroyed
		/// Unity object compares equal to null, so the cache is looked up again after a scene
		/// change.
		/// </summary>
		static Camera m_UICamera;
		public static Camera UICamera
		{
			get{
				if( m_UICamera== null)
				{
					m_UICamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
				}
				return m_UICamera;
			}
		}
		
		static GameObject m_Scene3D;
		public static GameObject Scene_3D
		{
			get{
				if( m_Scene3D == null)
				{
					m_Scene3D = GameObject.FindWithTag("Scene_3D");
				}
				return m_Scene3D;
			}
		}
		
		static GameObject m_CanvasUI;
		public static GameObject Canvas_UI
		{
			get{
				if( m_CanvasUI == null)
				{
					m_CanvasUI = GameObject.FindWithTag("Canvas_UI");
				}
				return m_CanvasUI;
			}
		}
		
		static Camera m_TabtaleCamera;
		public static Camera TabtaleCamera
		{
			get{
				if( m_TabtaleCamera == null)
				{
					m_TabtaleCamera = GameObject.Find("DialogCanvas Camera").GetComponent<Camera>() ;
				}
				return m_TabtaleCamera;
			}
		}
		
		
		
		static Transform m_SceneManagerRoot;
		public static Transform SceneManagerRoot
		{
			get{
				if( m_SceneManagerRoot == null)
				{
					m_SceneManagerRoot =  GameObject.Find("SceneManager").transform;
				}
				return m_SceneManagerRoot;
			}
		}
		#endregion
		
		#region Save Photo
		public void SaveTexture(string fileName , Texture2D texture)
		{
			CCLoad.SaveTexture(fileName, texture);
		}
		
		public IEnumerator LoadTexture(string fileName, Action< Texture2D> func)
		{
			// Reads only from the temporary cache folder. A missing file or a load error ends the
			// coroutine without calling func, so callers must run it with StartCoroutine and allow
			// for no callback.
			string path = Application.temporaryCachePath + "/" + fileName;
			if( ! File.Exists(path))
			{
				yield break;
			}

			WWW www  = new WWW("file://"+path);
			yield return www ;
			if (string.IsNullOrEmpty (www.error) && func != null) {
				func.Invoke (www.texture);
			}
		
		}
		#endregion
		
		
		#region Guide
		public static CCGuideManager Guide
		{
			get{
				if( m_Guide == null )
				{
					// Created once, under the object tagged Canvas_UI, and then reused from the
					// static field.
					Transform parent = GameObject.FindGameObjectWithTag("Canvas_UI").transform;
					m_Guide = CCGuideManager.Create(parent);
				}
				return m_Guide;
			}
		}
		
		void AddBehavior()
		{
			GameObject behaviorObj = new GameObject ("BehaviorInfo");
			behaviorObj.transform.parent = this.gameObject.transform;
			behaviorObj.AddComponent <CCBehavior> () ;
		}
		
		static CCGuideManager m_Guide;
		#endregion
		//--------------------------Custome only
		
		
		#region Daily gift Show flag
		public bool hasShowedFirstProcessDaily
		{
			// Reads the flag stored under PlayerKey.ProcessDailyCard in the record model.
			get{
				return gameData.recordStateModel.GetBool( PlayerKey.ProcessDailyCard );
			}
			set{
				gameData.recordStateModel.SetData( PlayerKey.ProcessDailyCard, true );
			}
		}
		#endregion

	}
