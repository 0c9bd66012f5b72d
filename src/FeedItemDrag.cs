/*
 * Implements the draggable food buttons of the feed scene, along with two signal types. Each
 * button shows its stock and, while locked, answers clicks and drags with ShowRV. Dragging lifts
 * the button above its panel. Once it comes within 0.2 viewport units of the mouth target,
 * PlayAnimation plays an item-specific eating clip with an optional food model, then adds stars,
 * decrements the stock, refreshes listeners and restores the panel. Releasing before that point
 * hands control back to the base drag end.
 */
using System.Collections;
using UnityEngine;
using strange.extensions.signal.impl;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale.Zenmenia;


//--------------------------------------------------
public class DragBtnEnableSingnal : Signal<bool>{}

public class DragButtonBroadcastSingnal : Signal<CCDragButton>{}

//--------------------------------------------------
public class FeedItemDragBase : CCDragButton, IGameItem
{
	//==================================
	[Inject] public CCCharacterManager m_CharacterManager {get;set;}
	[Inject] public ProcessBarAddSignal m_StarAddSignal{get;set;}
	[Inject] public ShowPromptBubbleSignal m_ShowPromptBubbleSignal{get;set;}
	[Inject] public UpdateRvButtonSignal refreshRvSignal{get;set;}

	[Inject] public GameData m_GameData {get;set;}
	[Inject] public StoreData storeData{get;set;}
	//==================================

	//==================================
	[SerializeField] protected GameItemID m_ItemID;
	public GameItemID ItemID { get { return m_ItemID; } }
	protected CCCharacterAnimation mAnimCtrl;
	protected Image mDragImage;
	protected bool hasAction = false;
	protected bool hasFinished = false;


	ButtonStateControl m_StateControl;
	Vector3 m_OriginLocalPos;


	public Transform ItemTrans
	{
		get { return transform; }
	}


	
	private int mOrignSiblingIndex = 0;
	private Transform mParentTrans = null;

	private int mToolNum = 100;
	[SerializeField]
	private Text mNumText;



	[SerializeField]
	private GameObject mTipTarget;

	public GameObject mItemPanel;

	private GameObject m_AddedFood = null;


	void DragBroadcast(CCDragButton pBtn)
	{
	}


	//==================================

	protected override void Start ()
	{
		base.Start();
		
		mAnimCtrl = m_CharacterManager.MainCharacter.GetComponent<CCCharacterAnimation>();
		mDragImage = transform.GetComponent<Image>();
		// The parent and sibling index are saved so a drag can lift the button out of its panel
		// and return it to the same draw position.
		mOrignSiblingIndex = transform.GetSiblingIndex();
		mParentTrans = transform.parent;

		// The state control is loaded under the parent and calls SetItemNum whenever its state
		// updates, which keeps the count label current.
		m_StateControl = CCLoad.Load<ButtonStateControl>("ItemButtonState", transform.parent);
		m_StateControl.Init(mItemType.GameItemID, m_ItemID);
		m_StateControl.onUpdateState = SetItemNum;
		SetItemNum();
	}


	void SetItemNum ()
	{
		//get tools inventory
		int nowNum = storeData.GetItemCount(m_ItemID);
		// A count of -1, or any count from mToolNum (100) up, displays as 99+; a count of 37
		// displays as 37.
		if(nowNum == -1 || nowNum >= mToolNum)
		{
			mNumText.text = "99+";
		}
		else
		{
			mNumText.text = nowNum.ToString(); 
		}
	}


	protected override void OnButtonPress (bool press)
	{
		base.OnButtonPress(press);

		if (m_StateControl.IsLocked)
		{
			return;
		}
		
		if (press)
		{
			//add main finger
			GameFeedSceneManager.guide.ShowFinger(startPos, GameMainController.UICamera.ViewportToWorldPoint(GetTongueModelPos()));
			m_OriginLocalPos = transform.localPosition;
		}
		else
		{
			if (!InDrag)
			{
				GameFeedSceneManager.guide.Hide();
			}
		}
	}


	protected override void OnButtonClick ()
	{
		// A locked item calls ShowRV instead of acting, and the pointer is released so no press
		// state lingers.
		if (m_StateControl.IsLocked)
		{
			m_StateControl.ShowRV();
			OnPointerUp(null);
			return;
		}
		
		base.OnButtonClick();
	}


	protected override void OnCCDragStart (PointerEventData eventData)
	{
		if (m_StateControl.IsLocked)
		{
			m_StateControl.ShowRV();
			OnPointerUp(eventData);
			return;
		}
		
		base.OnCCDragStart(eventData);

		//作全部拖曳的動作
		transform.SetParent(mParentTrans.parent);
		transform.SetSiblingIndex(100);
	}


	protected override void OnCCDragMove (PointerEventData eventData)
	{
		base.OnCCDragMove(eventData);

		if (hasAction)
		{
			return;
		}

		// Both points are in viewport space (UI camera for the item, main camera for the target),
		// so 0.2 is a fifth of the screen. hasAction makes sure eating starts only once per drag.
		if (InCirCle(GameMainController.UICamera.WorldToViewportPoint(transform.position), GetTongueModelPos(), 0.2f))
		{
			hasAction = true;

			GameFeedSceneManager.guide.Hide();
			
			mDragImage.enabled = false;
			StartCoroutine(PlayAnimation());
		}
	}

	
	protected override void OnCCDragEnd (PointerEventData eventData)
	{
		//返回原本的繪圖順序
		transform.SetParent(mParentTrans);
		transform.SetSiblingIndex(mOrignSiblingIndex);

		// While eating, the normal drag end is skipped; PlayAnimation calls StopDrag when it
		// finishes.
		if (!hasAction)
		{
			GameFeedSceneManager.guide.Hide();
			base.OnCCDragEnd(eventData);
		}
	}
	
	
	public override void StopDrag ()
	{
		base.StopDrag ();
	}
	
	
	/// <summary>
	/// Slides the item panel aside and marks the scene Using. It then waits for the character
	/// clip's length and for the food model's own Animation to stop before cleanup, the star, the
	/// prompt and the stock decrement.
	/// </summary>
	IEnumerator PlayAnimation ()
	{
		// add guide - move down item panel
		LeanTween.move(mItemPanel.GetComponent<RectTransform>(), new Vector3(60, 325, 0), 0.3f);

		GameMainController.SceneStaus = SceneStatus.Using;
		m_MainCtrl.SetTouchEnable(true);
		m_MainCtrl.SetFingerEnable(false);

		CCAnimationData tCCAnimationData = GetAnimData();
		m_AddedFood = AddFood();
		mAnimCtrl.PlayAnimation(tCCAnimationData);

		yield return new WaitForSeconds(CCTool.GetAnimLength(m_CharacterManager.MainCharacter.gameObject, tCCAnimationData.AnimName));

		Animation tFoodAnimation = m_AddedFood != null ? m_AddedFood.GetComponentInChildren<Animation>() : null;
		while (tFoodAnimation != null && tFoodAnimation.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}

		if (m_AddedFood != null)
		{
			Destroy(m_AddedFood);
		}

		m_MainCtrl.SetFingerEnable(true);
		StopDrag();
		hasAction = false;

		AddStar(m_ItemID);
		GameMainController.SceneStaus = SceneStatus.Play;
		// The prompt bubble appears only for food the character does not like.
		if (!checkLikeEat)
		{
			m_ShowPromptBubbleSignal.Dispatch ();
		}
		// Stock drops by one only after the animation has finished.
		m_MainCtrl.gameData.AddItemCount(m_ItemID.ToString(), -1);
		
		SetItemNum();
		refreshRvSignal.Dispatch ();

		// add guide - move up item panel
		LeanTween.move(mItemPanel.GetComponent<RectTransform>(), new Vector3(-90, 325, 0), 0.3f);
	}


	public override void MoveBackFinish ()
	{
		base.MoveBackFinish ();
		mDragImage.enabled = true;
		// Restores the position saved at press time so the button sits back in its slot.
		transform.localPosition = m_OriginLocalPos;
	}
	
	
	//==============================
	private static bool InCirCle (Vector2 pV2, Vector2 tv2, float pRadius)
	{
		// Squared distances avoid a square root. Points (0.5,0.5) and (0.6,0.6) give 0.02, which
		// is under 0.2² = 0.04, so they count as inside.
		float distance = Mathf.Pow(pV2.x - tv2.x, 2) + Mathf.Pow(pV2.y - tv2.y, 2);
		float r = Mathf.Pow(pRadius, 2);

		return (distance < r) ? true : false;
	}


	CCAnimationData GetAnimData ()
	{
		switch (m_ItemID)
		{
		case GameItemID.Feed_002:
			return m_MainCtrl.gameData.CA_Feed_02;

		case GameItemID.Feed_004:
			return m_MainCtrl.gameData.CA_Feed_04;

		case GameItemID.Feed_005:
			return m_MainCtrl.gameData.CA_Feed_05;

		case GameItemID.Feed_006:
			return m_MainCtrl.gameData.CA_Feed_06;

		case GameItemID.Feed_010:
			return m_MainCtrl.gameData.CA_Feed_10;

		default:
			// Items without a dedicated clip fall back to CA_Feed_Smile.
			return m_MainCtrl.gameData.CA_Feed_Smile;
		}
	}


	/// <summary>
	/// Only five item IDs have a food model. Any other ID yields null, and PlayAnimation then skips
	/// the food wait and the destroy.
	/// </summary>
	GameObject AddFood ()
	{
		string name = string.Empty;
		switch (m_ItemID)
		{
		case GameItemID.Feed_002:
			name = "kitchen@steak";
			break;
		
		case GameItemID.Feed_004:
			name = "kitchen@milk";
			break;
		
		case GameItemID.Feed_005:
			name = "kitchen@chickenleg";
			break;
		
		case GameItemID.Feed_006:
			name = "kitchen@sausage";
			break;
		
		case GameItemID.Feed_010:
			name = "kitchen@dogfood";
			break;
		}

		if (!string.IsNullOrEmpty(name))
		{
			return CCLoad.LoadGameObject(name, Vector3.zero);
		}

		return null;
	}

	
	public bool checkLikeEat
	{
		get
		{
			if (m_MainCtrl.gameData.LikeEat(m_ItemID))
			{
				return true;
			}
			
			return false;
		}
	}


	void AddStar (GameItemID pID)
	{
		m_StarAddSignal.Dispatch(m_MainCtrl.gameData.GetSceneStar(GameSceneID.Feed, SceneStarState.Released));
	}

	private Vector2 GetTongueModelPos ()
	{
		if (mTipTarget == null)
		{
			// Without a tip target, the viewport centre (0.5, 0.5) serves as the mouth position.
			return Vector2.one * 0.5f;
		}
		
		return Camera.main.WorldToViewportPoint(mTipTarget.transform.position);
	}
}
