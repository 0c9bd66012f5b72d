/*
 * Drives a computer racer along local Z. While playing, each frame it moves by the real speed and
 * sets its height from a downward line cast, so it stands on bridges. A forward cast makes it jump
 * over garbage and handrails, and the speed then eases toward the max. init must run before
 * startRace, because it sets the animation component, the animation controller and the max speed
 * that Update reads. Touching the player raises onTriggerPuppy. Reaching the final way switches to
 * Finished, where a tween slows the racer to a stop.
 */
using UnityEngine;
using System.Collections;
using TabTale;


public class GameAIPlayerController : GameView {

    [Inject]
    public TabTale.Zenmenia.GameData m_GameData { get; set; }

    private const float Init_PosY = 0.01f;
    private const float Min_Speed = 0.1f;
    private const float Init_Speed = 1.5f;

    public System.Action<GameAIPlayerController> onTriggerPuppy;

    public float RealSpeed { get { return mRealSpeed; } }
    public float CurSpeed { get { return mCurSpeed; } }

    private float mCurSpeed = Init_Speed;   //当前速度
    private float mRealSpeed = Min_Speed;    //实际移动的速度

    private GameObject mAIPlayer;   //控制Transform

    private bool mIsFinished;

    private float mMaxSpeed = 0f;    //Max速度(AI给的速度)

    private float mInitMaxSpeed = 0f;

    private bool isJump;

    private AIStatus mCurStatus;

    private CCCharacterAnimation animCtrl;

    public Animation mAiPlayerAnimtion;
    
    private enum AIStatus
    {
        AIStatus_None,
        AIStatus_Play,
        AIStatus_Finished,
    }


    /// <summary>
    /// All movement is paused while the game data asks for a guide.
    /// </summary>
    void Update()
    {
        if (m_GameData.mNeedGuide)
            return;

        switch (mCurStatus)
        {
            case AIStatus.AIStatus_Play:
                SetAITransform();
                break;
            // Finished keeps moving but skips height, jump and setSpeed work, so only the
            // GameOverEffect tween changes the speed.
            case AIStatus.AIStatus_Finished:
                SetMoveAnimSpeed();
                this.transform.localPosition += new Vector3(0, 0, mRealSpeed * Time.deltaTime);
                break;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            if (onTriggerPuppy != null)
                onTriggerPuppy(this);
        }
        else if (other.name == "race_wayfinal_1")
        {
            mCurStatus = AIStatus.AIStatus_Finished;
            StartCoroutine(GameOverEffect());
        }
    }

    IEnumerator GameOverEffect()
    {
        // Both bounds are float, so the stop lasts any time from 1 to 1.5 seconds.
        float time = Random.Range(1, 1.5f);
        LeanTween.value(gameObject, CollideSpeedDown, mRealSpeed, 0, time);
        yield return new WaitForSeconds(time);

        // The character controller takes over animation only after the racer has stopped, since
        // init turned auto switching off.
        animCtrl.SetAutoSwithEnable(true);
        animCtrl.SwitchAnimation();
    }

    /// <summary>
    /// Once the speed reaches 0, later tween values are ignored.
    /// </summary>
    void CollideSpeedDown(float pValue)
    {
        if (mRealSpeed > 0)
        {
            mRealSpeed = pValue;
        }
    }

 
    public void startRace()
    {
        PlayAnimation(m_GameData.RaceMoveAnim);
        mCurStatus = AIStatus.AIStatus_Play;
    }

    public void reset()
    {
        // Only Z goes back to the start; X and Y are kept.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
    }

    public void endRace()
    {
        mCurStatus = AIStatus.AIStatus_None;
    }

    public GameObject AIPlayer { get { return mAIPlayer; } }

    public void init(GameObject pAIPlayer, float pInitMaxSpeed)
    {
        mInitMaxSpeed = pInitMaxSpeed;
        mMaxSpeed = mInitMaxSpeed;
        mAIPlayer = pAIPlayer;
        mIsFinished = false;
		mAiPlayerAnimtion = gameObject.GetComponentInChildren<Animation>();
		
        PlayAnimation(m_GameData.RaceIdleAnim);
        
        mCurStatus = AIStatus.AIStatus_None;
        animCtrl = gameObject.GetComponentInChildren<CCCharacterAnimation>();
        // Auto switching stays off for the whole race.
        animCtrl.SetAnimationData(new AIPlayerAnimData());
        animCtrl.SetAutoSwithEnable(false);
    }

    public void initDress(Vector4 pQOffset)
    {
        Renderer[] tRenders = mAIPlayer.GetComponentsInChildren<Renderer>();
        Shader tShader = Shader.Find("Custom/Curved");
        foreach (Renderer render in tRenders)
        {
            // Each material slot gets its own new curved-shader material with the old main
            // texture. It is also added to needChangeWithTimeList.
            Material[] tNewMats = new Material[render.sharedMaterials.Length];
            for (int i = 0; i < render.sharedMaterials.Length; ++i)
            {
                Material tMaterial = new Material(tShader);
                tMaterial.mainTexture = render.sharedMaterials[i].mainTexture;
                tMaterial.SetFloat("_Brightness", 2.15f);
                tMaterial.SetVector("_QOffset", pQOffset);
                tNewMats[i] = tMaterial;
                m_GameData.needChangeWithTimeList.Add(tMaterial);
            }
            render.materials = tNewMats;
        }
    }

    void setSpeed()
    {
        // Above the max, the speed is clamped and no easing is done that frame.
        if (mRealSpeed > mMaxSpeed)
        {
            mRealSpeed = mMaxSpeed;
        }
        else
        {
            // While WaitBunny holds mLitimSpeed, both speeds stay frozen. With deltaTime 0.016 the
            // factor is 0.064, so a current speed of 1.5 toward a max of 20 becomes 2.684. The
            // real speed then goes from 0.1 to about 0.265.
            if (!mLitimSpeed)
            {
                mCurSpeed = Mathf.Lerp(mCurSpeed, mMaxSpeed, Time.deltaTime * 4);
                mRealSpeed = Mathf.Lerp(mRealSpeed, mCurSpeed, Time.deltaTime * 4);
            }
        }
    }


    private void SetAITransform()
    {
        SetMoveAnimSpeed();
        this.transform.localPosition += new Vector3(0, 0, mRealSpeed * Time.deltaTime);

        RaycastHit hit;

        // A vertical cast from 80 down to -80 at the racer's X and Z hits only the Obstacle layer.
        Vector3 start = new Vector3(mAIPlayer.transform.position.x, 80, mAIPlayer.transform.position.z);
        Vector3 end = new Vector3(mAIPlayer.transform.position.x, -80, mAIPlayer.transform.position.z);

        if (Physics.Linecast(start, end, out hit, (1 << LayerMask.NameToLayer("Obstacle"))))
        {
            GameObstacleId id = hit.transform.GetComponent<GameRaceObstacle>().mObstacleId;
            if (id == GameObstacleId.Bridge)
            {
                // On a bridge the racer stands at the hit height plus a small lift; everywhere
                // else it stands at ground level.
                transform.localPosition = new Vector3(transform.localPosition.x, hit.point.y + Init_PosY, transform.localPosition.z);
            }
            else
            {
                transform.localPosition = new Vector3(transform.localPosition.x, Init_PosY, transform.localPosition.z);
            }
        }
        else
        {
            transform.localPosition = new Vector3(transform.localPosition.x, Init_PosY, transform.localPosition.z);
        }


        // A second cast runs 20 units ahead, 2 units above the racer.
        start = new Vector3(mAIPlayer.transform.position.x, mAIPlayer.transform.position.y + 2, mAIPlayer.transform.position.z);
        end = new Vector3(mAIPlayer.transform.position.x, mAIPlayer.transform.position.y + 2, mAIPlayer.transform.position.z + 20);

        // isJump stops a second Jump from starting while one is running.
        if (!isJump)
        {
            if (Physics.Linecast(start, end, out hit, (1 << LayerMask.NameToLayer("Obstacle"))))
            {
                GameObstacleId id = hit.transform.GetComponent<GameRaceObstacle>().mObstacleId;
                if (id == GameObstacleId.Garbage || id == GameObstacleId.handrail)
                {
                    StartCoroutine(Jump());
                }
            }
        }
        setSpeed();
    }

    IEnumerator Jump()
    {
        isJump = true;
        PlayAnimation(m_GameData.RaceJumpAnim);
        // The model rises to local Y 6 in 0.25 s and drops back in 0.25 s, so a jump takes 0.5 s
        // in all.
        LeanTween.moveLocalY(AIPlayer.gameObject, 6, 0.25f).setEase(LeanTweenType.easeOutSine);

        yield return new WaitForSeconds(0.25f);

        LeanTween.moveLocalY(AIPlayer.gameObject, 0, 0.25f).setEase(LeanTweenType.easeInSine);

        yield return new WaitForSeconds(0.25f);
        PlayAnimation(m_GameData.RaceMoveAnim);
        isJump = false;
    }


    IEnumerator WaitBunny()
    {
        mLitimSpeed = true;
        yield return new WaitForSeconds(0.3f);
        mLitimSpeed = false;
    }

    private bool mLitimSpeed;

    /// <summary>
    /// The speed drops to zero and restarts from Min_Speed after the 0.3 s freeze.
    /// </summary>
    public void AITriggerPuppy(float pSpeed)
    {
        mCurSpeed = Min_Speed;
        mRealSpeed = 0f;

        StartCoroutine(WaitBunny());
    }



    void PlayAnimation(CCAnimationData pAnimData)
    {
        AnimationClip clip = mAiPlayerAnimtion.GetClip(pAnimData.AnimName);


        // If the clip is missing, nothing plays and the current animation goes on.
        if (clip != null)
        {
            clip.wrapMode = pAnimData.mWrapMode;
            mAiPlayerAnimtion.wrapMode = pAnimData.mWrapMode;
            mAiPlayerAnimtion.CrossFade(pAnimData.AnimName, 0.1f);
        }
    }


    void SetMoveAnimSpeed()
    {
        // The run cycle speed follows the move speed, so a speed of 35 plays it at 0.5.
        mAiPlayerAnimtion[m_GameData.RaceMoveAnim.AnimName].speed = mRealSpeed / 70;
    }
}
