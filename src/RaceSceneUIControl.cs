/*
 * Drives the race screen UI: a countdown before the race, the pause panel, in-race progress
 * markers, coin and rank display, guide arrows, and the end-of-race award panel with its gift
 * boxes. It also declares two plain signals: the countdown dispatches resume when it ends, and the
 * pause screen dispatches pause when it opens. The replay button depends on the rewarded-ad
 * service and on store purchases. UpdateState decides whether the button is enabled, and
 * OnReplayBtnClick either runs the action at once or runs it after a successful ad. The one-shot
 * Action fields let callers run code once when a panel finishes hiding.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using TabTale.Zenmenia;
using TabTale;
using TabTale.Publishing;

/// <summary>
/// Parameterless signal dispatched by ShowPauseUI.
/// </summary>
public class GamePaueseSignal : Signal
{
	public GamePaueseSignal(){

	}
}

/// <summary>
/// Parameterless signal dispatched when the countdown in showReady finishes.
/// </summary>
public class GameResumeSignal : Signal
{
	public GameResumeSignal(){
		
	}
}

public class RaceSceneUIControl : TabTale.GameView
{

	/// <summary>
	/// Picks which guide child ShowGuid shows; None leaves all four hidden.
	/// </summary>
	public enum GuideType{
		None,
		Guide_Left,
		Guide_Right,
		Guide_Up,
		Guide_Title
	}

	[SerializeField]
	private GameObject mPausePanel;
	[SerializeField]
	private GameObject mPauseUI;
	[SerializeField]
	private GameObject mGetAwardPanel;
	[SerializeField]
	private GameObject mGetAwardUI;
	[SerializeField]
	private GameObject mProgress;
	[SerializeField]
	private GameObject mProgress_me;
	[SerializeField]
	private GameObject mProgress_player1;
	[SerializeField]
	private GameObject mProgress_player2;
	[SerializeField]
	private Text mGetcoinNumber;
	[SerializeField]
	private Text mRaceTotalTime;
	[SerializeField]
	private GameObject mTitle;
    [SerializeField]
    private Text mTitleText;
	[SerializeField]
	private Text mGetAwardPanelGetCoinNumber;

	[SerializeField]
	private RawImage mReadyImage;
	[SerializeField]
	private Texture2D[] mReadyTextureList;

	[SerializeField]
	private Image mRePlayBtn;

	[SerializeField]
	private Image mAwardSureBtn;

	[SerializeField]
	private Image mRankNum;

	[SerializeField]
	private Transform mGuidePanel;

	[SerializeField]
	private Text GiftCountText;

	private Transform mGuideLeft;
	private Transform mGuideRight;
	private Transform mGuideUp;
	private Transform mGuideTitle;




    [Inject]
	public IRewardedAds rewardedAds { get; set; }
	
	[Inject]
	public RewardedAdResultSignal rewardAdResultSignal { get; set; }
    [Inject]
    public RequestRewardedAdsSignal requestRvSignal { get; set; }
	
	[Inject]
	public GamePaueseSignal gamePauseSignal { get; set; }

    [Inject]
    public UpdateRvButtonSignal refreshRvSignal { get; set; }

    
	
	[Inject]
	public GameResumeSignal gameResumeSinal { get; set; }

    [Inject]
    public GameMainController mMainControl { get; set; }

   

    [Inject]
    public StoreData storeData { get; set; }

	[HideInInspector]
	public bool isReplayCanUse;
	/// <summary>
	/// Length of the panel scale tweens and of the waits that follow them.
	/// </summary>
	private float animTime = 0.4f;
	private Color mDisableColor;
	private GameObject effectPanel;
	private GameObject effectPanle_Bottom;


	[SerializeField]
	private GameObject GiftObj;
	[SerializeField]
	private ParticleSystem GiftPar;

	public Action CloseGuideCallBack;

	//New data
	private GameObject mPauseBtn;
	private GameObject mBackBtn;
	public bool isNeedIgnoreTimeScale;
	private GuideType mCurGuideType;
	/// <summary>
	/// Multiplier for the next gift threshold in showCoinNumText. Starting at 1 puts the first gift
	/// at 60 or 80 coins.
	/// </summary>
	private int getindex = 1;
	private int awardRank;

    /// <summary>
    /// Each of these is invoked once and then cleared, so it has to be set again before every hide
    /// or countdown.
    /// </summary>
    public Action OnPropHideCallBackOnce;
    public Action OnReadyUIHideCallBackOnce;

    public Action mReplayBtnCallback;

    /// <summary>
    /// These three flags are cached by UpdateState and read later by OnReplayBtnClick.
    /// </summary>
    private bool IsLocked;
    private bool IsRvReady;
    private bool NoAdsOrAllItemPurchased;

    protected override void Start ()
    {
        base.Start();
        InitUI();
    }

    private void InitUI()
    {

        mPausePanel.SetActive(false);
        mGetAwardPanel.SetActive(false);

		mRankNum.gameObject.SetActive (false);
        mGetcoinNumber.text = "0";

        mReadyImage.gameObject.SetActive(false);

		// Grey tint applied to the replay button while it is locked.
		mDisableColor = new Color (0.49411765f, 0.49411765f, 0.49411765f);

       
        // -225 is the bottom of the progress range that setProgress maps to; only y is reset for
        // the opponent markers.
        mProgress_me.transform.localPosition = new Vector3(0, -225, 0);
        mProgress_player1.transform.localPosition = new Vector3(mProgress_player1.transform.localPosition.x, -225, 0);
        mProgress_player2.transform.localPosition = new Vector3(mProgress_player2.transform.localPosition.x, -225, 0);

        isReplayCanUse = false;


		mGuideLeft = mGuidePanel.FindChild ("guide_left");
		mGuideRight = mGuidePanel.FindChild ("guide_right");
		mGuideUp = mGuidePanel.FindChild ("guide_up");
		mGuideTitle = mGuidePanel.FindChild ("guide_title");

		mCurGuideType = GuideType.None;

		// These child paths must exist; FindChild returns null otherwise, and reading .gameObject
		// then throws.
		effectPanel = transform.FindChild("effect").gameObject;
		effectPanle_Bottom = transform.FindChild ("bottom_effectpanel").gameObject;

		mPauseBtn = transform.FindChild ("left_panel/pause").gameObject;
		mBackBtn = transform.FindChild ("left_panel/back").gameObject;
		mBackBtn.gameObject.SetActive (false);
    }

    public void ShowReadyUI()
    {
        // Started by name so that CloseReady can stop it with StopCoroutine(string).
        StartCoroutine("showReady");
    }

    #region  listeners
    protected override void AddListeners()
    {
		base.AddListeners();
		refreshRvSignal.AddListener(UpdateState);
    }

    protected override void RemoveListeners()
    {
		base.RemoveListeners();
        refreshRvSignal.RemoveListener(UpdateState);
    }


    /// <summary>
    /// The button is locked only when neither purchase is owned and no ad is ready. For example,
    /// with no purchase and an ad ready, it stays white and clickable.
    /// </summary>
    private void UpdateState()
    {
        IsRvReady = rewardedAds.IsAdReady();
        NoAdsOrAllItemPurchased = storeData.IsPurchased(GameProductID.NoAds) || storeData.IsPurchased(GameProductID.AllItems);
        IsLocked = false;
        if (NoAdsOrAllItemPurchased != true && IsRvReady != true)
        {
            IsLocked = true;
        }

		mRePlayBtn.color = IsLocked ? mDisableColor : Color.white;

        if (IsLocked)
        {
			mRePlayBtn.gameObject.GetComponent<CCButton>().enabled = false;
        }
        else
        {
			mRePlayBtn.gameObject.GetComponent<CCButton>().enabled = true;
        }
    }


	/// <summary>
	/// Purchases take priority and run the action directly. With neither a purchase nor a ready ad,
	/// the click does nothing.
	/// </summary>
	public void OnReplayBtnClick(Action btnEvent){
		if (NoAdsOrAllItemPurchased) {
			btnEvent();
		} else if (IsRvReady) {

			mReplayBtnCallback = btnEvent;

			ShowRv ();
		}
	}

    public void ShowRv()
    {
       
        // The listener is added per request and removed in RewardResultEvent, so each ad result is
        // handled exactly once.
        rewardAdResultSignal.AddListener(RewardResultEvent);
        GameElementData data = new GameElementData(GameElementType.State, "restart");
        requestRvSignal.Dispatch(data);

    }

    private void RewardResultEvent(bool pResult, GameElementData pData)
    {
        // The callback runs only on success and is cleared so a later result can't run it again.
        // The replay state is refreshed and the listener removed whatever the result.
        if (pResult && mReplayBtnCallback != null) {
			mReplayBtnCallback ();
			mReplayBtnCallback = null;
		}
        refreshRvSignal.Dispatch();
        rewardAdResultSignal.RemoveListener(RewardResultEvent);
    }

	public void ShowBackbtn(){
		mBackBtn.gameObject.SetActive (true);

		mPauseBtn.gameObject.SetActive (false);
	}

    #endregion

    #region ready
    /// <summary>
    /// Shows each texture for one second, popping from 2.5x scale to normal in 0.3 s, then hides
    /// the image, runs the one-shot callback and dispatches resume.
    /// </summary>
    IEnumerator showReady()
    {
		mReadyImage.gameObject.SetActive (true);

        for (int i = 0; i < mReadyTextureList.Length; i++)
        {

            mReadyImage.texture = mReadyTextureList[i];
            mReadyImage.SetNativeSize();

            mReadyImage.transform.localScale = Vector3.one * 2.5f;

            // The first three frames play one sound and the fourth another; any frame after index
            // 3 is silent.
            if (i < 3)
            {
                CCSound.Play("3.01");
            }
            if (i == 3)
            {
                CCSound.Play("3.07");
            }

			// WaitForSeconds uses scaled time, so this branch polls real time instead. That lets
			// the countdown advance even while Time.timeScale is zero.
			if (isNeedIgnoreTimeScale) {

				LeanTween.scale(mReadyImage.gameObject, Vector3.one, 0.3f).setIgnoreTimeScale(true);
				float mTimeCache = Time.realtimeSinceStartup + 1;
				while (Time.realtimeSinceStartup < mTimeCache)
				{
					yield return new WaitForEndOfFrame();
				}
			}else{
				LeanTween.scale(mReadyImage.gameObject, Vector3.one, 0.3f);
				yield return new WaitForSeconds(1);
			}

        }

        mReadyImage.gameObject.SetActive(false);
        



        if (OnReadyUIHideCallBackOnce != null)
        {
            OnReadyUIHideCallBackOnce();
            OnReadyUIHideCallBackOnce = null;
        }

        gameResumeSinal.Dispatch();
    }

    #endregion

    #region pause


    public void ShowPauseUI()
    {
        // Stopping the countdown first keeps it from dispatching resume while the game is paused.
        CloseReady();
        gamePauseSignal.Dispatch();

        mPauseUI.transform.localScale = Vector3.zero;
        mPausePanel.SetActive(true);

		LeanTween.scale(mPauseUI, Vector3.one, animTime).setIgnoreTimeScale(true);
    }

    public void CloseReady()
    {
        StopCoroutine("showReady");
        mReadyImage.gameObject.SetActive(false);
    }

    public void HidePauseUI()
    {
		StartCoroutine (hidePauseUIAnim ());
    }

	IEnumerator hidePauseUIAnim(){
		LeanTween.scale (mPauseUI, Vector3.zero, animTime).setIgnoreTimeScale (true);
		// Waits in real time for the tween to finish before hiding the panel, so it works while
		// time is scaled to zero.
		float mTimeCache = Time.realtimeSinceStartup + animTime;
		while (Time.realtimeSinceStartup < mTimeCache)
		{
			yield return new WaitForEndOfFrame();
		}
		mPausePanel.SetActive (false);

		if (OnPropHideCallBackOnce != null) {
			OnPropHideCallBackOnce ();
			OnPropHideCallBackOnce = null;
		}
    }

    #endregion

    #region  award


    public void ShowGetAwardUI(int time, int coinNum, int rank)
    {

        // The panel starts at zero scale, and the replay and confirm buttons stay hidden until
        // OnAwardAnimOver. UpdateState runs now so the replay lock is ready when the button
        // appears.
        mGetAwardUI.transform.localScale = Vector3.zero;
		ShowBackbtn ();
		UpdateState ();

		mGetAwardPanel.SetActive(true);
		mRePlayBtn.gameObject.SetActive (false);
		mAwardSureBtn.gameObject.SetActive (false);
		awardRank = rank;

        int mGiftNum = 0;

		if (rank == 1) {
            mTitle.GetComponent<Image>().sprite = Resources.Load("youwin_titlebar", typeof(Sprite)) as Sprite;
            mTitleText.text = GameLocalization.Get("txt_race_win");
            // Integer division: with 150 coins, rank 1 earns 150 / 60 = 2 gifts and any other rank
            // earns 150 / 80 = 1.
            mGiftNum = coinNum / 60;     //多少金币可以获得一个礼盒
		}else{
            mTitle.GetComponent<Image>().sprite = Resources.Load("nicetry_titlebar", typeof(Sprite)) as Sprite;
            mTitleText.text = GameLocalization.Get("txt_race_Failed");
            mGiftNum = coinNum / 80;     //多少金币可以获得一个礼盒
		}

		// The gifts are added to the stored total right away, before the animation that counts
		// them on screen.
		GameMainController.Record.SetData("Gift_Count",mGiftNum + GameMainController.Record.GetInt("Gift_Count"));
        if (mGiftNum > 0)
        {
            //双倍界面
            GameData.IsGetGift = true;
        }else{
            //普通界面
            GameData.IsGetGift = false;
        }
		// The title stays hidden until getAwardUIAnim has scaled the panel in.
		mTitle.SetActive (false);
		StartCoroutine (getAwardUIAnim (time, coinNum));
    }

	/// <summary>
	/// Spawns a copy of GiftObj at its parent's origin and waits a second. It then plays the sound
	/// and particles, destroys the copy and adds one to the shown count. GiftCountText must hold an
	/// integer for int.Parse.
	/// </summary>
	IEnumerator AddGift()
	{
        GameObject temp = GameObject.Instantiate(GiftObj);
        temp.transform.SetParent(GiftObj.transform.parent);
        temp.transform.localPosition = Vector3.zero;
        temp.SetActive(true);
        yield return new WaitForSeconds(1f);
        CCSound.Play(GameAudioType.Button_Complete);
        GiftPar.Play();
        Destroy(temp);
        GiftCountText.text = (int.Parse(GiftCountText.text) + 1).ToString();
	}


	IEnumerator getAwardUIAnim(int time, int coinNum){
		LeanTween.scale(mGetAwardUI, Vector3.one, animTime);
		yield return new WaitForSeconds (animTime);
		mTitle.transform.localScale = Vector3.one * 1.5f;
		mTitle.SetActive (true);
		LeanTween.scale (mTitle, Vector3.one, 0.3f).setEase (LeanTweenType.easeOutBack);
		yield return new WaitForSeconds (0.3f);

		// Both numbers count up from 0 over 2 s. Their update callbacks format the text, and the
		// coin callback also triggers gifts.
		LeanTween.value(mRaceTotalTime.gameObject,showTimeText, 0 ,time,2.0f);
		LeanTween.value (mGetAwardPanelGetCoinNumber.gameObject, showCoinNumText, 0, coinNum, 2.0f);
		CCSound.Play("3.06");
		yield return new WaitForSeconds (2.0f);

		OnAwardAnimOver();
	}

    public void HideGetAwardUI()
    {
		StartCoroutine (HideGetAwardUIAnim ());
    }

	IEnumerator HideGetAwardUIAnim(){
		LeanTween.scale (mGetAwardUI, Vector3.zero, animTime);
		yield return new WaitForSeconds (animTime);
		mGetAwardUI.SetActive (false);

		if (OnPropHideCallBackOnce != null) {
			OnPropHideCallBackOnce ();
			OnPropHideCallBackOnce = null;
		}
    }

    private void showTimeText(float value)
    {
        // Example: 125 seconds shows as "02:05".
        int t = (int)value;
		mRaceTotalTime.text = string.Format ("{0:D2}:{1:D2}", t/60, t%60);
    }

    private void showCoinNumText(float value)
    {
        int c = (int)value;
        mGetAwardPanelGetCoinNumber.text = "" + c;

		// Example for rank 1: as the count passes 60, getindex becomes 2 and a gift spawns; the
		// next gift comes at 120. At most one gift spawns per tween update. Ranks 2 and 3 use
		// steps of 80, and other ranks spawn none here.
		if (awardRank == 1) {
			if (c >= 60 * getindex) {
				getindex++;
				StartCoroutine ("AddGift");
			}
		} else if(awardRank == 2 || awardRank == 3){
			if (c >= 80 * getindex) {
				getindex++;
				StartCoroutine ("AddGift");
			}
		}
    }


	private void OnAwardAnimOver()
	{
		mRePlayBtn.gameObject.SetActive (true);
		mAwardSureBtn.gameObject.SetActive (true);
	}


    #endregion

    #region common


    public void setProgress(BooProgressType type,float progress , global::RaceSceneManager.TrackType tracktype = RaceSceneManager.TrackType.CenterTrack)
    {
        // Maps progress onto y from -225 to 225. For example, 0.5 gives 0, and 1.2 is clamped to
        // give 225.
        float mProgressPos = -225 + (450) * Mathf.Clamp(progress, 0, 1);

        GameObject mProgressObj = null;

        float p_x = 0;

		switch (type) {
		case BooProgressType.Me:
			{
				mProgressObj = mProgress_me;
				if (tracktype == RaceSceneManager.TrackType.CenterTrack) {
					// The player's marker slides toward the lane x of -21, 0 or 21 by a
					// deltaTime-scaled step each call, while the opponents' markers jump straight
					// to theirs.
					p_x = Mathf.Lerp (mProgressObj.transform.localPosition.x, 0, Time.deltaTime * 10);
				} else if (tracktype == RaceSceneManager.TrackType.LeftTrack) {
					p_x = Mathf.Lerp (mProgressObj.transform.localPosition.x, -21, Time.deltaTime * 10);
				} else if (tracktype == RaceSceneManager.TrackType.RightTrack) {
					p_x = Mathf.Lerp (mProgressObj.transform.localPosition.x, 21, Time.deltaTime * 10);
				}
				break;
			}
		case BooProgressType.LeftType:
			{
				mProgressObj = mProgress_player1;
				p_x = -21;
				break;
			}
		case BooProgressType.RightType:
			{
				mProgressObj = mProgress_player2;
				p_x = 21;
				break;
			}
		}

        // An unmatched type leaves mProgressObj null, so nothing moves.
        if (mProgressObj != null)
        {
            mProgressObj.transform.localPosition = new Vector3(p_x, mProgressPos, 0);
        }
    }

    public void SetCoinNum(int num)
    {
        mGetcoinNumber.text = num.ToString();
    }

	public void showornotRankNum(bool show){
		mRankNum.gameObject.SetActive (show);
	}

	public void SetRankNum(int rank)
	{
		// Only ranks 1 to 3 have sprites; any other rank keeps the current sprite.
		if (rank < 1 || rank > 3)
			return;

		string imgName = "tips_no_"+rank;
		mRankNum.sprite = Resources.Load(imgName, typeof(Sprite)) as Sprite;
	}
		

	public void showCloseGuideTitle(){
		// When the squash finishes, GuideCallBack hides the panel and runs CloseGuideCallBack
		// once.
		LeanTween.scaleY (mGuideTitle.gameObject, 0, 0.2f).onComplete = GuideCallBack;
	}



	public void AddFinishEffect(){
		CCTool.AddChild (effectPanel, Resources.Load("CongratulationParticleParent") as GameObject);
		CCTool.AddChild (effectPanle_Bottom, Resources.Load ("fire_effect") as GameObject);
	}

	private void GuideCallBack(){

		mGuidePanel.gameObject.SetActive (false);

		if (CloseGuideCallBack != null) {
			CloseGuideCallBack ();
			CloseGuideCallBack = null;
		}
	}


	/// <summary>
	/// Hides all four children before showing the chosen one, so at most one guide is visible; None
	/// leaves the panel active but empty.
	/// </summary>
	public void ShowGuid(GuideType type){
		mGuidePanel.gameObject.SetActive (true);
		mGuideLeft.gameObject.SetActive (false);
		mGuideRight.gameObject.SetActive (false);
		mGuideUp.gameObject.SetActive (false);
		mGuideTitle.gameObject.SetActive (false);

		switch (type) {
		case GuideType.Guide_Left:
			mGuideLeft.gameObject.SetActive (true);
			break;
		case GuideType.Guide_Right:
			mGuideRight.gameObject.SetActive (true);
			break;
		case GuideType.Guide_Up:
			mGuideUp.gameObject.SetActive (true);
			break;
		case GuideType.Guide_Title:
			mGuideTitle.gameObject.SetActive (true);
			break;
		}
	}
    #endregion
}
