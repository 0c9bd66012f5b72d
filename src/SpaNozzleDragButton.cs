/*
 * Drives the shower nozzle in the spa scene. Dragging it sprays a particle that follows a collider
 * point and rinses away the soap bubbles it touches. Once the soap step is done, it raises the two
 * values on SpaWaterTracescontrol while over the spa_nozzle target. OnCCDragStart gathers every
 * spa_soap collider object under the scene root, and OnCCDragMove destroys them on contact. When
 * the bubble canvas no longer holds a child named popup, it calls CheckFinish and plays a
 * head-shake animation. Character animations are queued through PlayAfterCurrentAnim, so each
 * starts when the current clip ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SpaNozzleDragButton : GameItemBaseDragButton
{
    public Sprite m_DragIcon;
    public ParticleSystem m_Particle;
    public ParticleSystem m_Anim_Particle;
    [SerializeField] private ParticleSystem m_Tail_Particle;
    [SerializeField] private Transform m_ColiderPoint;
    [SerializeField] private float m_AnimParticle_Start = .8f;
    [SerializeField] private float m_AnimParticle_End = 1.3f;
    /// <summary>
    /// Cleared when a popup child is seen under the bubble canvas and set again after the finish
    /// check. This makes the check and the head-shake run once per batch of bubbles, not on every
    /// move.
    /// </summary>
    private bool Empty = true;
    private Image mIcon;
    private Sprite mOriginIcon;
    public float mParticleOriginZPos = 1.5f;
    private SpaWaterTracescontrol m_SpaWaterCtrl;
    private Vector3 _localScale2;
    private GameObject mWaterBody;
    private GameObject paopao;
    /// <summary>
    /// Snapshot of the soap objects taken at drag start. CheckFinish treats the step as done only
    /// when each of them has been destroyed, relying on Unity's null comparison for destroyed
    /// objects.
    /// </summary>
    private List<TabTale.Zenmenia.GameItemIDColliderObject> mSoapColliderObjs;
    private bool hasTouchDog;
    SPAAnimationData mSpaAnimData = new SPAAnimationData();

    protected override void Start()
    {
        base.Start();
        mIcon = transform.GetComponent<Image>();
        mOriginIcon = mIcon.sprite; 
        m_SpaWaterCtrl = GameMainController.SceneManagerRoot.GetComponentInChildren<SpaWaterTracescontrol>();
        mWaterBody = GameObject.Find("body_shui");
        // Both objects are looked up by name once. OnCCDragMove dereferences paopao on every move,
        // so the scene must contain an object named Canvas_bubble.
        paopao = GameObject.Find("Canvas_bubble");
    }

    protected override void OnPressDown()
    {
        base.OnPressDown();
        if (!hasFinished)
        {
            // Guides the finger from the button's start position to the middle of the UI camera
            // view, only while the step is unfinished.
            TabTale.Zenmenia.GameSpaSceneManager.guide.ShowFinger(startPos, GameMainController.UICamera.ViewportToWorldPoint(new Vector2(.5f,.5f)));
        }
    }

    protected override void OnPressUp()
    {
        base.OnPressUp();
        TabTale.Zenmenia.GameSpaSceneManager.guide.Hide();
    }

    /// <summary>
    /// Run the specified anim after current anim finished
    /// </summary>
    /// <param name="animData"></param>
    IEnumerator PlayAfterCurrentAnim(CCAnimationData animData)
    {
        // Waits out the rest of the current clip. For a 2-second clip at normalized time 0.25 it
        // waits (1 - 0.25) * 2 = 1.5 seconds before switching.
        float val = (1 - mAnimCtrl.mCurNormalizedTime) * mAnimCtrl.GetNowAnimLength();
        yield return new WaitForSeconds(val);
        mAnimCtrl.PlayAnimation(animData);
    }

    protected override void OnCCDragStart(PointerEventData eventData)
    {
        base.OnCCDragStart(eventData);
        mSoapColliderObjs = new List<TabTale.Zenmenia.GameItemIDColliderObject>();
        var temp = GameMainController.SceneManagerRoot.GetComponentsInChildren<TabTale.Zenmenia.GameItemIDColliderObject>();
        foreach (var item in temp)
        {
            if (item.m_GameItemID == GameItemID.spa_soap)
            {
                mSoapColliderObjs.Add(item);
            }
        }
        mIcon.sprite = m_DragIcon;
        mIcon.SetNativeSize();
        this.mIcon.rectTransform.localScale = Vector3.one;
        // The particle is placed before Play, so the first emission appears at the nozzle point
        // rather than wherever the particle last was.
        m_Particle.transform.position = getParticlePosition;
        m_Particle.Play(true);
        StartCoroutine(PlayAfterCurrentAnim(TabTale.Zenmenia.GameData.Instance.CA_SPA_Xizao));
        // The sound is started on this object and stopped by CCSound.Stop in OnCCDragEnd.
        CCSound.Play(gameObject, "4.03",true);

    }
    protected override void OnCCDragMove(PointerEventData eventData)
    {
        base.OnCCDragMove(eventData);
        m_Particle.transform.position = getParticlePosition;
        // Seeing any child named popup under the bubble canvas arms the finish check below;
        // SpaSoapDragButton names each bubble it creates popup.
        if (paopao.transform.FindChild("popup")!=null) {
            Empty = false;
        }
        List<TabTale.Zenmenia.GameItemIDColliderObject> mColliderObjects = CCCollider.GetComponents<TabTale.Zenmenia.GameItemIDColliderObject>(GameObject.FindWithTag("MainCamera").GetComponent<Camera>(), CCTool.GetUIToScreenPos(m_TriggerPoint.position));
        foreach (TabTale.Zenmenia.GameItemIDColliderObject mGameItemID in mColliderObjects)
        {
            if (mGameItemID.m_GameItemID == GameItemID.spa_soap)
            {
                // Disabling the collider first keeps later move events from hitting this bubble
                // again while it shrinks.
                mGameItemID.gameObject.GetComponent<BoxCollider>().enabled = false;
                StartCoroutine(HiddleSoapPupup(mGameItemID.gameObject));
            }
        }
        // Fires on the first move after the last popup is gone. CheckFinish may end the step, and
        // the shake animation plays whether or not it did.
        if (paopao.transform.FindChild("popup")==null && !Empty) {
            CheckFinish();
            Empty = true;
            StartCoroutine(AnimParticle());  
        }
        // A second hit query, this time through Camera.main; any hit hides the guide finger.
        List<TabTale.Zenmenia.GameItemIDColliderObject> mColliderObjects1 = CCCollider.GetComponents<TabTale.Zenmenia.GameItemIDColliderObject>(Camera.main, CCTool.GetUIToScreenPos(m_TriggerPoint.position));
        foreach (TabTale.Zenmenia.GameItemIDColliderObject mGameItemID in mColliderObjects1)
        {
            TabTale.Zenmenia.GameSpaSceneManager.guide.Hide();
            if (mGameItemID.m_GameItemID == GameItemID.spa_nozzle)
            {
                hasTouchDog = true;
                // Over the target while the soap step is unfinished, the method returns, skipping
                // any remaining hits too.
                if (!m_MainCtrl.gameData.GetCurSceneItemFinish(GameItemID.spa_soap))
                {
                    return;
                }
                // Each move event over the target adds 0.06 to both values. From 0, the
                // seventeenth move reaches 1.02; setFloat is then clamped to 1, and setMatApha is
                // set to 1 in the same step.
                m_SpaWaterCtrl.setMatApha += 0.06f;
                m_SpaWaterCtrl.setFloat += 0.06f; 
                if (m_SpaWaterCtrl.setFloat >= 1f) {
                    m_SpaWaterCtrl.setFloat = 1f;
                    m_SpaWaterCtrl.setMatApha = 1f;
                }
            }
        }
    }

    protected override void OnCCDragEnd(PointerEventData eventData)
    {
        base.OnCCDragEnd(eventData);
        m_Particle.Stop(true);
        // Returns the character to a random standby clip once the current one ends.
        StartCoroutine(PlayAfterCurrentAnim(mSpaAnimData.GetNextAnimData()));
        if (mAnimCtrl!=null && hasTouchDog) {
            hasTouchDog = false;                
        }
        CCSound.Stop(gameObject);
    }

    IEnumerator AnimParticle()
    {
        mAnimCtrl.PlayAnimation(TabTale.Zenmenia.GameData.Instance.CA_SPA_Shuaitou);
        // The clip length is read from the Animation component so the particle timings below fit
        // the shake.
        float time = mAnimCtrl.GetComponentInChildren<Animation>().GetClip(TabTale.Zenmenia.GameData.Instance.CA_SPA_Shuaitou.AnimName).length;
        StartCoroutine(TailAnim(time));
        yield return new WaitForSeconds(m_AnimParticle_Start);
        m_Anim_Particle.Play();
		// With the defaults 0.8 and 1.3 and a 3-second clip, the particle plays from 0.8 s to 1.7
		// s. The last wait is 3 - 0.8 - 0.9 = 1.3 s, so the smile is queued at 3 s, the clip's
		// end.
		yield return new WaitForSeconds(time - m_AnimParticle_Start - m_AnimParticle_End);
        m_Anim_Particle.Stop();
        yield return new WaitForSeconds(time - m_AnimParticle_Start - (time - m_AnimParticle_Start - m_AnimParticle_End));
        StartCoroutine(PlayAfterCurrentAnim(TabTale.Zenmenia.GameData.Instance.CA_SPA_Smile));
    }
    IEnumerator TailAnim(float pTime)
    {
        // The tail particle is held off for the whole shake clip and restarted after it.
        m_Tail_Particle.Stop();
        yield return new WaitForSeconds(pTime);
        m_Tail_Particle.Play();
    }
    public override void MoveBackFinish()
    {
        base.MoveBackFinish();
        mIcon.sprite = mOriginIcon;
        mIcon.SetNativeSize();
    }

    Vector3 getParticlePosition
    {
        get
        {
            // Maps the UI collider point to world space. The UI position becomes screen pixels,
            // then mParticleOriginZPos is used as the distance in front of Camera.main.
            Vector3 mPoint = CCTool.GetUIToScreenPos(m_ColiderPoint.position);
            mPoint = new Vector3(mPoint.x, mPoint.y, mParticleOriginZPos);
            return Camera.main.ScreenToWorldPoint(mPoint);
        }
    }
    /// <summary>
    /// 洗完浴
    /// </summary>
    void CheckFinish()
    {
        // Proceeds only after the soap step is recorded as finished, and only once.
        if (!m_MainCtrl.gameData.GetCurSceneItemFinish(GameItemID.spa_soap) || hasFinished)
        {
            return;
        }
        // Any surviving soap object from the drag-start snapshot postpones completion.
        foreach (var item in mSoapColliderObjs)
        {
            if (item != null)
            {
                return;
            }
        }
        this.SetFinishStatus();
        m_Particle.Stop(true);
        this.StopDrag();
    }
    IEnumerator HiddleSoapPupup(GameObject pGo)
    {
        if (pGo == null)
        {
            yield break;
        }
        CCAction.ScaleTo(pGo, Vector3.zero, .5f, LeanTweenType.linear);
        yield return new WaitForSeconds(.5f);
        // pGo is checked again after the wait because it may have been destroyed during the half
        // second.
        if (pGo == null)
        {
            yield break;
        }
        GameObject.Destroy(pGo);
    }
}
