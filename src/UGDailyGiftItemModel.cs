/*
 * Supplies the string keys used to store saved preferences and to name assets and popups, a
 * per-scene record of completed items and score values, and a component that counts sessions and
 * play time. Some keys are passed to the record model's GetInt, GetBool and SetData. For example,
 * CCBehavior reads, increments and rewrites UB_LuanchTimes once per start, and it adds one to
 * DurationTime every minute. SceneProcessData keeps its completed items itself, but it reads its
 * completion count from SceneCountData each time. SetSceneState leaves the last scene event and
 * name in static fields, which GameMainController reads when it reports that the app closed.
 */
using UnityEngine;
using System.Collections.Generic;
using TabTale;
using TabTale.Applications;
using System.Linq;
using TabTale.Services;
using TabTale.Plugins.Ads;
using System;
using System.Collections;
using TabTale.IAPs;
using TabTale.Zenmenia;

	/// <summary>
	/// The values of these constants are the actual stored keys and asset names, so changing a
	/// value makes data saved under the old string unreachable through that constant.
	/// </summary>
	public class PlayerKey
	{
		public const string HomeData_Gift = "HomeData_Gift";
		public const string HomeData_Button = "HomeData_Button";
		public const string HomeData_Scene = "HomeData_Scene";
		public const string GameItem_Count = "GameItem_Count";
		public const string HomeData_Character = "HomeData_Character";
		public const string DailyPersentTime = "DailyPresentTime";
		public const string DailyPersentShowed = "DailyPresentShowed";
		public const string FirstEnterGameProcess = "FirstEnterGameProcess";
		/// <summary>
		/// Holds the bool flag that GameMainController.hasShowedFirstProcessDaily reads and writes
		/// through the record model.
		/// </summary>
		public const string ProcessDailyCard = "ProcessDailyCard";
		//record how many flowers' had been gotten
		public const string FlowersCount = "FlowersCount";

		/******Clinic prefs******/
		public const string Clinic_CheckPopup = "clinic_check_popup";
		public const string Clinic_XrayPopup001 = "RepairBone001";
		public const string Clinic_XrayPopup002 = "RepairBone002";
		public const string Clinic_XrayPopup003 = "RepairBone003";
		public const string Spa_CheckPopup = "spa_check_popup";
		public const string Clinic_FindWorm = "findworm_pupup";
		public const string Clinic_Scary001 = "clinic_scary001";
		public const string Clinic_Scary002 = "clinic_scary002";
		public const string Clinic_Scary003 = "clinic_scary003";
		public const string Clinic_Thron001 = "clinic_thron001";
		public const string Clinic_Thron002 = "clinic_thron002";
		public const string Clinic_Thron003 = "clinic_thron003";
		public const string Clinic_Thron004 = "clinic_thron004";
		public const string Clinic_Thron005 = "clinic_thron005";
		public const string Clinic_Doudou = "clinic_doudou";

		/******SPA prefs*******/
		public const string SPA_Brush001 = "SPA_Leaf_01";
		public const string SPA_Brush002 = "SPA_Leaf_02";
		public const string SPA_Brush003 = "SPA_Leaf_03";
		public const string SPA_Brush004 = "SPA_Leaf_04";
		public const string SPA_Brush005 = "SPA_Leaf_05";
		public const string SPA_Brush006 = "SPA_Leaf_06";
		public const string SPA_Brush007 = "SPA_Leaf_07";
		public const string SPA_FinishParticle = "SPAFinsishStar";

		public const string SPA_Stain = "spa_stain";
		public const string SPA_WaterTraces = "spa_water_traces";

		/******kichen prefs******/
		public const string Feed_Like_02 = "kitchen@steak";
		public const string Feed_Like_04 = "kitchen@milk";
		public const string Feed_Like_05 = "kitchen@chickenleg";
		public const string Feed_Like_06 = "kitchen@sausage";
		public const string Feed_Like_10 = "kitchen@dogfood";

		/****** Home Buttons ******/
		public const string Feed_Gift = "Feed_Gift";
		public const string Home_Button_Item = "Home_Button_Item";
		public const string Home_Button_Bg = "Home_Button_Bg";
		public const string Home_Button_Gift = "Home_Button_Gift";
		public const string Home_Button_Character = "Home_Button_Character";

		public const string Home_Gift_Effect = "home_gift_effect";
		public const string Home_GiftRoot_Tag = "Canvas_Gift";
		public const string Home_Gift_Guide = "Home_Gift_Guide";

		/******ProcessBar******/
		public const string ProcessBar_MoveStar = "UI_ProcessBar_MoveStar";
		public const string ProcessBar_Score = "JumpScore";

		/******Common******/
		public const string Common_Prompt_Popup = "Prompt_Popup";
		public const string Common_Scene_Gift = "scene_gift_canvas";
		public const string Common_Tip_GoScene = "GotoSceneTipPopup";
		public const string Common_Warm_Tips = "warmTips";

		/******TallenorStore******/
		public const string Tallenor_Button_Effect = "particle_getfree";
		public const string Tallenor_Contest_Final = "ContestFailTip";

		/******Player******/
		public const string Player_Prefabs = "player";
		public const string Dress_Item = "dress_item";
		public const string Dress_Save = "dress_save";


		/******Party******/
		public const string Party_PhotoShot = "party_photo_shot";

		public const string party_Particle_Bubble =  "Particle_bubble_01";
		public const string party_Particle_Caidai =  "CongratulationParticleParent";
		public const string party_Particle_Fangk =  "particle_suipian_01";
		public const string party_Particle_Star =  "particle_xingxing_01";



		/******Particle******/
		public const string Particle_spa_drag_finished = "particle_spa_drag_finished";
		public const string Particle_clinic_drag_finished = "particle_clinic_drag_finished";
		public const string particle_clinic_clip_drag_finished = "particle_clinic_clip_drag_finished";
		public const string Particle_xray_drag_finished = "particle_xray_drag_finished";
		public const string Particle_play_shakehead = "particle_play_shakehead";
		public const string Particle_play_frog = "particle_frog_01";
		public const string Particle_play_radio = "Particle_Recorder_Music_Home";
		public const string Particle_bedroom_sleep = "Particle_Bedroom_sleep";



		/******StoreStateKey******/
		public const string Store_Name_NoAds = "txt_store_msg_noads"; //before
		public const string Store_Name_Ads_Removed = "txt_store_ads_removed"; //after
		public const string Store_txt_Unlocked = "txt_store_product_unlocked"; //unlock

		public const string Store_MainStore = "Panel_MainStore";
		public const string Store_MiniStore = "Panel_MiniStore";
		public const string Store_SceneLock = "Panel_SceneLock";
		public const string Store_ButtonState = "ItemButtonState";
		public const string Store_PopupKey = "store";


		/*******POp up ad0**********/
		public const string Sing_Prompt = "SingPrompt";
		public const string DailyGiftCard = "DailyGiftCard";
		public const string RateUsPopup = "RateUsPopup";


		/*********Map Entry*********/
		public const string Map_Store_Image = "map_store";

		/************Record User Behavior*************/
		public const string UB_LuanchTimes = "GameLuanchTimes";
		public const string UB_MapEntryCount = "UB_MapEntryCount";
		public const string UB_MapFirstEntry = "UB_MapFirstEntry";
		public const string UB_FirstPartyInvitationOpen = "UB_First_Party_Invitation_Open";
		public const string UB_FirstPartyInvitationClick = "UB_First_Party_Invitation_Click";
		public const string UB_FirstParty = "First_Scene_Entry_PartyDesign_Progrssion";
		public const string UB_SecondParty = "Second_Scene_Entry_PartyDesign_Progrssion";
		public const string UB_HomePromptGuide = "UB_HomePromptGuide";

		public const string Camera_stagram_UI = "Panel_mobile";
		public const string Takephoto_UI = "Panel_takephoto";

		public const string Guide_Park_Ball = "Guide_Park_Ball";
		public const string Guide_Park_Skipping = "Guide_Park_Skipping";
		public const string Guide_Park_Bubble = "Guide_Park_Bubble";
		public const string Guide_Park_catchCookie = "Guide_Park_catchCookie";
		public const string Guide_Park_Bone = "Guide_Park_Bone";
		public const string Guide_Park_Flydisk = "Guide_Park_Flydisk";
		public const string Guide_Photo_Sticker = "Guide_Photo_Sticker";
		public const string Guide_Race = "Guide_Race";
		public const string Guide_Dress_Photo = "Guide_Dress_Photo";

		public const string Cover_PhotoStart = "cover_start";
		public const string Cover_PhotoResult = "cover_result";

		public const string Gift_Count = "Gift_Count";
	}
	/// <summary>
	/// Tracks one scene's completed items and two integer values. Only the completion count is kept
	/// outside the object.
	/// </summary>
	public class SceneProcessData
	{
		/// <summary>
		/// Duplicate-free because AddItem checks Contains first. Lookups scan the list in linear
		/// time.
		/// </summary>
		List<GameItemID> m_CompletedItems = new List<GameItemID>();
		public GameSceneID sceneID;
		public SceneProcessData(GameSceneID pID)
		{
			sceneID = pID;
		}

		public int SceneValue{
			get;
			set;
		}
		public int SceneValue_Unpick{
			get;
			set;
		}

		public int CompleteTime {
			get {
				// Read live from SceneCountData on every access, so Clear does not reset it.
				return SceneCountData.Instance.Get (sceneID);
			}
		}

		/// <summary>
		/// Adding the same ID twice leaves a single entry.
		/// </summary>
		public void AddItem(GameItemID ID)
		{
			if( ! m_CompletedItems.Contains( ID))
			{
				m_CompletedItems.Add(ID);
			}
		}
		public bool IsItemCompleted(GameItemID ID)
		{
			return m_CompletedItems.Contains(ID);
		}

		/// <summary>
		/// Resets the items and both values but keeps sceneID. The scene's entry in SceneCountData
		/// is left untouched.
		/// </summary>
		public void Clear()
		{
			m_CompletedItems.Clear();
			SceneValue_Unpick = 0;
			SceneValue = 0;
		}
	}
	/// <summary>
	/// Counts sessions and play minutes for the running app. GameMainController.AddBehavior creates
	/// it on a child object at runtime. Instance stays null until Start has run.
	/// </summary>
	public class CCBehavior : GameView
	{
		private static CCBehavior _this;

		public static CCBehavior Instance
		{
			get{
				return _this;
			}
		}

		[Inject]
		public GameRecordStateModel m_record {
			get;
			set;
		}

		/// <summary>
		/// Static, so it stays 0 until InitLuanchTimes runs and then holds this session's number
		/// for all callers.
		/// </summary>
		static int m_GameLuanchTimes = 0;

		/// <summary>
		/// Written only through SetSceneState, or directly by
		/// GameMainController.SendAppClosedFlurry, and read when the app-closed event is built.
		/// </summary>
		public static string m_SceneStateName = string.Empty;
		public static string m_SceneEnterEvent = string.Empty;

		/// <summary>
		/// Whole minutes counted by RecodeDuration and persisted in the record model. This throws
		/// if read before Instance is set.
		/// </summary>
		public static int GameDuration
		{
			get{
				return Instance.m_record.DurationTime;
			}
		}

		public static int SessionNumber
		{
			get{
				return m_GameLuanchTimes;
			}
		}


		protected override void Start ()
		{
			base.Start ();
			_this = this;
			//Start Recode game duration time
			StartCoroutine( RecodeDuration());
			//Init LuanchTimes
			InitLuanchTimes();
		}

		IEnumerator RecodeDuration()
		{
			while(true)
			{
				// WaitForSeconds uses scaled time, so a time scale of 0 stops the count. A partial
				// minute is lost when the object is destroyed.
				yield return new WaitForSeconds(60); //1 min

				m_record.DurationTime ++;
			}
		}
		/// <summary>
		/// Example: a stored value of 4 becomes 5, which is saved and returned by SessionNumber. A
		/// stored 0 becomes 1, the value GameMainController treats as the first session.
		/// </summary>
		void InitLuanchTimes()
		{
			m_GameLuanchTimes = m_record.GetInt(PlayerKey.UB_LuanchTimes);
			
			//Increment
			m_GameLuanchTimes ++;
			//Store
			m_record.SetData (PlayerKey.UB_LuanchTimes, m_GameLuanchTimes);
		}

		/// <summary>
		/// Stores the entry event and state name. SendAppClosedFlurry uses the name only when the
		/// event is "From_Other".
		/// </summary>
		public static void SetSceneState( string _event, string sceneName )
		{
			m_SceneEnterEvent = _event;
			m_SceneStateName = sceneName;
		}
	}
