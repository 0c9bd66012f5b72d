/*
 * Sticker decoration popup. Start takes a 4:3 screenshot from the main camera into the photo image
 * and wires each palette sticker to the drag callbacks. When a sticker is dropped, it moves onto
 * the photo, a replacement appears in the palette, and the dropped one becomes selected. The
 * selection border then follows it, and drags on the border scale and rotate it. On close, if save
 * was pressed, PlayEnd recaptures the photo panel through the UI camera, writes a PNG to
 * persistent data, adds it to the feed model and dispatches the save signals.
 */
using System;
using System.Collections;
using System.IO;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using TabTale.Plugins.Ads;
using strange.extensions.signal.impl;
using strange.extensions.injector.api;

public class StagramPhotoManager : CCPopupView
{
	#region params
	[Inject]
	public GameMainController m_MainControl { get; set; }
	[Inject]
	public SaveImageSignal m_SavePhotoSingal { get; set; }
	[Inject]
	public StagramStateModel m_StagramStateModel { get; set; }
	[Inject]
	public PinchGestureSignal pinchGestureSignal { get; set; }
	[Inject]
	public GameMainController gameMainController { get; set; }
	[Inject]
	public SaveAndClosePhotoPopupSignal mSaveAndClosePhotoSignal{get;set;}
	[Inject]
	public GameData mData{get;set;}
	[Inject]
	public GameRecordStateModel recordStateModel{get;set;}
	private Camera m_MainCamera;
	private string m_PhotoName;
	private Image m_sticker;
	[SerializeField] private GameObject stickerParent;
	[SerializeField] private Image m_MainPhoto;
	[SerializeField] private Transform mDragPanel;

	[SerializeField] private GameObject mTipsPanel;
	[SerializeField] private GameObject mGuideSpin;
	[SerializeField] private GameObject mGuideZoom;
	private Texture2D m_ShotTexture;
	private string m_SavePath;
	private float ratio;
	private float imageScale;
	private string m_SaveImageName;

	private bool mEnableGuide;
	private GameObject mPhotoRootPanel;
	private Mask mPhotoMask;
	private Texture2D mFinalTexture;
	[SerializeField] private GameObject mSelectBorder;
	[SerializeField] private BoaderDragControl mBoaderDragControl;
	private bool HaveShowTips;
	private bool isGuideSpin = false;
	private bool isGuideZoom=false;
	/// <summary>
	/// Selection changes only through this setter. The first assignment, even null, shows the guide
	/// tips once. Null detaches the border; any other value wraps the border around that sticker.
	/// </summary>
	[HideInInspector]
	public GameObject mCurSelectSticker
	{
		get{return _mCurSelectSticker;}
		set
		{
			_mCurSelectSticker=value;
			if(!HaveShowTips)
			{
				HaveShowTips=true;
				ShowTips();
			}

			if(value==null)
			{
				removeStickerBorder();
			}
			else
			{
				SetSlectBorderTran(value);
			}
		}
	}
	private GameObject _mCurSelectSticker;
	/// <summary>
	/// The page ranges from 0 to maxPage; each page shifts the palette by 600 units.
	/// </summary>
	private int curTipPage =0;
	private int maxPage=5;
	#endregion

	#region method
	protected override void AddListeners()
	{
		base.AddListeners();
		if(mBoaderDragControl!=null)
		{
			mBoaderDragControl.OnDragMoveUpdate+=ContrlSelectSticker;
			mBoaderDragControl.OnDrageEndCallBack+=OnStickerDragEnd;
		}
		// Cleared again in PlayEnd.
		mData.IsTakePhotoOpen=true;
	}

	/// <summary>
	/// A guide is marked finished only if the drag actually zoomed or spun the sticker and the
	/// guide is still visible.
	/// </summary>
	void OnStickerDragEnd()
	{
		if(isGuideSpin==true)
		{
			if(mGuideSpin.activeSelf==true)
			{
				mGuideSpin.SetActive(false);
				recordStateModel.SetFinishStickerTips(mGuideSpin.name);
			}
		}
		if(isGuideZoom==true)
		{
			if(mGuideZoom.activeSelf==true)
			{
				mGuideZoom.SetActive(false);
				recordStateModel.SetFinishStickerTips(mGuideZoom.name);
			}
		}
	}
	public void removeStickerBorder()
	{
		// Moving the border back under the popup keeps it from being destroyed along with a
		// deleted sticker.
		mSelectBorder.transform.SetParent(this.transform);
		mSelectBorder.SetActive(false);
	}
	/// <summary>
	/// Treats the pointer as orbiting the sticker's screen centre. startV is the current offset and
	/// lastV is the offset one frame earlier. Their length ratio scales the sticker and the angle
	/// between them rotates it. For example, moving from 100 to 110 pixels away scales it by 1.1.
	/// </summary>
	public void ContrlSelectSticker(UnityEngine.EventSystems.PointerEventData eventData,Vector2 startpos)
	{
		if(mCurSelectSticker!=null)
		{
			Vector3 stickScreenPos=GameMainController.TabtaleCamera.WorldToScreenPoint(mCurSelectSticker.transform.position);
			Vector2 startV=eventData.position-new Vector2(stickScreenPos.x,stickScreenPos.y);
			Vector2 lastV=startV-eventData.delta;
			float curSize=mCurSelectSticker.transform.localScale.x;
			float scaleFactor=startV.magnitude/lastV.magnitude;
			// Equal lengths give exactly 1 and leave the zoom guide unflagged.
			if(scaleFactor!=1)
			{
				isGuideZoom=true;
			}
			mCurSelectSticker.transform.localScale=mCurSelectSticker.transform.localScale*scaleFactor;

			// The arccos of the dot product of the unit vectors gives the unsigned angle (the
			// product is clamped, as rounding can take parallel vectors past 1); the sign of their
			// cross product below chooses its sign.
			float cosAngle=Vector2.Dot(startV.normalized,lastV.normalized);
			float xiabiao=Mathf.Acos(Mathf.Clamp(cosAngle,-1f,1f));

			if(lastV.x*startV.y-lastV.y*startV.x<0)
			{
				xiabiao=	-Mathf.Rad2Deg*xiabiao;
			}
			else
			{
				xiabiao= Mathf.Rad2Deg*xiabiao;
			}
			if(xiabiao!=0)
			{
				isGuideSpin=true;
			}
			mCurSelectSticker.transform.Rotate(new Vector3(0,0,xiabiao));
		}
	}
	protected override void RemoveListeners()
	{
		if(m_ShotTexture!=null)
		{
			m_ShotTexture=null;
		}
		if(mFinalTexture!=null)
		{
			mFinalTexture=null;
		}
		Resources.UnloadUnusedAssets();
		base.RemoveListeners();
	}


	protected void ShowTips()
	{
		// The stored string lists the names of guides already finished; any guide whose name is
		// absent is shown.
		string str=recordStateModel.GetStickerControlTips();
		if(str.Contains(mGuideSpin.name)==false)
		{
			mGuideSpin.SetActive(true);
		}
		if(str.Contains(mGuideZoom.name)==false)
		{
			mGuideZoom.SetActive(true);
		}
	}

	protected override void Start()
	{
		base.Start();
		CaptureScreenshot();
		mTipsPanel.SetActive(false);
		mEnableGuide=GameMainController.Record.GetGuideEnale("Guide_Photo_Sticker");
		// Children carrying a CCButton are the paging arrows and are skipped; every other child is
		// expected to have a DragStickerItem.
		foreach(Transform child in stickerParent.transform.GetChildren())
		{
			if(child.GetComponent<CCButton>()!=null)
			{
				continue;
			}
			DragStickerItem stickerItem =child.gameObject.GetComponent<DragStickerItem>();

			stickerItem.endDragOnceCallBack=SetTickerParentAndGenerNewTicker;
			if(mEnableGuide)
			{
				stickerItem.StartDragCallBack=StartDrag;
			}
			stickerItem.mDragPanel=mDragPanel;
			stickerItem.mPhotoManager=this;
		}
		// The photo's grandparent is the panel captured on save; its parent holds the Mask that
		// clips the stickers.
		mPhotoRootPanel=m_MainPhoto.transform.parent.parent.gameObject;
		mPhotoMask=m_MainPhoto.transform.parent.GetComponent<Mask>();
		if(mEnableGuide)
		{
			StartCoroutine(showGuide());
		}
		// -150 is the page-zero offset used by GridNextClick and GridPrevClick.
		stickerParent.transform.localPosition=new Vector3(stickerParent.transform.localPosition.x,-150f,stickerParent.transform.localPosition.z);
		stickerParent.GetComponent<GridLayoutGroup>().enabled=false;
		mSelectBorder.SetActive(false);
		// Routes the border's corner button to OnButtonClick, where its ButtonID selects the
		// action.
		mSelectBorder.transform.FindChild("left_top_btn").GetComponent<CCButton>().onClick=OnButtonClick;
		mGuideSpin.SetActive(false);
		mGuideZoom.SetActive(false);
	}
	IEnumerator showGuide()
	{
		yield return new WaitForSeconds(1);
		mTipsPanel.SetActive(mEnableGuide);
	}

	void SetSlectBorderTran(GameObject go)
	{
		mSelectBorder.SetActive(true);
		mSelectBorder.transform.SetParent(go.transform);
		mSelectBorder.transform.localPosition=Vector3.zero;
		mSelectBorder.GetComponent<RectTransform>().SetSize(go.GetComponent<RectTransform>().GetSize());
		// A scale of 1.1 frames the sticker slightly larger; the identity rotation aligns the
		// frame with the sticker's own rotation.
		mSelectBorder.transform.localScale=Vector3.one*1.1f;
		mSelectBorder.transform.localRotation=Quaternion.identity;
	}

	/// <summary>
	/// Wired only while the guide is enabled; the first drag hides the tips and stores the guide as
	/// done.
	/// </summary>
	private void StartDrag()
	{
		if(mEnableGuide)
		{
			mEnableGuide=false;
			mTipsPanel.SetActive(false);
			GameMainController.Record.SetGuideEnable("Guide_Photo_Sticker",false);
		}
	}
	private void CaptureScreenshot()
	{
		// 1024 / 768 ≈ 1.333, the aspect ratio passed to the screenshot helper.
		ratio = 1024.0f / 768.0f;
		m_MainCamera = Camera.main;
		m_ShotTexture = CCLoad.GetScreenShot(ratio, m_MainCamera);
		SetPhoto();
		CCSound.Play(GameAudioType.Party_ScreenShoot);
	}

	/// <summary>
	/// Temporarily gives the panel an override-sorting Canvas and disables the mask. It also
	/// enlarges the panel to 1.48 and moves it to the origin, then captures it with the UI camera.
	/// Afterwards it restores the panel's scale, position and mask.
	/// </summary>
	void CaptureSceenOnUI()
	{
		Canvas photoCanvas=mPhotoRootPanel.GetComponent<Canvas>();
		if(photoCanvas==null)
		{
			
			photoCanvas=mPhotoRootPanel.AddComponent<Canvas>();
		}
		photoCanvas.overrideSorting=true;
		mPhotoMask.enabled=false;
		mPhotoRootPanel.transform.localScale=Vector3.one*1.48f;
		Vector3 pos1=mPhotoRootPanel.transform.position;
		mPhotoRootPanel.transform.position=Vector3.zero;
		mFinalTexture=CCLoad.GetScreenShot(ratio, GameMainController.TabtaleCamera);
		Destroy(photoCanvas);
		mPhotoRootPanel.transform.localScale=Vector3.one;
		mPhotoRootPanel.transform.position=pos1;

		mPhotoMask.enabled=true;
	}

	private void FinishGuideTips(GameObject pObj)
	{
		
		if(pObj.activeSelf==false)
		{
			return;
		}
		if(recordStateModel.GetStickerControlTips().Contains(pObj.name))
		{
			return;
		}
		recordStateModel.SetFinishStickerTips(pObj.name);
		pObj.SetActive(false);
	}

	private void SetPhoto()
	{
		m_MainPhoto.sprite = CCTool.TextureToSprite(m_ShotTexture);
		// Texture pixels per UI unit: a 1024-pixel shot shown 512 units wide gives 2.
		imageScale = m_ShotTexture.width / m_MainPhoto.rectTransform.GetWidth();
	}

	protected override void OnButtonClick(CCButton button)
	{
		switch (button.ButtonID)
		{
		case GameButtonID.Photo_SavePhoto:
			// Only records the choice; the saving happens in PlayEnd once the popup has closed.
			m_SavePhoto = true;
			SendButtonFlurry("V_button");
			ClosePopup();
			
			break;

		case GameButtonID.Grid_Next:
			SendButtonFlurry("Scroll_Down_Arrow");
			GridNextClick();
			break;
		case GameButtonID.Grid_Prev:
			SendButtonFlurry("Scroll_Up_Arrow");
			GridPrevClick();
			break;
		case GameButtonID.Popup_Close:
			SendButtonFlurry("X_buton");
			ClosePopup();
			break;
		case GameButtonID.Photo_Deleted_Sticker:
			DeletedStikcerCur();
			break;
		default:
			break;
		}
	}

	private void DeletedStikcerCur()
	{
		if(mCurSelectSticker==null)
		{
			return;
		}
		StartCoroutine(deletedAnim());
	}

	IEnumerator deletedAnim()
	{
		// Touch stays blocked for the 0.3-second shrink, measured in real time because the tween
		// ignores time scale.
		gameMainController.SetTouchEnable(false);
		removeStickerBorder();
		LeanTween.scale(mCurSelectSticker,Vector3.zero,0.3f).setIgnoreTimeScale(true);
		float pTimeDuration=Time.realtimeSinceStartup+0.3f;
		while(Time.realtimeSinceStartup<pTimeDuration)
		{
			yield return new WaitForEndOfFrame();
		}
		gameMainController.SetTouchEnable(true);
		Destroy(mCurSelectSticker);
		mCurSelectSticker=null;
	}



	private void SendButtonFlurry(string value)
	{
		// The same click is counted under before or after scene completion.
		if (GameMainController.SceneStaus != SceneStatus.Complete)
		{
			CCFlurry.Count("TakePicture_PopUp_Clicks", "Before_Scene_Completed", value);
		}
		else
		{
			CCFlurry.Count("TakePicture_PopUp_Clicks", "After_Scene_Completed", value);
		}
	}

	public override bool OnBackButtonPress()
	{
		SendButtonFlurry("X_buton");
		return base.OnBackButtonPress();
	}

	private void GridNextClick()
	{
		if(stickerParent!=null)
		{
			curTipPage++;
			curTipPage=Mathf.Clamp(curTipPage,0,maxPage);
			// Page n places the palette at -150 + 600n, so page 2 sits at 1050; the clamp keeps n
			// between 0 and 5.
			float curLocalPosY=-150+(curTipPage)*600;
			LeanTween.moveLocalY(stickerParent,curLocalPosY,0.3f).setIgnoreTimeScale(true);
			StartCoroutine(TouchEnable(0.3f));
		}
	}

	private void GridPrevClick()
	{
		if(stickerParent!=null)
		{
			curTipPage--;
			curTipPage=Mathf.Clamp(curTipPage,0,maxPage);
			float curLocalPosY=-150+(curTipPage)*600;
			LeanTween.moveLocalY(stickerParent,curLocalPosY,0.3f).setIgnoreTimeScale(true);
			StartCoroutine(TouchEnable(0.3f));
		}
	}

	/// <summary>
	/// Blocks touch for the tween time plus a 0.05-second margin, measured in real time.
	/// </summary>
	IEnumerator TouchEnable(float tTime)
	{
		tTime+=0.05f;
		m_MainControl.SetTouchEnable(false);
		float pTimeDuration=Time.realtimeSinceStartup+tTime;
		while(Time.realtimeSinceStartup<pTimeDuration)
		{
			yield return new WaitForEndOfFrame();
		}
		m_MainControl.SetTouchEnable(true);
	}
	#endregion

	#region life
	protected bool m_SavePhoto = false;
	protected override void PlayEnd()
	{
		base.PlayEnd();
		// Clearing the selection first moves the border off the sticker, so it is not captured in
		// the saved picture.
		mCurSelectSticker=null;
		if (m_SavePhoto)
		{
			SaveImageAndRecord();
			// The signal carries the full path written by SaveImageAndRecord.
			m_SavePhotoSingal.Dispatch(m_SavePath);
		}
		else if (File.Exists(m_SavePath))
		{
			File.Delete(m_SavePath);
		}
		mData.IsTakePhotoOpen=false;
	}
	#endregion

	#region dealWithImage
	protected void SaveImageAndRecord()
	{
		CaptureSceenOnUI();
		byte[] bytes = mFinalTexture.EncodeToPNG();
		string name = GameData.Instance.GetCurSceneName();
		// The file name is the scene name, "_shot_" and the recorded time, with a .png extension.
		m_SaveImageName = string.Format("{0}_shot_{1}.png", name,CCTool.RecordCurTime());
		string path = Application.persistentDataPath + "/" + m_SaveImageName;
		File.WriteAllBytes(path, bytes);
		m_SavePath = path;
		// Logged before AddItem, so the count excludes this photo.
		CCFlurry.Count("Boostagram_Pictures_Saved_Count","Count", m_StagramStateModel.ItemsCount(),"Game_Duration",CCBehavior.GameDuration);
		// The model receives only the file name, not the full path.
		m_StagramStateModel.AddItem(m_SaveImageName, false);
	}



	/// <summary>
	/// The dropped sticker moves under the photo and becomes selected. A copy with the same name
	/// and drop callback is placed at pos in the palette and grows from zero height.
	/// </summary>
	void SetTickerParentAndGenerNewTicker(GameObject go,Vector3 pos)
	{
		go.transform.SetParent(m_MainPhoto.gameObject.transform);
		GameObject newGo=CCTool.AddChild(stickerParent,go);
		newGo.name=go.name;
		newGo.GetComponent<DragStickerItem>().endDragOnceCallBack=SetTickerParentAndGenerNewTicker;
		newGo.transform.position=pos;
		newGo.transform.localScale=new Vector3(1,0,1);
		LeanTween.scaleY(newGo,1,0.3f).setIgnoreTimeScale(true);
		mCurSelectSticker=go;
	}

	private void GenerStickerOnPhoto()
	{
		for (int i = 0; i < m_MainPhoto.transform.childCount; i++)
		{
			Texture2D stickerTexture = m_MainPhoto.transform.GetChild(i).GetComponent<Image>().sprite.texture;

			Texture2D stickerTexture1 = Instantiate(stickerTexture);
			float curScale=imageScale*m_MainPhoto.transform.GetChild(i).localScale.x;
			stickerTexture1.Resize((int)(stickerTexture1.width*curScale), (int)(stickerTexture1.height*curScale));
			Color[] colors = new Color[stickerTexture1.width * stickerTexture1.height];
			for (int y = 0; y < stickerTexture1.height; ++y)
			{
				for (int x = 0; x < stickerTexture1.width; ++x)
				{
					float u = x * 1.0f / (stickerTexture1.width - 1);
					float v = y * 1.0f / (stickerTexture1.height - 1);
					float u2 = Mathf.Pow(u, 1.0f);
					float v2 = Mathf.Pow(v, 1.0f);
					colors[y * stickerTexture1.width + x] = stickerTexture.GetPixelBilinear(u2, v2);
				}
			}
			stickerTexture1.SetPixels(colors);
			stickerTexture1.Apply();
			
			// Converts the sticker centre to texture pixels. For example, local x 10, imageScale
			// 2, shot width 1024 and sticker width 100 give 20 + 512 - 50 = 482.
			int startX = (int)(m_MainPhoto.transform.GetChild(i).localPosition.x * imageScale + m_ShotTexture.width / 2 - stickerTexture1.width / 2);
			int startY = (int)(m_MainPhoto.transform.GetChild(i).localPosition.y * imageScale + m_ShotTexture.height / 2 - stickerTexture1.height / 2);
			int width;
			// Clips the sticker to the shot. A negative start trims its left or bottom part, and a
			// start near the edge trims its right or top part.
			if (startX > 0)
			{
				width = startX + stickerTexture1.width <= m_ShotTexture.width ? stickerTexture1.width : m_ShotTexture.width - startX;
			}
			else
			{
				width = stickerTexture1.width + startX;
			}
			int height;
			if (startY > 0)
			{
				height = startY + stickerTexture1.height <= m_ShotTexture.height ? stickerTexture1.height : m_ShotTexture.height - startY;
			}
			else
			{
				height = stickerTexture1.height + startY;
			}

			Color[] photoColors = m_ShotTexture.GetPixels(Mathf.Max(startX, 0), Mathf.Max(startY, 0), width, height);
			Color[] stickerColors = stickerTexture1.GetPixels(Mathf.Max(-startX, 0), Mathf.Max(-startY, 0), width, height);		

			// Alpha-over blend: each channel is sticker × a + photo × (1 − a).
			for (int j = 0; j < photoColors.Length; ++j)
			{
				float alpha = stickerColors[j].a;
				float alpha2 = 1 - alpha;
				photoColors[j].r = stickerColors[j].r * alpha + photoColors[j].r * alpha2;
				photoColors[j].g = stickerColors[j].g * alpha + photoColors[j].g * alpha2;
				photoColors[j].b = stickerColors[j].b * alpha + photoColors[j].b * alpha2;
				photoColors[j].a = alpha + photoColors[j].a * alpha2;
			}
			m_ShotTexture.SetPixels(Mathf.Max(startX, 0), Mathf.Max(startY, 0), width, height, photoColors);
			stickerTexture1 = null;
		}
	}
	#endregion

	public override void OnDelayClose()
	{
		// Only a saved photo sets the feed flag and dispatches the close signal.
		if(m_SavePhoto)
		{
			mData.mNeedShowStagram=true;
			mSaveAndClosePhotoSignal.Dispatch();
		}
		base.OnDelayClose();
	}
}
