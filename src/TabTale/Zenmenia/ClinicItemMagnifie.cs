/*
 * Drives a magnifier that moves a second camera to follow the trigger point while dragged. While
 * doudou is set, Update makes the single clinic_doudou target blink. Touching the target during a
 * drag shows the findworm_pupup popup, hides the magnifier and sets IsPlaying. The item then stays
 * frozen until FindWormFinishSignal calls FinishFindWorm. That resets position and visuals, and
 * marks the item finished only when the result is true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenmenia.Signals;
using TabTale.Zenmenia;

namespace TabTale.Zenmenia {
	public class ClinicItemMagnifie : GameItemBaseDragButton  {
		public Camera m_camera;
		public Transform magnifier;
		public float m_camera_origin_z = 0.2f;

		private bool dioudiou = false;
		private bool doudou = false;
		private float addTime = 0;
		private float refreshTime = 0.5f;

		[Inject] public FindWormFinishSignal finishSignal{ get; set;}

		protected override void AddListeners() {
			base.AddListeners();
			finishSignal.AddListener(FinishFindWorm);
		}

		protected override void RemoveListeners() {
			finishSignal.RemoveListener(FinishFindWorm);
			base.RemoveListeners();
		}
		
		protected override void Start () {
			base.Start();
    		magnifier.gameObject.SetActive(false);
			m_MainCtrl.gameData.m_ClinicWormFinishedChildItem = new List<GameItemChildID>();
			m_ItemChild = new List<GameItemIDColliderObject>();
			m_ItemChild.Add(CCLoad.LoadResource<GameItemIDColliderObject>("clinic_doudou",GameObject.FindWithTag("Scary_Bone").transform, true));
			// The target is loaded hidden and appears, blinking, only during a drag.
			SetDouDouActive(false);
		}

		void SetDouDouActive(bool pEnable)
		{
			foreach(GameItemIDColliderObject item in m_ItemChild){
				if(item != null)
					item.gameObject.SetActive(pEnable);
			}
		}

		protected override void OnCCDragStart (PointerEventData eventData) {
			SetDouDouActive(true);
			base.OnCCDragStart(eventData);
			transform.GetComponent<Image>().enabled = false;
			magnifier.gameObject.SetActive(true);
			SetCameraPos();
			doudou = true;
		}

		protected override void OnCCDragMove (PointerEventData eventData) {
			if(IsPlaying) return;
			base.OnCCDragMove(eventData);

			SetCameraPos();

			foreach(GameItemIDColliderObject item in m_ItemChild){
				
				if(CCCollider.GetHitEnable(GetCollider(item), CCTool.GetUIToScreenPos(m_TriggerPoint.position))){

					CCSound.Play("5.17");
					CCSound.Play("5.18");
					
					m_MainCtrl.ShowPopup("findworm_pupup", IModalMaskType.Masked);
					
					magnifier.gameObject.SetActive(false);
					// Touch is re-enabled on the main controller while the popup is shown.
					m_MainCtrl.SetTouchEnable(true); 

					IsPlaying = true;
                    GameClinicSceneManager.guide.Hide();

					break;
				}
			}
		}
      
		public void Update()
		{
			if(doudou == true)
			{
				addTime += Time.deltaTime;
				// With refreshTime 0.5, the target flips every half second. dioudiou starts false,
				// so the first flip shows it, and it is then visible 0.5 s and hidden 0.5 s in
				// turn.
				if(addTime >= refreshTime)
				{
					addTime = 0;
					dioudiou = !dioudiou;
					SetDouDouActive(dioudiou);
				}
			}
		}

		protected override void OnCCDragEnd (PointerEventData eventData) 
		{
			if(!IsPlaying) {
				SetDouDouActive(false);
                GameClinicSceneManager.guide.Hide();
				SetCameraPos();
				transform.GetComponent<Image>().enabled = true;
				magnifier.gameObject.SetActive(false);
				base.OnCCDragEnd(eventData);
				doudou = false;
			}
		}
		
		void SetCameraPos(){
			// Maps the trigger point from the UI camera to screen space, then into the main
			// camera's world at depth m_camera_origin_z (0.2 by default). m_camera is then aimed
			// one unit deeper along the same screen ray.
			Vector3 p =GameMainController.UICamera.WorldToScreenPoint(m_TriggerPoint.position); 
			Vector3 p2to3 = Camera.main.ScreenToWorldPoint(new Vector3(p.x, p.y, m_camera_origin_z));
			m_camera.transform.position = p2to3;
			Vector3 lookAt = Camera.main.ScreenToWorldPoint(new Vector3(p.x, p.y, m_camera_origin_z + 1));
			m_camera.transform.LookAt(lookAt);
		}

		void FinishFindWorm(bool pResult){
			SetCameraPos();
			// The item is put back at startPos here, because OnCCDragEnd skipped the base handling
			// while IsPlaying was set.
			transform.position = startPos;
			doudou = false;
			SetDouDouActive(false);
			transform.GetComponent<Image>().enabled = true;
			magnifier.gameObject.SetActive(false);
			IsPlaying = false;
			StopDrag();

			if(pResult)
			SetFinishStatus();
		}
	}
}
