/*
 * Runs the soaping step. Dragging the soap over the character spawns bubble images, each tied to
 * one box collider under m_BoxColliderParent and tracked by a SpaSoapPopupData entry. CreatePopup
 * grows a bubble, marks its entry finished, and asks AllSoapPopupFinish whether enough entries are
 * done; that method also resets the flags and switches the water material. Bubbles carry the
 * spa_soap item ID and a collider, so dragging over them makes them bounce here, and other tools
 * can find and remove them. Each bubble lives about 21 seconds unless destroyed earlier; after
 * that its collider can spawn a new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale;

namespace TabTale.Zenmenia
{
    public class SpaSoapDragButton : GameItemBaseDragButton
    {
        [SerializeField]
        private Sprite m_DragIcon;
        [SerializeField] private Sprite[] m_Popup;
        public Transform m_PopupParent;
        private Image mIcon;
        private Sprite mOriginIcon;
        public Transform m_BoxColliderParent;
        /// <summary>
        /// One entry per box collider found at Start, in GetComponentsInChildren order.
        /// </summary>
        private List<SpaSoapPopupData> mSoapPopupStatus;
        private List<BoxCollider> mBoxCollider;
        private SpaWaterTracescontrol m_SpaWaterCtrl;
        SPAAnimationData mSpaAnimData = new SPAAnimationData();

        protected override void Start()
        {
            base.Start();
            mIcon = transform.GetComponent<Image>();
            mOriginIcon = mIcon.sprite;
            mSoapPopupStatus = new List<SpaSoapPopupData>();
            foreach (var item in new List<BoxCollider>(m_BoxColliderParent.GetComponentsInChildren<BoxCollider>()))
            {
                // Entries start out finished when the step was already complete.
                mSoapPopupStatus.Add(new SpaSoapPopupData(item, hasFinished));
            }
            m_SpaWaterCtrl = GameMainController.SceneManagerRoot.GetComponentInChildren<SpaWaterTracescontrol>();
        }

        protected override void OnPressDown()
        {
            base.OnPressDown();
            if (!hasFinished)
            {
                Vector3 pos = Vector3.zero;
                foreach (var one in mSoapPopupStatus)
                {
                    if (!one.finished)
                    {
                        if (one == mSoapPopupStatus[6])
                        {
                            pos = one.collider.transform.position;
                            break;
                        }
                    }
                }
                // Guides the finger from the start position to the centre of the UI camera view.
                GameSpaSceneManager.guide.ShowFinger(startPos, GameMainController.UICamera.ViewportToWorldPoint(new Vector2(.5f, .5f)));
            }
        }
        protected override void OnPressUp()
        {
            base.OnPressUp();
            GameSpaSceneManager.guide.Hide();
        }

        protected override void OnCCDragStart(PointerEventData eventData)
        {
            base.OnCCDragStart(eventData);
            mIcon.sprite = m_DragIcon;
            mIcon.SetNativeSize();
            StartCoroutine(PlayAfterCurrentAnim(GameData.Instance.CA_SPA_Xizao));
        }
        /// <summary>
        /// Run the specified anim after current anim finished
        /// </summary>
        /// <param name="animData"></param>
        IEnumerator PlayAfterCurrentAnim(CCAnimationData animData)
        {
            float val = (1 - mAnimCtrl.mCurNormalizedTime) * mAnimCtrl.GetNowAnimLength();
            yield return new WaitForSeconds(val);
            mAnimCtrl.PlayAnimation(animData);
        }
        protected override void OnCCDragMove(PointerEventData eventData)
        {
            base.OnCCDragMove(eventData);
            foreach (var one in mSoapPopupStatus)
            {
                if (!one.showing)
                {
                    Vector3 mColliderPos = CCCollider.GetColliderPos(GameObject.FindWithTag("MainCamera").GetComponent<Camera>(), one.collider, CCTool.GetUIToScreenPos(m_TriggerPoint.position));
                    // A result of Vector3.zero from CCCollider.GetColliderPos is treated as a
                    // miss.
                    if (mColliderPos != Vector3.zero)
                    {
                        // showing is set before the coroutine starts, so later move events cannot
                        // spawn a second bubble on the same collider.
                        one.showing = true;
                        StartCoroutine(CreatePopup(one, one.collider.transform.position));
                        // This still runs in time after StartCoroutine, because CreatePopup pauses
                        // at its 0.4-second grow-in before setting finished to true.
                        one.finished = false;
                    }
                }
            }
            // Bubbles keep spawning after the step is finished; only the bounce below is skipped.
            if (hasFinished)
            {
                return;
            }
            List<GameItemIDColliderObject> mColliderObjects = CCCollider.GetComponents<GameItemIDColliderObject>(GameObject.FindWithTag("MainCamera").GetComponent<Camera>(), CCTool.GetUIToScreenPos(m_TriggerPoint.position));
            foreach (GameItemIDColliderObject mGameItemID in mColliderObjects)
            {
                if (mGameItemID.m_GameItemID == GameItemID.spa_soap)
                {
                    // Only bubbles at exactly full scale bounce. Ones still growing, already
                    // bouncing or shrunk by RandomScal are skipped, so a bounce is never restarted
                    // mid-way.
                    if (mGameItemID.transform.localScale.x == 1)
                    {
                        StartCoroutine(ScaleSoapCollider(mGameItemID.gameObject));
                    }
                }
            }
        }
        protected override void OnCCDragEnd(PointerEventData eventData)
        {
            base.OnCCDragEnd(eventData);
            GameSpaSceneManager.guide.Hide();
            StartCoroutine(PlayAfterCurrentAnim(mSpaAnimData.GetNextAnimData()));
        }
        IEnumerator ScaleSoapCollider(GameObject pGo)
        {
            // Grows to 1.3 over 0.3 s and back to 1 over another 0.3 s. The second tween is
            // skipped if the bubble was destroyed in between.
            CCAction.ScaleTo(pGo, Vector3.one * 1.3f, .3f, LeanTweenType.linear);
            yield return new WaitForSeconds(.3f);
            if (pGo != null)
            {
                CCAction.ScaleTo(pGo, Vector3.one * 1f, .3f, LeanTweenType.linear);
            }
        }
        public override void MoveBackFinish()
        {
            base.MoveBackFinish();
            mIcon.sprite = mOriginIcon;
            mIcon.SetNativeSize();
        }
        Sprite GetPopupSprite()
        {
            return m_Popup.GetRandomItem();
        }
        IEnumerator CreatePopup(SpaSoapPopupData pItem, Vector3 pPos)
        {
            
            CCSound.Play("4.02");
            GameSpaSceneManager.guide.Hide();
            // The bubble is named popup; SpaNozzleDragButton looks for children with this name to
            // decide when all bubbles are rinsed.
            GameObject tGo = new GameObject();
            tGo.transform.parent = m_PopupParent;
            tGo.name = "popup";
            tGo.transform.position = pPos;
            tGo.transform.localScale = Vector3.zero;
            Image tImage = tGo.AddComponent<Image>();
            tImage.sprite = GetPopupSprite();
            tImage.SetNativeSize();
            BoxCollider tBoxCollider = tGo.AddComponent<BoxCollider>();
            // The collider matches the sprite's pixel size with a thin depth, so hits follow the
            // image's rectangle.
            tBoxCollider.size = new Vector3(tImage.sprite.rect.width, tImage.sprite.rect.height, 0.1f);
            tGo.AddComponent<GameItemIDColliderObject>().m_GameItemID = GameItemID.spa_soap;
            float mRand = UnityEngine.Random.value;
            // About half the bubbles also pulse in size through RandomScal.
            if (mRand >= 0.5)
            {
                tGo.AddComponent<RandomScal>();
            }
            CCAction.ScaleTo(tGo, Vector3.one, .4f, LeanTweenType.linear);
            yield return new WaitForSeconds(0.4f);
            // An entry counts as finished once its bubble has fully grown.
            pItem.finished = true;
            if (!hasFinished && AllSoapPopupFinish())
            {
                this.SetFinishStatus();
                this.StopDrag();
                StartCoroutine(PlayAfterCurrentAnim(GameData.Instance.CA_SPA_Smile));
            }
            // The loop keeps the bubble for 20 seconds of frame time and notices if it is
            // destroyed elsewhere, freeing the entry early.
            float tTime = 0;
            while (tTime < 20f)
            {
                if (tGo == null)
                {
                    pItem.showing = false;
                    yield break;
                }
                tTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // After one more second the entry is freed, and the bubble is destroyed if it still
            // exists.
            yield return new WaitForSeconds(1);
            pItem.showing = false;
            if (tGo == null)
            {
                yield break;
            }
            Destroy(tGo);
        }

        public bool AllSoapPopupFinish()
        {
            int tUnComPlete = 0;
            foreach (var item in mSoapPopupStatus)
            {
                if (!item.finished)
                {
                    tUnComPlete++;
                }
            }
            // Five or fewer unfinished entries is enough. With twelve colliders, the seventh fully
            // grown bubble ends the step.
            if (tUnComPlete <= 5)
            {
                foreach (var item in mSoapPopupStatus)
                {
                    // Flags are cleared and the water material switched as part of returning true,
                    // so each call that succeeds has these side effects.
                    item.finished = false;
                }
                m_SpaWaterCtrl.switchMat();
                return true;
            }
            return false;
        }

    }
    /// <summary>
    /// Per-collider state: showing while a bubble exists for it, and finished once that bubble has
    /// fully grown since the last reset.
    /// </summary>
    public class SpaSoapPopupData
    {
        public BoxCollider collider;
        public bool showing;
        public bool finished;
        public SpaSoapPopupData(BoxCollider pCollider, bool pFinish)
        {
            showing = false;
            collider = pCollider;
            finished = pFinish;
        }
    }
}
