/*
 * Makes a home-play item button that the player drags onto the main character to start an
 * activity, and that offers the state control's ShowRV when locked. Press shows a guide finger and
 * records the resting position. Once the dragged item touches the character, IsPlaying latches and
 * the image hides. Control then passes either to an attached HomeGameControl mini-game or to an
 * animation coroutine. Each path clears IsPlaying, adds a star, ends the drag with the saved
 * pointer data and returns SceneStaus from Using to Play. MoveBackFinish then restores the item
 * and makes it visible again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using strange.extensions.signal.impl;
using UnityEngine.UI;
using CCPhysics;
using TabTale;
using System;

public class HomeplayDragItem : CCDragButton,IGameItem
{
	/// <summary>
	/// Hidden while an activity plays; re-enabled in MoveBackFinish after the item returns.
	/// </summary>
	private Image mDragImage;
	[SerializeField]
	private GameItemID m_ItemID;

	public GameItemID ItemID
	{
		get{return m_ItemID;}
	}

	public Transform ItemTrans
	{
		get{return transform;}
	}

	/// <summary>
	/// Animation controller of the main character, cached in Start.
	/// </summary>
	protected CCCharacterAnimation mAnimCtrl;
	/// <summary>
	/// True from the moment the item touches the character until the activity ends; it blocks both
	/// further drag moves and OnCCDragEnd.
	/// </summary>
	protected bool IsPlaying =false;
	/// <summary>
	/// Pointer data of the touching move, replayed into OnCCDragEnd when the activity finishes.
	/// </summary>
	protected PointerEventData endPointerData;
	/// <summary>
	/// Local position captured on press and restored by MoveBackFinish.
	/// </summary>
	protected Vector3 OriginLocalPos;


	/// <summary>
	/// Created in Start; its IsLocked gates press, click and drag start.
	/// </summary>
	private ButtonStateControl m_StateControl;
	[SerializeField]
	private RectTransform itemPanel;

	private bool IsPlayTV;

	#region 依赖注入
	[Inject]
	public CCCharacterManager m_CharacterManager{ get; set; }

	[Inject]
	public ProcessBarAddSignal m_StarAddSignal{get;set;}

	[Inject]
	public PlayMediaSignal playMediaSignal{get;set;}

	[Inject]
	public PlayerGameSignal mPlayerGameSingal{get;set;}

	[Inject]
	public EndGameSingal mEndGameSingal{get;set;}

	[Inject]
	public TabTale.Zenmenia.GameData m_GameData{get;set;}

	[Inject]
	public PlayAllStarFinishSignal m_PlayAllStarFinishSignal{get;set;}

	#endregion

	protected override void AddListeners ()
	{
		base.AddListeners ();

	}

	protected override void RemoveListeners ()
	{
		base.RemoveListeners ();

	}


	/// <summary>
	/// True only while the scene status is Play, which the activity paths switch to Using and back.
	/// </summary>
	private bool GetDragEnable()
	{
		return GameMainController.SceneStaus == SceneStatus.Play;
	}

	protected override void Start()
	{
		base.Start ();

		mAnimCtrl = m_CharacterManager.MainCharacter.Animation;
		mDragImage = GetComponent<Image> ();
		// Loads the ItemButtonState prefab under this button's parent and binds it to this item as
		// a park item, so lock state is per item.
		m_StateControl = CCLoad.Load<ButtonStateControl>("ItemButtonState",transform.parent);
		m_StateControl.Init(mItemType.ParkItem,m_ItemID);
	}

	protected override void OnButtonPress(bool press)
	{
		base.OnButtonPress (press);
		// base.OnButtonPress has already run; a locked item only skips the guide handling.
		if (m_StateControl.IsLocked) {
			return;
		}
		if (press) {
			OriginLocalPos = transform.localPosition;
			Vector3 centerPos = m_CharacterManager.MainCharacter.Bone.BodyMiddlePos;
		    // Guide finger points from the item to the middle of the character's body.
		    GameMainController.Guide.ShowFinger(transform.position,centerPos);
		}
		else if (!InDrag) {
			GameMainController.Guide.Hide ();
		}
	}

	protected override void OnButtonClick()
	{
		// Tapping a locked item opens ShowRV instead of the base click.
		if (m_StateControl.IsLocked) {
			m_StateControl.ShowRV();
			return;
		}
		base.OnButtonClick ();

	}

	protected override void OnCCDragStart(PointerEventData eventData)
	{
		if (m_StateControl.IsLocked) {
			m_StateControl.ShowRV();
			return;
		}
		base.OnCCDragStart (eventData);
		// Touch on the main controller is enabled only when the drag really starts, after the lock
		// check.
		m_MainCtrl.SetTouchEnable (true);
	}
		
	protected override void OnCCDragMove(PointerEventData eventData)
	{
		// Once an activity is running, drag moves are ignored so the same activity cannot start
		// again.
		if (IsPlaying) {
			return;
		}
		if (!InDrag) {
			return;
		}
		base.OnCCDragMove (eventData);
		// The activity starts on the first move in which the character reports a touch.
		if (m_CharacterManager.MainCharacter.IsTouch ()) {
			IsPlaying = true;
		    mDragImage.enabled = false;
		    m_PlayAllStarFinishSignal.Dispatch();
		    var gameControl = GetComponent<HomeGameControl>();
		    if (gameControl != null)
		    {
		        CollectAllStar();
		        GameMainController.SceneStaus = SceneStatus.Using;
                mPlayerGameSingal.Dispatch(gameControl.GetGameType);
                // One-shot callback from the mini-game: a forced stop ends the drag without a
                // star, a normal end adds one. IsPlaying is cleared first so OnCCDragEnd is not
                // blocked.
                gameControl.mGamePlayEndCallBackOnece = (isforceStop) =>
                {
                    IsPlaying = false;
                    if (!isforceStop)
                    {
                        AddStar(m_ItemID);
                    }
                    OnCCDragEnd(endPointerData);
                    GameMainController.SceneStaus = SceneStatus.Play;
                };
            }
		    else
		    {
                // Homeplay_TV uses the random flying-disk sequence; every other item uses the
                // generic character animation.
                if (ItemID != GameItemID.Homeplay_TV)
                    StartCoroutine(PlayAnimation());
                else
                    StartCoroutine(PlayDiskAnimation());
                // The item panel is tweened to (150,0,0) over 0.3 seconds while the activity plays
                // and back to the origin at its end.
                LeanTween.move(itemPanel,new Vector3(150,0,0),0.3f);
            }
			// Saved after the activity is launched; the coroutines only read it after at least one
			// yield.
			endPointerData = eventData;
			GameMainController.Guide.Hide ();
		}
	}

	protected override void OnCCDragEnd(PointerEventData eventData)
	{
		if (!InDrag) {
			return;
		}
		// A player release during an activity lands here and is dropped; the activity calls this
		// again once IsPlaying is false.
		if (IsPlaying) {
			return;
		}
		base.OnCCDragEnd (eventData);
		GameMainController.Guide.Hide ();



	}

	public void CollectAllStar()
	{
	    // Every GameMoveStar in the scene is sent to its end point before a mini-game starts.
	    var goms = FindObjectsOfType<GameMoveStar>();
	    foreach (var gom in goms)
	    {
	        gom.MoveToEnd();
	    }
	}

	public override void StopDrag()
	{
		base.StopDrag ();

	}

	private IEnumerator PlayAnimation()
	{
		GameShadow shadow = null;
		GameMainController.SceneStaus = SceneStatus.Using;
		CCButtonAniData aniData = GetAnimData ();



		GameObject m_ItemObject = CCLoad.LoadGameObject(aniData.itemName,Vector3.zero);
		// No shadow is made for park_radio or when no SceneManager object exists; dog-bone props
		// get a half-size shadow.
		if(GameObject.Find("SceneManager") != null && aniData.itemName !="park_radio")
		{
			shadow = CCLoad.Load<GameShadow>("CharacterShadow",GameObject.Find("SceneManager").transform);
			shadow.SetFollowRootTrans(m_ItemObject.transform);
			shadow.followY = false;
			shadow.RootOffset = Vector3.zero;
			if(aniData.itemName =="park_dogbones" || aniData.itemName =="park_dogbones01")
			{
				shadow.defaultScale = Vector3.one*0.5f;
				shadow.transform.localScale = Vector3.one*0.5f;
			}
			else
			{
				shadow.defaultScale = Vector3.one;
				shadow.transform.localScale = Vector3.one;
			}
		}

		// Juanzhi plays no character animation and skips the wait below, so its prop is destroyed
		// in the same frame it loads.
		if (ItemID != GameItemID.Homeplay_Juanzhi) {
			mAnimCtrl.PlayAnimation (aniData.charactor_data);
		}
		GameObject parRaio = null; 
		if(ItemID == GameItemID.Homeplay_Shouyinji)
		{
			CCSound.StopBgMusic();
			parRaio = CCLoad.LoadGameObject("Particle_Recorder_Music_Home",new Vector3(0.43f,0.34f,0.368f));

		}
		// Length of the clip named in the animation data, used as the wait for most items.
		float tAnimTime = CCTool.GetAnimLength (m_CharacterManager.MainCharacter.gameObject, aniData.charactor_data.AnimName);
		if (ItemID != GameItemID.Homeplay_Juanzhi 
			&& ItemID != GameItemID.Homeplay_Shouyinji) {
			yield return new WaitForSeconds (tAnimTime);
		}
		// Shouyinji: the particle is destroyed 0.3 s before the clip length, then after 0.3 s more
		// the HomePlay music restarts, then the current scene's music is set.
		if(ItemID == GameItemID.Homeplay_Shouyinji && parRaio != null)
		{
			yield return new WaitForSeconds (tAnimTime - 0.3f);
			Destroy(parRaio);
			yield return new WaitForSeconds(0.3f);
			CCSound.PlayBgMusic(GameSceneID.HomePlay);
		}
		if (ItemID == GameItemID.Homeplay_Shouyinji)
		{
			CCSound.PlayBgMusic(m_GameData.CurSceneID);
		}
		if (m_ItemObject != null) {
			Destroy (m_ItemObject);
		}
		// Cleared before OnCCDragEnd so that call is not rejected by the IsPlaying check.
		IsPlaying =false;
		AddStar (m_ItemID);
		mAnimCtrl.PlayAnimation (m_GameData.CA_Homeplay_Smile);
		OnCCDragEnd (endPointerData);
		GameMainController.SceneStaus = SceneStatus.Play;
		if (shadow != null) {
			Destroy(shadow.gameObject);
		}
		LeanTween.move(itemPanel,new Vector3(0,0,0),0.3f);
	}



    private IEnumerator PlayDiskAnimation()
    {
        GameMainController.SceneStaus = SceneStatus.Using;



        GameItemID ID = ItemID;
        // Picks a disk variant at random, then keeps a run history so one variant never plays
        // three times in a row. Example: history [01,01] and a new pick of 01 gives ID 02 and
        // history [02]; a pick of 02 after [01] just resets the history to [02].
        ID = CCTool.RandomBool ? GameItemID.Homeplay_TV_01 : GameItemID.Homeplay_TV_02;
		if (mLastDiskAnimList.Contains(ID))
		{
			if (mLastDiskAnimList.Count < 2)
			{
				mLastDiskAnimList.Add(ID);
			}
			else
			{
				ID = (mLastDiskAnim == GameItemID.Homeplay_TV_01) ? GameItemID.Homeplay_TV_02 : GameItemID.Homeplay_TV_01;
				mLastDiskAnimList.Clear();
				mLastDiskAnimList.Add(ID);
			}
		}
		else if (!mLastDiskAnimList.Contains(ID))
		{
			mLastDiskAnimList.Clear();
			mLastDiskAnimList.Add(ID);
		}
		// While the flying-disk guide flag is set, it is cleared and variant 02 is forced, with
		// the history reset to it.
		if(GameMainController.Record.GetGuideEnale("Guide_Park_Flydisk"))
		{
			GameMainController.Record.SetGuideEnable("Guide_Park_Flydisk",false);
			mLastDiskAnimList.Clear();  
			ID = GameItemID.Homeplay_TV_02;
			mLastDiskAnimList.Add(ID);
		}
		mLastDiskAnim = ID;

        if (ID == GameItemID.Homeplay_TV_01)
            StartCoroutine(Playflyingdisk());
        else if (ID == GameItemID.Homeplay_TV_02)
            StartCoroutine(Playflyingdisk01());

        // The chosen sequence runs as its own coroutine; this one ends one frame later without
        // waiting for it.
        yield return new WaitForEndOfFrame();
    }

	private GameItemID mLastDiskAnim;
	 
	/// <summary>
	/// Run history for the disk variants; holds at most two entries, all of one variant.
	/// </summary>
	private List<GameItemID> mLastDiskAnimList = new List<GameItemID>();

	/// <summary>
	/// Run history for the phone variants, kept the same way as the disk history.
	/// </summary>
	private List<GameItemID> mLastPhoneAnimList = new List<GameItemID>();

    private Transform selfCamerapos;

    private Transform mCamerapos;

    private Transform tCamerapos;

	private GameItemID mLastPhoneAnim;

    IEnumerator Playflyingdisk01()
    {
        // Automatic animation switching stays off for the three-stage sequence and is turned back
        // on at its end.
        mAnimCtrl.SetAutoSwithEnable(false);

        CCSound.Play("2.21");

        var diska = CCLoad.LoadGameObject("park_flyingdisk01a", Vector3.zero);


        GameShadow shadow = null;
        if (GameObject.Find("SceneManager") != null)
        {
            shadow = CCLoad.Load<GameShadow>("CharacterShadow", GameObject.Find("SceneManager").transform);
            shadow.SetFollowRootTrans(diska.transform);
            shadow.followY = false;
            shadow.RootOffset = Vector3.zero;
            shadow.defaultScale = Vector3.one * 0.5f;
            shadow.transform.localScale = Vector3.one * 0.5f;
        }


        // Stage one: the prop shown as disk a lasts for the whole CA_Homeplay_TV_02 clip.
        yield return StartCoroutine(mAnimCtrl.StartPlay(m_MainCtrl.gameData.CA_Homeplay_TV_02));

        Destroy(diska);

        var diskb = CCLoad.LoadGameObject("park_flyingdisk01b", Vector3.zero);

        if (shadow != null)
        {
            shadow.SetFollowRootTrans(diskb.transform);
        }

        // Stage two: a camera follow prefab under the main controller plays alongside disk b; the
        // stage waits 0.8 s less than the CA_Homeplay_TV_03 clip before tearing both down.
        var  _CameraFolow = CCLoad.Load<CameraFollowControl>("camera@park_flyingdisk01b", m_MainCtrl.transform);

        _CameraFolow.PlayAnimation();

        mAnimCtrl.PlayAnimation(m_MainCtrl.gameData.CA_Homeplay_TV_03);
        yield return new WaitForSeconds(mAnimCtrl.GetAnimLength(m_MainCtrl.gameData.CA_Homeplay_TV_03)-0.8f);

        Destroy(diskb);

        Destroy(_CameraFolow.gameObject);

        // The main camera is snapped to the pose of the GameObjectPos object after the follow
        // camera is removed.
        selfCamerapos = GameObject.Find("GameObjectPos").transform;



        Camera.main.transform.rotation = selfCamerapos.rotation;
        Camera.main.transform.position = selfCamerapos.position;



        var diskc = CCLoad.LoadGameObject("park_flyingdisk01c", Vector3.zero);

        if (shadow != null )
        {
            // The shadow follows the Dummy004 child of disk c when it exists, otherwise it keeps
            // following the destroyed disk b.
            if (diskc.transform.Find("Dummy004") != null)
            {
                shadow.SetFollowRootTrans(diskc.transform.Find("Dummy004"));
                shadow.RootOffset = Vector3.zero;
            }
        }
        

        yield return StartCoroutine(mAnimCtrl.StartPlay(m_MainCtrl.gameData.CA_Homeplay_TV_04));

        Destroy(diskc);
        if (shadow != null)
        {
            Destroy(shadow.gameObject);
        }

        mAnimCtrl.SetAutoSwithEnable(true);

        IsPlaying = false;
        AddStar(m_ItemID);
        mAnimCtrl.PlayAnimation(m_GameData.CA_Homeplay_Smile);
        OnCCDragEnd(endPointerData);
        GameMainController.SceneStaus = SceneStatus.Play;

        LeanTween.move(itemPanel, new Vector3(0, 0,0), 0.3f);
    }

    IEnumerator Playflyingdisk()
    {
        var diska = CCLoad.LoadGameObject("park_flyingdisk", Vector3.zero);

        GameShadow shadow = null;
        if (GameObject.Find("SceneManager") != null)
        {
            shadow = CCLoad.Load<GameShadow>("CharacterShadow", GameObject.Find("SceneManager").transform);
            shadow.SetFollowRootTrans(diska.transform);
            shadow.followY = false;
            shadow.RootOffset = Vector3.zero;
            shadow.defaultScale = Vector3.one * 0.5f;
            shadow.transform.localScale = Vector3.one * 0.5f;
        }


        // Single-stage variant: the prop and shadow live only for the CA_Homeplay_TV_01 clip.
        yield return StartCoroutine(mAnimCtrl.StartPlay(m_MainCtrl.gameData.CA_Homeplay_TV_01));

        Destroy(diska);

        if (shadow != null)
        {
            Destroy(shadow.gameObject);
        }

        IsPlaying = false;
        AddStar(m_ItemID);
        mAnimCtrl.PlayAnimation(m_GameData.CA_Homeplay_Smile);
        OnCCDragEnd(endPointerData);
        GameMainController.SceneStaus = SceneStatus.Play;

        LeanTween.move(itemPanel, new Vector3(0, 0, 0), 0.3f);
    }


	public override void MoveBackFinish ()
	{
		base.MoveBackFinish ();
		// Called after the base move-back ends; puts the item exactly at its pressed position and
		// shows it again.
		transform.localPosition = OriginLocalPos;
		mDragImage.enabled = true;
	}


	CCButtonAniData GetAnimData()
	{
		GameItemID ID = ItemID;
		if (ItemID == GameItemID.Homeplay_Phone) {
			// The phone picks between two variants with the same no-three-in-a-row history as the
			// disk. mLastPhoneAnim is recorded before the guide override below.
			ID = CCTool.RandomBool ? GameItemID.Homeplay_Phone_01 : GameItemID.Homeplay_Phone_02;

			if (mLastPhoneAnimList.Contains (ID)) {
				if (mLastPhoneAnimList.Count < 2) {
					mLastPhoneAnimList.Add (ID);
				} else {
					ID = (mLastPhoneAnim == GameItemID.Homeplay_Phone_01) ? GameItemID.Homeplay_Phone_02 : GameItemID.Homeplay_Phone_01;
					mLastPhoneAnimList.Clear ();
					mLastPhoneAnimList.Add (ID);
				}
			} else if (!mLastPhoneAnimList.Contains (ID)) {
				mLastPhoneAnimList.Clear ();
				mLastPhoneAnimList.Add (ID);
			}
			mLastPhoneAnim = ID;
			// While the bone guide flag is set, it is cleared and phone variant 01 is forced.
			if(GameMainController.Record.GetGuideEnale("Guide_Park_Bone"))
			{
				GameMainController.Record.SetGuideEnable("Guide_Park_Bone",false);
				mLastPhoneAnimList.Clear();  
				ID = GameItemID.Homeplay_Phone_01;
				mLastPhoneAnimList.Add(ID);
			}


		}
		// Items other than the phone use their own ID to look up animation data.
		return m_GameData.GetButtonAniData (ID);
	}

	private void AddStar(GameItemID pID)
	{		
		// Dispatches the star count of the current scene in the Released state; the item ID passed
		// in is not part of the value.
		m_StarAddSignal.Dispatch (m_MainCtrl.gameData.GetSceneStar (TabTale.Zenmenia.GameData.Instance.CurSceneID, SceneStarState.Released));
	}


}
