/*
 * Runs a three-lane race scene in which the main character moves forward along z against two AI
 * runners, changing lanes and jumping on swipe or keyboard input. PlayInit prepares the character,
 * its shadow and materials, the camera rig and the AI racers. PlayStart waits for the scene to
 * reach play status and runs the opening camera animation, and the ready UI's hide callback then
 * calls startGame to enter the Race state. While racing, Update bends the track, reads input,
 * updates rank and moves the character each frame, and LateUpdate makes the sky and camera follow.
 * Obstacle trigger events slow the runner, count bones, open guide steps or start the finish
 * sequence, which tweens speed to zero, plays the result animation and shows the award UI. PlayEnd
 * restores the materials and collider radius changed at start.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale.Zenmenia;


public class RaceSceneManager : CCSceneBase
{
    #region private data
    /// <summary>
    /// Yaw in degrees applied for a change to the right; changes to the left use -60, and
    /// SetBooTransform eases either value back to zero.
    /// </summary>
    private const float mChangeLineRot = 60.0f;
    /// <summary>
    /// The run animation plays at rate 1 at this speed, because UpdateSpeed divides by it;
    /// UpdateTrack also bends the track only at or above it.
    /// </summary>
    public const float Normal_Speed = 70f;
    /// <summary>
    /// Initial value of mMaxSpeed, the top value that setSpeed eases mCurSpeed toward.
    /// </summary>
    public const float Max_Speed = 80f;
    /// <summary>
    /// Added to the current local y when a jump starts, giving the peak of the up tween.
    /// </summary>
    public const float JUMP_HEIGHT = 6;

    /// <summary>
    /// Number of AI racers created; GetRank reads indices 0 and 1 directly, so the rank logic
    /// relies on exactly two.
    /// </summary>
    private const int RoleNum = 2;
    private const int BoneUnit_Win = 30; //骨头的奖励单位
    private const int BoneUnit_Lost = 50; //骨头的奖励单位
    private const float Min_Speed = 0f;
    private const float Init_Speed = 10f;
    private const int CurveNum = 4;
    private const float CurveAngle = 1f;
    /// <summary>
    /// Guide-step flags, set by the guide obstacle triggers and cleared when the matching swipe
    /// (or, for the title step, the close callback) arrives; mIsLimitSpeed stays true while one is
    /// pending.
    /// </summary>
    private bool isGuideLeft = false;
    private bool isGuideRight = false;
    private bool isGuideUp = false;
    private bool isGuideTitle = false;
    private RaceSceneTrackControl mRaceControl;
    /// <summary>
    /// Lateral distance between lane centres: left lane x = -9, centre 0, right +9. Also used for
    /// AI spawn x and for the lane probes in getChangeLineType.
    /// </summary>
    private float TrackWidth = 9f;
    /// <summary>
    /// Intermediate speed target: setSpeed eases it toward mMaxSpeed and eases mRealSpeed toward
    /// it, so setting it to zero gives a gradual slowdown and recovery rather than a jump.
    /// </summary>
    private float mCurSpeed = Init_Speed;
    private float mMaxSpeed = Max_Speed;
    /// <summary>
    /// Selects which per-frame work Update does; stays Ready until startGame sets Race, and becomes
    /// End when the finish line is hit or F is pressed.
    /// </summary>
    private RaceProgress mCurRaceProgress = RaceProgress.Ready;
    /// <summary>
    /// Allows one lane change or jump per drag: cleared on the first accepted move and set again
    /// when the drag finishes.
    /// </summary>
    private bool mIsCanDarg = true;
    private RaceSceneUIControl mUIManager;
    private CCCharacterAnimation mAnimCtrl;
    private Transform m_MainCamera;
    private bool mIsJump = false;
    private bool mIsSlowDown = false;
    /// <summary>
    /// While true, setSpeed leaves both speeds alone, so guide steps, falls and the finish sequence
    /// control speed themselves.
    /// </summary>
    private bool mIsLimitSpeed = false;
    /// <summary>
    /// Starts at 1, so a first-frame rank of 1 does not trigger a UI update; showFinishAnim reads
    /// the last value to choose the win or lose result.
    /// </summary>
    private int mLastRankNum = 1; //最后节目播放时的名次
    private GameObject mSky;
    private Transform mCharacterRootTrans;
    /// <summary>
    /// Target lane; SetBooTransform moves x toward its centre every frame, and ChangeLine is the
    /// only code that changes it.
    /// </summary>
    private TrackType mCurTrackType;
    /// <summary>
    /// Yaw smoothing in two stages: the root value eases toward zero and the applied value eases
    /// toward the root value, so a lane change turns the character and then straightens it
    /// smoothly.
    /// </summary>
    private float mCurCharacterRootTransEulY;
    private float mCurCharacterTransEulY;
    private float mRecordCharacterPosX;
    /// <summary>
    /// Camera rig: while mShowCameraAnim is true the parent is moved to the character, Dummy001
    /// gives the camera position and Dummy002 the look-at target.
    /// </summary>
    private GameObject cameraAnimParent;
    private GameObject cameraAnimPos;
    private GameObject cameraAnimTarget;
    private bool mShowCameraAnim = false;
    private Rigidbody bodyRigidbody;
    private BooAnimType mCurBooAnimType = BooAnimType.Idle;
    private GameAIPlayerController[] mAIPlayers;
    #endregion

    private JumpType curJumpType = JumpType.None;
    /// <summary>
    /// Speed in units per second actually added to z each frame; the animation rate, the track
    /// bending and AI contact all read it.
    /// </summary>
    private float mRealSpeed = 0;
    private float mIncreaseSpeed = 0;
    /// <summary>
    /// Read from the track control in PlayStart; used to turn distance into a progress fraction.
    /// </summary>
    private float mTrackLength = 0;
    /// <summary>
    /// Integer count derived from mTrackLength in PlayStart; GetRank uses it as the upper clamp for
    /// the track index.
    /// </summary>
    private int mTrackNeedNum = 0;

    [SerializeField]
    private GameObject mAIPlayerPrefabs;
    [SerializeField]
    private Material mRaceShadow;


    private Shader racesceneBooShader = null;
    /// <summary>
    /// The fur material found in InitRaceShader, kept so ClearShaderInfo can zero its offset.
    /// </summary>
    private Material booMaterial = null;
    private int mCurPuppyOrder = 0;
    private int mRecorCameraCull;
    /// <summary>
    /// Height produced by the jump tweens through JumpYChange; SetBooTransform applies it while a
    /// jump runs.
    /// </summary>
    private float mFontPosY;
    /// <summary>
    /// Surface height of the bridge hit by the last isOnBridge probe.
    /// </summary>
    private float mColloderPosY;
    private bool mIsPause = false;
    /// <summary>
    /// Camera-to-character z gap captured in startGame, which LateUpdate then keeps constant.
    /// </summary>
    private float mCameraDistanceBoo = 0;
    /// <summary>
    /// Bones collected this race, shown live in the UI and passed to the award UI.
    /// </summary>
    private int BoneNum = 0;
    /// <summary>
    /// Grows only during the Race state; truncated to whole seconds when passed to the award UI.
    /// </summary>
    private float mGameTime = 0;
    /// <summary>
    /// Original capsule radius, restored in PlayEnd after the race shrinks it.
    /// </summary>
    private float mRecordColliderRadius = 0;
    /// <summary>
    /// Copy of the shadow's original material, put back by ClearShaderInfo.
    /// </summary>
    private Material mShadowMaterial = null;
    /// <summary>
    /// Original material arrays per renderer, replaced by curved-shader copies in InitRaceShader
    /// and restored in ClearShaderInfo.
    /// </summary>
    private Dictionary<Renderer, Material[]> booMaterialsRecord = null;


    /// <summary>
    /// Seconds left until UpdateTrack flips the bend direction.
    /// </summary>
    private float changeDirInl = 0f; //距下一次方向变化时间
    private float lastDir = 0f;//上一次方向变化

    /// <summary>
    /// Back-button state: OnBackButtonPress uses these to choose between opening the pause UI and
    /// closing the award panel.
    /// </summary>
    private bool isPauseShow = false;
    private bool isFinishPanelShow = false;

    #region injection属性
    /// <summary>
    /// Signals are connected in AddListeners and disconnected in RemoveListeners.
    /// </summary>
    [Inject]
    public DragGestureSignal dragGestureSignal { get; set; }

    [Inject]
    public DownEventSignal mDownEventSignal { get; set; }

    [Inject]
    public CCPopupViewOpenSignal popupOpenSignal { get; set; }

    [Inject]
    public GamePaueseSignal gamePauseSignal { get; set; }

    [Inject]
    public GameResumeSignal gameResumeSinal { get; set; }
    #endregion

    /// <summary>
    /// Sets up the character, shadow, animation, scene references, rigidbody, collider, camera rig,
    /// AI racers and shaders; mCharacterRootTrans must be set before InitRaceShader runs.
    /// </summary>
    protected override void PlayInit()
    {
        base.PlayInit();
        booMaterialsRecord = new Dictionary<Renderer, Material[]>();
        //角色初始化
        var shadow = m_CharacterManager.MainCharacter.Shadow;
        shadow.SetFollowRootTrans(m_CharacterManager.MainCharacter.Bone.MainBone.transform);
        shadow.followY = false;
        // Shadow and character are both scaled up by 10, and the camera rig below uses the same
        // factor so the animated camera path matches.
        shadow.gameObject.transform.localScale *= 10;
        m_CharacterManager.MainCharacter.transform.localScale = (Vector3.one * 10);
        // A copy of the original shadow material is saved before mRaceShadow replaces it, so
        // ClearShaderInfo can put it back.
        mShadowMaterial = UnityEngine.Object.Instantiate(shadow.gameObject.GetComponent<Renderer>().material);
        // mRaceShadow takes the current offset and joins the update list, so the shadow bends
        // together with the track.
        mRaceShadow.SetVector("_QOffset", m_GameData.OfferSet);
        shadow.gameObject.GetComponent<Renderer>().material = mRaceShadow;
        m_GameData.needChangeWithTimeList.Add(mRaceShadow);
        mAnimCtrl = m_CharacterManager.MainCharacter.Animation;
        mAnimCtrl.SetAnimationData(new HomeplayAnimationData());
        // Automatic animation switching is off so this scene chooses every clip; the finish
        // sequence and PlayEnd turn it back on.
        mAnimCtrl.SetAutoSwithEnable(false);
        mAnimCtrl.PlayAnimation(m_GameData.RaceIdleAnim);
        mCurBooAnimType = BooAnimType.Idle;
        m_MainCamera = Camera.main.transform;
        mUIManager = GameObject.Find("Canvas_UI").GetComponent<RaceSceneUIControl>();
        mRaceControl = GameObject.FindGameObjectWithTag("Track").GetComponent<RaceSceneTrackControl>();
        mSky = GameObject.Find("race_sky_1");

        mCharacterRootTrans = m_CharacterManager.MainCharacter.transform;
        // A kinematic, gravity-free Rigidbody lets the character take part in Unity trigger events
        // while its position stays driven by script; showFinishAnim destroys it.
        bodyRigidbody = mCharacterRootTrans.gameObject.AddComponent<Rigidbody>();
        if (bodyRigidbody != null)
        {
            bodyRigidbody.isKinematic = true;
            bodyRigidbody.useGravity = false;
        }
       
        mCurTrackType = TrackType.CenterTrack;

        // The capsule radius is reduced to 0.2 for the race and the original value is restored in
        // PlayEnd.
        mRecordColliderRadius = mAnimCtrl.gameObject.GetComponent<CapsuleCollider>().radius;
        mAnimCtrl.gameObject.GetComponent<CapsuleCollider>().radius = 0.2f;

        cameraAnimParent = GameObject.Find("game@camera");
        cameraAnimPos = cameraAnimParent.transform.FindChild("Dummy001").gameObject;
        cameraAnimTarget = cameraAnimParent.transform.FindChild("Dummy002").gameObject;
        cameraAnimParent.transform.localScale = Vector3.one * 10;

        // The coroutine runs synchronously up to its first yield, and all spawning happens before
        // it, so mAIPlayers is filled when PlayInit returns.
        StartCoroutine(CreateAiPlayer());

        InitRaceShader();
    }

    /// <summary>
    /// Renderers whose shader has the fur name keep their material and only get the offset; every
    /// other renderer gets new Custom/Curved copies that carry over the main texture and any
    /// _Discolor colour, and its original array is stored for restore. Each material touched is
    /// added to needChangeWithTimeList so UpdateValueCallBack can bend it.
    /// </summary>
    private void InitRaceShader()
    {
        Renderer[] characterRender = mCharacterRootTrans.GetComponentsInChildren<Renderer>();
        Shader curredShader = Shader.Find("Custom/Curved");
        foreach (var item in characterRender)
        {
            if (item.material.shader.name.Equals("FurFX/Mobile/FurFX Advanced 20 Layer_offfset"))
            {
                item.material.SetVector("_QOffset", m_GameData.OfferSet);
                booMaterial = item.material;
                m_GameData.needChangeWithTimeList.Add(item.material);
            }
            else
            {
                Material[] tempMaterial = new Material[item.materials.Length];
                for (int i = 0; i < item.materials.Length; i++)
                {
                    Material copyMaterial = new Material(curredShader);
                    copyMaterial.mainTexture = item.materials[i].mainTexture;
                    copyMaterial.SetFloat("_Brightness", 2.15f);
                    copyMaterial.SetVector("_QOffset", m_GameData.OfferSet);
                    if (item.materials[i].HasProperty("_Discolor"))
                    {
                        copyMaterial.SetColor("_Discolor", item.materials[i].GetColor("_Discolor"));
                    }
                    tempMaterial[i] = copyMaterial;
                    m_GameData.needChangeWithTimeList.Add(copyMaterial);
                }
                // The originals are recorded before the array is swapped, because once
                // item.materials is assigned the old array is no longer held by the renderer.
                booMaterialsRecord.Add(item, item.materials);
                item.materials = tempMaterial;
            }
        }
    }

    /// <summary>
    /// Undoes InitRaceShader: zeroes the fur offset, restores each recorded array, skipping
    /// renderers already destroyed (Unity's null check), and puts the original shadow material
    /// back.
    /// </summary>
    private void ClearShaderInfo()
    {
        booMaterial.SetVector("_QOffset", Vector4.zero);
        foreach (var item in booMaterialsRecord.Keys)
        {
            if (item != null)
            {
                item.materials = booMaterialsRecord[item];
            }
        }
        m_CharacterManager.MainCharacter.Shadow.gameObject.GetComponent<Renderer>().material = mShadowMaterial;
    }

    /// <summary>
    /// Unity calls this with false when the app returns to the foreground; the pause UI is then
    /// shown only during the Race state and outside guide mode.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (mCurRaceProgress != RaceProgress.Race||m_GameData.mNeedGuide)
            return;

        if (!paused)
        {
            isPauseShow = true;
            mUIManager.ShowPauseUI();
        }
    }


    protected override void PlayStart()
    {
        base.PlayStart();
        // Integer division, for example a length of 2210 gives 2210 / 442 = 5.
        mTrackLength = mRaceControl.mTrackLength;
        mTrackNeedNum = ((int)mTrackLength / 442);
        // The opening animation waits for play status itself, so it can be started here.
        StartCoroutine(ShowReadyAnim());
    }

    /// <summary>
    /// Restores animation switching, materials and collider radius before the base teardown runs.
    /// </summary>
    protected override void PlayEnd()
    {
        mAnimCtrl.SetAutoSwithEnable(true);
        ClearShaderInfo();
        mAnimCtrl.gameObject.GetComponent<CapsuleCollider>().radius = mRecordColliderRadius;
        base.PlayEnd();
    }

    #region AI Player相关逻辑
    /// <summary>
    /// Each AI racer gets a root object with its controller and Rigidbody, a character model loaded
    /// from Resources, a shadow and a random speed. For i = 0, x = 9 * (2*0 - 1) = -9 (left lane,
    /// "tallenor"); for i = 1, x = +9 (right lane, "molly").
    /// </summary>
    protected IEnumerator CreateAiPlayer()
    {
        mAIPlayers = new GameAIPlayerController[RoleNum];
        for (int i = 0; i < RoleNum; i++)
        {
            float pX = TrackWidth * (2 * i - 1);
            GameObject pRootObj = new GameObject("AI_Character_Root_" + i);
            GameAIPlayerController pAIController = pRootObj.AddComponent<GameAIPlayerController>();

            string aiplayername = i == 0 ? "tallenor" : "molly";
            GameObject roleTemp = CCTool.AddChild(pRootObj, Resources.Load(aiplayername) as GameObject);
            roleTemp.transform.parent = pRootObj.transform;
            roleTemp.transform.position = new Vector3(pX, 0, 0);
            roleTemp.transform.localScale = Vector3.one * 100f;
            // A trigger collider makes contact report through onTriggerPuppy instead of pushing
            // physically.
            roleTemp.GetComponent<Collider>().isTrigger = true;

            Rigidbody pRoleRigidbody = pRootObj.AddComponent<Rigidbody>();
            pRoleRigidbody.useGravity = false;
            mAIPlayers[i] = pAIController;
            // Each AI reports contact with the player to OnPuppyTriggerAI.
            mAIPlayers[i].onTriggerPuppy += OnPuppyTriggerAI;

            //shadow
            GameObject shodow = CCTool.AddChild(pRootObj, Resources.Load("CharacterShadow") as GameObject);
            GameShadow roleshdow = shodow.GetComponent<GameShadow>();
            roleshdow.SetFollowRootTrans(roleTemp.transform);
            roleshdow.followY = false;
            // The AI shadow uses the shared mRaceShadow material, so it bends with the track.
            roleshdow.RootOffset = Vector3.zero;
            shodow.transform.localScale = shodow.transform.localScale * 5;
            roleshdow.gameObject.GetComponent<Renderer>().material = mRaceShadow;

            roleTemp.tag = "AIPlayer";
            // Each AI gets a random value between 68 and 74, around Normal_Speed of 70 and below
            // the player's Max_Speed of 80.
            pAIController.init(roleTemp, UnityEngine.Random.Range(68f, 74f));
            pAIController.initDress(m_GameData.OfferSet);
        }
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Ignored unless the player is running. If the AI is further along z, the player stops dead
    /// (both speeds set to zero, then setSpeed lets them recover); otherwise the AI is told the
    /// player's current speed.
    /// </summary>
    private void OnPuppyTriggerAI(GameAIPlayerController pAI)
    {
        if (mCurBooAnimType != BooAnimType.Run)
            return;
        if (pAI.transform.localPosition.z > mCharacterRootTrans.localPosition.z)
        {
            mCurSpeed = 0;
            mRealSpeed = 0;
        }
        else
        {
            pAI.AITriggerPuppy(mRealSpeed);
        }
    }
    #endregion

    #region UP相关逻辑
    /// <summary>
    /// A timeScale of zero stops all Time.deltaTime-driven movement and scaled waits, and mIsPause
    /// also makes LateUpdate and drag handling return early.
    /// </summary>
    protected void PauseGame()
    {
        this.mIsPause = true;
        Time.timeScale = 0;
    }

    /// <summary>
    /// Closes the ready UI before pausing, so a popup opened during the countdown does not leave it
    /// showing.
    /// </summary>
    protected void PopupOpen()
    {
        mUIManager.CloseReady();
        PauseGame();
    }

    protected void ResumeGame()
    {
        this.mIsPause = false;
        Time.timeScale = 1;
    }

    /// <summary>
    /// UI buttons and the back button are only handled during the race and after it ends.
    /// </summary>
    protected bool AllowUITouch
    {
        get
        {
            return mCurRaceProgress == RaceProgress.Race || mCurRaceProgress == RaceProgress.End;
        }
    }
    #endregion


    #region Race全局逻辑
    /// <summary>
    /// Race order per frame: bend the track, read keys, update rank, then move the character. In
    /// End the character keeps moving, so the finish tween can slow it to a stop, and in Pause the
    /// time scale is forced to zero every frame.
    /// </summary>
    protected void Update()
    {
        switch (mCurRaceProgress)
        {
            case RaceProgress.Ready:
                break;
            case RaceProgress.Race:
                UpdateTrack();
                InputUpdate();
                UpdateRank();
                SetBooTransform();
                mGameTime += Time.deltaTime;
                break;
            case RaceProgress.End:
                SetBooTransform();
                break;
            case RaceProgress.Pause:
                Time.timeScale = 0;
                break;
        }

        // During the begin and end camera animations, the rig follows the character and the main
        // camera copies the animated position and target.
        if (mShowCameraAnim)
        {
            cameraAnimParent.transform.position = mCharacterRootTrans.position;
            m_MainCamera.position = cameraAnimPos.transform.position;
            m_MainCamera.LookAt(cameraAnimTarget.transform.position);
        }
    }

    /// <summary>
    /// Runs after Update has moved the character. The camera takes two thirds of the character's x
    /// (right lane 9 gives camera x 6) and keeps the z gap from startGame; the sky follows the
    /// character's z.
    /// </summary>
    protected void LateUpdate()
    {
        if (mIsPause)
            return;
        if (mCurRaceProgress == RaceProgress.Race)
        {
            mSky.transform.localPosition = new Vector3(mSky.transform.localPosition.x,
                mSky.transform.localPosition.y, mCharacterRootTrans.localPosition.z);
            m_MainCamera.localPosition = new Vector3(mCharacterRootTrans.localPosition.x * 2.0f / 3.0f,
                m_MainCamera.transform.localPosition.y, mCharacterRootTrans.localPosition.z - mCameraDistanceBoo);
        }
    }

    /// <summary>
    /// GameRaceObstacle.onTriggerPuppy is a static event, so the handler must be removed in
    /// RemoveListeners to stop this scene being called after it ends. The camera mask is saved,
    /// then the Obstacle layer is added so obstacles render.
    /// </summary>
    protected override void AddListeners()
    {
        //手势功能
        mDownEventSignal.AddListener(ProcessDownGesture);
        dragGestureSignal.AddListener(ProcessDragGesture);

        gamePauseSignal.AddListener(PauseGame);
        gameResumeSinal.AddListener(ResumeGame);
        popupOpenSignal.AddListener(PopupOpen);
        GameRaceObstacle.onTriggerPuppy += OnPuppyTriggerObstacle;

        mRecorCameraCull = Camera.main.cullingMask;
        Camera.main.cullingMask |= 1 << LayerMask.NameToLayer("Obstacle");
        base.AddListeners();
    }

    protected override void RemoveListeners()
    {
        mDownEventSignal.RemoveListener(ProcessDownGesture);
        dragGestureSignal.RemoveListener(ProcessDragGesture);

        gamePauseSignal.RemoveListener(PauseGame);
        gameResumeSinal.RemoveListener(ResumeGame);
        popupOpenSignal.RemoveListener(PopupOpen);
        GameRaceObstacle.onTriggerPuppy -= OnPuppyTriggerObstacle;
        base.RemoveListeners();
    }

    /// <summary>
    /// When a popup closes mid-race, the ready UI is shown again.
    /// </summary>
    protected override void OnPopupClosed(string popupkey)
    {
        if (mCurRaceProgress == RaceProgress.Race)
        {
            mUIManager.ShowReadyUI();
        }
        base.OnPopupClosed(popupkey);
    }

    /// <summary>
    /// 角色触发障碍物回调
    /// </summary>
    /// <param name="pObstacleId">障碍物类型</param>
    /// <param name="go">触发的障碍物</param>
    private void OnPuppyTriggerObstacle(GameObstacleId pObstacleId, GameObject go)
    {
        // Bones add to the count and play a pickup effect; handrail and garbage trigger a fall;
        // Finish ends the race; each guide trigger freezes the runner and shows a swipe hint until
        // ProcessDragGesture or ProcessDownGesture clears it.
        switch (pObstacleId)
        {
            case GameObstacleId.Bone:
                // Unity's Destroy waits until the end of the frame, so ShowGetBoneEffect can still
                // read the bone's parent and position when it starts below.
                GameObject.Destroy(go);

                BoneNum++;
                mUIManager.SetCoinNum(BoneNum);
                StartCoroutine(ShowGetBoneEffect(go));
                break;
            case GameObstacleId.handrail:
            case GameObstacleId.Garbage:
                // The fall coroutine handles the slowdown; the obstacle's own animation plays at
                // the same time.
                StartCoroutine(SlowDown());
                go.GetComponent<Animation>().Play();
                CCSound.Play("3.03");
                break;
            case GameObstacleId.Finish:
                CCSound.Play("3.05");
                // The state is set before the coroutine starts so Update stops reading input and
                // rank at once.
                mCurRaceProgress = RaceProgress.End;
                StartCoroutine(showFinishAnim());
                break;
            case GameObstacleId.Guide_left:
                mUIManager.ShowGuid(RaceSceneUIControl.GuideType.Guide_Left);
                isGuideLeft = true;
                mIsLimitSpeed = true;
                // Real speed drops to zero at once and mIsLimitSpeed stops setSpeed from raising
                // it until the guide swipe arrives.
                mRealSpeed = 0;
                break;
            case GameObstacleId.Guide_right:
                mUIManager.ShowGuid(RaceSceneUIControl.GuideType.Guide_Right);
                isGuideRight = true;
                mIsLimitSpeed = true;
                mRealSpeed = 0;
                break;
            case GameObstacleId.Guide_up:
                mUIManager.ShowGuid(RaceSceneUIControl.GuideType.Guide_Up);
                isGuideUp = true;
                mIsLimitSpeed = true;
                mRealSpeed = 0;
                break;
            case GameObstacleId.Guide_finish:
                mUIManager.ShowGuid(RaceSceneUIControl.GuideType.Guide_Title);
                isGuideTitle = true;
                mIsLimitSpeed = true;
                mRealSpeed = 0;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The effect is parented to the bone's parent at the bone's position and removed after 2
    /// seconds of scaled time.
    /// </summary>
    private IEnumerator ShowGetBoneEffect(GameObject go)
    {
        CCSound.Play("3.04");
        GameObject effect = CCTool.AddChild(go.transform.parent.gameObject, Resources.Load("GetBone_effect") as GameObject);
        effect.transform.position = go.transform.position;
        yield return new WaitForSeconds(2);
        GameObject.Destroy(effect);
    }

    /// <summary>
    /// 改变赛道
    /// </summary>
    private void UpdateTrack()
    {
        // Bending only happens while running at or above Normal_Speed, so it pauses during falls,
        // guide stops and the finish.
        if (mCurBooAnimType != BooAnimType.Run || mRealSpeed < Normal_Speed )
            return;



        // The offset x drifts by 0.0008 per second in moveDir's direction and is clamped to
        // ±0.003, so going from 0 to the limit takes 0.003 / 0.0008 = 3.75 seconds.
        float value = m_GameData.OfferSet.x;
        value += Time.deltaTime * 0.0008f * moveDir;
        value = Mathf.Clamp(value, -0.003f, 0.003f);
        UpdateValueCallBack(value);

        // changeDirInl starts at 0, so the first call flips moveDir from 1 to -1 and sets the
        // timer; after that the direction flips every 6 seconds of running.
        if (changeDirInl > 0)
        {
            changeDirInl -= Time.deltaTime;
            return;
        }

        moveDir *= -1;
        changeDirInl = 6;
    }

    /// <summary>
    /// Bend direction, either 1 or -1.
    /// </summary>
    private int moveDir = 1;

    /// <summary>
    /// Writes the new x into the shared offset and pushes the whole vector to every registered
    /// material, including the character copies, the fur and the shared shadow.
    /// </summary>
    private void UpdateValueCallBack(float value)
    {
        m_GameData.OfferSet.x = value;
        foreach (var item in m_GameData.needChangeWithTimeList)
        {
            item.SetVector("_QOffset", m_GameData.OfferSet);
        }
    }


    /// <summary>
    /// Finish sequence: caps speed and tweens mRealSpeed from its current value to 0 over 2
    /// seconds, waits 2 seconds and plays the win or lose clip chosen by the last rank, waits 3
    /// more, then plays the race_camera clip and shows the award UI. Clearing the update list stops
    /// further bending, and removing the popup listener means popups no longer pause the game.
    /// </summary>
    private IEnumerator showFinishAnim()
    {
        mMaxSpeed = 0;
        mCurSpeed = 0;
        mIsLimitSpeed = true;
        mAnimCtrl.SetAutoSwithEnable(true);
        m_GameData.needChangeWithTimeList.Clear();

        popupOpenSignal.RemoveListener(PopupOpen);

        LeanTween.value(gameObject, CollideSpeedDown, mRealSpeed, 0, 2.0f);
        if (mLastRankNum == 1)
        {
            mUIManager.AddFinishEffect();
        }

        Animation cameraAnim = cameraAnimParent.GetComponent<Animation>();
        cameraAnim.Play("race_end");
        mShowCameraAnim = true;
        yield return new WaitForSeconds(2f);
        if (mLastRankNum == 1)
        {
            mAnimCtrl.PlayAnimation(m_GameData.RaceWinAnim);
            CCSound.Play("8.14");
        }
        else
        {
            mAnimCtrl.PlayAnimation(m_GameData.RaceLoseAnim);
        }
        mCurBooAnimType = BooAnimType.Idle;
        yield return new WaitForSeconds(3f);

        cameraAnim.Play("race_camera");

        if (bodyRigidbody != null)
        {
            GameObject.Destroy(bodyRigidbody);
        }
        // Time is truncated to whole seconds, for example 45.8 gives 45.
        mUIManager.ShowGetAwardUI((int)mGameTime, BoneNum, mLastRankNum);
        isFinishPanelShow = true;
    }

    /// <summary>
    /// The tween value is clamped so speed never goes negative.
    /// </summary>
    private void CollideSpeedDown(float value)
    {
        mRealSpeed = Mathf.Max(0, value);
    }

    /// <summary>
    /// Fraction of the track covered along world z, for example z 1105 with start 0 and length 2210
    /// gives 0.5; it is not clamped, so it can go beyond 0 to 1.
    /// </summary>
    private float calculateProgress(Transform boo)
    {
        float booLength = boo.position.z - mRaceControl.StartPos.z;
        return booLength / mTrackLength;
    }
    #endregion
    /// <summary>
    /// 判断角色是否在桥上
    /// </summary>
    /// <returns><c>true</c>, 角色在桥上<c>false</c>, 角色不在桥上 </returns>
    private bool isOnBridge()
    {
        // Casts a vertical line from y 800 down to -800 through the character's x and z on the
        // Obstacle layer. Linecast reports the first hit from the start, so this is the highest
        // obstacle below 800. If that obstacle is a bridge, its surface height is stored in
        // mColloderPosY as a side effect.
        RaycastHit hitInfo;
        Vector3 from = new Vector3(mCharacterRootTrans.position.x, 800f, mCharacterRootTrans.position.z);
        Vector3 to = new Vector3(mCharacterRootTrans.position.x, -800f, mCharacterRootTrans.position.z);
        Debug.DrawLine(from, to, Color.red);
        if (Physics.Linecast(from, to, out hitInfo, 1 << LayerMask.NameToLayer("Obstacle")))
        {
            GameObstacleId pObstacleId = hitInfo.transform.GetComponent<GameRaceObstacle>().mObstacleId;

            if (pObstacleId == GameObstacleId.Bridge)
            {
                mColloderPosY = hitInfo.point.y;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 获取名次
    /// </summary>
    /// <returns>The rank.</returns>
    private int GetRank()
    {
        // Also moves the track pieces. Example: z 1000 gives (1000 - 156) / 442 = 1.9, truncated
        // to 1, then clamped to at most mTrackNeedNum - 2 and passed to ChangeTrackPos every
        // frame.
        float BooPosZ = mCharacterRootTrans.position.z;

        int curTrackNum = (int)((BooPosZ - 156f) / 442f);
        curTrackNum = Mathf.Clamp(curTrackNum, 0, mTrackNeedNum - 2);
        mRaceControl.ChangeTrackPos(curTrackNum);

        float AIPosZ0 = mAIPlayers[0].transform.position.z;
        float AIPosZ1 = mAIPlayers[1].transform.position.z;

        // A tie with the leading AI counts as first; third place only when strictly behind both.
        if (BooPosZ >= Mathf.Max(AIPosZ0, AIPosZ1))
        {
            return 1;
        }
        else if (BooPosZ < Mathf.Min(AIPosZ0, AIPosZ1))
        {
            return 3;
        }
        else
        {
            return 2;
        }
    }

    /// <summary>
    /// 更新名次
    /// </summary>
    private void UpdateRank()
    {
        // The UI is only updated when the rank changes, but the stored rank is always refreshed.
        int rankNum = GetRank();
        if (mLastRankNum != rankNum)
        {
            mUIManager.SetRankNum(rankNum);
        }

        mLastRankNum = rankNum;
    }

    /// <summary>
    /// 设置速度和位置
    /// </summary>
    private void SetBooTransform()
    {
        // Moves z by speed times frame time, eases x toward the lane centre and yaw toward zero,
        // resolves height from the bridge probe and jump tween, then updates speed and progress
        // bars. Each lerp uses t = deltaTime * 10, about 0.17 at 60 fps, closing roughly a sixth
        // of the gap per frame.
        UpdateSpeed(mRealSpeed / Normal_Speed);
        mCharacterRootTrans.localPosition += new Vector3(0, 0, mRealSpeed * Time.deltaTime);
        float posX = mCharacterRootTrans.localPosition.x;
        mCurCharacterRootTransEulY = Mathf.Lerp(mCurCharacterRootTransEulY, 0, Time.deltaTime * 10);
        mCurCharacterTransEulY = Mathf.Lerp(mCurCharacterTransEulY, mCurCharacterRootTransEulY, Time.deltaTime * 10);

        switch (mCurTrackType)
        {
            case TrackType.LeftTrack:
                posX = Mathf.Lerp(posX, -1 * TrackWidth, Time.deltaTime * 10);
                break;
            case TrackType.CenterTrack:
                posX = Mathf.Lerp(posX, 0, Time.deltaTime * 10);
                break;
            case TrackType.RightTrack:
                posX = Mathf.Lerp(posX, TrackWidth, Time.deltaTime * 10);
                break;
            default:
                break;
        }

        float PosY = mCharacterRootTrans.localPosition.y;
        // On a bridge, a rising jump follows the tween; a falling jump follows it only while above
        // the surface, then snaps to the surface, ends the jump and resumes the run clip. Without
        // a jump the character sits on the surface.
        if (isOnBridge())
        {
            if (mIsJump) //跳跃状态下
            {
                if (curJumpType == JumpType.Up || mFontPosY >= mColloderPosY)
                {
                    PosY = mFontPosY;
                }
                else
                {
                    PosY = mColloderPosY;
                    mIsJump = false;
                    mAnimCtrl.PlayAnimation(m_GameData.RaceMoveAnim);
                }
            }
            else//非跳跃状态下
            {
                PosY = mColloderPosY;
            }
        }
        else
        {
            if (mIsJump)
            {
                PosY = mFontPosY;
            }
            else if(PosY>0)
            {
                // Off a bridge and not jumping, any leftover height falls at 50 units per second
                // down to ground level 0.
                PosY -= Time.deltaTime * 50f;
                PosY = Mathf.Max(0, PosY);
            }
        }
        mCharacterRootTrans.localPosition = new Vector3(posX, PosY, mCharacterRootTrans.localPosition.z);
        mCharacterRootTrans.localEulerAngles = new Vector3(0, mCurCharacterTransEulY, 0);
        // Speed is updated after the move, so a change takes effect on the next frame.
        setSpeed();

        // The player's bar uses its lane; both AI bars are always reported as centre lane.
        mUIManager.setProgress(BooProgressType.Me, calculateProgress(mCharacterRootTrans), mCurTrackType);
        for (int i = 0; i < mAIPlayers.Length; i++)
        {
            mUIManager.setProgress(i == 0 ? BooProgressType.LeftType : BooProgressType.RightType, calculateProgress(mAIPlayers[i].transform), TrackType.CenterTrack);
        }
    }

    #region 键盘输入
    /// <summary>
    /// 键盘输入逻辑
    /// </summary>
    private void InputUpdate()
    {
        // Keys are checked in A, D, W, F order and only one acts per frame. Keyboard lane changes
        // skip the bridge check and the one-per-drag rule, and F ends the race at once.
        if (Input.GetKeyDown(KeyCode.A))
        {
            ChangeLine(OperatDir.Left);
        }
        else if (Input.GetKeyDown(KeyCode.D))
        {
            ChangeLine(OperatDir.Right);
        }
        else if (Input.GetKeyDown(KeyCode.W))
        {
            StartCoroutine(Jump());
        }
        else if (Input.GetKeyDown(KeyCode.F))
        {
            mCurRaceProgress = RaceProgress.End;
            StartCoroutine(showFinishAnim());
        }
    }

    #endregion

    #region Button事件操作
    /// <summary>
    /// Nothing is handled before the race starts. Pause is ignored after the finish; Back sets the
    /// ready UI as the pause panel's one-time hide callback before hiding it, so the countdown
    /// returns.
    /// </summary>
    protected override void OnButtonClick(CCButton button)
    {
        if (!AllowUITouch)
        {
            return;
        }

        switch (button.ButtonID)
        {

            case GameButtonID.Race_Pause:
                if (mCurRaceProgress == RaceProgress.End)
                    return;
                isPauseShow = true;
                mUIManager.ShowPauseUI();
                break;
            case GameButtonID.Race_Pause_ReturnHome:
                ChangeScene(GameSceneID.Map);
                break;
            case GameButtonID.Race_Rause_Back:
                isPauseShow = false;
                mUIManager.OnPropHideCallBackOnce = mUIManager.ShowReadyUI;
                mUIManager.HidePauseUI();
                break;
            case GameButtonID.Race_Replay:
                mUIManager.OnReplayBtnClick(() =>
                {
                    ChangeScene(GameSceneID.Race);
                });
                break;
            case GameButtonID.Race_CloseGift:
                // Closing the award panel runs EndForShowCamera once the panel has hidden.
                mUIManager.OnPropHideCallBackOnce = EndForShowCamera;
                mUIManager.HideGetAwardUI();
                isFinishPanelShow = false;
                break;
            default:
                base.OnButtonClick(button);
                break;
        }
    }

    /// <summary>
    /// Passes the character's object to the base scene's ShowCameraAnim.
    /// </summary>
    private void EndForShowCamera()
    {
        ShowCameraAnim(mCharacterRootTrans.gameObject);

    }

    /// <summary>
    /// 显示拍照界面回掉
    /// </summary>
    protected override void TakePhotoCallBack()
    {
        // Opens the scene-switch tip popup with a masked backdrop.
        m_MainController.ShowPopup("GotoSceneTipPopup", TabTale.IModalMaskType.Masked);
    }
    /// <summary>
    /// 镜头动画完毕，创建拍照按钮
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator cameraAnim()
    {
        // Every root UI child except the one holding the photo button is hidden. The button then
        // moves to 90% of screen width and half the height (1920x1080 gives 1728, 540), and after
        // 1 second it pulses to 1.1 scale in an endless ping-pong.
        if (mTakePhotoBtn != null)
        {
            Transform mUIRootTransform = GameMainController.Canvas_UI.transform;
            for (int i = 0; i < mUIRootTransform.childCount; i++)
            {
                if (mUIRootTransform.GetChild(i).Equals(mTakePhotoBtn.transform.parent))
                    continue;
                mUIRootTransform.GetChild(i).gameObject.SetActive(false);
            }
        }
        if (mTakePhotoBtn != null)
        {
            int width = Screen.width * 9 / 10;
            int height = Screen.height / 2;
            //将屏幕坐标转换为世界坐标
            Vector3 cameraBtnTargetPos = GameMainController.UICamera.ScreenToWorldPoint(new Vector2(width, height));
            LeanTween.move(mTakePhotoBtn, cameraBtnTargetPos, 0.8f);
        }
        yield return new WaitForSeconds(1f);
        if (mTakePhotoBtn != null)
            LeanTween.scale(mTakePhotoBtn, Vector3.one * 1.1f, 1f).setLoopPingPong();
    }
    #endregion

    #region 动作相关
    /// <summary>
    /// Fall: caps speed and plays the fall clip, decays real speed for 1.2 seconds, waits out the
    /// rest of the clip, then returns to running and lifts the cap so setSpeed recovers from zero.
    /// Jump checks mIsSlowDown so a landing does not override the fall clip.
    /// </summary>
    private IEnumerator SlowDown()
    {
        mIsSlowDown = true;
        mIsLimitSpeed = true;
        mCurSpeed = 0;
        float length = mAnimCtrl.GetAnimLength(m_GameData.RaceFallAnim);
        float falltime = 1.2f;
        length -= falltime;
        mAnimCtrl.PlayAnimation(m_GameData.RaceFallAnim);
        mCurBooAnimType = BooAnimType.Fall;
        while (falltime >= 0)
        {
            falltime -= Time.deltaTime;
            // For the first 0.2 seconds the factor is clamped to 1, so nothing changes; after that
            // each frame multiplies by the time left, for example 0.5 left at speed 60 gives 30,
            // so the decay compounds.
            mRealSpeed = Mathf.Max(0, Mathf.Clamp(falltime, 0, 1.0f)) * mRealSpeed;
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(length);
        mAnimCtrl.PlayAnimation(m_GameData.RaceMoveAnim);
        mCurBooAnimType = BooAnimType.Run;

        mIsLimitSpeed = false;
        mIsSlowDown = false;
    }
    #endregion
    /// <summary>
    /// Two-stage ease with t = deltaTime * 4, about 0.067 at 60 fps: mCurSpeed approaches mMaxSpeed
    /// and mRealSpeed trails mCurSpeed.
    /// </summary>
    private void setSpeed()
    {
        if (mIsLimitSpeed == false)
        {
            mCurSpeed = Mathf.Lerp(mCurSpeed, mMaxSpeed, Time.deltaTime * 4);
            mRealSpeed = Mathf.Lerp(mRealSpeed, mCurSpeed, Time.deltaTime * 4);
        }
    }

    #region 角色移动相关

    /// <summary>
    /// Probes ±100 around the character's height at its own x, then at the target lane's x (Up
    /// probes the same spot again), and compares what is found. Target is a bridge: BridgeToBridge
    /// when already on one, otherwise GroundToBridge. Nothing at the target: BridgeToGround or
    /// GroundToGround. A non-bridge obstacle at the target falls through to GroundToGround.
    /// </summary>
    private ChangeLinType getChangeLineType(OperatDir pDir)
    {
        RaycastHit hitInfo;
        GameObstacleId curPosObjID = GameObstacleId.None;
        Vector3 from = new Vector3(mCharacterRootTrans.position.x, mCharacterRootTrans.position.y - 100, mCharacterRootTrans.position.z);
        Vector3 to = new Vector3(mCharacterRootTrans.position.x, mCharacterRootTrans.position.y + 100, mCharacterRootTrans.position.z);
        if (Physics.Linecast(from, to, out hitInfo, 1 << LayerMask.NameToLayer("Obstacle")))
        {
            curPosObjID = hitInfo.transform.gameObject.GetComponent<GameRaceObstacle>().mObstacleId;
        }
        if (pDir == OperatDir.Left)
        {
            from = new Vector3(mCharacterRootTrans.position.x - TrackWidth, mCharacterRootTrans.position.y - 100, mCharacterRootTrans.position.z);
            to = new Vector3(mCharacterRootTrans.position.x - TrackWidth, mCharacterRootTrans.position.y + 100, mCharacterRootTrans.position.z);
        }
        else if (pDir == OperatDir.Right)
        {
            from = new Vector3(mCharacterRootTrans.position.x + TrackWidth, mCharacterRootTrans.position.y - 100, mCharacterRootTrans.position.z);
            to = new Vector3(mCharacterRootTrans.position.x + TrackWidth, mCharacterRootTrans.position.y + 100, mCharacterRootTrans.position.z);
        }
        if (Physics.Linecast(from, to, out hitInfo, 1 << LayerMask.NameToLayer("Obstacle")))
        {
            GameRaceObstacle pObstacle = hitInfo.transform.gameObject.GetComponent<GameRaceObstacle>();

            if (pObstacle.mObstacleId == GameObstacleId.Bridge)
            {
                if (curPosObjID == GameObstacleId.Bridge)
                    return ChangeLinType.BridgeToBridge;
                else
                    return ChangeLinType.GroundToBridge;
            }
        }
        else
        {
            if (curPosObjID == GameObstacleId.Bridge)
                return ChangeLinType.BridgeToGround;
            else
                return ChangeLinType.GroundToGround;
        }
        return ChangeLinType.GroundToGround;
    }

    /// <summary>
    /// Changes the target lane one step; moves past the outer lanes are ignored. It only sets the
    /// lane and a ±60 yaw lean, and SetBooTransform does the actual x movement and straightening.
    /// </summary>
    private void ChangeLine(OperatDir pDire)
    {
        bool ifchange = false;
        float targetPositionX = 0;

        switch (mCurTrackType)
        {
            case TrackType.LeftTrack:
                if (pDire == OperatDir.Right)
                {
                    mCurCharacterRootTransEulY = mChangeLineRot;
                    mCurTrackType = TrackType.CenterTrack;
                    ifchange = true;
                    targetPositionX = 0;
                }
                break;
            case TrackType.CenterTrack:
                if (pDire == OperatDir.Left)
                {
                    mCurCharacterRootTransEulY = -60.0f;
                    mCurTrackType = TrackType.LeftTrack;
                    ifchange = true;
                    targetPositionX = -TrackWidth;
                }
                else if (pDire == OperatDir.Right)
                {
                    mCurCharacterRootTransEulY = mChangeLineRot;
                    mCurTrackType = TrackType.RightTrack;
                    ifchange = true;
                    targetPositionX = TrackWidth;
                }
                break;
            case TrackType.RightTrack:
                if (pDire == OperatDir.Left)
                {
                    mCurCharacterRootTransEulY = -60.0f;
                    mCurTrackType = TrackType.CenterTrack;
                    ifchange = true;
                    targetPositionX = 0;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Blocked change: the lane stays the same, the speed target drops to zero so real speed eases
    /// down, and the character turns 90 degrees toward the blocked side for 0.15 seconds before its
    /// yaw is set back to zero.
    /// </summary>
    private IEnumerator BounceBack(OperatDir pDire)
    {
        float tPosX = 0.35f;
        float tAngelY = mChangeLineRot;
        if (pDire == OperatDir.Left)
        {
            tPosX = -0.35f;
            tAngelY = -90.0f;
        }
        else if (pDire == OperatDir.Right)
        {
            tPosX = 0.25f;
            tAngelY = 90.0f;
        }
        mCurSpeed = 0;
        mCurCharacterRootTransEulY = tAngelY;
        yield return new WaitForSeconds(0.15f);
        mCurCharacterRootTransEulY = 0;
        yield return new WaitForSeconds(0.15f);
    }

    private IEnumerator Jump()
    {
        // A second jump while one is running is ignored.
        if (mIsJump)
        {
            yield break;
        }
        mIsJump = true;
        curJumpType = JumpType.Up;
        mAnimCtrl.PlayAnimation(m_GameData.RaceJumpAnim);
        float jump_height = mCharacterRootTrans.localPosition.y + JUMP_HEIGHT;
        CCSound.Play("3.02");
        // Rises 6 units in 0.33 seconds with ease-out, then falls toward 0 in 0.33 seconds with
        // ease-in; the 0.43-second wait leaves 0.1 seconds on the ground before the jump flags
        // clear. Values arrive through JumpYChange and are applied by SetBooTransform.
        LeanTween.value(mCharacterRootTrans.gameObject, JumpYChange, mCharacterRootTrans.localPosition.y, jump_height, 0.33f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(0.33f);
        curJumpType = JumpType.Down;
        LeanTween.value(mCharacterRootTrans.gameObject, JumpYChange, mCharacterRootTrans.localPosition.y, 0, 0.33f).setEase(LeanTweenType.easeInSine);
        yield return new WaitForSeconds(0.43f);

        if (!mIsSlowDown)
        {
            mAnimCtrl.PlayAnimation(m_GameData.RaceMoveAnim);
        }
        mIsJump = false;
        curJumpType = JumpType.None;
    }

    /// <summary>
    /// Tween callback; only stores the height, leaving SetBooTransform to decide whether to use it.
    /// </summary>
    private void JumpYChange(float value)
    {
        mFontPosY = value;
    }
    #endregion

    #region 开场动画
    /// <summary>
    /// 显示开场动画
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowReadyAnim()
    {
        // Polls at each frame end until the main controller reports play status, so the begin
        // animation does not start during a scene transition.
        while (GameMainController.SceneStaus != SceneStatus.Play)
        {
            yield return new WaitForEndOfFrame();
        }
        cameraAnimParent.transform.position = mCharacterRootTrans.position;
        Animation cameraAnim = cameraAnimParent.GetComponent<Animation>();
        cameraAnim.Play("race_begin");
        mShowCameraAnim = true;
        yield return new WaitForEndOfFrame();
        mUIManager.ShowReadyUI();
        // The race starts only when the ready UI finishes hiding, through this one-time callback.
        mUIManager.OnReadyUIHideCallBackOnce = startGame;
    }

    /// <summary>
    /// 比赛开始的逻辑
    /// </summary>
    private void startGame()
    {
        // Clears the camera-animation flag and records the camera gap left by the begin animation,
        // so LateUpdate's follow starts from there without a jump.
        mUIManager.isNeedIgnoreTimeScale = true;
        mShowCameraAnim = false;
        mCameraDistanceBoo = Mathf.Abs(m_MainCamera.transform.position.z - mCharacterRootTrans.position.z);
        mCurRaceProgress = RaceProgress.Race;
        mUIManager.showornotRankNum(true);
        mAnimCtrl.PlayAnimation(m_GameData.RaceMoveAnim);
        mCurBooAnimType = BooAnimType.Run;
        foreach (var item in mAIPlayers)
        {
            item.startRace();
        }
        m_GameData.IsFeedFinish = false;
    }
    #endregion

    /// <summary>
    /// 切换速度
    /// </summary>
    /// <param name="speed">Speed.</param>
    private void UpdateSpeed(float speed)
    {
        // Animation rate is real speed over 70, for example 35 gives 0.5 and 80 gives about 1.14.
        mAnimCtrl.transform.GetComponent<Animation>()[m_GameData.RaceMoveAnim.AnimName].speed = mRealSpeed / Normal_Speed;
    }

    protected override bool OnBackButtonPress()
    {
        // The first press during the race opens pause; with the award panel up it closes the panel
        // exactly like the close-gift button; otherwise the base handles it. Returning true marks
        // the press as handled.
        if (!isPauseShow && !isFinishPanelShow && AllowUITouch && mCurRaceProgress != RaceProgress.End)
        {
            isPauseShow = true;
            mUIManager.ShowPauseUI();
            return true;
        }
        else if (isFinishPanelShow && AllowUITouch)
        {
            mUIManager.OnPropHideCallBackOnce = EndForShowCamera;
            mUIManager.HideGetAwardUI();
            isFinishPanelShow = false;
            return true;
        }

        return base.OnBackButtonPress();
    }

    /// <summary>
    /// Up while the jump rises and Down while it falls; SetBooTransform lets a rising jump pass
    /// through a bridge surface.
    /// </summary>
    private enum JumpType
    {
        None,
        Down,
        Up,
    }
    #region 滑动手势相关xxx
    /// <summary>
    /// 处理触屏点击事件
    /// </summary>
    /// <param name="pFingerDownEvent">触屏点击事件</param>
    private void ProcessDownGesture(FingerDownEvent pFingerDownEvent)
    {
        // Only acts during the title guide step: the close callback ends guide mode, clears the
        // step and lets speed recover.
        if(isGuideTitle)
        {
            mUIManager.showCloseGuideTitle();
            mUIManager.CloseGuideCallBack=()=>
            {
                m_GameData.mNeedGuide = false;
                isGuideTitle=false;
                mIsLimitSpeed = false;
            };
        }
    }

    /// <summary>
    /// 处理触屏滑动事件
    /// </summary>
    /// <param name="gesture">触屏滑动事件</param>
    private void ProcessDragGesture(DragGesture gesture)
    {


        // Drags are ignored unless the character is running in the Race state and the game is not
        // paused.
        if (mCurBooAnimType != BooAnimType.Run ||mCurRaceProgress != RaceProgress.Race)
        {
            return;
        }
        if (mIsPause) return;

        switch (gesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                break;
            case ContinuousGesturePhase.Updated:
                if (!mIsCanDarg)
                    {
                        break;
                    }
             
                    // Deltas are measured from the drag's start point, and pValue > 0 means the
                    // drag is mainly horizontal; for example (-30, 10) gives 20, a left move.
                    float pDeltaX = gesture.Position.x - gesture.StartPosition.x;
                    float pDeltaY = gesture.Position.y - gesture.StartPosition.y;
                    float pDistance = Mathf.Sqrt(Mathf.Pow(pDeltaX,2)+Mathf.Pow(pDeltaY,2));
                    // During a guide step only the requested direction is accepted; accepting it
                    // hides the hint and lifts the speed cap. mIsCanDarg is not cleared here.
                    if (isGuideLeft)
                    {
                        float pValue=Mathf.Abs(pDeltaX) - Mathf.Abs(pDeltaY);
                        if (pDistance>0&&pValue> 0 && pDeltaX < 0)
                        {
                            mUIManager.ShowGuid(RaceSceneUIControl.GuideType.None);
                            isGuideLeft = false;
                            mIsLimitSpeed = false;
                            ChangeLine(OperatDir.Left);
                        }
                    }
                    else if (isGuideRight)
                    {
                        float pValue=Mathf.Abs(pDeltaX) - Mathf.Abs(pDeltaY);
                        if (pDistance>0&&pValue> 0 && pDeltaX > 0)
                        {
                            mUIManager.ShowGuid(RaceSceneUIControl.GuideType.None);
                            isGuideRight = false;
                            mIsLimitSpeed = false;
                            ChangeLine(OperatDir.Right);
                        }
                    }
                    else if (isGuideUp)
                    {
                        float pValue=Mathf.Abs(pDeltaX) - Mathf.Abs(pDeltaY);
                        if (pDistance>0&&pValue < 0 && pDeltaY > 0)
                        {
                            mUIManager.ShowGuid(RaceSceneUIControl.GuideType.None);
                            isGuideUp = false;
                            mIsLimitSpeed = false;
                            StartCoroutine(Jump());
                        }
                    }
                    else if(isGuideTitle)
                    {
                    }
                    else
                    {
                        // While the game data's guide flag is set with no step pending, free drags
                        // do nothing.
                        if ( m_GameData.mNeedGuide)
                            break;
                        if (pDistance > 0)
                        {
                            // Cleared on the first movement, so one drag causes at most one action
                            // until it finishes.
                            mIsCanDarg = false;
                            float pValue=Mathf.Abs(pDeltaX) - Mathf.Abs(pDeltaY);
                            if (pValue > 0)
                            {
                                if (pDeltaX > 0)
                                {
                                    switch (getChangeLineType(OperatDir.Right))
                                    {
                                        case ChangeLinType.GroundToGround:
                                        case ChangeLinType.BridgeToGround:
                                        case ChangeLinType.BridgeToBridge:
                                            ChangeLine(OperatDir.Right);
                                            break;
                                        case ChangeLinType.GroundToBridge:
                                            // Moving from ground onto a bridge is refused with a
                                            // bounce instead of a lane change.
                                            StartCoroutine(BounceBack(OperatDir.Right));
                                            break;
                                        case ChangeLinType.BridgeToLowBridge:
                                            break;
                                    }
                                }
                                else if (pDeltaX < 0)
                                {

                                    switch (getChangeLineType(OperatDir.Left))
                                    {
                                        case ChangeLinType.BridgeToLowBridge:
                                            break;
                                        case ChangeLinType.GroundToGround:
                                        case ChangeLinType.BridgeToGround:
                                        case ChangeLinType.BridgeToBridge:
                                            ChangeLine(OperatDir.Left);
                                            break;
                                        case ChangeLinType.GroundToBridge:
                                            StartCoroutine(BounceBack(OperatDir.Left));
                                            break;
                                    }

                                }
                            }
                            else if (pDeltaY > 0 && !mIsJump)
                            {

                                // A mainly vertical upward drag jumps; downward drags do nothing.
                                StartCoroutine(Jump());

                            }

                        }
                    }
                break;
            case ContinuousGesturePhase.Finished:
                // A finished drag re-arms the next action.
                mIsCanDarg = true;
                break;
        }
    }
    #endregion

    /// <summary>
    /// getChangeLineType returns only the four ground and bridge combinations.
    /// </summary>
    private enum ChangeLinType
    {
        GroundToGround,
        GroundToLowBridge,
        GroundToBridge,
        LowBridgeToGround,
        LowBridgeToLowBridge,
        LowBridgeToBridge,
        BridgeToGround,
        BridgeToLowBridge,
        BridgeToBridge,
    }

    private enum OperatDir
    {
        Left,
        Right,
        Up,
    }

    private enum RaceProgress
    {
        None,
        Ready,
        Race,
        Pause,
        End,
    }

    /// <summary>
    /// Run gates lane changes, drags, AI contact and track bending; Fall is set during SlowDown and
    /// Idle after the finish.
    /// </summary>
    private enum BooAnimType
    {
        Idle,
        Run,
        Fall,
        Finish,
    }

    /// <summary>
    /// Lane ids, also passed to the UI progress bars.
    /// </summary>
    public enum TrackType
    {
        LeftTrack = 0,
        CenterTrack = 1,
        RightTrack = 2,
    }
}
