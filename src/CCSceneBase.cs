/*
 * Base behaviour for a game scene: it sets up the main character, wires the scene's buttons and
 * the back button, starts music and analytics when loading finishes, and tears the scene down when
 * a level load is requested. AddListeners subscribes to the load and popup-closed signals and then
 * runs PlayInit. Start runs PlayStart and instantiates the optional camera-animation prefab.
 * OnLoadingFinished plays music, shows the lock popup for a locked scene, logs the entry and
 * starts the scene timer. OnChangeScene runs PlayEnd, which reverses this setup. The take-photo
 * region flies the camera in to frame a screenshot.
 */
using System;
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.signal.impl;
/// <summary>
/// Dispatched by PlayEnd after the main character's saved state has been restored.
/// </summary>
public class SceneProcessSaveSignal : Signal{};

public class CCSceneBase : GameView, IBackButtonListener
{
	[Inject]
	public GameLoadLevelSignal loadLevelSignal 					{ get; set; }
	[Inject]
	public GameLoadLevelFinishedSignal loadFinishedSignal 		{ get; set; }
	[Inject]
	public GameMainController m_MainController 					{ get; set; }
	[Inject]
	public GameData m_GameData                                  { get; set; }

	[Inject]
	public CCCharacterManager m_CharacterManager 				{ get; set; }
	[Inject]
	public SceneProcessSaveSignal m_ProcessSave					{ get; set; }

	[Inject]
	public CCPopupViewCloseSignal m_PopupViewCloseSignal		{ get; set; }

	[Inject]
	public OnPopupClosedSingnal m_OnPopCloseSignal			    { get; set; }

	[Inject]
	public GameRecordStateModel m_Record					    { get; set; }

	[Inject]
	public SaveAndClosePhotoPopupSignal mSaveAndCloseSignal        { get; set; }
    [Inject]
    public StoreData storeData                                  { get; set; }
	[Inject]
	public IAndroidPermissionWrapper permissionWrapper             { get; set; }

	/// <summary>
	/// Lock state last read for the current scene; SceneTimeUpdate compares the fresh state against
	/// it to detect an unlock.
	/// </summary>
	protected bool m_bSceneLocked = false;

	/// <summary>
	/// Target for Scene_Back and the back button; None makes ChangeScene also run the back
	/// service's default action.
	/// </summary>
	public GameSceneID NextSceneID;

	[SerializeField]
	protected GameObject mMainCameraAnimGamobjectPrefabs;
	protected GameObject mMainCameraAnimGamobject;
	protected Animation mCameraAnimation;

	/// <summary>
	/// Child button with ButtonID Photo_ScreenShot, found in PlayStart; when it is null, cameraAnim
	/// skips hiding the UI and moving the button.
	/// </summary>
	protected GameObject mTakePhotoBtn;

	protected override void AddListeners()
	{
		base.AddListeners();
		loadFinishedSignal.AddListener(OnLoadingFinished);
		loadLevelSignal.AddListener(OnChangeScene);

		m_OnPopCloseSignal.AddListener(OnPopupClosed);

		// PlayInit runs when listeners are registered, so the character is ready before Start and
		// PlayStart.
		PlayInit();
	}

	protected override void RemoveListeners()
	{
		loadFinishedSignal.RemoveListener(OnLoadingFinished);
		loadLevelSignal.RemoveListener(OnChangeScene);
		m_OnPopCloseSignal.RemoveListener(OnPopupClosed);
		
		// This also drops a TakePhotoCallBack that ShowCameraAnim added but that has not fired
		// yet.
		mSaveAndCloseSignal.RemoveAllListeners();

		base.RemoveListeners();
	}

	protected virtual void PlayInit()
	{
		m_CharacterManager.InitMainCharacter();
		// Actions are stopped before SaveState, so the saved state is the idle one that PlayEnd
		// later restores with LoadState.
		CCAction.Stop(m_CharacterManager.MainCharacter.gameObject);
		m_CharacterManager.SaveState();
		
		m_CharacterManager.MainCharacter.SetActive(true);
	}

	protected override void Start()
	{
		base.Start();

		PlayStart();

		if (mMainCameraAnimGamobjectPrefabs != null) {
			mMainCameraAnimGamobject = GameObject.Instantiate(mMainCameraAnimGamobjectPrefabs);
			// The Animation is looked up by type name on the instantiated root; playAutomatically
			// is turned off so it plays only when cameraAnim starts it.
			mCameraAnimation = mMainCameraAnimGamobject.GetComponent("Animation") as Animation;
			mCameraAnimation.playAutomatically = false;
		}
    }

	protected virtual void PlayStart()
	{
        SubscribeToBackButtonEvent();

		CCButton[] mButtonsList = GetComponentsInChildren<CCButton>();
		foreach(CCButton button in mButtonsList){
			// Handlers are added with +=, so they run alongside any handlers the button already
			// has.
			button.onClick +=  OnButtonClick;
			if(button.ButtonID == GameButtonID.Photo_ScreenShot){
				mTakePhotoBtn = button.gameObject;
			}
		}

		// When no previous scene is recorded, OnLoadingFinished is called here directly instead of
		// waiting for loadFinishedSignal.
		if (m_GameData.lastSceneId == GameSceneID.None) {
			OnLoadingFinished();
		}

	}

	public virtual void OnLoadingFinished()
	{
		// CoverPage is skipped, so whatever music is already playing carries on.
		if (m_GameData.CurSceneID != GameSceneID.CoverPage) {
			CCSound.PlayBgMusic ( m_GameData.CurSceneID);
		}

		AddSceneLock();
		SendEntytCount();

		SceneTimeStart();

        // Only the Dress scene schedules a completion event, sent after 120 s if the scene is
        // unlocked by then.
        if ( m_GameData.CurSceneID == GameSceneID.Dress ) {
            StartCoroutine( DelayCompleteFlurry() );
        }
	
	}

	protected virtual void PlayEnd()
	{
		// The timer ends first. The character is stopped and restored before m_ProcessSave fires,
		// and m_PopupViewCloseSignal closes open CCPopupViews before scene data is cleared and
		// unused assets are unloaded.
		SceneTimeEnd();
		UnSubscribeFromBackButtonEvent();	

		CCAction.Stop(m_CharacterManager.MainCharacter.gameObject);
		m_CharacterManager.LoadState();

		m_ProcessSave.Dispatch();

		m_CharacterManager.MainCharacter.Animation.SetStopSound();
		m_CharacterManager.MainCharacter.SetActive(false);

		m_PopupViewCloseSignal.Dispatch();

		SceneLockManager.ClearShowTime();

		m_MainController.gameData.ClearSceneProcessData();

		Resources.UnloadUnusedAssets();
	}

	void OnChangeScene(GameSceneID ID)
	{
		PlayEnd();
	}

	void AddSceneLock()
	{
		// For a locked scene, Panel_SceneLock is shown masked on each load finish.
		if(StoreData.Instance.IsSceneLocked(GameData.Instance.CurSceneID))
		{
			m_MainController.ShowPopup("Panel_SceneLock", IModalMaskType.Masked);  
		}
	}
	

	[Inject]
	public BackButtonService backButtonService                  { get; set; }

	public void SubscribeToBackButtonEvent()
	{
		backButtonService.AddListener(this);
	}

	public void UnSubscribeFromBackButtonEvent()
	{
		backButtonService.RemoveListener(this);
	}

	public bool HandleBackButtonPress()
	{
		return OnBackButtonPress();
	}

	/// <summary>
	/// Every branch returns true; the scene changes only when touch is enabled and no popup is
	/// showing.
	/// </summary>
	protected virtual bool OnBackButtonPress()
	{
		if(!m_MainController.GetTouchEnable())
		{
			return true;
		}

		if(m_MainController.isPopupShowing)
		{
			return true;
		}

		ChangeScene(NextSceneID);

		return true;
	}


    /// <summary>
    /// The key depends on both the scene and its lock state, so locked and unlocked visits are
    /// timed under separate keys; an empty key means this scene is not timed.
    /// </summary>
    private void SceneTimeStart() {

        m_bSceneLocked = StoreData.Instance.IsSceneLocked(m_GameData.CurSceneID);

        String SceneFlurryLogName = CCFlurry.SceneDurationKey(m_MainController.gameData.CurSceneID,m_bSceneLocked);

        if (String.IsNullOrEmpty(SceneFlurryLogName)) {
            return;
        }

        CCFlurry.TimeStart(SceneFlurryLogName); 


    }

    /// <summary>
    /// On a change from locked to unlocked, it ends the locked timer and starts the unlocked one,
    /// splitting the visit at the unlock; any other change only updates m_bSceneLocked.
    /// </summary>
    private void SceneTimeUpdate() {
        bool isLastLocked = m_bSceneLocked;
        m_bSceneLocked = StoreData.Instance.IsSceneLocked(m_GameData.CurSceneID);

        String SceneFlurryLogName = CCFlurry.SceneDurationKey(m_MainController.gameData.CurSceneID, m_bSceneLocked);
        
        if (String.IsNullOrEmpty(SceneFlurryLogName)) {
            return;
        }
        if (isLastLocked && !m_bSceneLocked) {
            CCFlurry.TimeEnd(CCFlurry.SceneDurationKey(m_MainController.gameData.CurSceneID, isLastLocked));
            CCFlurry.TimeStart(CCFlurry.SceneDurationKey(m_MainController.gameData.CurSceneID, m_bSceneLocked));
        }
       
       
        
    }

    private void SceneTimeEnd() {
        // The lock state is read again so that the timer ended is the one matching the scene's
        // current lock state.
        m_bSceneLocked = StoreData.Instance.IsSceneLocked(m_GameData.CurSceneID);
        String SceneFlurryLogName = CCFlurry.SceneDurationKey(m_MainController.gameData.CurSceneID,m_bSceneLocked);

        if (String.IsNullOrEmpty(SceneFlurryLogName)) {
            return;
        }

        CCFlurry.TimeEnd(SceneFlurryLogName); 
    }
    /// <summary>
    /// If a purchase unlocked this scene, SceneTimeUpdate moves the timing over to the unlocked
    /// key.
    /// </summary>
    private void OnPurchasedSucceed(ItemConfigData pData) {
        SceneTimeUpdate();
    }
    protected virtual void OnButtonClick(CCButton button) {

		switch (button.ButtonID) {
		case GameButtonID.Scene_Back:
                ChangeScene( NextSceneID );
			break;
		case GameButtonID.GoStore:
			m_MainController.ShowPopup("Panel_MainStore", IModalMaskType.Masked);  
			break;
		case GameButtonID.Show_stagarm:
			int pFlowerCount = GameMainController.Record.GetInt( "FlowersCount" );
			// The follower count from the record is sent as a range from CCTool.GetCountRange,
			// together with the game duration.
			CCFlurry.Count("Boostagram_Click",  "Game_Duration", CCBehavior.GameDuration,  "Followers", CCTool.GetCountRange(pFlowerCount));
			m_MainController.ShowPopup("Panel_mobile", IModalMaskType.Masked); 
			break;
        case GameButtonID.Photo_ScreenShot:
            // The photo event records whether the scene was already complete when the picture was
            // taken.
            if (GameMainController.SceneStaus != SceneStatus.Complete) {
                CCFlurry.Count("TakePicture", "Before_Scene_Completed", CCFlurry.SceneName(m_GameData.CurSceneID));
            } else {
                 CCFlurry.Count("TakePicture", "After_Scene_Completed", CCFlurry.SceneName(m_GameData.CurSceneID));
            }
            
            Debug.Log("Take ScreenShot");
			m_MainController.ShowPopup("Panel_takephoto", IModalMaskType.Masked); 
			break;

		default:
			break;
		}
	}
	

	

	protected virtual void ChangeScene(GameSceneID ID)
	{
		// Time scale is reset so the next scene runs at normal speed even if this one changed it.
		Time.timeScale = 1;

		// With None, the default back action runs, and EnterScene is still called with None
		// afterwards.
		if (ID == GameSceneID.None) {
			backButtonService.DefaultBackButtonAction();
		}

		GameMainController.EnterScene(ID);

		if(ID == GameSceneID.Map)
			CCFlurry.Count("Scene_Entry", "From_Other", "Map", "Session_Number", CCBehavior.SessionNumber);
		if(ID == GameSceneID.CoverPage)
			CCFlurry.Count("Scene_Entry", "From_Other", "Cover", "Session_Number", CCBehavior.SessionNumber);
	}

	protected virtual void OnPopupClosed(string popupkey)
	{

	}

    /// <summary>
    /// With no argument, the event is named after the current scene and the stored entry count goes
    /// up by one; with a name, that name is used and the count is unchanged. For example,
    /// SendEntytCount("Spa") on an unlocked scene sends Spa_entry_unlocked with the current count.
    /// </summary>
    protected void SendEntytCount(string pSceneName = "") {

        String sceneName = CCFlurry.SceneName(m_GameData.CurSceneID);

        if (!String.IsNullOrEmpty(pSceneName)) {
            sceneName = pSceneName;
        }


        if(String.IsNullOrEmpty(pSceneName)){
            m_Record.SceneEntryCount++;
        }
        
        String Lock = StoreData.Instance.IsSceneLocked(m_GameData.CurSceneID) ? "locked" : "unlocked";

        String sceneEntyName = String.Format("{0}_entry_{1}", sceneName, Lock);
        
        CCFlurry.CountWithLuanchInfo(sceneEntyName, "Scene_Entries_Count", m_Record.SceneEntryCount); 
        
    }

    protected IEnumerator DelayCompleteFlurry() {
        // WaitForSeconds uses scaled time, and the coroutine stops if this object is disabled or
        // destroyed first.
        yield return new WaitForSeconds(120);
        SendCompleteFlurry();
    }

    private void SendCompleteFlurry() {
        // The <scene>_completed event is sent only if the scene is unlocked when the delay ends.
        if (StoreData.Instance.IsSceneLocked(m_GameData.CurSceneID)) {  return; }
                
        String flurryEventName = String.Format("{0}_completed", CCFlurry.SceneName(m_GameData.CurSceneID));
           
        CCFlurry.CountWithLuanchInfo(flurryEventName); 
      
    }


	#region take_photo

	protected virtual void ShowCameraAnim (GameObject target)
	{
		// The scene is marked Complete, and closing the photo popup, through the save-and-close
		// signal, returns to the Map once; the rig is moved onto the target before animating.
		GameMainController.SceneStaus = SceneStatus.Complete;
		mSaveAndCloseSignal.AddOnce ( TakePhotoCallBack );

		if ( mMainCameraAnimGamobject != null) {
			mMainCameraAnimGamobject.transform.position = target.transform.position;
		}
		
		StartCoroutine (cameraAnim ());
	}
	
	protected virtual void TakePhotoCallBack () {
		GameMainController.EnterScene (GameSceneID.Map);
	}

	/// <summary>
	/// Plays the clip for one frame to pose the rig at its start, then computes an opening view at
	/// x 0 aimed at camera001.target. After 1 s it hides the UI, tweens the main camera there over
	/// 2 s, waits 2.5 s, pulses the photo button, and replays the clip while copying its pose onto
	/// the main camera.
	/// </summary>
	protected virtual IEnumerator cameraAnim () {
		if (mMainCameraAnimGamobject == null) {
			yield break;
		}
		Transform animCamera = Camera.main.transform;
		Transform cameraAnimPos = mMainCameraAnimGamobject.transform.FindChild ("camera001");
		Transform cameraAnimTarget = mMainCameraAnimGamobject.transform.FindChild ("camera001.target");

		// Rewinding to normalizedTime 0 makes each Play start from the first frame.
		mCameraAnimation ["camera001"].normalizedTime = 0;
		mCameraAnimation.Play ();
		yield return new WaitForEndOfFrame();
		mCameraAnimation.Stop();
		yield return new WaitForEndOfFrame();
		
		// x is forced to 0, so only the rig's height and depth are kept for the opening shot.
		Vector3 targetPos = new Vector3 (0, cameraAnimPos.position.y, cameraAnimPos.position.z);
		Vector3 targetDir = cameraAnimTarget.position - targetPos;
		targetDir = targetDir.normalized;
		Quaternion targetRotation = Quaternion.LookRotation (targetDir);
		
		yield return new WaitForSeconds (1f);
		
		if (mTakePhotoBtn != null) {
			Transform mUIRootTransform = GameMainController.Canvas_UI.transform;
			for(int i =0; i < mUIRootTransform.childCount; i++){
				// The photo button's parent stays active so the button can still be pressed while
				// the rest of the UI is hidden.
				if (mUIRootTransform.GetChild(i).Equals(mTakePhotoBtn.transform.parent)) {
					continue;
				}
				mUIRootTransform.GetChild(i).gameObject.SetActive(false);
			}
		}
		
		LeanTween.move (Camera.main.gameObject, targetPos, 2f);
		LeanTween.rotate (Camera.main.gameObject, targetRotation.eulerAngles, 2f);
		Debug.LogWarning (targetPos + "-------------" +
		                  targetRotation.eulerAngles + "---------" + cameraAnimTarget.position.x + "------" + cameraAnimTarget.position.y);
		if (mTakePhotoBtn != null) {
			// With integer division, a 1920x1080 screen gives 1728 by 540: 90% across and halfway
			// up.
			int width = Screen.width * 9 / 10;
			int height = Screen.height / 2;
			Vector3 cameraBtnTargetPos = GameMainController.UICamera.ScreenToWorldPoint(new Vector2(width, height));
			LeanTween.move (mTakePhotoBtn, cameraBtnTargetPos, 0.8f);
		}
		
		yield return new WaitForSeconds (2.5f);
		if (mTakePhotoBtn != null) {
			LeanTween.scale (mTakePhotoBtn, Vector3.one *1.1f, 1f).setLoopPingPong();
		}
		
		mCameraAnimation ["camera001"].normalizedTime = 0;
		mCameraAnimation.Play ();
		// Each frame, after rendering, the main camera copies the animated camera's position and
		// aims at the target until the clip stops.
		while (mCameraAnimation.isPlaying) {
			yield return new WaitForEndOfFrame ();
			animCamera.position = cameraAnimPos.position;
			animCamera.LookAt (cameraAnimTarget.position);
			Debug.LogWarning (cameraAnimPos.position + "-------------" +
			                  targetRotation.eulerAngles + "---------" + cameraAnimTarget.position.x + "------" + cameraAnimTarget.position.y);
		}
	}
	#endregion
}
