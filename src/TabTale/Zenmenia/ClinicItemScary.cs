/*
 * Drives a tool that fades three scary targets by holding the trigger point over them during a
 * drag. The targets are loaded with the Scary_Bone object's transform. mItemProcessDic keeps each
 * target's remaining amount, starting at 1. Update lowers the amount while the target is hit and
 * writes it into the material alpha. A target is destroyed and removed from the dictionary when
 * its amount reaches 0, and the item finishes when the dictionary is empty. Drag start and end
 * turn the particle effect and a looping sound on and off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale.Zenmenia;
using Zenmenia.Signals;

namespace TabTale.Zenmenia {
	public class ClinicItemScary : GameItemBaseDragButton  {
		[SerializeField] private ParticleSystem m_ParticleSystem;
		public GameObject particleObj;

		Dictionary<GameItemChildID, float> mItemProcessDic = null;
		
		protected override void Start () {
			base.Start();
			particleObj.SetActive(false);
			
			mItemProcessDic = new Dictionary<GameItemChildID, float>(); 
			mItemProcessDic.Add(GameItemChildID.Scary_001, 1f);
			mItemProcessDic.Add(GameItemChildID.Scary_002, 1f);
			mItemProcessDic.Add(GameItemChildID.Scary_003, 1f);
		if(!hasFinished){
			// The three targets are loaded in order, so index i in m_ItemChild lines up with
			// guides[i] in OnPressDown.
			m_ItemChild.Clear();
			m_ItemChild.Add(CCLoad.LoadResource<GameItemIDColliderObject>("clinic_scary001",GameObject.FindWithTag("Scary_Bone").transform, true));
			m_ItemChild.Add(CCLoad.LoadResource<GameItemIDColliderObject>("clinic_scary002",GameObject.FindWithTag("Scary_Bone").transform, true));
			m_ItemChild.Add(CCLoad.LoadResource<GameItemIDColliderObject>("clinic_scary003",GameObject.FindWithTag("Scary_Bone").transform, true));
			}
		}
        protected override void OnPressDown(){
            base.OnPressDown();
			if(!hasFinished){
				bool showFinger = false;
                for (int i=0;i< m_ItemChild.Count;i++)
                {
                    // A target whose parent has been destroyed compares equal to null and gets no
                    // tip. The finger goes to the first remaining target.
                    if(m_ItemChild[i] != null)
                  	  {

						GameClinicSceneManager.guides[i].ShowTip(CCTool.GetSceneToUIWorldPos(m_ItemChild[i].transform.position), GuideArrowType.Up); 
							if(!showFinger){
								showFinger = true;
								GameClinicSceneManager.guides[i].ShowFinger(startPos, CCTool.GetSceneToUIWorldPos(m_ItemChild[i].transform.position));
							}
                    	}
                }
			}
        }
        protected override void OnPressUp(){
            base.OnPressUp();
            GameClinicSceneManager.HideGuides();
        }
		protected override void OnCCDragStart (PointerEventData eventData) {
			base.OnCCDragStart(eventData);
			particleObj.SetActive(true);
			m_ParticleSystem.Play();
			CCSound.Play(gameObject, "5.03", true);   
		}
		protected override void OnCCDragEnd (PointerEventData eventData) {
			base.OnCCDragEnd(eventData);
			particleObj.SetActive(false);
			m_ParticleSystem.Stop();
            GameClinicSceneManager.HideGuides();

			CCSound.Stop(gameObject);
		}
		
		void Update () {
			// The fade runs every frame only during an active drag of an unfinished item.
			if(!hasFinished && InDrag){
				foreach(GameItemIDColliderObject item in m_ItemChild){
					if(item == null) continue;
					if(CCCollider.GetHitEnable(GetCollider(item), CCTool.GetUIToScreenPos(m_TriggerPoint.position))){

						if (mItemProcessDic.ContainsKey(item.m_ChildID)){
                            GameClinicSceneManager.HideGuides();
							// At 0.8 per second from 1, a target held under the trigger is gone
							// after 1.25 s. For example, after 0.5 s the value is 0.6 and the
							// alpha is 0.75, because 0.15 is added.
							mItemProcessDic[item.m_ChildID] -= Time.deltaTime * 0.8f;
							Color c = item.GetComponent<MeshRenderer>().material.color;
							item.GetComponent<MeshRenderer>().material.color = new Color(c.r,c.g,c.b,mItemProcessDic[item.m_ChildID]/1.0f+0.15f);
						}else{
							continue; 
						}
						

						// Removing the key means later frames skip this target through the
						// ContainsKey check, and destroying the parent removes it from the scene.
						if (mItemProcessDic[item.m_ChildID] <= 0) {
							CCSound.Play("1.09");
							CCLoad.LoadGameObject("particle_clinic_clip_drag_finished", new Vector3(m_TriggerPoint.position.x, m_TriggerPoint.position.y, m_TriggerPoint.position.z - 1));
							mItemProcessDic.Remove(item.m_ChildID);
							Destroy(item.transform.parent.gameObject);
						}

						// The dictionary empties only after all three targets have reached 0, and
						// then the effect, drag and particles stop together.
						if ( mItemProcessDic.Count == 0 ) {
							SetFinishStatus();
							particleObj.SetActive(false);
							StopDrag();
							m_ParticleSystem.Stop();
						}
					}
				}
			}
		}
	}
}
