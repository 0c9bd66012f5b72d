/*
 * Runs the feeding scene. When play starts, the character's automatic animation switching is
 * driven by feed animation data, the progress bar's finish callback is hooked up, liked-food
 * prompt bubbles start, and the stored gift count is restored. When the bar finishes, the feed is
 * marked done, a win sequence plays and a popup opens afterwards. Closing a popup with key
 * "TipGoScene" then starts a camera move that frames the scene for a photo. Each gift tap spends
 * one stored gift and flies a new gift object to the centre panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;

public class GameFeedSceneManager : CCSceneBase
{   
    #region Const
    
	
	#endregion

	#region GameObjects / Components
		[SerializeField]
		private GameObject UIGrid;
		[SerializeField]
		private GameObject GiftButton;
		[SerializeField]
		private GameObject GiftObj;
	#endregion

	#region Field
		/// <summary>
		/// Mirrors the "Gift_Count" record. PlayInit reads it, OpenGift decrements and saves it,
		/// and PlayButtonAnimation stops pulsing the button once it reaches zero.
		/// </summary>
		private int giftCount;
    private CCCharacterAnimation mAnimCtrl;
	private FeedAnimationData mFeedAnimData;
    /// <summary>
    /// The most recently spawned gift. The next gift tap opens this one before spawning another.
    /// </summary>
    private GameObject FlyGiftObj;
    /// <summary>
    /// Static, so all instances share it. The guide property creates it on first access.
    /// </summary>
    private static CCGuideManager m_Guide;
    private List<FeedItemDragBase> mFeedItemList = null;
	/// <summary>
	/// Set during the 0.1 s wait in InitPromptMgr, so a second call made during that wait exits at
	/// once.
	/// </summary>
	private bool isPromptMgrRefreshing = false;
	#endregion

	#region	Property
	[Inject]
    public TapGestureSignal tapGestureSignal { get; set; }
    [Inject]
    public GameMainController mainController { get; set; }
    [Inject]
    public OnPopupClosedSingnal m_OnCloseSignal { get; set; }
	#endregion

	#region Event Handler
		protected override void AddListeners()
		{
			base.AddListeners();
			tapGestureSignal.AddListener(OnSceneTap);
	        // PlayCameraAnimation receives every popup-closed signal and filters on the key
	        // itself.
	        m_OnCloseSignal.AddListener(PlayCameraAnimation);
		}
		
		protected override void RemoveListeners()
		{
			tapGestureSignal.RemoveListener(OnSceneTap);
            m_OnCloseSignal.RemoveListener(PlayCameraAnimation);
            base.RemoveListeners();
		}
		public override void OnLoadingFinished()
        {
            base.OnLoadingFinished();
            // On a return to an already finished feed, the bar is set to 0 and then to 100, so it
            // is shown full.
            if (mainController.gameData.IsFeedFinish)
            {
                GetComponentInChildren<GameProcessBarManager>().SetValue(0);
                GetComponentInChildren<GameProcessBarManager>().SetValue(GameProcessBarManager.MaxValue);
            }
        }
		/// <summary>
		/// Taps are ignored outside Play status or over UI; any other tap is passed to the main
		/// character's touch reaction.
		/// </summary>
		private void OnSceneTap(TapGesture pTapGesture)
    {
        if(GameMainController.SceneStaus != SceneStatus.Play)
        {
            return;    
        }
        
        //if tapped on UI
        if(m_MainController.IsUGUITouched)
        {
            return;
        }
        //if tap character
        if(m_CharacterManager.MainCharacter.PlayTouch() == true)
        {
            return ;
        }
    }
	#endregion

	#region Logical Function
	protected override void PlayInit()
    {
        base.PlayInit();
        // The shadow tracks the main bone, but followY is off, so its height stays fixed.
        m_CharacterManager.MainCharacter.Shadow.SetFollowRootTrans( m_CharacterManager.MainCharacter.Bone.MainBone.transform);
        m_CharacterManager.MainCharacter.Shadow.followY = false;
        mFeedAnimData = new FeedAnimationData();
        //Logic Init
        mAnimCtrl = m_CharacterManager.MainCharacter.Animation;
        // The order matters: auto switching is enabled and given the feed data before
        // SwitchAnimation picks the first clip.
        mAnimCtrl.SetAutoSwithEnable(true);
        mAnimCtrl.SetAnimationData(mFeedAnimData);
        mAnimCtrl.SwitchAnimation();
        GameProcessBarManager mProcessbar = GameMainController.UICamera.GetComponentInChildren<GameProcessBarManager>();
        // The bar does not send gifts itself; PlayWinAnim creates the gift scene, and onFinish
        // routes completion here.
        mProcessbar.autoSendGift = false;
        mProcessbar.onFinish = OnProcessFinish;
		InitPrompt();
		giftCount = GameMainController.Record.GetInt("Gift_Count");
		GiftButton.GetComponentInChildren<Text>().text = giftCount.ToString();
		// Started by name so PlayEnd can stop it with the same string.
		StartCoroutine("PlayButtonAnimation");
    }
		void OnProcessFinish()
		{
			mainController.gameData.IsFeedFinish = true;
			StartCoroutine("OpenPopup");
		}
		IEnumerator OpenPopup()
        {
            // The popup opens only after the whole win sequence has finished.
            yield return StartCoroutine(PlayWinAnim());
            mainController.ShowPopup("GotoSceneTipPopup",IModalMaskType.Masked);
        }
	void PlayCameraAnimation(string key)
        {
            if(key != "TipGoScene")
            {
                    return;
            }
            // The camera move is skipped while the bar label still reads "0%".
            if(GetComponentInChildren<GameProcessBarManager>().label_Value.text == "0%")
            {
                return;
            }
            ShowCameraAnim(mAnimCtrl.gameObject);
           
        }
		IEnumerator PlayWinAnim()
        {
            // Auto switching is paused so feed animations cannot interrupt the win clips; it is
            // turned back on at the end.
            mAnimCtrl.SetAutoSwithEnable(false);
            SceneSendGift.Create();
            // Waits for this clip to finish before the win animation starts.
            yield return StartCoroutine(mAnimCtrl.StartPlay(m_MainController.gameData.CA_Feed_XianJie));
            mAnimCtrl.PlayAnimation(m_MainController.gameData.CA_Homeplay_Win);
            mAnimCtrl.SetAutoSwithEnable(true);
        }
	
    protected override void PlayEnd()
    {
        m_CharacterManager.MainCharacter.Shadow.Reset();
        
        // Restores touch, finger input and auto switching, which TouchEnable or PlayWinAnim may
        // have left disabled.
        m_MainController.SetTouchEnable(true);
        m_MainController.SetFingerEnable(true);
        mAnimCtrl.SetAutoSwithEnable(true);
		StopCoroutine("PlayButtonAnimation");
        base.PlayEnd();
    }
    
    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
        switch (button.ButtonID)
        {
			case GameButtonID.Feed_OpenGift :
			{
				OpenGift();
				break;
			}
        }
    }
   
    //喂食场景点击开启礼物
    void OpenGift()
    {
		// If the previous gift exists but is not enabled, the whole tap is ignored and no new gift
		// spawns.
		if(FlyGiftObj != null)
		{
			if(!FlyGiftObj.GetComponent<FeedGiftView>().isEnable)
			{
				return;
			}
			StartCoroutine( FlyGiftObj.GetComponent<FeedGiftView>().OpenAndFly());
		}
        // At a count of zero nothing spawns. With a count of 1, the count drops to 0, is saved,
        // and the label shows "0".
        if (giftCount > 0)
        {
            giftCount--;
		    GameMainController.Record.SetData("Gift_Count", giftCount);
            GiftButton.GetComponentInChildren<Text>().text = giftCount.ToString();
            FlyGiftObj = Instantiate(GiftObj);
            // If no Panel_Center exists, the gift keeps no parent and moveLocal targets the world
            // origin.
            if (GameObject.Find("Panel_Center")!=null)
            {
                FlyGiftObj.transform.SetParent(GameObject.Find("Panel_Center").transform);
            }
            // The gift starts at the button at 0.1 scale, then tweens to its parent's centre and
            // full scale over 0.8 s.
            FlyGiftObj.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            FlyGiftObj.SetActive(true);
            FlyGiftObj.transform.position = GiftButton.transform.position;
            LeanTween.moveLocal(FlyGiftObj, Vector3.zero, 0.8f);
            LeanTween.scale(FlyGiftObj, Vector3.one, 0.8f);
        }
    }


	/// <summary>
	/// Lazily creates the guide under the object tagged Canvas_UI.
	/// </summary>
	public static CCGuideManager guide
    {
        get
        {
            if (m_Guide == null)
            {
                m_Guide =  CCGuideManager.Create(GameObject.FindWithTag("Canvas_UI").transform);
            }
            return m_Guide;
        }
    }

	private IEnumerator TouchEnable(float tTime)
    {
        // Adds a 0.05 s margin; for example, tTime 1 disables touch for 1.05 s.
        tTime += 0.05f;
        m_MainController.SetTouchEnable(false);
        yield return new WaitForSeconds(tTime);
        m_MainController.SetTouchEnable(true);
    }

	void InitPrompt()
	{
		StartCoroutine(InitPromptMgr());
	}

	IEnumerator InitPromptMgr()
	{
		if (isPromptMgrRefreshing)
			yield break;
		isPromptMgrRefreshing = true;
		yield return new WaitForSeconds(0.1f);
		isPromptMgrRefreshing = false;

		// The list is cached on the first run, so feed items added later are not picked up.
		if (mFeedItemList == null)
		{
			mFeedItemList = new List<FeedItemDragBase>(transform.GetComponentsInChildren<FeedItemDragBase>());
		}
		Dictionary<GameItemID, Transform> tFeedDir = new Dictionary<GameItemID, Transform>();
		
        foreach (var tVal in mFeedItemList)
		{
			// Dictionary.Add throws if two liked items share an ItemID.
			if (tVal.checkLikeEat)
				tFeedDir.Add(tVal.ItemID, tVal.transform);
		}
		
		PromptBubbleManager tPromptMgr = transform.GetComponent<PromptBubbleManager>();
		tPromptMgr.UpdateItemDic (tFeedDir);
		tPromptMgr.Play();
	}
    IEnumerator PlayButtonAnimation()
    {
        while (true)
        {
            // Checked every 3 s. Only PlayInit starts this loop, so it does not resume after the
            // count reaches zero.
            if (giftCount <= 0)
            {
                yield break;
            }
            GiftButton.GetComponent<Animation>().Play();
            yield return new WaitForSeconds(3f);
        }
    }
    /// <summary>
    /// Plays the clip for one frame and then stops it, so the camera001 and camera001.target
    /// transforms sit at their starting pose. It then derives a target position with x forced to 0
    /// and a rotation facing the target. After 1 s it hides the UI, tweens the camera and photo
    /// button, then replays the clip and copies its pose onto the main camera every frame.
    /// </summary>
    protected override IEnumerator cameraAnim()
    {
        if (mMainCameraAnimGamobject == null)
            yield break;
        Transform animCamera = Camera.main.transform;
        Transform cameraAnimPos = mMainCameraAnimGamobject.transform.FindChild("camera001");
        Transform cameraAnimTarget = mMainCameraAnimGamobject.transform.FindChild("camera001.target");
        mCameraAnimation["camera001"].normalizedTime = 0f;
        mCameraAnimation.Play();
        yield return new WaitForEndOfFrame();
        mCameraAnimation.Stop();
        yield return new WaitForEndOfFrame();
        // For example, camera001 at (3, 2, -5) gives a targetPos of (0, 2, -5).
        Vector3 targetPos = new Vector3 (0f, cameraAnimPos.position.y, cameraAnimPos.position.z);
        Vector3 targetDir = cameraAnimTarget.position - targetPos;
        targetDir = targetDir.normalized;
        Quaternion targetRotation = Quaternion.LookRotation(targetDir);
		yield return new WaitForSeconds (1f);
        if(mTakePhotoBtn!=null)
        {
            Transform mUIRootTransform = GameMainController.Canvas_UI.transform;
            for (int i = 0; i < mUIRootTransform.childCount; i++)
            {
                // Every child of the UI root is hidden except the photo button's parent and the
                // panel named "Panel_TopLeft (1)".
                if (mUIRootTransform.GetChild(i).Equals(mTakePhotoBtn.transform.parent))
                {
                    continue;
                }
                if(mUIRootTransform.GetChild(i).gameObject.name == "Panel_TopLeft (1)")
                {
                    continue;
                }
                mUIRootTransform.GetChild(i).gameObject.SetActive(false);

            }
        }
        LeanTween.move(animCamera.gameObject, targetPos, 2f);
        LeanTween.rotate(animCamera.gameObject, targetRotation.eulerAngles, 2f);
        Debug.LogWarning(targetPos + "-------------" + targetRotation.eulerAngles + "---------" + cameraAnimTarget.position.x + "------" + cameraAnimTarget.position.y);
        if (mTakePhotoBtn != null)
        {
            // On a 1920x1080 screen the button moves to the world point for screen (1728, 540).
            int width = Screen.width * 9 / 10;
            int height = Screen.height / 2;
            Vector3 cameraBtnTargetPos = GameMainController.UICamera.ScreenToWorldPoint(new Vector2(width, height));
            LeanTween.move(mTakePhotoBtn, cameraBtnTargetPos,  0.8f);
        }
        // The 2.5 s wait covers the 2 s camera tween and the 0.8 s button tween.
        yield return new WaitForSeconds(2.5f);
        // Pulses the photo button between scale 1 and 1.1 repeatedly.
        if (mTakePhotoBtn != null)
            LeanTween.scale(mTakePhotoBtn, Vector3.one*1.1f, 1).setLoopPingPong();
		mCameraAnimation ["camera001"].normalizedTime = 0f;
		mCameraAnimation.Play ();
		// While the clip plays, the main camera follows the animated position and looks at the
		// target every frame.
		while (mCameraAnimation.isPlaying) 
		{
			yield return new WaitForEndOfFrame ();
            animCamera.position = cameraAnimPos.position;
            animCamera.LookAt(cameraAnimTarget.position);
            Debug.LogWarning(cameraAnimPos.position + "-------------" + targetRotation.eulerAngles + "---------" + cameraAnimTarget.position.x + "------" + cameraAnimTarget.position.y);
        }
    }
	#endregion
}
