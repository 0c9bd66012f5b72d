/*
 * Runs the cookie-catching minigame on top of HomeGameControl's play sequence. OnGameStart
 * measures the screen edges at the character's depth, hands them to a CookiesFactory, and gives
 * the character a kinematic Rigidbody and a head BoxCollider. GameUpdate then counts down 30
 * seconds, moves the character while a finger is down and spawns cookies at a fixed frame
 * interval. A cookie touching the head calls OnCatchCallback, which shows a score tip and adds the
 * score. Finger signals set moveDir, which GameUpdate reads; GameFixUpdate walks the character
 * back to its start x, and OnGameEnd undoes the collider and Rigidbody changes.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
using System.Collections;
using strange.extensions.signal.impl;
using TabTale;
using TabTale.Zenmenia;

public class CatchCookiesGameControl : HomeGameControl
{
    //catch cookies
    
    private CCAnimationData mLeftMoveAnim;
    private CCAnimationData mLeftStandAnim;
    private CCAnimationData mRightMoveAnim;
    private CCAnimationData mRightStandAnim;
    private CCAnimationData mStandByAnim;
    /// <summary>
    /// This counts frames left before the next spawn. CreateCookie sets it to 50 after each cookie,
    /// so one cookie spawns every 51 unpaused GameUpdate frames.
    /// </summary>
    private int mCreateCookiesinterval = 0;  
    private float screenLeft = 0f;
    private float screenRight = 0f;
    private float screenTop = 0f;
    private float screenBottom = 0f;
    private CookiesFactory mCookiesFactory;
    private Vector3 POS_Leftbottom;
    private Vector3 POS_RightTop;
    private float movespeed = 1.0f;
    private GameObject cookiesParent;
    private Rigidbody mRigidbody;
    private int moveDir = 0;

    [Inject]
    public DownEventSignal mDownEventSignal { get; set; }


    [Inject]
    public UpEventSignal mUpEventSignal { get; set; }

    private float recordBooStartPosX = 0f;
    private GameObject headBoneObject;
    private BoxCollider headBoxcollider;
    private CapsuleCollider bodyCollider;
    private GameObject tipsPanel;
    
    private Camera mUICamera;

    protected override void Start()
    {
        base.Start();
        
        mLeftMoveAnim = new CCAnimationData(("pick_cookies_left_move"), string.Empty, WrapMode.Loop);
        mLeftStandAnim = new CCAnimationData(("pick_cookies_left_standby"), string.Empty, WrapMode.Loop);
        mRightMoveAnim = new CCAnimationData(("pick_cookies_right_move"), string.Empty, WrapMode.Loop);
        mRightStandAnim = new CCAnimationData(("pick_cookies_right_standby"), string.Empty, WrapMode.Loop);
        mStandByAnim = new CCAnimationData(("standby2"), string.Empty, WrapMode.Loop);
        mCookiesFactory = new CookiesFactory();
        mCookiesFactory.initData();
        moveDir = 0;
        recordBooStartPosX = mAnimCtrl.transform.position.x;
        headBoneObject = GameObject.FindWithTag("Head_Bone");
        bodyCollider = mAnimCtrl.gameObject.GetComponent<CapsuleCollider>();
        tipsPanel = GameMainController.Canvas_UI.transform.FindChild("panel_GameItem").gameObject;

        mUICamera = GameMainController.UICamera;
        // Whether the two-sided touch guide still needs showing comes from the saved record;
        // StopGUide clears it.
        EnableGuide = GameMainController.Record.GetGuideEnale("Guide_Park_catchCookie");
        mGuide = GameMainController.Guide;

    }

    private CCGuideManager mGuide;
    
    protected override void setGameTime()
    {
        base.setGameTime();
        // Both are set to 30 so the UI progress in GameUpdate runs from 1 down to 0.
        mGameTime = 30;
        mTotalTime = 30;
        // A fresh parent for this round's cookies; OnGameEnd destroys it along with every cookie
        // still falling.
        cookiesParent = new GameObject("cookiePanel");
        cookiesParent.transform.parent = GameMainController.Scene_3D.transform;

    }
    

    private void initScreenSize(float pointDepth)
    {
        float width = Screen.width;
        float height = Screen.height;
        // Only the z of this projection is kept, so the screen corners below are unprojected onto
        // the plane at pointDepth.
        Vector3 v1 = Camera.main.WorldToScreenPoint(new Vector3(0f, 0f, pointDepth));
        Vector3 vLeftBottom = new Vector3(0, 0, v1.z);
        Vector3 vRightTop = new Vector3(width, height, v1.z);
        POS_Leftbottom = Camera.main.ScreenToWorldPoint(vLeftBottom);
        POS_RightTop = Camera.main.ScreenToWorldPoint(vRightTop);
        // The side edges are widened by 0.2 on each side. The same values bound cookie spawning
        // and are passed to the movement clamp.
        screenLeft = POS_Leftbottom.x - 0.2f;
        screenRight = POS_RightTop.x + 0.2f;
        screenTop = POS_RightTop.y;
        screenBottom = POS_Leftbottom.y;
        mCookiesFactory.SetScreenInfo(screenLeft, screenRight, screenTop, screenBottom, pointDepth);
    }

    protected override void OnGameStart()
    {
        base.OnGameStart();
        // Edges are measured 0.3 in front of the character, the depth the factory spawns cookies
        // at.
        float pointDepth = (mAnimCtrl.transform.position + mAnimCtrl.transform.forward * 0.3f).z;
        initScreenSize(pointDepth);
        mRigidbody = mAnimCtrl.gameObject.GetComponent<Rigidbody>();
        if (mRigidbody == null)
        {
            mRigidbody = mAnimCtrl.gameObject.AddComponent<Rigidbody>();
        }
        // Kinematic keeps physics from moving the character; GameUpdate moves it by setting its
        // position directly.
        mRigidbody.isKinematic = true;
        mAnimCtrl.PlayAnimation(mStandByAnim);
        bodyCollider.enabled = false;
        headBoxcollider = headBoneObject.AddComponent<BoxCollider>();
        headBoxcollider.center = new Vector3(-0.13f, 0.09f, 0);
        headBoxcollider.size = new Vector3(0.25f, 0.21f, 0.2f);
        mDownEventSignal.AddListener(ProcessDownGesture);
        mUpEventSignal.AddListener(ProcessUpGesture);
        // The finger count starts at zero, so ProcessUpGesture only stops movement once every
        // finger pressed this round is lifted.
        touchDownCount = 0;
    }

    void resetCollider()
    {
        if (bodyCollider != null)
        {
            bodyCollider.enabled = true;
        }
        if (headBoxcollider != null)
        {
            Destroy(headBoxcollider);
            headBoxcollider = null;
        }
    }



    private bool EnableGuide = false;

    private bool InGuide = false;


    protected override IEnumerator GameUpdate()
    {


        if (EnableGuide)
        {
            mGuide.ShowTouchAnimation();
            InGuide = true;
        }
        
        while (mGameTime > 0)
        {
            Debug.DrawLine(POS_Leftbottom, POS_RightTop, Color.red);
            
            // Time.deltaTime is 0 while a popup sets Time.timeScale to 0, so the countdown pauses.
            // CreateCookie checks isPause separately because it counts frames, not time.
            mGameTime -= Time.deltaTime;
            mGameUIControl.SetTimeProgress(mGameTime / mTotalTime);

            if (moveDir != 0)
            {
                // At movespeed 1, holding for one second moves the character one world unit. The
                // result passes through Mathf.Clamp with the edges from initScreenSize.
                float posx = mAnimCtrl.transform.position.x + moveDir * Time.deltaTime * movespeed;
                posx = Mathf.Clamp(posx, screenRight, screenLeft);
                mAnimCtrl.transform.position = new Vector3(posx, mAnimCtrl.transform.position.y,
                    mAnimCtrl.transform.position.z);
            }

            CreateCookie();
            yield return new WaitForEndOfFrame();
        }

    }

    protected override IEnumerator GameFixUpdate()
    {
        if (mNeedCameraAnim)
        {
            LeanTween.move(Camera.main.gameObject, RecordCameraPos, 1);
            LeanTween.rotate(Camera.main.gameObject, RecordCameraRotate, 1);
        }

        //status recover
        float curbooPosX = mAnimCtrl.transform.position.x;
        // The direction and animation for the walk back depend on which side of the start x the
        // character ended on.
        if (curbooPosX > recordBooStartPosX)
        {
            moveDir = -1;
            mAnimCtrl.PlayAnimation(mRightMoveAnim);
        }
        else if (curbooPosX < recordBooStartPosX)
        {
            moveDir = 1;
            mAnimCtrl.PlayAnimation(mLeftMoveAnim);
        }
        while (curbooPosX != recordBooStartPosX)
        {
            
            // Mathf.Max or Mathf.Min stops the step exactly at the start x, so the inequality loop
            // ends. For example, with start 0, position 0.05 and a step of -0.1, the position
            // becomes 0.
            float temp = curbooPosX + moveDir * Time.deltaTime * movespeed;
            if (moveDir == -1)
            {
               curbooPosX = Mathf.Max(recordBooStartPosX, temp);
            }
            else if (moveDir == 1)
            {
               curbooPosX = Mathf.Min(recordBooStartPosX, temp);
            }
            mAnimCtrl.transform.position = new Vector3(curbooPosX, mAnimCtrl.transform.position.y, mAnimCtrl.transform.position.z);
            yield return new WaitForEndOfFrame();
        }
        moveDir = 0;
    }

    protected override void OnGameEnd()
    {
        resetCollider();
        
        Destroy(cookiesParent);

        if (EnableGuide)
        {
            InGuide = false;
        }
        
        cookiesParent = null;
        if (mRigidbody != null)
        {
            Destroy(mRigidbody);
            mRigidbody = null;
        }
        bodyCollider.enabled = true;
        if (headBoxcollider != null)
        {
            Destroy(headBoxcollider);
            headBoxcollider = null;
        }
        moveDir = 0;
        mAnimCtrl.PlayAnimation(mStandByAnim);
        mDownEventSignal.RemoveListener(ProcessDownGesture);
        mUpEventSignal.RemoveListener(ProcessUpGesture);
        base.OnGameEnd();
    }

    /// <summary>
    /// This also drops the gesture listeners and restores the body collider, so a teardown during a
    /// round leaves the character as OnGameEnd would.
    /// </summary>
    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        mDownEventSignal.RemoveListener(ProcessDownGesture);
        mUpEventSignal.RemoveListener(ProcessUpGesture);
        resetCollider();
    }

    private int touchDownCount = 0;
    void ProcessDownGesture(FingerDownEvent pFingerDownEvent)
    {
        // Touches on UI, outside the Using scene state, or outside a running round are ignored.
        if (m_MainControl.IsUGUITouched)
        {
            return;
        }
        if (GameMainController.SceneStaus != SceneStatus.Using)
        {
            return;
        }

        if (!mIsGamePlaying)
        {
            return;
        }

        // Each accepted touch raises the count, and the latest touch sets the direction: the right
        // half of the screen gives moveDir -1 and the left half gives 1.
        touchDownCount++;
        int width = Screen.width;
        float x = pFingerDownEvent.Position.x;
        if (x > width / 2f)
        {
            moveDir = -1;
            mAnimCtrl.PlayAnimation(mRightMoveAnim);
            guide_left = true;
        }
        else
        {
            moveDir = 1;
            mAnimCtrl.PlayAnimation(mLeftMoveAnim);
            guide_right = true;
        }

        // Touching the right half sets guide_left and the left half sets guide_right. Once both
        // halves have been touched, the guide ends.
        if (guide_left && guide_right)
        {
            StopGUide();
        }
    }

    private bool guide_left = false;
    private bool guide_right = false;

    private void StopGUide()
    {
        mGuide.HideTouchAnimation();
        EnableGuide = false;
        InGuide = false;
        // Start reads this saved flag, so later rounds skip the guide.
        GameMainController.Record.SetGuideEnable("Guide_Park_catchCookie", false);
    }

    void ProcessUpGesture(FingerUpEvent pFingerUpEvent)
    {
        if (m_MainControl.IsUGUITouched)
        {
            return;
        }
        if (GameMainController.SceneStaus != SceneStatus.Using)
        {
            return;
        }

        if (!mIsGamePlaying)
        {
            return;
        }

        // The count never goes below zero, so an up without a matching down leaves it at 0.
        if (touchDownCount > 0)
        {
            touchDownCount--;
        }
        else
        {
            touchDownCount = 0;
        }

        // While other fingers are still down, the character keeps moving in the current direction.
        if (touchDownCount != 0)
        {
            return;
        }
        if (moveDir == -1)
        {
            mAnimCtrl.PlayAnimation(mRightStandAnim);
        }
        else if (moveDir == 1)
        {
            mAnimCtrl.PlayAnimation(mLeftStandAnim);
        }
        moveDir = 0;
        
    }

    protected override void OnGameEndDelay()
    {
        base.OnGameEndDelay();
    }

    void CreateCookie()
    {
        if(isPause)
            return;
        
        if (mCreateCookiesinterval > 0)
        {
            mCreateCookiesinterval -- ;
            return;
        }
        
        Cookies cookie = mCookiesFactory.CreateCookie(cookiesParent);
        // Catches go to OnCatchCallback; a cookie that falls past the bottom is destroyed without
        // a call.
        cookie.OnTriggerCallBack = OnCatchCallback;
        mCreateCookiesinterval = 50;

    }

    private void OnCatchCallback(GameObject go, int score)
    {
        // The cookie's world position is projected to the screen and back through the UI camera,
        // so the tip appears over it on the canvas.
        Vector3 v3 = Camera.main.WorldToScreenPoint(go.transform.position);
        v3 = mUICamera.ScreenToWorldPoint(v3);
        CreateTips(v3, tipsPanel, score);
        AddScore(score);
    }
}
