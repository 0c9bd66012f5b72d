/*
 * A draggable pill item for the clinic scene. Pressing it shows a finger and an up arrow toward
 * the first child target. Dragging until the trigger point hits any child collider plays the
 * CA_Clinic_Chiyao animation, hides the pill and the guide, and runs PlayPillAnimation. IsPlaying
 * blocks further moves and the base drag-end handling until that coroutine has waited out the
 * animation controller's StartPlay, marked the item finished and stopped the drag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale.Zenmenia;

    public class ClinicItemPill : GameItemBaseDragButton {
		[SerializeField] private GameObject m_Pill;
		[SerializeField] private Animation m_PillAnim;

		protected override void Start () {
			base.Start();
			
			// A finished item starts with its pill hidden, the same state PlayPillAnimation leaves
			// behind.
			if (hasFinished) m_Pill.SetActive(false);
		}

        protected override void OnPressDown()
        {
            base.OnPressDown();
            if (!hasFinished){
                GameClinicSceneManager.guide.ShowFinger(startPos, CCTool.GetSceneToUIWorldPos(m_ItemChild[0].transform.position));
                GameClinicSceneManager.guide.ShowTip(CCTool.GetSceneToUIWorldPos(m_ItemChild[0].transform.position), GuideArrowType.Up);
            }
        }
        protected override void OnPressUp()
        {
            base.OnPressUp();
            GameClinicSceneManager.guide.Hide();
        }

		protected override void OnCCDragMove(PointerEventData eventData)  {
			// After a hit starts the animation, later moves return here, so the hit and the
			// coroutine fire only once.
			if(IsPlaying) return;
			base.OnCCDragMove(eventData);
			
			foreach (GameItemIDColliderObject item in m_ItemChild)
			{
				if(CCCollider.GetHitEnable(GetCollider(item), CCTool.GetUIToScreenPos(m_TriggerPoint.position)))
				{
                    mAnimCtrl.PlayAnimation(m_MainCtrl.gameData.CA_Clinic_Chiyao);
					StartCoroutine(PlayPillAnimation());
					IsPlaying = true;
					m_Pill.SetActive(false);
                    GameClinicSceneManager.guide.Hide();
					break;
				}
			}
		}
		
		protected override void OnCCDragEnd(PointerEventData eventData)
		{
			// While the pill animation plays, the base drag-end handling is skipped and the
			// coroutine ends the drag instead.
			if(!IsPlaying){
				base.OnCCDragEnd(eventData);
                GameClinicSceneManager.guide.Hide();
			}
		}

		IEnumerator PlayPillAnimation(){
			if(m_PillAnim != null) m_PillAnim.Play();
			yield return StartCoroutine(mAnimCtrl.StartPlay(m_MainCtrl.gameData.CA_Clinic_Chiyao));
			
			SetFinishStatus();
			StopDrag();
			IsPlaying = false;
		}

		public override void MoveBackFinish() {
			base.MoveBackFinish();
			m_Pill.SetActive(true);
		}

    }
