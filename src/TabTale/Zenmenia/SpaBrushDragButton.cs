/*
 * Runs the leaf-removal step of the spa scene with a brush. Start loads six leaf prefabs onto the
 * character's head and leaf bones and sets a counter to six. Pressing shows an arrow tip at each
 * leaf still present, plus a finger toward the first one. Dragging over a leaf whose item ID
 * matches this button plays sounds and a particle, sends the leaf's parent away and counts down. A
 * half-second cooldown lets only one leaf go at a time, and the step finishes when the counter
 * reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale;

namespace TabTale.Zenmenia
{
    public class SpaBrushDragButton : GameItemBaseDragButton
    {
        /// <summary>
        /// Leaves still to remove. It is set to 6 only in Start, when the step is unfinished.
        /// </summary>
        private int mItemCollider;
        private bool isPlay;
        SPAAnimationData mSpaAnimData = new SPAAnimationData();
        /// <summary>
        /// False during the half-second cooldown after each removed leaf.
        /// </summary>
        private bool mCanClean = true;

        protected override void Start ()
        {
            base.Start ();
            // When the step is already finished, no leaves are loaded and mItemCollider stays 0.
            if (!hasFinished && !this.hasFinished)
            {
				Transform head_bone_pos = GameObject.FindWithTag ("Head_Bone").transform;
				Transform leaf_bone_pos = GameObject.FindWithTag ("Leaf_Bone").transform;
                m_ItemChild = new List<GameItemIDColliderObject>();
				// List order fixes each leaf's guide index and arrow direction in OnPressDown.
				// Entries 3 and 4 hang on the leaf bone, the others on the head bone.
				m_ItemChild.Add(CCLoad.LoadResource<GameItemIDColliderObject>("SPA_Leaf_02", head_bone_pos, true));
				m_ItemChild.Add(CCLoad.LoadResource<GameItemIDColliderObject>("SPA_Leaf_03", head_bone_pos, true));
				m_ItemChild.Add(CCLoad.LoadResource<GameItemIDColliderObject>("SPA_Leaf_04", head_bone_pos, true));
				m_ItemChild.Add(CCLoad.LoadResource<GameItemIDColliderObject>("SPA_Leaf_05", leaf_bone_pos, true));
				m_ItemChild.Add(CCLoad.LoadResource<GameItemIDColliderObject>("SPA_Leaf_06", leaf_bone_pos, true));
				m_ItemChild.Add(CCLoad.LoadResource<GameItemIDColliderObject>("SPA_Leaf_07", head_bone_pos, true));
                mItemCollider = 6;
            }
        }

        protected override void OnPressDown()
        {
            base.OnPressDown();
            if (!hasFinished)
            {	
                bool isFirst = false;
                for (int i = 0; i < m_ItemChild.Count; i++)
                {
                    // Removed leaves are destroyed, so Unity's null check skips them along with
                    // inactive ones.
                    if (m_ItemChild[i] != null && m_ItemChild[i].gameObject.activeSelf)
                    {
                     	// Guide i belongs to leaf i. The arrow points up for indices 0, 2 and 5,
                     	// left for 1, down for 3 and right for 4.
                     	if (i == 0) {
                    		GameSpaSceneManager.guides[i].ShowTip(CCTool.GetSceneToUIWorldPos(m_ItemChild[i].transform.position),GuideArrowType.Up);
                        }
                        else if (i == 1) {
                        	GameSpaSceneManager.guides[i].ShowTip(CCTool.GetSceneToUIWorldPos(m_ItemChild[i].transform.position),GuideArrowType.Left);                        	
                        }
                        else if (i == 2) {
                        	GameSpaSceneManager.guides[i].ShowTip(CCTool.GetSceneToUIWorldPos(m_ItemChild[i].transform.position),GuideArrowType.Up);                        	
                        }
                        else if (i == 3) {
                        	GameSpaSceneManager.guides[i].ShowTip(CCTool.GetSceneToUIWorldPos(m_ItemChild[i].transform.position),GuideArrowType.Down);                        	
                        }
                        else if (i == 4) {
                        	GameSpaSceneManager.guides[i].ShowTip(CCTool.GetSceneToUIWorldPos(m_ItemChild[i].transform.position),GuideArrowType.Right);                        	
                        }
                        else if (i == 5) {
                        	GameSpaSceneManager.guides[i].ShowTip(CCTool.GetSceneToUIWorldPos(m_ItemChild[i].transform.position),GuideArrowType.Up);                        	
                        }
                        // Only the first remaining leaf gets the finger animation from the
                        // button's start position.
                        if (!isFirst)
                        {
                            isFirst = true;
                            GameSpaSceneManager.guides[i].ShowFinger(startPos, CCTool.GetSceneToUIWorldPos(m_ItemChild[i].transform.position));
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Run the specified anim after current anim finished
        /// </summary>
        /// <param name="animData"></param>
        IEnumerator PlayAfterCurrentAnim(CCAnimationData animData)
        {
            // Waits for the unplayed part of the current clip; at normalized time 0.5 of a
            // 4-second clip that is 2 seconds.
            float val = (1 - mAnimCtrl.mCurNormalizedTime) * mAnimCtrl.GetNowAnimLength();
            yield return new WaitForSeconds(val);
            mAnimCtrl.PlayAnimation(animData);
        }
        protected override void OnPressUp()
        {
            base.OnPressUp();
            GameSpaSceneManager.HideGuides();
        }

        protected override void OnCCDragStart(PointerEventData eventData)
        {
            base.OnCCDragStart(eventData);
            StartCoroutine(PlayAfterCurrentAnim(GameData.Instance.CA_SPA_Xizao));
        }

        protected override void OnCCDragMove(PointerEventData eventData)
        {
            base.OnCCDragMove(eventData);
            if (this.hasFinished)
            {
                return;
            }
            if (!mCanClean)
            {
                return;
            }
            List<GameItemIDColliderObject> mColliderObjects = CCCollider.GetComponents<GameItemIDColliderObject>(Camera.main, CCTool.GetUIToScreenPos(m_TriggerPoint.position));
            foreach (GameItemIDColliderObject mGameItemID in mColliderObjects)
            {
                // Only the first matching hit is handled, because of the break below.
                if (mGameItemID.m_GameItemID == m_ItemID)
                {
                    CCSound.Play("4.01");				
				    CCSound.Play("1.02");
				    CCSound.Play("1.09");
                    // The particle appears at the trigger point, offset by one unit lower in z.
                    CCLoad.LoadGameObject("particle_spa_drag_finished", new Vector3(m_TriggerPoint.position.x, m_TriggerPoint.position.y, m_TriggerPoint.position.z - 1));
                    GameSpaSceneManager.HideGuides();
                    // StartTimer must start while mCanClean is still true. The coroutine runs up
                    // to its first yield immediately, and if it saw false it would exit without
                    // ever restoring cleaning.
                    StartCoroutine(StartTimer());
                    mCanClean = false;
                    // Clearing the ID keeps the departing leaf from matching again while its
                    // parent tweens away.
                    mGameItemID.m_GameItemID = GameItemID.None;
					CCAction.MoveZ(mGameItemID.transform.parent.gameObject,mGameItemID.transform.parent.gameObject.transform.position.z+100f,250f,LeanTweenType.linear);
					CCAction.MoveY(mGameItemID.transform.parent.gameObject,mGameItemID.transform.parent.gameObject.transform.position.y-100f,250f,LeanTweenType.linear);
					// The leaf's parent object is destroyed two seconds after the tweens start.
					GameObject.Destroy(mGameItemID.transform.parent.gameObject,2f);
                    mItemCollider--;
                    // The sixth removal brings the counter from 6 to 0. That finishes the step,
                    // ends the drag and queues the smile animation.
                    if (mItemCollider == 0)
                    {
                        this.SetFinishStatus();
                        this.StopDrag();
                        StartCoroutine(PlayAfterCurrentAnim(GameData.Instance.CA_SPA_Smile));
                    }

                    break;
                }
            }
        }
        IEnumerator StartTimer()
        {
            if (!mCanClean)
            {
                yield break;
            }
            yield return new WaitForSeconds(.5f);
            mCanClean = true;
        }
        protected override void OnCCDragEnd(PointerEventData eventData)
        {
            base.OnCCDragEnd(eventData);
            GameSpaSceneManager.HideGuides();
            isPlay = false;
            // Returns to a random standby clip after the current clip ends.
            StartCoroutine(PlayAfterCurrentAnim(mSpaAnimData.GetNextAnimData()));
		}

    }
}
