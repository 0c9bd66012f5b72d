/*
 * Handles a heart-rate tool that replaces its button image with the tool object while dragged.
 * When the trigger point touches any child collider, StartHeartRate waits half a second and then
 * waits for rateMgr.PlayHeartRate. After that it stops the drag, marks the item finished and
 * restores the button image. IsPlaying blocks new drag starts, moves and the drag-end reset for
 * the whole run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale.Zenmenia;
using Zenmenia.Signals;

namespace TabTale.Zenmenia {
	public class ClinicItemHeartRate : GameItemBaseDragButton {
		public ClinicHeartRateTestingManager rateMgr;
        public GameObject tool;
		
		
		protected override void Awake()
		{
			base.Awake();
            // The tool stays hidden until a drag starts. Awake runs before Start, so it is hidden
            // before the first frame.
            tool.SetActive(false);
		}
        protected override void OnPressDown(){
            base.OnPressDown();
            GameClinicSceneManager.guide.ShowFinger(startPos, CCTool.GetSceneToUIWorldPos(m_ItemChild[0].transform.position));
            GameClinicSceneManager.guide.ShowTip(CCTool.GetSceneToUIWorldPos(m_ItemChild[0].transform.position), GuideArrowType.Up);
        }
        protected override void OnPressUp(){
            base.OnPressUp();
            GameClinicSceneManager.guide.Hide();
        }
		protected override void OnCCDragStart (PointerEventData eventData)  {
			if(IsPlaying) return;
				base.OnCCDragStart(eventData);
				// The button image and the tool swap places, and OnCCDragEnd or StartHeartRate
				// swaps them back.
				transform.GetComponent<Image>().enabled = false;
				tool.SetActive(true);
		}

		protected override void OnCCDragMove (PointerEventData eventData) {
			if(IsPlaying) return;
			base.OnCCDragMove(eventData);

			foreach(GameItemIDColliderObject item in m_ItemChild){
				if(CCCollider.GetHitEnable(GetCollider(item), CCTool.GetUIToScreenPos(m_TriggerPoint.position))){
                    GameClinicSceneManager.guide.Hide();
					// The outer coroutine is started on m_MainCtrl, while its inner wait on
					// PlayHeartRate is started on this item.
					m_MainCtrl.StartCoroutine(StartHeartRate());
					IsPlaying = true;
					break;
				}
			}
		}

		protected override void OnCCDragEnd(PointerEventData eventData)
		{	
			if(!IsPlaying) {
				base.OnCCDragEnd(eventData);
				transform.GetComponent<Image>().enabled = true;
				tool.SetActive(false);
                GameClinicSceneManager.guide.Hide();
			}
		}

		IEnumerator StartHeartRate()
        {
            // A fixed 0.5 s pause separates the hit from the heart-rate playback.
            yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine(rateMgr.PlayHeartRate());
            StopDrag();
			SetFinishStatus();
			transform.GetComponent<Image>().enabled = true;
			tool.SetActive(false);
			IsPlaying = false;
            
        }

    }
}
