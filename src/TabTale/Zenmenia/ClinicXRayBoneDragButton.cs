/*
 * A draggable bone piece for the x-ray game. It rests at half scale and grows to full size while
 * dragged, and every move checks the colliders under it for one with the same child ID. On a match
 * it snaps to targetPosition, plays a particle and a sound, records the bone as finished in game
 * data and raises OnBoneRepaired. From then on, the drag handlers return early.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

namespace TabTale.Zenmenia
{
	public class ClinicXRayBoneDragButton : CCDragButton
	{
		public GameItemChildID boneID;
		public Vector3 targetPosition;
		private bool repairFinish = false;
		private float originScale = 0.5f;
		private float targetScale = 1.0f;
		private bool isBig = false;

		/// <summary>
		/// The field starts as an empty delegate, so it can be invoked without a null check.
		/// </summary>
		public Action<ClinicXRayBoneDragButton> OnBoneRepaired = delegate(ClinicXRayBoneDragButton t) {};

		private ParticleSystem star;

		protected override void Start ()
		{
			base.Start();
			transform.localScale = Vector3.one* originScale;
		}

		public override void OnPointerDown (PointerEventData eventData)
		{
			if (InDrag) 
			{
				return;
			}
			if (InMoveBack) 
			{
				return;
			}
			if(m_CurDrag != null) 
			{
				return;
			}
			// The slot is claimed before the scene-status check, so a press outside play still
			// holds it until pointer up clears it.
			if(m_CurDrag == null)
			{
				m_CurDrag = this;
			} 
			if(GameMainController.SceneStaus != SceneStatus.Play)
			{
				return;
			}
			OnButtonPress(true);
		}
		
		public override void OnPointerUp (PointerEventData eventData)
		{
			if(m_CurDrag != this) 
			{
				return;
			}
			m_CurDrag = null;
			OnButtonPress(false);
		}
			
		protected override void OnButtonPress (bool press)
		{
			if(press) {
				startPos = transform.position;
			}
			// Before repair, each press or release first resets the scale to the base, so the
			// factor below never compounds: pressed gives 0.55, released gives 0.5.
			if(!repairFinish){
				transform.localScale = Vector3.one* originScale;
			}

			if (InDrag) 
			{
				return;
			}
			if (InMoveBack) 
			{
				return;
			}
			float t = press ? 1.1f : 1.0f;
			transform.localScale = transform.localScale * t;
			onPress(this, press);
		}
		
		protected override void OnCCDragStart (PointerEventData eventData)
		{
			if(repairFinish){
				return;
			}
			base.OnCCDragStart(eventData);
			transform.localScale = Vector3.one * originScale;
		}
		
		protected override void OnCCDragMove (PointerEventData eventData)
		{
			if(repairFinish){
				return;
			}
			if (InMoveBack) 
			{
				return;
			}
			if(!InDrag) 
			{
				return;
			}
			// The bone jumps to the pointer's world point, and dragOffset is then applied in the
			// bone's own local space.
			transform.position = GameMainController.TabtaleCamera.ScreenToWorldPoint(eventData.position);	
			
			transform.position = transform.TransformPoint(dragOffset);

			if(!isBig){
				isBig = true;
				transform.localScale = Vector3.one * targetScale;
			}

			var arr = CCCollider.GetComponents<GameItemIDColliderObject>(
                                                                     GameMainController.TabtaleCamera,
			                                                         GameMainController.TabtaleCamera.WorldToScreenPoint(transform.position));
			foreach(GameItemIDColliderObject comp in arr) {

					// The first collider with a matching ID starts the finish coroutine on
					// m_MainCtrl, and the loop stops there.
					if(comp.m_ChildID == boneID) {
					m_MainCtrl.StartCoroutine(OnFinish());
					break;
				}
			}
		}
		
		protected override void OnCCDragEnd (PointerEventData eventData)
		{
			if(repairFinish){
				return;
			}
			isBig = false;
			transform.localScale = Vector3.one * originScale;
			base.OnCCDragEnd(eventData);
		}

		public void playEffect(){
			
		}

		private IEnumerator OnFinish(){
			CCAction.MoveLocal(gameObject, targetPosition,0.05f, LeanTweenType.linear);

			//find star effect
			star = CCLoad.Load<ParticleSystem>("ParticleBone",transform);
			star.Play();
			
			// The flag is set once the snap begins, and from then on the drag start, move and end
			// handlers do nothing.
			repairFinish = true;
			GameData.Instance.m_ClinicXrayFinishedChildItem.Add(boneID);
			// Xray_001 and Xray_002 each have their own sound, and every other ID plays 5.12.
			if(boneID == GameItemChildID.Xray_001){
				CCSound.Play("5.06");
			}else if(boneID == GameItemChildID.Xray_002){
				CCSound.Play("5.11");
			}else{
				CCSound.Play("5.12");
			}
			
			// The coroutine waits for the end of the frame before re-enabling touch and notifying
			// listeners.
			yield return new WaitForEndOfFrame();

			playEffect();
			
			m_MainCtrl.SetTouchEnable(true);
			OnBoneRepaired(this);
		}
	}
}
