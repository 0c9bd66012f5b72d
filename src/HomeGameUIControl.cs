/*
 * Drives the HUD for the home mini-games. GameUIShowAnim slides the scene progress bar and item
 * panel in, then the time and score panels, then plays a countdown sprite sequence, and only after
 * that sets IsGameBegin. GameUIHideAnim reverses this, optionally showing a time-over sprite
 * first, and then sets IsGameEnd. ResumeUIAnim replays the countdown on real time and runs
 * ResumeGameCallBack once. ShowStopBtn keeps the stop button, the back-to-map button, the scene's
 * back-button signal and this object's back-button subscription in step, so a back press during a
 * game dispatches the end-game signal unless touch is disabled or a popup is showing.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.context.api;
using TabTale;
using TabTale.Zenmenia;
using TabTale.Plugins;
using UnityEngine;
using UnityEngine.UI;

public class HomeGameUIControl : GameView, IBackButtonListener
{

    [SerializeField]
    private GameObject mSceneProgressBar;

    [SerializeField]
    private GameObject mItemPanel;

    [SerializeField]
    private Image mTimeProgress;

    [SerializeField]
    private GameObject mGameProgress;

    [SerializeField]
    private GameObject mGameScore;

    [SerializeField]
    private Text mScoreNum;

    [SerializeField]
    private Image mTimeCountImage;

    [SerializeField]
    private Image mGameTypeIcon;

    /// <summary>
    /// Countdown frames are shown in order by both countdown coroutines. Frames 0 to 2 play one
    /// sound and frame 3 plays another, so any frames past the fourth play silently.
    /// </summary>
    [SerializeField]
    private Sprite[] mTiemCountSprites;

    /*!<图片*/
    [SerializeField]
    private Sprite mTimeOverSprite;

    /*!<图片*/
    [SerializeField]
    private Sprite playballSprite;

    [SerializeField]
    private Sprite CatchCookiesSprite;

    [SerializeField]
    private Sprite RopeSkipSprite;

    [SerializeField]
    private Sprite BlowBubblesSprite;
    /// <summary>
    /// Built in Awake from the four serialized sprites and read only through getSpriteByType.
    /// </summary>
    Dictionary<GameType, Sprite> GameTypeSprites;

    [SerializeField]
    private GameObject mstopGameBtn;

    [SerializeField]
    private GameObject mBackMapBtn;

    /// <summary>
    /// Runs once when ResumeUIAnim completes and is then cleared, so it must be set again before
    /// each resume.
    /// </summary>
    public System.Action ResumeGameCallBack;
    /// <summary>
    /// Set true only after the opening countdown ends. It is cleared in Start and at the very end
    /// of the hide animation.
    /// </summary>
    private bool mIsGameBegin;
    /// <summary>
    /// Cleared by ShowGameUI and set true only after the hide animation has slid every panel out.
    /// </summary>
    private bool mIsGameEnd;


    [Inject]
    public SetSceneBaseBackButtonStateSignal
        setSceneBaseBackButtonStateSignal { get; set; }

    [Inject]
    public GameMainController m_MainController { get; set; }

    public bool IsGameBegin
    {
        get
        {
            return mIsGameBegin;
        }
    }
    public bool IsGameEnd
    {
        get
        {
            return mIsGameEnd;
        }
    }
    protected override void Awake()
    {
        base.Awake();
       
        // Dictionary.Add throws on a duplicate key, so each GameType may appear only once here. A
        // type left out gets a null icon.
        GameTypeSprites = new Dictionary<GameType, Sprite> ();
        GameTypeSprites.Add(GameType.BlowBubbles,BlowBubblesSprite);
        GameTypeSprites.Add(GameType.CatchCookies,CatchCookiesSprite);
        GameTypeSprites.Add(GameType.PlayBall,playballSprite);
        GameTypeSprites.Add(GameType.RopeSkip, RopeSkipSprite);

        
    }
    protected override void Start()
    {
        base.Start();
        // The countdown image stays hidden until a countdown or the time-over animation turns it
        // on.
        mTimeCountImage.gameObject.SetActive(false);
        mIsGameBegin = false;
    }

    public void ShowGameUI()
    {
        mIsGameEnd = false;
        StartCoroutine(GameUIShowAnim());
    }

    public void ShowResumeUI()
    {
        // Started by name so that StopResumeUI can cancel it with StopCoroutine(string), which
        // only matches coroutines started by name.
        StartCoroutine("ResumeUIAnim");
    }

    public void StopResumeUI()
    {
        StopCoroutine("ResumeUIAnim");
        // Stopping mid-countdown skips the coroutine's own hide and callback. The image is
        // therefore hidden here, and ResumeGameCallBack stays set.
        mTimeCountImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same countdown as GameUIShowAnim, but it waits on Time.realtimeSinceStartup and uses an
    /// unscaled tween, so it still advances when Time.timeScale is 0.
    /// </summary>
    IEnumerator ResumeUIAnim()
    {
        mTimeCountImage.gameObject.SetActive(true);
        for (int i = 0; i < mTiemCountSprites.Length; i++)
        {
            mTimeCountImage.sprite = mTiemCountSprites[i];
            mTimeCountImage.SetNativeSize();
            // Each frame starts at twice its native size and tweens to 1 over 0.4 s, then rests
            // until 0.8 s have passed.
            mTimeCountImage.transform.localScale = Vector3.one * 2;
            if (i < 3)
            {
                CCSound.Play("3.01");
            }
            if (i == 3)
            {
                CCSound.Play("3.07");
            }
            LeanTween.scale(mTimeCountImage.gameObject, Vector3.one, 0.4f).setIgnoreTimeScale(true);
            // Waits in real seconds. WaitForSeconds would stall while timeScale is 0.
            var pTimeDuration = Time.realtimeSinceStartup + 0.8f;
            while (Time.realtimeSinceStartup < pTimeDuration)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        mTimeCountImage.gameObject.SetActive(false);
        if (ResumeGameCallBack != null)
        {
            ResumeGameCallBack();
            ResumeGameCallBack = null;
        }
    }

    public void ShowStopBtn(bool show)
    {
        // Dispatches the inverse of show. While the stop button is visible, HomePlaySceneManager
        // unsubscribes its own back-button handling and this control subscribes instead.
        setSceneBaseBackButtonStateSignal.Dispatch(!show);
        mstopGameBtn.SetActive(show);
        mBackMapBtn.SetActive(!show);
        if (show)
        {
            SubscribeToBackButtonEvent();
        } else
        {
            UnSubscribeFromBackButtonEvent();
        }
    }

    /// <summary>
    /// Resets the time bar to full and the score to 0 first. The 0.3 s wait, the 1 s pause and four
    /// 0.8 s frames mean IsGameBegin turns true about 0.3 + 1 + 3.2 = 4.5 s after the call.
    /// </summary>
    IEnumerator GameUIShowAnim()
    {
        SetTimeProgress(1);
        SetScoreNum(0);

        LeanTween.move(mSceneProgressBar.GetComponent<RectTransform>(), new Vector3(15, 0, 0), 0.3f);
        LeanTween.move(mItemPanel.GetComponent<RectTransform>(), new Vector3(150, 0, 0), 0.3f);
        ShowStopBtn(true);
        yield return new WaitForSeconds(0.3f);
        LeanTween.move(mGameProgress.GetComponent<RectTransform>(), new Vector3(-15, -52, 0), 0.3f);
        LeanTween.move(mGameScore.GetComponent<RectTransform>(), new Vector3(-120, -50, 0), 0.3f);
        yield return new WaitForSeconds(1);
        mTimeCountImage.gameObject.SetActive(true);
        for (int i = 0; i < mTiemCountSprites.Length; i++)
        {
            mTimeCountImage.sprite = mTiemCountSprites[i];
            mTimeCountImage.SetNativeSize();
            mTimeCountImage.transform.localScale = Vector3.one * 2;
            if (i < 3)
            {
                CCSound.Play("3.01");
            }
            if (i == 3)
            {
                CCSound.Play("3.07");
            }
            // Uses scaled time, unlike ResumeUIAnim, so this countdown pauses with timeScale.
            LeanTween.scale(mTimeCountImage.gameObject, Vector3.one, 0.4f);
            yield return new WaitForSeconds(0.8f);
        }
        mTimeCountImage.gameObject.SetActive(false);
        mIsGameBegin = true;
    }

    public void HideGameUI(bool isStop = false)
    {
        StartCoroutine(GameUIHideAnim(isStop));
    }

    /// <summary>
    /// With isStop true, the time-over sprite and its 0.8 s wait are skipped. The panels then slide
    /// to their hidden positions in the reverse order of the show animation, and the flags change
    /// only after the last 0.3 s wait.
    /// </summary>
    IEnumerator GameUIHideAnim(bool isStop)
    {
        ShowStopBtn(false);
        if (isStop == false)
        {
            mTimeCountImage.gameObject.SetActive(true);
            mTimeCountImage.sprite = mTimeOverSprite;
            mTimeCountImage.SetNativeSize();
            // The time-over sprite starts at three times its native size, larger than the
            // countdown frames.
            mTimeCountImage.transform.localScale = Vector3.one * 3;
            LeanTween.scale(mTimeCountImage.gameObject, Vector3.one, 0.4f);
            yield return new WaitForSeconds(0.8f);
        }
        mTimeCountImage.gameObject.SetActive(false);
        LeanTween.move(mGameProgress.GetComponent<RectTransform>(), new Vector3(-15, 36, 0), 0.3f);
        LeanTween.move(mGameScore.GetComponent<RectTransform>(), new Vector3(-120, 50, 0), 0.3f);
        yield return new WaitForSeconds(0.3f);
        LeanTween.move(mSceneProgressBar.GetComponent<RectTransform>(), new Vector3(15, -80, 0), 0.3f);
        LeanTween.move(mItemPanel.GetComponent<RectTransform>(), Vector3.zero, 0.3f);
        yield return new WaitForSeconds(0.3f);
        mIsGameEnd = true;
        mIsGameBegin = false;
    }

    public void initGameUI(GameType type)
    {
        // An unknown type, or a call before Awake, leaves the icon with a null sprite.
        mGameTypeIcon.sprite = getSpriteByType(type);
        
    }

    public void SetScoreNum(int num)
    {
        mScoreNum.text = num.ToString();
    }

    public void SetTimeProgress(float progress)
    {
        // The value is an Image fill fraction: 1 is a full bar, which is the value set when the UI
        // is shown.
        mTimeProgress.fillAmount = progress;
    }

    /// <summary>
    /// Returns null instead of throwing when the dictionary is not built yet or has no sprite for
    /// the type.
    /// </summary>
    Sprite getSpriteByType(GameType type)
    {
        if (GameTypeSprites == null)
        {
            return null;
        }
        if (GameTypeSprites.ContainsKey(type))
        {
            return GameTypeSprites[type];
        } else
        {
            return null;
        }
    }

    [Inject]
    public BackButtonService backButtonService { get; set; }

    /// <summary>
    /// Reached through ShowStopBtn, so this control is registered only while the stop button is
    /// shown.
    /// </summary>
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
        // Every path returns true, including the paths that ignore the press.
        return OnBackButtonPress();
    }

    /// <summary>
    /// The press is ignored while touch is disabled or a popup is showing. Otherwise the end-game
    /// signal is dispatched with HomeGameControl's current game type.
    /// </summary>
    protected virtual bool OnBackButtonPress()
    {
        if (!m_MainController.GetTouchEnable())
        {
            return true;
        }

        if (m_MainController.isPopupShowing)
        {
            return true;
        }

        mEndGameSingal.Dispatch(HomeGameControl.mCurGameType);
        return true;
    }

    /// <summary>
    /// HomePlaySceneManager dispatches this same signal from its stop button.
    /// </summary>
    [Inject]
    public EndGameSingal mEndGameSingal
    {
        get;
        set;
    }

}
