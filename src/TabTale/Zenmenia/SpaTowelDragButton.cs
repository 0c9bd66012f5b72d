/*
 * Runs the towel-drying step. It accepts contact only after the nozzle step is finished. Each move
 * event over an object with this button's item ID lowers both values on SpaWaterTracescontrol by
 * 0.02. When setFloat drops below 0.1, the step completes and the smile animation is queued. Any
 * hit also triggers a short rub sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
    public class SpaTowelDragButton : GameItemBaseDragButton
    {
        private SpaWaterTracescontrol m_SpaWaterCtrl;
        SPAAnimationData mSpaAnimData = new SPAAnimationData();

        protected override void Start()
        {
            base.Start();
            m_SpaWaterCtrl = GameMainController.SceneManagerRoot
                .GetComponentInChildren<SpaWaterTracescontrol>();
        }
        /// <summary>
        /// Handle of the running sound coroutine; while it is non-null a sound is playing, which
        /// limits it to one at a time.
        /// </summary>
        private Coroutine mSoundCoroutine;
        protected override void OnPressDown()
        {
            base.OnPressDown();
            if (!hasFinished)
            {
                GameSpaSceneManager.guide.ShowFinger(startPos, GameMainController.UICamera.ViewportToWorldPoint(new Vector2(.5f, .5f)));
            }
        }
        protected override void OnPressUp()
        {
            base.OnPressUp();
            GameSpaSceneManager.guide.Hide();
        }
        IEnumerator PlayAfterCurrentAnim(CCAnimationData animData)
        {
            float val = (1 - mAnimCtrl.mCurNormalizedTime) * mAnimCtrl.GetNowAnimLength();
            yield return new WaitForSeconds(val);
            mAnimCtrl.PlayAnimation(animData);
        }

        protected override void OnCCDragStart(PointerEventData eventData)
        {
            base.OnCCDragStart(eventData);
            // The bathing animation is queued only when an animation controller exists.
            if (mAnimCtrl != null)
            {
                StartCoroutine(PlayAfterCurrentAnim(GameData.Instance.CA_SPA_Xizao));
            }
        }
        protected override void OnCCDragMove(PointerEventData eventData)
        {
            base.OnCCDragMove(eventData);
            List<GameItemIDColliderObject> mColliderObjects = CCCollider.GetComponents<GameItemIDColliderObject>(Camera.main, CCTool.GetUIToScreenPos(m_TriggerPoint.position));
            foreach (GameItemIDColliderObject mGameItemID in mColliderObjects)
            {
                // The sound starts on any hit, before the nozzle check, so rubbing plays it even
                // when drying is not yet allowed.
                if (mSoundCoroutine == null)
                {
                    mSoundCoroutine = StartCoroutine(PlaySound());
                }
                if (!m_MainCtrl.gameData.GetCurSceneItemFinish(GameItemID.spa_nozzle))
                {
                    // Returns from the whole method, not just this hit.
                    return;
                }
                if (mGameItemID.m_GameItemID == m_ItemID)
                {
                    GameSpaSceneManager.guide.Hide();
                    Color c = mGameItemID.GetComponent<MeshRenderer>().material.color;
                    // Starting from 1, about 45 decrements of 0.02 bring setFloat under 0.1. The
                    // next hit sets it to 0 and finishes the step.
                    if (m_SpaWaterCtrl.setFloat < 0.1f)
                    {
                        m_SpaWaterCtrl.setFloat = 0.0f;
                        this.SetFinishStatus();
                        this.StopDrag();
                        StartCoroutine(PlayAfterCurrentAnim(GameData.Instance.CA_SPA_Smile));
                    }
                    else
                    {
                        m_SpaWaterCtrl.setFloat -= 0.02f;
                        m_SpaWaterCtrl.setMatApha -= 0.02f;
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
        private IEnumerator PlaySound()
        {
            CCSound.Play(gameObject, "4.02", false);
            yield return new WaitForSeconds(.5f);
            CCSound.Stop(gameObject);
            // Clearing the handle lets the next hit start a new sound after the 0.5-second clip
            // window.
            mSoundCoroutine = null;
        }
    }
}
