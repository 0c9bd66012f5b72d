/*
 * Drives a clip tool that pulls thorns one at a time. Each drag switches between a pick phase and
 * a drop phase, tracked by IsPlaying. In the pick phase, touching a thorn hides it, keeps it in
 * mCollider, swaps the tool sprite and shows the plate. In the drop phase, reaching the plate
 * passes the thorn's ID to plateMgr and removes it from m_ItemChild. Ending a drag early re-shows
 * a held thorn, and the item finishes once the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale.Zenmenia;
using Zenmenia.Signals;

namespace TabTale.Zenmenia {
	public class ClinicItemClip : GameItemBaseDragButton  {
		private Image toolImage;
		public ClinicPlateManager plateMgr;
		public Sprite spriteIconNormalState;
		public Sprite spriteIconChangedStateOne;
		public Sprite spriteIconChangedStateTwo;

		private GameItemIDColliderObject mCollider;
		
		protected override void Start () {
            base.Start();
			toolImage = transform.GetComponent<Image>();
            if (!hasFinished) {
                // The list is rebuilt only while unfinished, holding the five thorns thron001 to
                // thron005 loaded with the Scary_Bone object's transform; these are the only hit
                // targets for OnCCDragMove.
                m_ItemChild = new List<GameItemIDColliderObject>();
                m_ItemChild.Add(CCLoad.LoadResource<GameItemIDColliderObject>("clinic_thron001",GameObject.FindWithTag("Scary_Bone").transform, true));
                m_ItemChild.Add(CCLoad.LoadResource<GameItemIDColliderObject>("clinic_thron002",GameObject.FindWithTag("Scary_Bone").transform, true));
                m_ItemChild.Add(CCLoad.LoadResource<GameItemIDColliderObject>("clinic_thron003",GameObject.FindWithTag("Scary_Bone").transform, true));
                m_ItemChild.Add(CCLoad.LoadResource<GameItemIDColliderObject>("clinic_thron004",GameObject.FindWithTag("Scary_Bone").transform, true));
                m_ItemChild.Add(CCLoad.LoadResource<GameItemIDColliderObject>("clinic_thron005",GameObject.FindWithTag("Scary_Bone").transform, true));
            }
		}
        
        protected override void OnPressDown(){
            base.OnPressDown();
            if (!hasFinished){
				// Every active thorn gets a tip, but the finger is drawn only once, from startPos
				// to the first active thorn in list order.
				bool showFinger = false;
                for (int i=0;i< m_ItemChild.Count;i++)
                {
                    if (m_ItemChild[i].gameObject != null && m_ItemChild[i].gameObject.activeSelf == true)
					{
						// Each thorn keeps its own guide and arrow, though pulled ones leave the list.
						int n = m_ItemChild[i].m_ChildID - GameItemChildID.thron_001;
						if(n == 0) {
                       		GameClinicSceneManager.guides[n].ShowTip(CCTool.GetSceneToUIWorldPos(m_ItemChild[i].transform.position), GuideArrowType.Up); 
						}
						if(n == 1) {
                       		GameClinicSceneManager.guides[n].ShowTip(CCTool.GetSceneToUIWorldPos(m_ItemChild[i].transform.position), GuideArrowType.Left); 
						}
						if(n == 2) {
                       		GameClinicSceneManager.guides[n].ShowTip(CCTool.GetSceneToUIWorldPos(m_ItemChild[i].transform.position), GuideArrowType.Right);
						}
						if(n == 3) {
                       		GameClinicSceneManager.guides[n].ShowTip(CCTool.GetSceneToUIWorldPos(m_ItemChild[i].transform.position), GuideArrowType.Down); 
						}
						if(n == 4) {
                       		GameClinicSceneManager.guides[n].ShowTip(CCTool.GetSceneToUIWorldPos(m_ItemChild[i].transform.position), GuideArrowType.Down); 
						}
						if(!showFinger){
							showFinger = true;
							GameClinicSceneManager.guides[n].ShowFinger(startPos, CCTool.GetSceneToUIWorldPos(m_ItemChild[i].transform.position));
						}
					}
                }
            }
        }
        protected override void OnPressUp(){
            base.OnPressUp();
            GameClinicSceneManager.HideGuides();
        }

        protected override void OnCCDragMove(PointerEventData eventData)  {
			base.OnCCDragMove(eventData);
            // A finished clip still follows the drag through the base call, but it no longer tests
            // thorns.
            if (hasFinished){
                return;
            }
		    
			// IsPlaying false means no thorn is held, so a hit picks that thorn up. IsPlaying true
			// means a thorn is held, so the plate is checked instead.
			if (!IsPlaying)  {
				foreach(GameItemIDColliderObject item in m_ItemChild){
					if(CCCollider.GetHitEnable(GetCollider(item), CCTool.GetUIToScreenPos(m_TriggerPoint.position))){
						CCLoad.LoadGameObject("particle_clinic_clip_drag_finished", new Vector3(m_TriggerPoint.position.x, m_TriggerPoint.position.y, m_TriggerPoint.position.z - 1));
                        GameClinicSceneManager.HideGuides();
						IsPlaying = true;
						plateMgr.ShowPlate();

						// thron_001 gets the first pain animation and sprite, and every other
						// thorn shares the second.
						if(item.m_ChildID == GameItemChildID.thron_001)
						{
							mAnimCtrl.PlayAnimation(m_MainCtrl.gameData.CA_Clinic_Pain01);
							toolImage.sprite = spriteIconChangedStateOne;
						}
						else
						{
							mAnimCtrl.PlayAnimation(m_MainCtrl.gameData.CA_Clinic_Pain02);
							toolImage.sprite = spriteIconChangedStateTwo;
						}

						toolImage.SetNativeSize();

						// Hiding the thorn and keeping it in mCollider lets OnCCDragEnd re-show it
						// if the drag ends before the plate is reached.
						mCollider = item;
						mCollider.gameObject.SetActive(false);
			        	CCSound.Play("5.01"); 

						break;
					}
				}
			}
			else if(plateMgr.CheckInPlate(m_TriggerPoint.position)){
				IsPlaying = false;
				toolImage.sprite = spriteIconNormalState;
				toolImage.SetNativeSize();
				plateMgr.ShowThorn(mCollider.m_ChildID);
				HiddenPlate();

				CCSound.Play("5.02");
				CCSound.Play("1.09");
			}
		}

		protected override void OnCCDragEnd (PointerEventData eventData)  {
			toolImage.sprite = spriteIconNormalState;
			toolImage.SetNativeSize();
			StopDrag();
			IsPlaying = false;
			StartCoroutine(plateMgr.HiddlePlate());
			// A held thorn is re-shown here. After a successful drop, HiddenPlate has already set
			// mCollider to null, so nothing is restored.
			if (mCollider != null) mCollider.gameObject.SetActive(true);
            GameClinicSceneManager.HideGuides();
		}

		void HiddenPlate(){  
            // Each drop shrinks m_ItemChild by one. For example, after the fifth drop Count is 0,
            // so the item finishes and the drag stops.
            m_ItemChild.Remove(mCollider);
			mCollider=null;
			StartCoroutine(plateMgr.HiddlePlate());
			if (m_ItemChild.Count==0){  
			SetFinishStatus();
			StopDrag();
			}
		}
		
	}
}
