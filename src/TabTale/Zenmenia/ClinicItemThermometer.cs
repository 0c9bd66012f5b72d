/*
 * Drives a thermometer tool that turns to -90 on z and shows the thermometer while dragged. On
 * touching a child collider it plays the thermometer animation, snaps to a fixed local position
 * and runs AddThermometerBar. That coroutine fills the bar from 0.2 to 0.8, then marks the item
 * finished and stops the drag. OnPointerUp is overridden to set the scale from plying and to
 * release CCDragButton.m_CurDrag only when this item holds it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale.Zenmenia;
using Zenmenia.Signals;

namespace TabTale.Zenmenia {
	public class ClinicItemThermometer : GameItemBaseDragButton  {
		public Image icon;
		public Transform thermometer;
		public Image thermometerBar;
		public GameObject thermometerHead;

		GameItemIDColliderObject mCollider;
		
		bool plying = false;
		Vector3 _localScale1;

		protected override void Awake()
		{
			base.Awake();
			thermometer.gameObject.SetActive(false);
			// The starting scale is kept so later scale changes are taken from it instead of
			// building on each other.
			_localScale1 = transform.localScale;
		}

		public override void OnPointerUp(PointerEventData eventData) {
			if(plying == true)
			{
				// While the bar is filling (plying), release leaves the item at 1.1 times its base
				// scale; otherwise it returns to the base scale.
				transform.localScale = _localScale1 * 1.1f;
			}
			else
			{
				transform.localScale = _localScale1 * 1f;
			}

			// Only the current drag owner clears m_CurDrag and reports the release through
			// OnButtonPress(false).
			if (CCDragButton.m_CurDrag != this)  return;
			CCDragButton.m_CurDrag = null;
			OnButtonPress(false);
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
				base.OnCCDragStart(eventData);
				thermometerBar.fillAmount = 0.2f;
				thermometer.gameObject.SetActive(true);
				icon.enabled = false;
				transform.Set_Z(-90);
		}

		protected override void OnCCDragMove (PointerEventData eventData)  {
			if(IsPlaying) return;
			base.OnCCDragMove(eventData);

			foreach(GameItemIDColliderObject item in m_ItemChild){
				if(CCCollider.GetHitEnable(GetCollider(item), CCTool.GetUIToScreenPos(m_TriggerPoint.position))){
                    GameClinicSceneManager.guide.Hide();
					IsPlaying = true;
					mAnimCtrl.PlayAnimation(m_MainCtrl.gameData.CA_Clinic_Thermometer);
					// The tool is placed at a fixed local position (-51.6, -10) for the reading,
					// whatever the drag position was.
					transform.GetComponent<RectTransform>().SetLocalPosition(new Vector2(-51.6f,-10f));
					StartCoroutine(AddThermometerBar());

					break;
				}
			}
		}

		protected override void OnCCDragEnd(PointerEventData eventData)
		{	
			if(!IsPlaying) {
				plying = false;
				base.OnCCDragEnd(eventData);
				thermometer.gameObject.SetActive(false);
				icon.enabled = true;
                GameClinicSceneManager.guide.Hide();
				transform.Set_Z(0);
			}
		}

		IEnumerator AddThermometerBar()
        {
            // The thermometer head is hidden after 0.1 s, and filling starts 0.5 s later.
            yield return new WaitForSeconds(0.1f);
			thermometerHead.SetActive(false);
            yield return new WaitForSeconds(0.5f);
			plying = true;
			CCSound.Play(gameObject, "5.13", true);
			// From 0.2 at 0.3 per second, the bar reaches 0.8 in about 2 seconds (0.6 / 0.3).
			while (thermometerBar.fillAmount < 0.8f)
			{
				thermometerBar.fillAmount += Time.deltaTime * 0.3f;
				yield return new WaitForEndOfFrame();
			}
			CCSound.Stop(gameObject);
			thermometerHead.SetActive(true);
			thermometer.gameObject.SetActive(false);
			icon.enabled = true;
			SetFinishStatus();
			InDrag = true;
			IsPlaying = false;
			transform.localScale = _localScale1 * 1f;
			StopDrag();
			transform.Set_Z(0);
        }
    }
}
