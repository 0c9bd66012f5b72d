/*
 * Base class for the home minigames, plus the two GameType signals that start and end them. A
 * PlayerGameSignal or EndGameSingal acts only when its GameType matches this object's mGameType.
 * PlayGame runs a round in a fixed order: optional camera move, OnGameStart, wait for the UI to
 * begin, the subclass GameUpdate loop, OnGameEnd, wait for the UI to finish, GameFixUpdate, then
 * OnGameEndDelay. CloseGame stops it and runs the ending steps at once. Popups pause a round
 * through Time.timeScale and isPause, and the static mCurGameType holds the type being played or
 * None.
 */
using System.Collections;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using strange.extensions.signal.impl;
using System;

public class PlayerGameSignal : Signal<GameType> { }
public class EndGameSingal : Signal<GameType> { }

public class HomeGameControl : TabTale.GameView
{
    //基类
    [SerializeField] protected GameType mGameType;
    protected int mScoreNum = 0;
    protected bool mIsGamePlaying = false;
    protected float mGameTime = 0;
    protected float mTotalTime = 0;

    public static GameType mCurGameType = GameType.None;

    /// <summary>
    /// Called once at the end of a round with whether the round was forced to stop, then cleared.
    /// </summary>
    public System.Action<bool> mGamePlayEndCallBackOnece;

    protected CCCharacterAnimation mAnimCtrl;
    protected HomeGameUIControl mGameUIControl;
    protected ArrayList TipsList;
    /// <summary>
    /// compatible with  game camera
    /// </summary>
    protected Vector3 RecordCameraPos;

    protected Vector3 RecordCameraRotate;
    /// <summary>
    /// play camera anim when play game
    /// </summary>
    [SerializeField]
    protected Vector3 mGameCameraPos;

    [SerializeField]
    protected Vector3 mGameCameraRotate;

    [SerializeField]
    protected bool mNeedCameraAnim = false;

    /// <summary>
    /// True only after CloseGame; PlayGame resets it before its normal OnGameEnd.
    /// </summary>
    private bool isForceStop = false;
    
    public GameType GetGameType
    {
        get { return mGameType; }
    }


    [Inject]
    public PlayerGameSignal mPlayerGameSingal { get; set; }

    [Inject]
    public EndGameSingal mEndGameSingal { get; set; }

    [Inject]
    public GameMainController m_MainControl { get; set; }

    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }

    [Inject]
    public PlayMediaSignal playMediaSignal { get; set; }

    [Inject]
    public TabTale.Zenmenia.GameData m_GameData{ get; set; }

    [Inject]
    public OnPopupClosedSingnal mPopupCloseSingal { get; set; }

    [Inject]
    public CCPopupViewOpenSignal mOpenPopupSignal { get; set; }

    protected bool isPause;

    private Dictionary<GameType, int> ItemScore;

    protected override void Start()
    {
        base.Start();
        // Minimum score for the win animation in OnGameEndDelay, per game type.
        ItemScore = new DictionaryMapper<GameType, int>(null);
        
        ItemScore.Add(GameType.BlowBubbles,60);
        ItemScore.Add(GameType.CatchCookies,15);
        ItemScore.Add(GameType.PlayBall,10);
        ItemScore.Add(GameType.RopeSkip,15);
        
        mAnimCtrl = m_CharacterManager.MainCharacter.Animation;
        mGameUIControl = GameMainController.Canvas_UI.transform.GetComponentInChildren<HomeGameUIControl>();
        TipsList = new ArrayList();
    }

    protected override void AddListeners()
    {
        mPlayerGameSingal.AddListener(StartGame);
        mEndGameSingal.AddListener(CloseGame);
        base.AddListeners();
    }

    protected override void RemoveListeners()
    {
        mPlayerGameSingal.RemoveListener(StartGame);
        mEndGameSingal.RemoveListener(CloseGame);
        mOpenPopupSignal.RemoveListener(OnPopupOpen);
        mPopupCloseSingal.RemoveListener(OnPopupClose);
        base.RemoveListeners();

        mAnimCtrl.SetAutoSwithEnable(true);
    }

    protected virtual IEnumerator CameraAnim()
    {
        // The camera's pose is saved here so a subclass GameFixUpdate can tween it back.
        RecordCameraPos = Camera.main.transform.position;
        RecordCameraRotate = Camera.main.transform.eulerAngles;
        LeanTween.move(Camera.main.gameObject, mGameCameraPos, 1);
        LeanTween.rotate(Camera.main.gameObject, mGameCameraRotate, 1);
        // play camer anim
        yield return new WaitForSeconds(1);
    }


    protected virtual void OnGameStart()
    {
        setGameTime();
        // Automatic animation switching on the character stays off for the round; RemoveListeners
        // and OnGameEndDelay turn it back on.
        mAnimCtrl.SetAutoSwithEnable(false);
        mGameUIControl.ShowGameUI();
        mScoreNum = 0;
        mOpenPopupSignal.AddListener(OnPopupOpen);
        mPopupCloseSingal.AddListener(OnPopupClose);
    }

    protected virtual void setGameTime()
    {

    }

    protected virtual void Update()
    {
    }

    protected virtual void OnGameEnd()
    {
        mOpenPopupSignal.RemoveListener(OnPopupOpen);
        mPopupCloseSingal.RemoveListener(OnPopupClose);
        mGameUIControl.HideGameUI(isForceStop);
        // Every score tip from CreateTips that still exists is destroyed, and the list is emptied.
        if (TipsList != null)
        {
            foreach (GameObject go in TipsList)
            {
                if (go != null)
                {
                    Destroy(go);
                }
            }
            TipsList.Clear();
        }
    }

    protected virtual void OnPopupOpen()
    {
        // Setting timeScale to 0 makes Time.deltaTime 0, which freezes rounds that count down with
        // it.
        Time.timeScale = 0;
        isPause = true;
        if (mIsGamePlaying)
        {
           mGameUIControl.StopResumeUI();
        }
    }

    protected virtual void OnPopupClose(string key)
    {
        if (mIsGamePlaying)
        {
            // During a round the game stays frozen until the player confirms on the resume UI,
            // which calls this.
            mGameUIControl.ResumeGameCallBack = () =>
            {
                Time.timeScale = 1;
                isPause = false;
            };

            mGameUIControl.ShowResumeUI();
        }
        else
        {
            Time.timeScale = 1;
            isPause = false;
        }
    }

    protected virtual void OnGameEndDelay()
    {
        mAnimCtrl.SetAutoSwithEnable(true);
        mAnimCtrl.SetAnimationData(new HomeplayAnimationData());
        // The round is a win when the score reaches the threshold; for CatchCookies, 15 wins and
        // 14 does not.
        if (mScoreNum >= ItemScore[mGameType])
        {
            mAnimCtrl.PlayAnimation(TabTale.Zenmenia.GameData.Instance.CA_Homeplay_Item_Win);
        }
        else
        {
            mAnimCtrl.PlayAnimation(TabTale.Zenmenia.GameData.Instance.CA_Homeplay_Item_Depressed);
        }

        if (mGamePlayEndCallBackOnece != null)
        {
            mGamePlayEndCallBackOnece(isForceStop);
            mGamePlayEndCallBackOnece = null;
        }
    }

    private IEnumerator PlayGame()
    {
        mCurGameType = mGameType;
        if (mNeedCameraAnim)
        {
            yield return StartCoroutine(CameraAnim());
        }

        // OnGameStart runs before the wait on the UI, so listeners and the timer are set when
        // IsGameBegin turns true.
        OnGameStart();

        while (!mGameUIControl.IsGameBegin)
        {
            yield return new WaitForEndOfFrame();
        }

        mIsGamePlaying = true;
        // Returns when the subclass loop ends, e.g. when mGameTime reaches 0.
        yield return StartCoroutine(GameUpdate());
        
        isForceStop = false;
        OnGameEnd();

        while (!mGameUIControl.IsGameEnd)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return StartCoroutine(GameFixUpdate());
        mIsGamePlaying = false;

        OnGameEndDelay();
        mCurGameType = GameType.None;
    }

    protected virtual IEnumerator GameUpdate()
    {
        yield return null;
    }

    protected virtual IEnumerator GameFixUpdate()
    {
        yield return null;
    }

    protected void StartGame(GameType curtype)
    {
        if (curtype == mGameType)
        {
            // Started by name; CloseGame's StopAllCoroutines also stops it.
            StartCoroutine("PlayGame");
            mGameUIControl.initGameUI(curtype);
        }

    }

    protected void CloseGame(GameType curtype)
    {
        if (curtype == mGameType)
        {
            // Zeroing the time and restoring timeScale lets a frozen round end. StopAllCoroutines
            // cancels PlayGame, so StopGame runs the ending steps without waiting for the UI.
            mGameTime = 0f;
            if (isPause)
            {
                isPause = false;
            }
            
            Time.timeScale = 1;
            StopAllCoroutines();
            mGameUIControl.StopAllCoroutines();
            isForceStop = true;
            GameMainController.Guide.Hide();
            StartCoroutine(StopGame());
        }
    }

    private IEnumerator StopGame()
    {
        // Same ending as PlayGame, but without waiting for mGameUIControl.IsGameEnd.
        OnGameEnd();
        yield return StartCoroutine(GameFixUpdate());
        mIsGamePlaying = false;
        OnGameEndDelay();
        mCurGameType = GameType.None;
    }

    protected void PlayGameObjectAnim(Animation anim, string clipname, WrapMode mode = WrapMode.Once)
    {
        // Sets the wrap mode on the clip's state before playing it.
        anim[clipname].wrapMode = mode;
        anim.Play(clipname);
    }


    protected virtual void AddScore(int addnum)
    {
        CCSound.Play("8.15");
        // Each call plays the score sound and updates the UI with the running total, which
        // OnGameStart resets to 0.
        mScoreNum += addnum;
        mGameUIControl.SetScoreNum(mScoreNum);
    }
    
    
    
    
    
    
    
    /// <summary>
    /// Only scores 1 to 3 have a tip prefab; any other score adds nothing.
    /// </summary>
    protected virtual void CreateTips(Vector3 pos, GameObject parent, int score=1)
    {
        GameObject Tips = null;
        if (score == 1)
        {
            Tips = CCTool.AddChild(parent, Resources.Load("tips_get1") as GameObject);            
        }
        else if(score==2)
        {
            Tips = CCTool.AddChild(parent, Resources.Load("tips_get2") as GameObject);            
        }
        else if (score == 3)
        {
            Tips = CCTool.AddChild(parent, Resources.Load("tips_get3") as GameObject);            
        }

        if (Tips == null)
            return;

        
        Tips.transform.position =pos;
        // Tracked so OnGameEnd can destroy tips still on screen.
        TipsList.Add(Tips);
    }

}
