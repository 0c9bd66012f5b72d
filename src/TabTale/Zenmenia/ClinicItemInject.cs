/*
 * Drives a syringe tool. Dragging hides the small icon and shows xian and the scene object named
 * inject. Press, release, drag start and each reset put piston, pushLid and potion back to their
 * full state. When the trigger point hits any child collider, StartInject tweens the piston and
 * lid down over one second while draining potion each frame. It then restores the visuals and
 * marks the item finished. IsPlaying keeps moves and the drag-end reset from running during the
 * injection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale.Zenmenia;
using Zenmenia.Signals;

namespace TabTale.Zenmenia {
	public class ClinicItemInject : GameItemBaseDragButton {
		private Image m_Icon;

		//工具小图标
		public Image tool;

		//拖拽后的线
		public GameObject xian;

		//动画
		[SerializeField] Image piston;
		[SerializeField] Image pushLid;
		[SerializeField] Image potion;

		//准备工具
		private GameObject inJect;

		bool yes;

		protected override void Start () 
		{
			base.Start();
			tool.enabled = true;
			xian.SetActive(false);
			// GameObject.Find returns only active objects, so inject must be active in the scene
			// when Start runs; it is hidden right after.
			inJect = GameObject.Find("inject");
            inJect.SetActive(false);
		}

        protected override void OnPressDown(){
            base.OnPressDown();
            GameClinicSceneManager.guide.ShowFinger(startPos, CCTool.GetSceneToUIWorldPos(m_ItemChild[0].transform.position));
            GameClinicSceneManager.guide.ShowTip(CCTool.GetSceneToUIWorldPos(m_ItemChild[0].transform.position), GuideArrowType.Up);
			
			// The full syringe state is piston at local y 33, lid at local y 60 and potion fill 1.
			// The same three lines appear in each handler and at the end of StartInject.
			piston.transform.localPosition = new Vector3(piston.transform.localPosition.x, 33f, piston.transform.localPosition.z);
			pushLid.transform.localPosition = new Vector3(pushLid.transform.localPosition.x, 60, pushLid.transform.localPosition.z);
			potion.fillAmount = 1f;
        }
        protected override void OnPressUp(){
            base.OnPressUp();
            GameClinicSceneManager.guide.Hide();
			
			piston.transform.localPosition = new Vector3(piston.transform.localPosition.x, 33f, piston.transform.localPosition.z);
			pushLid.transform.localPosition = new Vector3(pushLid.transform.localPosition.x, 60, pushLid.transform.localPosition.z);
			potion.fillAmount = 1f;
        }

		protected override void OnCCDragStart (PointerEventData eventData)  
		{
			base.OnCCDragStart(eventData);
			tool.enabled = false;
			xian.SetActive(true);
			inJect.SetActive(true);
			piston.transform.localPosition = new Vector3(piston.transform.localPosition.x, 33f, piston.transform.localPosition.z);
			pushLid.transform.localPosition = new Vector3(pushLid.transform.localPosition.x, 60, pushLid.transform.localPosition.z);
			potion.fillAmount = 1f;
		}

		protected override void OnCCDragMove (PointerEventData eventData)
		{
			if(IsPlaying) return;
				base.OnCCDragMove(eventData);

			foreach(GameItemIDColliderObject item in m_ItemChild){
				if(CCCollider.GetHitEnable(GetCollider(item), CCTool.GetUIToScreenPos(m_TriggerPoint.position))){
			
					GameClinicSceneManager.guide.Hide();
					IsPlaying = true;
					// yes is set and cleared in the same step, so StartInject starts once per hit,
					// and IsPlaying keeps later moves out.
					yes = true;
					if(yes == true) 
					{
						StartCoroutine(StartInject());
						yes = false;
					}

					piston.transform.localPosition = new Vector3(piston.transform.localPosition.x, 33f, piston.transform.localPosition.z);
					pushLid.transform.localPosition = new Vector3(pushLid.transform.localPosition.x, 60, pushLid.transform.localPosition.z);
					potion.fillAmount = 1f;

					break;
				}
			}
		}

		protected override void OnCCDragEnd(PointerEventData eventData)
		{	
			if(!IsPlaying) {
				base.OnCCDragEnd(eventData);

				GameClinicSceneManager.guide.Hide();
				inJect.SetActive(false);
				tool.enabled = true;
				xian.SetActive(false);

				piston.transform.localPosition = new Vector3(piston.transform.localPosition.x, 33f, piston.transform.localPosition.z);
				pushLid.transform.localPosition = new Vector3(pushLid.transform.localPosition.x, 60, pushLid.transform.localPosition.z);
				potion.fillAmount = 1f;
			}
		}
      
        IEnumerator StartInject()
		{
			inJect.SetActive(false);
			mAnimCtrl.PlayAnimation(m_MainCtrl.gameData.CA_Clinic_Pain01);
			CCSound.Play(gameObject, "5.04", true);  

			// Both tweens last 1 second: the piston moves to local y 2 and the lid to y 36.
			float time = 1f;
			CCAction.MoveLocalY(piston.gameObject, 2f, time, LeanTweenType.linear);
			CCAction.MoveLocalY(pushLid.gameObject, 36f, time, LeanTweenType.linear);

			// The potion drains at 0.8 per second from a fill of 1, so the loop ends once the fill
			// drops below 0.2. That takes about 1 second (0.8 / 0.8), matching the tween time.
			while (potion.fillAmount >= 0.2f) {
				potion.fillAmount -= Time.deltaTime * 0.8f;
				yield return new WaitForEndOfFrame();
			}
			// The looping sound started on this object is stopped before the finish particle
			// appears just in front of the trigger point.
			CCSound.Stop(gameObject);
			CCLoad.LoadGameObject("particle_clinic_clip_drag_finished", new Vector3(m_TriggerPoint.position.x, m_TriggerPoint.position.y, m_TriggerPoint.position.z - 1));
			tool.enabled = true;
			xian.SetActive(false);
			piston.transform.localPosition = new Vector3(piston.transform.localPosition.x, 33f, piston.transform.localPosition.z);
			pushLid.transform.localPosition = new Vector3(pushLid.transform.localPosition.x, 60, pushLid.transform.localPosition.z);
			potion.fillAmount = 1f;

			// Finishing comes after the visuals are reset, and IsPlaying is cleared last so
			// drag-end handling works again.
			SetFinishStatus();
			StopDrag();
			IsPlaying = false;
		}

    }
}
