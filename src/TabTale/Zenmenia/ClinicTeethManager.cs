/*
 * Drives a draggable teeth tool. Start makes a writable copy of the tooth image's texture. Each
 * drag move places the tool under the pointer and acts on what lies at its trigger point: matching
 * boneID items are removed, and a dirt collider has a circle of pixels erased around it. Once the
 * image is nearly all transparent and no items remain, the tool fires OnBoneRepaired once and
 * animates back home. A trail particle plays while the trigger point is near any of fifteen named
 * scene points.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;


namespace TabTale.Zenmenia
{
	
	public class ClinicTeethManager : CCDragButton
	{
		public SoundManager m_SoundManager;

		public GameItemID boneID;
		public GameItemChildID dirty;
		public GameItemChildID empty;
		public Image image2D;
		Texture2D imageColor;
		public bool Alla = true;
		
		
		public Transform m_TriggerPoint;
		public Transform m_OffsetPoint;

		public Transform show;
		bool hasOk;
		private float originScale = 0.7f;
		private float targetScale = 1.0f;

		public ParticleSystem star;
		public ParticleSystem parTran;

		public Action OnBoneRepaired = () => { };

		/// <summary>
		/// Number of boneID items still to clear; each hit subtracts one, and completion needs
		/// zero.
		/// </summary>
		public int dirtyCount = 9;
		public int perA;

		/// <summary>
		/// Used as the erase radius in texture pixels.
		/// </summary>
		int R = 45;
		/// <summary>
		/// Guards the completion block so the star, sound and OnBoneRepaired run only once.
		/// </summary>
		bool repairPending = true;
		public bool haveEnd = false;

		Color[] colorArray;
		float addTime;
		bool end;
		float reTime = 0.5f;

		List<Transform> tranArr = new List<Transform> ();

		List<string> soundList = new List<string>{ "5.21" };

		void copyImage ()
		{
			// The copy keeps pixel edits off the source texture, and GetPixels32 needs that source
			// to be readable. The new sprite uses a fixed 406 by 366 rect with a centred pivot,
			// which the erase offsets of 203 and 183 rely on.
			imageColor =(Texture2D) image2D.mainTexture;
			Texture2D texture = new Texture2D (imageColor.width, imageColor.height, TextureFormat.ARGB32, false);
			Color32[] color = imageColor.GetPixels32 ();
			texture.SetPixels32 (color);
			texture.Apply ();
			imageColor = texture;
			Sprite pic = Sprite.Create (imageColor, new Rect (0, 0, 406, 366), new Vector2 (0.5f, 0.5f));
			image2D.sprite = pic;
		}

		protected override void Start ()
		{
			base.Start ();
			copyImage ();
			show.gameObject.SetActive (false);
			// Negating the offset means TransformPoint later moves the tool so that m_OffsetPoint,
			// not the pivot, lands under the pointer.
			dragOffset = m_OffsetPoint.localPosition * -1;

			// GameObject0 through GameObject14 must all exist, or obj.transform throws; these are
			// the points IsNearAnyPoint measures against.
			for (int i = 0; i < 15; i++) {
				GameObject obj = GameObject.Find ("GameObject" + i);
				tranArr.Add (obj.transform);
			}
			startPos=this.transform.position;
			m_SoundManager = CCTool.GetInstance<SoundManager> ();

			Alla = true;
			haveEnd = false;

		}

		protected override void OnButtonPress (bool press)
		{
			base.OnButtonPress (press);
		}

		protected override void OnCCDragStart (PointerEventData eventData)
		{
			// Once the dirt is fully erased, new drags are refused.
			if (haveEnd)
				return;

			base.OnCCDragStart (eventData);
			show.gameObject.SetActive (true);
			m_SoundManager.PlaySound (soundList, SoundLayer.Main, true);
			transform.gameObject.GetComponent<Image> ().enabled = false;
		}

		protected override void OnCCDragMove (PointerEventData eventData)
		{
			if (hasOk)
				return;
			
			if (InMoveBack)
				return;

			if (!InDrag)
				return;
			transform.position = GameMainController.TabtaleCamera.ScreenToWorldPoint (eventData.position);

			transform.position = transform.TransformPoint (dragOffset);



			var dataGameObjects = CCCollider.GetComponents<GameItemIDColliderObject> (GameMainController.TabtaleCamera, GameMainController.TabtaleCamera.WorldToScreenPoint (m_TriggerPoint.position));
			foreach (var obj in dataGameObjects) {
				// The first matching item hit has its collider disabled so it cannot count twice.
				// It drops 1000 units and is destroyed after 5 seconds, and the loop stops for
				// this move.
				if (obj.m_GameItemID == boneID) {
					obj.gameObject.GetComponent<BoxCollider> ().enabled = false;
					CCLoad.LoadGameObject ("particle_clinic_brush_drag_finished", new Vector3 (obj.transform.parent.transform.position.x, obj.transform.parent.transform.position.y, obj.transform.parent.transform.position.z));
					CCSound.Play ("5.20");
					CCAction.MoveLocalY (obj.gameObject, obj.transform.localPosition.y - 1000f, 1.5f, LeanTweenType.easeInOutQuad);
					Destroy (obj.gameObject, 5);
					dirtyCount--;
					break;
				}
				if (obj.m_ChildID == dirty) {
					// Trigger point in the image's local space. Adding 203 and 183 maps these
					// centred coordinates to pixels: local (0, 0) becomes pixel (203, 183), and
					// (-203, -183) becomes (0, 0).
					Vector3 pos = image2D.gameObject.transform.InverseTransformPoint (m_TriggerPoint.position);

					// Scans the 90 by 90 square around the point. It skips pixels outside the
					// texture and those farther than R from the point, and sets the rest to alpha
					// 0.
					for (int x = (int)pos.x - R; x < (int)pos.x + R; x++) {
						if (x + 203 < 0 || x + 203 >= 406)
							continue;
						for (int y = (int)pos.y - R; y < (int)pos.y + R; y++) {
							if (y + 183 < 0 || y + 183 >= 366)
								continue;
							if (Mathf.Pow (x - pos.x,2) + Mathf.Pow( y - pos.y,2) > Mathf.Pow (R ,2) )
								continue;
							Color color = imageColor.GetPixel (x + 203, y + 183);
							color.a = 0;
							imageColor.SetPixel (x + 203, y + 183, color);
						
						}
					}
					imageColor.Apply ();
					if (!haveEnd) {

						// perA is reset on every move and recounted only when the summed drag time
						// reaches reTime, so the threshold can be met only on those moves.
						colorArray = imageColor.GetPixels ();
						perA = 0;
						addTime += Time.deltaTime;
						if (addTime >= reTime) {
							addTime = 0;
							for (int i = 0; i < colorArray.Length; i++) {
								if (colorArray [i].a == 0) {
									perA++;
								}
							}
						}
						// Completion needs 99.5% transparent pixels. For a 406 by 366 texture that
						// is 148,596 pixels and a limit of 147,853.02, so perA must reach 147,854;
						// the few remaining pixels are then cleared outright.
						double allcount =colorArray.Length;
						double x =allcount*0.995;
						if (perA >= x) {
							end = true;
							Color[] allcolorArray = imageColor.GetPixels ();
							for (int i = 0; i < allcolorArray.Length; i++) {
								allcolorArray [i].a = 0;
							}
							imageColor.SetPixels (allcolorArray);
							imageColor.Apply ();
							haveEnd = true;
						}


					}



				}
				// Checked only inside the hit loop, so completion needs some collider under the
				// trigger point on that move.
				if (haveEnd && dirtyCount == 0 && repairPending) {
					repairPending = false;
					star.Play ();
					StartCoroutine (playSound ());
					OnBoneRepaired ();
					StartCoroutine (StopDragTeeth ());
					transform.position = startPos;
				}
			} 
			// The trail particle plays while the trigger is within 0.6 units of any scene point
			// and stops otherwise.
			if (IsNearAnyPoint ())
				parTran.Play ();
			if (!IsNearAnyPoint ())
				parTran.Stop ();
		}

		bool IsNearAnyPoint ()
		{
			foreach (Transform tran in tranArr) {
				if (Vector3.Distance (m_TriggerPoint.position, tran.position) <= 0.6)
					return true;
			}
			return false;
		}
		IEnumerator playSound ()
		{
			
			yield return new WaitForEndOfFrame ();
			List<string> soundList1 = new List<string>{ "1.05" };
			m_SoundManager.PlaySound (soundList1, SoundLayer.Music, false);
		}

		IEnumerator StopDragTeeth ()
		{
			show.gameObject.SetActive (false);
			transform.gameObject.GetComponent<Image> ().enabled = true;
			m_SoundManager.StopSound (soundList, SoundLayer.Main);
			hasOk = true;
			yield return new WaitForEndOfFrame ();
			// Travel time is distance over 10, so 5 units take 0.5 seconds. The tween ignores time
			// scale, and the wait uses real time to match it.
			float time = Vector3.Distance (transform.position, startPos) / 10;
			LeanTween.move (gameObject, startPos, time).setIgnoreTimeScale (true);
			float timeDuration = Time.realtimeSinceStartup + time;
			while (Time.realtimeSinceStartup < timeDuration) {
				yield return new WaitForEndOfFrame ();
			}
			transform.position = startPos;
			CCSound.Play (gameObject, "1.08", false);
			CCLoad.LoadGameObject ("particle_clinic_drag_finished", transform.position);
			yield return new WaitForSeconds (1.9f);
            // hasOk blocks drag moves from the start of this coroutine until 1.9 seconds after the
            // tool lands.
            hasOk = false;
		}
		protected override void OnCCDragEnd (PointerEventData eventData)
		{
			base.
			OnCCDragEnd (eventData);

			m_SoundManager.StopSound (soundList, SoundLayer.Main);
			show.gameObject.SetActive (false);
			transform.gameObject.GetComponent<Image> ().enabled = true;
		}
	}
}
