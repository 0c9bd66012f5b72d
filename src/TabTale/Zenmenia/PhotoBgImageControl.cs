/*
 * Defines two signals and a view for one background image in a strip the user swipes sideways.
 * InitBgImageEvent shows the view at y 0 when its type matches, parks it at y 1000 otherwise, and
 * listens for moves only for ImageBg. Drag deltas move the view directly. On release it snaps one
 * image width if the drag passed 30% of the screen width, then eases there in Update. Slots for
 * indices 0, 1 and 2 sit at -w, 0 and w. A view pushed past one width plus 30% of the screen wraps
 * three widths to the far side and loads the entry three indices away in listPhotoImageData.
 */
using UnityEngine;
using System;
using System.Collections;
using TabTale;
using strange.extensions.signal.impl;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Carries a horizontal drag delta and whether the drag has ended.
	/// </summary>
	public class PhotoStudioBgImageMoveSignal : Signal<Vector3,bool>
	{
	}
	/// <summary>
	/// Carries the background type to show and the pNeedOrder flag.
	/// </summary>
	public class PhotoInitBgImageByTypeSignal : Signal<PhotoBgType,bool>
	{
	}



	public class GamePhotoBgImageView:GameView
	{
		public int selfBgIndex=0;
		private PhotoBgType selfBgType;
		[Inject]
		public GameData gameData{get;set;}
		[Inject]
		public PhotoStudioBgImageMoveSignal bgImageMoveSignal{ get; set; }
		[Inject]
		public PhotoInitBgImageByTypeSignal initBgImageSignal{ get; set; }

		[Inject]
		public TallenorAssetData tallenorAssetData{ get; set; }
		private Vector3 targetMovePos;
		private Vector3 recordPos;
		private RawImage selfImage;


		protected override void OnRegister ()
		{
			base.OnRegister ();
			selfImage = GetComponent<RawImage> ();
			selfImage.color = Color.white;
			initBgImageSignal.AddListener (InitBgImageEvent);
		}

		protected override void OnUnRegister ()
		{
			if (selfBgType == PhotoBgType.ImageBg) {
				bgImageMoveSignal.RemoveListener (OnPosMoveEvent);
			}
			initBgImageSignal.RemoveListener (InitBgImageEvent);
			base.OnUnRegister ();
		}

		private bool isSelfType;
		void InitBgImageEvent(PhotoBgType pType,bool pNeedOrder){
			isSelfType = pType == selfBgType;
			if (pType == PhotoBgType.ImageBg) {
				bgImageMoveSignal.AddListener (OnPosMoveEvent);
			} else {
				bgImageMoveSignal.RemoveListener (OnPosMoveEvent);
			}

			Vector3 pPos = transform.localPosition;
			// A view of another type is moved out of sight rather than disabled.
			pPos.y = isSelfType ? 0 : 1000;
			transform.localPosition = pPos;

			if (isSelfType) {
				if (pNeedOrder) {
					int pOrder = Mathf.Clamp ((int)transform.localPosition.x, -1, 1);
					Debug.LogWarning ("order " + pOrder);
				}
				ChangeImageBgByIndex ();
			}
			recordPos = transform.localPosition;
		}

		private bool initImageScale;
		private float imageWidth=1366f;
		private float imageHeight=768f;
		private void InitImageScale(){
			if (initImageScale) {
				return;
			}
			CanvasScaler pScaler = GetComponentInParent<CanvasScaler> ();
			imageWidth = pScaler.GetComponent<RectTransform>().GetWidth();
			float pCanvasHeight = pScaler.GetComponent<RectTransform>().GetHeight();

			imageHeight = GetComponent<RectTransform>().GetHeight();


			float pAssetScale = pCanvasHeight / imageWidth;
			float pScreenScale = Screen.height/(float)Screen.width;

			// Layout waits until the canvas aspect matches the screen within 0.001 and is retried
			// each Update until then. For example, a 1366×768 canvas gives 0.5622 and a 1920×1080
			// screen gives 0.5625, which passes.
			if (Mathf.Abs (pAssetScale - pScreenScale) > 0.001f) {
				return;
			}

			initImageScale = true;

			// The rect becomes canvas-sized and centred on its anchor.
			GetComponent<RectTransform> ().offsetMin = new Vector2 (-imageWidth/2, -pCanvasHeight/2);
			GetComponent<RectTransform> ().offsetMax = new Vector2 (imageWidth/2, pCanvasHeight/2);

			// For example, selfBgIndex 2 with width 1366 puts the view at x 1366, one slot right
			// of centre.
			Vector3 pPos = new Vector3(imageWidth*(selfBgIndex-1),transform.localPosition.y,0);
			transform.localPosition = pPos;
			pPos = transform.localPosition;
			pPos.y = isSelfType ? 0 : 1000;
			transform.localPosition = pPos;

			recordPos = transform.localPosition;
			targetMovePos = transform.localPosition;
			if (transform.localPosition.x == 0) {
				gameData.PhotoStudioCenterImageIndex = selfBgIndex;
			}
			InitShowTexUv ();
		}


		private void InitShowTexUv(){
			if (selfImage.texture == null) {
				return;
			}
			// The uvRect is cropped so the texture fills the rect without stretching, centred on
			// the longer axis. For example, a 1000×1000 texture in 1366×768 scales to 1366 tall,
			// so height becomes 768/1366 ≈ 0.562 and y becomes ≈ 0.219.
			float pTexRatio = selfImage.texture.height / (float)selfImage.texture.width;
			float pScene = imageHeight / imageWidth;
			bool pHeightNeedChange = pTexRatio > pScene;

			Rect pRect = selfImage.uvRect;
			if (pHeightNeedChange) {
				float pChangeHeight = imageWidth / selfImage.texture.width * selfImage.texture.height;
				pRect.height = imageHeight / pChangeHeight;
				pRect.y = Mathf.Abs (1 - pRect.height) / 2;
			} else {
				float pChangeWidth = imageHeight / selfImage.texture.height * selfImage.texture.width;
				pRect.width = imageWidth / pChangeWidth;
				pRect.x = Mathf.Abs (1 - pRect.width) / 2;
			}
			selfImage.uvRect = pRect;
		}

		private void ChangeImageBgByIndex(){
			// isChangeTex is -1, 0 or 1, so the index moves by three or stays. For example, index
			// 1 with change -1 in a list of five becomes 4. A single wrap keeps the index in range
			// only when the list holds at least three entries.
			selfBgIndex -= isChangeTex * 3;
			if (selfBgIndex < 0) {
				selfBgIndex += gameData.listPhotoImageData.Count;
			} else if (selfBgIndex >= gameData.listPhotoImageData.Count) {
				selfBgIndex -= gameData.listPhotoImageData.Count;
			}

			tallenorAssetData = gameData.listPhotoImageData [selfBgIndex];
			IsChangingTexture = true;
			ChangeBgImage (tallenorAssetData);
		}

		private bool isAdapting=false;
		void Update(){
			InitImageScale ();
			if (isAdapting) {
				// The snap ends once the absolute x is within one unit of the target. The view
				// then lands exactly on the target, and a view landing at x 0 records its index as
				// the centre.
				if (Mathf.Abs (Mathf.Abs (transform.localPosition.x) - Mathf.Abs (targetMovePos.x)) < 1) {
					isAdapting = false;
					transform.localPosition = targetMovePos;
					recordPos = transform.localPosition;
					if (targetMovePos.x == 0) {
						gameData.PhotoStudioCenterImageIndex = selfBgIndex;
					}
				} else {
					if (moveDir > 0) {
						if (transform.localPosition.x > imageWidth + Screen.width * 0.3f) {
							CorrectPos (false);
						}
					}
					if(moveDir < 0){
						if (transform.localPosition.x < -imageWidth - Screen.width * 0.3f) {
							CorrectPos (true);
						}
					}
					transform.localPosition = Vector3.Lerp (transform.localPosition, targetMovePos, Time.deltaTime * 10);
				}
			}
		}

		private int isChangeTex=0;
		private bool hasCorrectPos;
		private bool isProcessEnd;
		private int moveDir;
		private void OnPosMoveEvent(Vector3 pDeltaPos,bool isEnd){
			if (isEnd) {
				Resources.UnloadUnusedAssets ();
				// isProcessEnd makes repeated end events count once until a new move arrives.
				if (isProcessEnd) {
					return;
				}
				isProcessEnd = true;

				isAdapting = true;
				// For example, on a 1920-pixel screen a release after a 700 drag moves the target
				// one width in that direction, and a 500 drag returns the view to recordPos.
				if (Mathf.Abs (pDeltaPos.x) > Screen.width * 0.3f) {
					int pIsMoveRight = pDeltaPos.x > 0 ? 1 : -1;
					moveDir = pIsMoveRight;
					targetMovePos = recordPos;
					targetMovePos.x += imageWidth * pIsMoveRight;
					recordPos = targetMovePos;
				} else {
					targetMovePos = recordPos;
				}
			} else {
				isProcessEnd = false;

				// Live dragging moves the view directly and cancels any easing in progress.
				targetMovePos = transform.localPosition;
				targetMovePos.x += pDeltaPos.x*1;
				transform.localPosition = targetMovePos;

				if (pDeltaPos.x > 0) {
					if (transform.localPosition.x > imageWidth + Screen.width * 0.3f) {
						CorrectPos (false);
					}
				}
				if (pDeltaPos.x < 0) {
					if (transform.localPosition.x < -imageWidth - Screen.width * 0.3f) {
						CorrectPos (true);
					}
				}
				isAdapting = false;
			}
		}

		private void CorrectPos(bool pIsMoveLeft){
			// Moving left (past -w minus 30% of the screen) shifts the view, its target and its
			// record right by 3w and sets isChangeTex to -1, which raises selfBgIndex by three.
			// moveDir is zeroed so the easing does not wrap again.
			int pMoveDir = pIsMoveLeft ? 1 : -1;
			moveDir = 0;
			transform.localPosition += imageWidth * 3 * Vector3.right * pMoveDir;
			targetMovePos += imageWidth * 3 * Vector3.right * pMoveDir;
			recordPos += imageWidth * 3 * Vector3.right * pMoveDir;
			isChangeTex = -pMoveDir;
			ChangeBgUIImage ();

		}



		private bool IsChangingTexture;
		private void ChangeBgUIImage(){
			if (isChangeTex == 0) {
				return;
			}
			ChangeImageBgByIndex ();
			isChangeTex = 0;
		}

		private void ChangeBgImage(TallenorAssetData pData){
			if (pData.targetCategoryType == AssetCategoryType.Photo_BgTxture) {
				// The path is read from the tallenorAssetData field, which ChangeImageBgByIndex
				// sets to pData just before the call.
				Texture2D pTex2D = Resources.Load (tallenorAssetData.targetIconPaths [0], typeof(Texture2D))as Texture2D;
				if (pTex2D != null && selfImage!=null) {
					selfImage.texture = pTex2D;
					InitShowTexUv ();
				}
			} else if (pData.targetCategoryType == AssetCategoryType.Photo_AlbumImage) {
				if (pData.targetIconPaths [0] != null && selfImage != null) {
					Debug.LogWarning (pData.targetIndex + " -- " + selfBgIndex + " " + Time.time + "---------" +pData.targetIconPaths[0]);
					StartCoroutine (loadAlbumImage (pData.targetIconPaths [0], (Texture texure) => {
						// A load that finishes after this view changed its image again is dropped.
						if (tallenorAssetData != pData) {
							return;
						}
						selfImage.texture = texure;
						InitShowTexUv ();
					}));
				}
			}
		}

		IEnumerator loadAlbumImage(string path,Action<Texture> callback){
			path = "file://" + path;
			WWW image = new WWW(path);
			yield return image;
			// On error, only a log is written and the callback is not called. The WWW is disposed
			// in both cases.
			if(image.error == null)
			{	
				callback(image.texture);
			}else{
				Debug.LogError("Load Image From Album Fail");
			}
			image.Dispose();
		}

		private void ResultDownloadImage(TallenorAssetData pData)
		{
			// Only data whose targetCharacterName matches this object's name is applied.
			if (pData.targetCharacterName != transform.name) {
				return;
			}
			if (pData.targetIcons [0] != null && selfImage != null) {
				selfImage.texture = pData.targetIcons [0];
				InitShowTexUv ();
			}
			IsChangingTexture = false;
		}



	}
}
