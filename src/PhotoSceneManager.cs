/*
 * Runs the photo scene: on start it fills the shared background list with five built-in pictures
 * and selects the back camera. Buttons choose the back camera, a camera flip, the picture
 * background, an album pick or a particle burst. Every background choice goes through
 * ProcessBgStatus, which dispatches the signal the background views listen to and swaps the
 * visible buttons. Gesture signals drag, scale and turn the character, or pass one-finger drags on
 * to the background. Each tip hides after its gesture is first used, is remembered by name, and
 * the remaining tips slide left.
 */
using System.Collections.Generic;
using UnityEngine;
using TabTale.Zenmenia;
using TabTale;
using TabTale.Plugins;
using Hello;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

public class PhotoSceneManager : CCSceneBase
{
	private CCCharacterAnimation mAnimCtrl;

	private Transform m_MainCamera;

	private Camera mainCamera;

	private Vector3 m_CameraMoveDir;
	private float m_CameraOffSet;
	private Vector3 m_CameraOriginPos;

	private Vector3 m_CameraFarPos = new Vector3(-0.23f, 0.42f, 1.63f);
	private Vector3 m_CameraNearPos = new Vector3(-0.31f, 0.5f, 2.41f);


	private Transform mCharacterTrans;
	private Transform mCharaterRoot;
	private Vector3 mRecordCharacterPos;
	private GameObject mSwitchCameraModeObj;
	private GameObject mChangeCameraObj;
	/// <summary>
	/// Starts on the back camera; the flip button toggles it.
	/// </summary>
	private bool mIsBackCamera = true;


	private PhotoBgType mCurPhotoType;
	private GameObject mSwitchImageModeObj;
	private GameObject mPickImageObj;
	private float pRatioX = 100;
	private float pRatioY = 40;

	private Vector3 mOrignCharacteLocalScale;
	private Animator characterAnimator;
	private float animDuration;
	private int recordAnimIndex;
	private bool starPlayPose;
	private bool animChanged;

	#region 依赖注入
	[Inject]
	public GameMainController gameMainController {get;set;}

	[Inject]
	public ItemConfigModel itemConfigModel { get; set;}

	[Inject]
	public GameData gameData {get;set;}

	[Inject]
	public GameCommonIdButtonSignal commonIdButtonSignal {get;set;}

	[Inject]
	public DragGestureSignal dragGestureSignal{get;set;}

	[Inject]
	public SwipeGestureSignal swipeGestureSignal{get;set;}

	[Inject]
	public TwoFingerDragGestureSignal twoFingerDragGestureSignal{get;set;}

	[Inject]
	public PinchGestureSignal pinchGestureSignal{get;set;}

	[Inject]
	public PhotoStudioBgImageMoveSignal photoBgImageMoveSignal{get;set;}

	[Inject]
	public PhotoInitBgImageByTypeSignal initBgImageSignal{get;set;}

	[Inject]
	public RequestPickImageByAlbumSignal requestPickImageSignal{get;set;}

	[Inject]
	public ResultPickImageByAlbumSignal resultPickImageSignal{get;set;}

	[Inject]
	public TallenorAssetData tallenorAssetData {get;set;}

	[Inject]
	public GameDelayLoadLevelSignal delayLoadLevelSignal {get;set;}

	[Inject]
	public IModalityManager modalityManager{get;set;}

	[Inject]
	public GameRecordStateModel recordStateModel{ get; set;}

	[Inject]
	public SoundManager soundManager{ get; set;}

	[Inject]
	public GamePluginManager pluginManager{ get; set;}

	#endregion

	protected override void Start ()
	{
		base.Start ();
		InitBgTexturePath ();
	}

	protected override void PlayInit()
	{
		base.PlayInit();

		// The shadow follows the main bone but stays off in this scene; OnUnRegister turns it back
		// on.
		m_CharacterManager.MainCharacter.Shadow.SetFollowRootTrans(m_CharacterManager.MainCharacter.Bone.MainBone.transform);
		m_CharacterManager.MainCharacter.Shadow.followY = false;
		m_CharacterManager.MainCharacter.Shadow.enabled = false;

		HomeAnimationData animData = new HomeAnimationData ();
		mAnimCtrl = m_CharacterManager.MainCharacter.Animation;
		mAnimCtrl.SetAnimationData (animData);
		mAnimCtrl.SwitchAnimation ();

		m_MainCamera = Camera.main.transform;
		// Direction and z distance between the two preset camera positions.
		m_CameraMoveDir = m_CameraFarPos - m_CameraNearPos;
		m_CameraOffSet = m_CameraFarPos.z - m_CameraNearPos.z; 
		m_CameraOriginPos = m_MainCamera.position;
		mainCamera = Camera.main;

		mCharacterTrans = m_CharacterManager.MainCharacter.transform;
		mCharaterRoot = m_CharacterManager.transform;
		// Kept so OnUnRegister can put the dragged and pinched root back in place at scale 1.
		mRecordCharacterPos = mCharaterRoot.position;

		// Buttons are looked up by scene object name; ProcessBgStatus toggles all four.
		mSwitchCameraModeObj = GameObject.Find ("camera_btn");
		mSwitchImageModeObj = GameObject.Find ("album_btn");
		mChangeCameraObj= GameObject.Find ("flip_btn");
		mPickImageObj = GameObject.Find ("gallery_btn");


		InitGestureTips ();
	}

	protected override void OnRegister ()
	{
		base.OnRegister ();

		dragGestureSignal.AddListener (ProcessDragGesture);
		swipeGestureSignal.AddListener (ProcessSwipeGesture);
		twoFingerDragGestureSignal.AddListener (ProcessTwoFingerDragGesture);
		pinchGestureSignal.AddListener (ProcessPinchGesture);
		
		// AddOnce drops the handler after the first dispatch, so saving enters the map only once.
		mSaveAndCloseSignal.AddOnce (SavePhotoClosePopup);
		resultPickImageSignal.AddListener (ResultPickImageFromAlbum);
	}

	protected override void OnUnRegister ()
	{
		dragGestureSignal.RemoveListener (ProcessDragGesture);
		swipeGestureSignal.RemoveListener (ProcessSwipeGesture);
		twoFingerDragGestureSignal.RemoveListener (ProcessTwoFingerDragGesture);
		pinchGestureSignal.RemoveListener (ProcessPinchGesture);
		
		resultPickImageSignal.RemoveListener (ResultPickImageFromAlbum);

		if (mCharaterRoot != null) {
			mCharaterRoot.position = mRecordCharacterPos;
			mCharaterRoot.localScale = Vector3.one;
			m_CharacterManager.MainCharacter.Shadow.enabled = true;
		}
		
		base.OnUnRegister ();
	}

	private void SavePhotoClosePopup()
	{
		GameMainController.EnterScene (GameSceneID.Map);
	}

	protected override void OnButtonClick(CCButton button)
	{
		switch (button.ButtonID) 
		{
			case GameButtonID.Photo_SwitchToCamera:
				mIsBackCamera = true;
				mCurPhotoType = PhotoBgType.RealBg_BackCamera;
				ProcessBgStatus(mCurPhotoType);
				break;
			case GameButtonID.Photo_ChangeCamera:
				// Each press flips between back and front, starting from back.
				mIsBackCamera = !mIsBackCamera;
				mCurPhotoType = (mIsBackCamera ? PhotoBgType.RealBg_BackCamera : PhotoBgType.RealBg_FrontCamera);
				ProcessBgStatus(mCurPhotoType);
				break;
			case GameButtonID.Photo_SwitchToImageBg:
				mCurPhotoType = PhotoBgType.ImageBg;
				ProcessBgStatus(PhotoBgType.ImageBg);
				break;
			case GameButtonID.Photo_PickImageByAlbum:
				requestPickImageSignal.Dispatch();
				break;
			case GameButtonID.Photo_ParticleEffect:
				photoSceneEffectController();
				break;
			default:
				base.OnButtonClick(button);
				break;
		}
	}


	
	public ParticleSystem[] photoParticleEffects;

	private int mLastRandom = 0;
	
	private void photoSceneEffectController()
	{
		// Draws again until the index differs from the previous press, so the same effect never
		// plays twice in a row.
		int random = Random.Range(0,photoParticleEffects.Length);
		while (mLastRandom == random) {
			random = Random.Range(0,photoParticleEffects.Length);
		}
		mLastRandom = random;
		photoParticleEffects[random].Play();
	}

	void ProcessBgStatus(PhotoBgType pTargetType,bool pForceOrder = false)
	{
		// The signal goes out before the buttons change. In picture mode the camera and gallery
		// buttons show; in camera mode the flip and album buttons show.
		initBgImageSignal.Dispatch (pTargetType,pForceOrder);
		if (pTargetType == PhotoBgType.ImageBg) {
			mSwitchCameraModeObj.SetActive(true);
			mChangeCameraObj.SetActive(false);
			mSwitchImageModeObj.SetActive(false);
			mPickImageObj.SetActive(true);
		} else {
			mSwitchCameraModeObj.SetActive(false);
			mChangeCameraObj.SetActive(true);
			mSwitchImageModeObj.SetActive(true);
			mPickImageObj.SetActive(false);
		}
	}


	#region Gesture Process
	/// <summary>
	/// Shared by drag and pinch: each Started phase records whether the touch began on UI,
	/// whichever gesture started last sets it, and later phases are ignored while it is true.
	/// </summary>
	bool isOperateCharacter = false;
	bool isUGUITouched = false;

	private Vector3 mHitPointPos;
	private Vector3 mHitPointOffset;

	void ProcessDragGesture(DragGesture gesture)
	{
		switch (gesture.Phase) {
			case ContinuousGesturePhase.Started:
				isOperateCharacter = false;
				// Recorded once per drag, so a finger that starts on UI never moves the character
				// or background, even after sliding off the UI.
				isUGUITouched = gameMainController.IsUGUITouched;
				if (!isUGUITouched)
				{
					Ray r = mainCamera.ScreenPointToRay(gesture.Position);
					RaycastHit hit;
					// Hits count only within 300 units and on layers the camera renders. The drag
					// grabs the character only when the hit collider's transform is the character
					// itself.
					if (Physics.Raycast(r,out hit,300,mainCamera.cullingMask))
					{
						if (hit.transform == mCharacterTrans)
						{
							isOperateCharacter = true;
							// The hit point lies on the plane at the character's depth and takes
							// the character's x. The offset therefore keeps only the vertical gap
							// between finger and pivot, and the root follows the finger at that
							// gap.
							mHitPointPos = GetWorldPos(mainCamera,gesture.Position, mCharacterTrans.position.z);
							mHitPointPos.x = mCharacterTrans.position.x;
							mHitPointOffset = mHitPointPos - mCharacterTrans.position;
						}
					}
				}
				break;
			case ContinuousGesturePhase.Updated:
				if (!isUGUITouched)
				{
					if (isOperateCharacter)
					{
						Vector2 pPos = gesture.Position;
						// The vertical margin grows with the pinch scale: on a 768 pixel high
						// screen it is 768/8 = 96 pixels at scale 1 and 192 at scale 2. 80 pixels
						// are kept from each side.
						float verticalMargin = Screen.height / 8 * mCharaterRoot.localScale.x;
						pPos.x = Mathf.Clamp(pPos.x,80,Screen.width - 80);
						pPos.y = Mathf.Clamp(pPos.y,verticalMargin,Screen.height - verticalMargin);
						// Moves the root, the same transform the pinch scales, rather than the hit
						// character transform.
						Vector3 pWorldPos = GetWorldPos(mainCamera,pPos, mCharacterTrans.position.z) - mHitPointOffset;
						mCharaterRoot.position = pWorldPos;

					} else {
						// When the character was not grabbed, per-frame movement goes to the
						// background with false, and the total move goes with true on release.
						photoBgImageMoveSignal.Dispatch(gesture.DeltaMove,false);
						CCSound.Play(GameAudioType.Button_Normal);
					}
				}
				break;
			case ContinuousGesturePhase.Ended:
				if (!isUGUITouched)
				{
					if (!isOperateCharacter)
					{
						photoBgImageMoveSignal.Dispatch(gesture.TotalMove,true);
						// The background tip closes only after a background drag, the one-finger
						// tip after any drag.
						ProcessGestureTips(bgTip);
					}
					ProcessGestureTips(oneFingerDragTip);
				}
				break;
			default:

				break;
		}
	}

	void ProcessSwipeGesture(SwipeGesture gesture)
	{
		if (gameMainController.IsUGUITouched) {
			return;
		}
		switch(gesture.Direction)
		{
			case SwipeDirection.Left:
				break;
			case SwipeDirection.Right:
				break;
		}
		ProcessGestureTips(bgTip);
		ProcessGestureTips(oneFingerDragTip);
	}

	void ProcessTwoFingerDragGesture(DragGesture gesture)
	{
		if (gameMainController.IsUGUITouched) {
			return;
		}
		switch (gesture.Phase) {
			case ContinuousGesturePhase.Started:
				break;
			case ContinuousGesturePhase.Updated:
				if (mCharacterTrans != null) {
					// Turns the character about its y axis by half a degree per pixel of
					// horizontal movement, opposite in sign: a 40 pixel move right turns it by -20
					// degrees.
					mCharacterTrans.Rotate(0,-gesture.DeltaMove.x * 0.5f,0);
				}
				break;
			case ContinuousGesturePhase.Ended:
				ProcessGestureTips(TwoFingerDragTip);
				break;
			default:
				
				break;
		}
	}
	
	void ProcessPinchGesture(PinchGesture gesture)
	{
		switch (gesture.Phase) {
			case ContinuousGesturePhase.Started:
				isUGUITouched = gameMainController.IsUGUITouched;
				break;
			case ContinuousGesturePhase.Updated:
				if (!isUGUITouched)
				{
					float scaleFactor = mCharaterRoot.localScale.x;
					// The change is the pinch delta times frame time, held between 0.5 and 2 and
					// applied to all three axes. For example, scale 1, delta 30 and a 0.016 second
					// frame give 1.48.
					scaleFactor += gesture.Delta * Time.deltaTime;
					scaleFactor = Mathf.Clamp(scaleFactor,0.5f,2.0f);
					
					mCharaterRoot.localScale = Vector3.one * scaleFactor; 
				}
				break;
			case ContinuousGesturePhase.Ended:
				if (!isUGUITouched)
				{
					ProcessGestureTips(pinchTip);
				}
				break;
			default:
				
				break;
		}
	}

	Vector3 GetScreenToWorldPos(Camera pTargetCamera,Vector3 pScreenPos)
	{
		return pTargetCamera.ScreenToWorldPoint(pScreenPos);
	}

	Vector3 GetWorldPos(Camera pCamera,Vector2 pScreenPos,float pZ)
	{
		Ray ray = pCamera.ScreenPointToRay(pScreenPos);
		// Intersects the screen ray with the plane z = pZ by solving origin.z + t·direction.z =
		// pZ, so the result lies at that depth.
		float _t = (pZ - ray.origin.z)/ray.direction.z;
		return ray.GetPoint(_t);
	}
	#endregion
	
	#region Data Process
	void InitBgTexturePath()
	{
		// Replaces the list on every start, so album pictures added earlier are dropped; the names
		// run from boo_bg_01_1x to boo_bg_05_1x.
		gameData.listPhotoImageData = new List<TallenorAssetData> ();
		for (int i = 0; i < 5; i++) {
			TallenorAssetData pData = new TallenorAssetData();
			string pTexturePath = string.Format("boo_bg_0{0}_1x",i+1);
			pData.targetCategoryType = AssetCategoryType.Photo_BgTxture;
			pData.targetIconPaths = new string[1]{pTexturePath};
			gameData.listPhotoImageData.Add(pData);
		}
		mIsBackCamera = true;
		mCurPhotoType = PhotoBgType.RealBg_BackCamera;
		ProcessBgStatus(PhotoBgType.RealBg_BackCamera);
	}

	void ResultPickImageFromAlbum(TallenorAssetData pAssetData)
	{

		// Only the first path is checked; an empty path leaves the list and the background
		// unchanged.
		if (string.IsNullOrEmpty(pAssetData.targetIconPaths[0])) {
			return;
		}
		pAssetData.targetCategoryType = AssetCategoryType.Photo_AlbumImage;
		Debug.LogWarning (gameData.listPhotoImageData.Count + "--------" + gameData.PhotoStudioCenterImageIndex);
		// Inserting at the center index puts the picked picture at the center position. The switch
		// to the picture background passes true as the order flag.
		gameData.listPhotoImageData.Insert (gameData.PhotoStudioCenterImageIndex, pAssetData);
		ProcessBgStatus(PhotoBgType.ImageBg,true);
	}



	int initImageBgNum = 0; 
	
	void ResultDownloadImage(TallenorAssetData pTargetData)
	{
		// Counts calls, held at no more than 3.
		initImageBgNum ++;
		initImageBgNum = Mathf.Clamp (initImageBgNum, 0, 3);
	}
	#endregion


	#region Gesture Tips Process
	public GameObject oneFingerDragTip;
	public GameObject TwoFingerDragTip;
	public GameObject pinchTip;
	public GameObject bgTip;

	private List<GameObject> listGestureTips;

	private List<GameObject> listActiveGestureTips;

	void InitGestureTips()
	{
		listGestureTips = new List<GameObject> ();
		listGestureTips.Add (oneFingerDragTip);
		listGestureTips.Add (TwoFingerDragTip);
		listGestureTips.Add (pinchTip);
		listGestureTips.Add (bgTip);
		// A tip is hidden when its object name appears anywhere in the stored record string.
		string tipsRecord = recordStateModel.GetFinishedPhotoGestureTips ();

		foreach (GameObject tempObj in listGestureTips)
		{
			if(tipsRecord.Contains(tempObj.name)){
				tempObj.SetActive(false);
			}
		}
		MoveGestureTips ();
	}

	void ProcessGestureTips(GameObject pObj)
	{
		// Returns unless the tip is still shown and not yet recorded, so each tip is recorded,
		// hidden and followed by a re-layout only once.
		if (!pObj.activeSelf) {
			return;
		}
		if (recordStateModel.GetFinishedPhotoGestureTips ().Contains (pObj.name)) {
			return;
		}
		recordStateModel.SetFinishedPhotoGestureTips (pObj.name);
		pObj.SetActive (false);
		MoveGestureTips ();
	}

	void MoveGestureTips()
	{
		// Slots at local x 180, 280 and 380 are filled in order by the visible one-finger,
		// two-finger and pinch tips. With the one-finger tip gone, for example, the two-finger tip
		// moves to 180 and the pinch tip to 280, each over 0.2 seconds. The one-finger and
		// background tips are never moved here.
		if (TwoFingerDragTip.activeSelf) {
			float tempX = (oneFingerDragTip.activeSelf ? 280 : 180);
			LeanTween.moveLocalX(TwoFingerDragTip,tempX,0.2f);
		}
		if (pinchTip.activeSelf) {
			float tempX = (oneFingerDragTip.activeSelf && TwoFingerDragTip.activeSelf ? 380 :
			               ((oneFingerDragTip.activeSelf || TwoFingerDragTip.activeSelf) ? 280 : 180));
			LeanTween.moveLocalX(pinchTip,tempX,0.2f);
		}
	}
	#endregion
}
