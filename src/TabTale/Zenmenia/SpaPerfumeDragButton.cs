/*
 * Runs the perfume step. Each spray over an object with this button's item ID plays the particle
 * and a sound and counts toward completion. A new spray starts only once the previous particle run
 * has stopped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
    public class SpaPerfumeDragButton : GameItemBaseDragButton
    {
        public ParticleSystem m_Perticle;
        /// <summary>
        /// Counts down by one per spray.
        /// </summary>
        private int tPlayTime = 5;

        protected override void OnPressDown()
        {
            base.OnPressDown();
            if (!hasFinished)
            {
                GameSpaSceneManager.guide.ShowFinger(startPos, GameMainController.UICamera.ViewportToWorldPoint(new Vector2(.5f,.5f)));
            }
        }

        protected override void OnPressUp()
        {
            base.OnPressUp();
            GameSpaSceneManager.guide.Hide();
        }

        protected override void OnCCDragMove(PointerEventData eventData)
        {
            base.OnCCDragMove(eventData);
            List<GameItemIDColliderObject> mColliderObjects = CCCollider.GetComponents<GameItemIDColliderObject>(Camera.main, CCTool.GetUIToScreenPos(m_TriggerPoint.position));
            foreach (GameItemIDColliderObject mGameItemID in mColliderObjects)
            {
                // isStopped limits each count to one full particle run, so hovering over the
                // target does not count on every move.
                if (mGameItemID.m_GameItemID == m_ItemID && m_Perticle.isStopped)
                {
                    m_Perticle.Play();
                    CCSound.Play(gameObject, "4.04", false);
                    // After finishing, sprays still play but no longer count.
                    if (hasFinished)
                    {
                        break;
                    }
                    // The post-decrement compares the old value: from 5 the checks see 5, 4, 3, 2,
                    // 1 and then 0, so the sixth spray finishes the step.
                    if (tPlayTime-- == 0)
                    {
                        SetFinishStatus();
                        StopDrag();
                    }
                }
            }
        }
        protected override void OnCCDragEnd(PointerEventData eventData)
        {
            base.OnCCDragEnd(eventData);
            GameSpaSceneManager.guide.Hide();
        }

    }
}
