/*
 * Builds and maintains the home screen's scrolling bar of buttons under a grid layout: other
 * characters, placeable items with per-color counts, wall and floor backgrounds, and scene or gift
 * buttons. InitBar fills the bar from the saved bar data minus whatever items already sit in the
 * scene, then refreshes the scroll control. InsertBarButton puts single items back later, merging
 * into an existing button when one matches. GridIndex is the running slot counter that every add
 * method advances, so buttons keep their creation order. Show and Hide slide the bar in and out,
 * and a one-time drag hint can fire when the gift-end signal arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;

public class HomeControlBar : GameView
{
	/// <summary>
	/// Running count of buttons this bar has created. Each add method uses it as the next slot, as
	/// a sibling index or a local x, and then increments it. Nothing here resets it.
	/// </summary>
	private int GridIndex;
	private GridLayoutGroup m_GridGroup;
	private CCScrollControl m_ScrollControl;
	/// <summary>
	/// Screen-space y of the BarEnablePosY marker, set in Start. Because it is static, it holds the
	/// value from the last bar whose Start ran.
	/// </summary>
	public static float BackBarPosY;
	/// <summary>
	/// Starts true only if the record lacks Home_Gift_Guide. AddHandGuide clears it after showing
	/// the finger once.
	/// </summary>
	private bool m_DragGuideEnable;
	/// <summary>
	/// Scene panels whose world x values bound the range that InScreen accepts.
	/// </summary>
	private Transform bottom_left;
	private Transform bottom_right;
	
	public GridLayoutGroup GridGroup
	{
		get{ return m_GridGroup; }
	}
	
	public CCScrollControl ScrollControl
	{
		get{ return m_ScrollControl; }
	}
	
	[Inject]
	public GameMainController m_MainConrol{get; set; }
	
	[Inject]
	public HomeGiftEndSignal m_GiftEndSingal{ get; set; }
	[Inject]
	public GameRecordStateModel record{ get; set; }
	/////////////////////////////////////////////////////////////
	protected override void Awake()
	{
		base.Awake();
		// Any second bar would replace this static instance.
		m_Instance = this;
		
		m_GridGroup = GetComponentInChildren<GridLayoutGroup>();
		m_ScrollControl = GetComponent<CCScrollControl>();
		// Stretches the bar to the full window width.
		GetComponent<RectTransform>().SetWidth(CCTool.GetWindowSize().x);
		// Both panels must exist when Awake runs, because reading transform on a null Find result
		// throws.
		bottom_left = GameObject.Find("Panel_BottomLeft").transform;
		bottom_right =  GameObject.Find("Panel_BottomRight").transform;
	}
	
	protected override void AddListeners()
	{
		base.AddListeners();
		// AddHandGuide runs on each gift-end dispatch until RemoveListeners detaches it.
		m_GiftEndSingal.AddListener(AddHandGuide);
	}
	
	protected override void RemoveListeners()
	{
		base.RemoveListeners();
		m_GiftEndSingal.RemoveListener(AddHandGuide);
	}
	
	private void Update()
	{
		// Pressing A adds a Dress scene gift to the home data.
		if(CCTool.GetKeyDown(KeyCode.A))
		{
			HomeData.Instance.AddGift(GameSceneID.Dress);
		}
	}
	
	protected override void Start()
	{
		base.Start();
		InitBarEnablePosY();
		
		m_DragGuideEnable = !record.GetBool("Home_Gift_Guide");
	}

	/// <summary>
	/// Character buttons are created before item and background buttons, so their order in the grid
	/// follows this call order.
	/// </summary>
	public void InitBar()
	{
		InitCharacterButton();
		InitBarButton();
		m_ScrollControl.UpdateGrid();
	}
	
	private void InitCharacterButton()
	{
		// Copies the saved character list and drops the current character, so only the others get
		// buttons.
		List<GameCharacterID> CharList = new List<GameCharacterID>(HomeData.Instance.m_SaveCharater.ToArray());
		CharList.Remove( GameData.CurCharaterID );
		
		foreach(GameCharacterID ID in CharList)
		{
			HomeButtonCharacter obj = HomeButtonCharacter.Create(ID, m_GridGroup.transform);
			// On a fresh bar the third button created gets x = 2 in grid-local units.
			obj.transform.localPosition = Vector3.right*GridIndex;
			GridIndex ++;
		}
	}
	
	private void InitBarButton()
	{
		// Counts come from GetBarData, so items already placed in the room are not offered again.
		HomeBarData checkData = GetBarData();
		
		List<HomeItemTag> SortList = HomeData.Instance.GetSortList();
		List<HomeItemTag> EndList = new List<HomeItemTag>();
		
		foreach(HomeItemTag tag in SortList)
		{
			HomeItemCount itemCount = checkData.GetItemData(tag);
			if(itemCount == null)
				continue;
			
			Array vaules = Enum.GetValues(typeof(HomeColor));
			foreach(HomeColor color in vaules)
			{
				int count = itemCount.Get(color);
				if(count > 0)
				{
					// Background tags are deferred until after every item button, with one entry
					// added per color that has a positive count.
					if(HomeData.IsBgItem(tag))
					{
						EndList.Add(tag);
						continue;
					}
					
					// Each tag/color pair with a positive count gets its own button. For example,
					// a tag with Color_1 = 2 and Color_2 = 1 yields two buttons showing 2 and 1.
					HomeButtonMenu button = AddBarButton(tag, color);
					button.SetCount(count);
				}
			}
		}

		// The wall and floor currently applied to the room get no button. List.Remove drops only
		// the first matching entry.
		EndList.Remove(HomeControlBg.Instance.CurFloorTag );
		EndList.Remove(HomeControlBg.Instance.CurWallTag );

		foreach(HomeItemTag tag in EndList)
			AddBgButton(tag);
	}

	public void UpdateBar()
	{
		m_ScrollControl.UpdateGrid();
	}

	/// <summary>
	/// Copies the saved Character_1 bar in sort order, keeping only positive counts. It then calls
	/// AddItem with -1 for each HomeDragBase found under the UI camera's parent, that is, for each
	/// item instance already in the scene.
	/// </summary>
	protected HomeBarData GetBarData()
	{
		HomeBarData checkData = new HomeBarData();
		HomeBarData savedData = HomeData.Instance.GetBarData(GameCharacterID.Character_1);
		
		List<HomeItemTag> SortList = HomeData.Instance.GetSortList();

		foreach(HomeItemTag tag in SortList)
		{
			HomeItemCount itemCount = savedData.GetItemData(tag);
			if(itemCount == null)
				continue;
			
			Array vaules = Enum.GetValues(typeof(HomeColor));
			foreach(HomeColor color in vaules)
			{
				int count = itemCount.Get(color);
				if(count > 0)
				{
					checkData.AddItem(tag, color, count);
				}
			}
		}
	
		HomeDragBase[] Drags = GameMainController.UICamera.transform.parent.GetComponentsInChildren<HomeDragBase>();
		foreach(HomeDragBase drag in Drags)
		{
			checkData.AddItem(drag.m_info.tag, drag.m_info.color, -1);
		}
	
		return checkData;
	}
	
	/// <summary>
	/// Returns one item to the bar. Wall_01 and Floor_01 never get a button, and any other
	/// background tag gets at most one. For a normal item, a button with the same tag and color has
	/// its count raised by 1; otherwise a new button with count 1 is inserted at sibling index
	/// GridIndex.
	/// </summary>
	public void InsertBarButton(HomeItemTag tag, HomeColor color = HomeColor.Color_1)
	{
		if(HomeData.IsBgItem(tag))
		{
			if(tag == HomeItemTag.Wall_01 || tag == HomeItemTag.Floor_01)
			{
				return;
			}
			
			HomeButtonBackground button = GetBgButton(tag);
			if(button == null)
			{
				button = HomeButtonBackground.Create(tag, m_GridGroup.transform);
				button.transform.SetSiblingIndex(GridIndex);
				GridIndex ++;
			}
		}
		else
		{
			HomeItemInfo itemInfo = new HomeItemInfo(tag, color);
			HomeButtonMenu button = GetButton(itemInfo);
			if(button != null)
			{
				button.AddCount(1);
			}
			else
			{
				button = HomeButtonMenu.Create(itemInfo, m_GridGroup.transform);
				button.transform.SetSiblingIndex(GridIndex);
				button.SetCount(1);
				// New item buttons start with movement disabled, as they do in AddBarButton.
				button.SetEnableMove(false);
				GridIndex ++;
			}
		}
	}
	
	/// <summary>
	/// Linear search over every menu button under the grid, comparing Info with ==. It returns the
	/// first match or null.
	/// </summary>
	public HomeButtonMenu GetButton(HomeItemInfo info)
	{
		HomeButtonMenu[] menus = m_GridGroup.GetComponentsInChildren<HomeButtonMenu>();
		foreach(HomeButtonMenu button in menus)
		{
			if(button.Info == info)
			{
				return button;
			}
		}
		
		return null;
	}
	
	public HomeButtonBackground GetBgButton(HomeItemTag tag)
	{
		HomeButtonBackground[] menus = m_GridGroup.GetComponentsInChildren<HomeButtonBackground>();
		foreach(HomeButtonBackground button in menus)
		{
			if(button.ItemTag == tag)
			{
				return button;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Scene and gift buttons differ only in SetOpenEnable: false here, true in AddGiftButton.
	/// </summary>
	public void AddSceneButton(GameSceneID ID)
	{
		HomeButtonGift button = HomeButtonGift.Create(ID, m_GridGroup.transform);
		button.SetOpenEnable(false);
		button.transform.localPosition = Vector3.right*GridIndex;
		GridIndex ++;
	}

	public void AddGiftButton(GameSceneID ID)
	{
		HomeButtonGift button = HomeButtonGift.Create(ID, m_GridGroup.transform);
		button.SetOpenEnable(true);
		button.transform.localPosition = Vector3.right*GridIndex;
		GridIndex ++;
	}

	public void AddBgButton(HomeItemTag tag)
	{
		HomeButtonBackground obj = HomeButtonBackground.Create(tag, m_GridGroup.transform);
		obj.transform.localPosition = Vector3.right*GridIndex;
		GridIndex ++;
	}
	
	public HomeButtonMenu AddBarButton(HomeItemTag tag, HomeColor color)
	{
		// HomeItemInfo is a value type here, so both fields must be assigned before the value is
		// passed on.
		HomeItemInfo itemInfo;
		itemInfo.tag = tag;
		itemInfo.color = color;
		
		HomeButtonMenu obj = HomeButtonMenu.Create(itemInfo, m_GridGroup.transform);
		// Uses the sibling index rather than a local x. A GridLayoutGroup lays its children out in
		// sibling order.
		obj.transform.SetSiblingIndex(GridIndex);
		obj.SetEnableMove(false);
		GridIndex ++;
		
		return obj;
	}
	private void InitBarEnablePosY()
	{
		GameObject obj = GameObject.Find("BarEnablePosY");
		// Requires an object named BarEnablePosY in the scene. Only the y of its screen position
		// is kept.
		BackBarPosY = CCTool.GetUIToScreenPos(obj.transform.position).y;
	}
	
	/// <summary>
	/// Returns true only when the transform's world x lies strictly between the two bottom panels.
	/// The y value is ignored, and null returns false.
	/// </summary>
	public bool InScreen(Transform trans)
	{
		if(trans == null)
			return false;
		
		if(trans.position.x > bottom_left.position.x)
		{
			if(trans.position.x < bottom_right.position.x)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Looks up the Color_1 button for the last item in the saved bar. If it exists, a finger is
	/// animated from that button to the BarDragPos object. If no button is found, the flag stays
	/// set so a later signal can try again.
	/// </summary>
	private void AddHandGuide()
	{
		if(!m_DragGuideEnable)
			return;
		
		HomeItemTag item = HomeData.Instance.GetBarData(GameCharacterID.Character_1).GetLastItem();
		HomeItemInfo itemInfo = new HomeItemInfo(item, HomeColor.Color_1);
		HomeButtonMenu button = GetButton(itemInfo);
		
		if(button == null)
			return;
		
		GameObject obj = GameObject.Find("BarDragPos");
		GameMainController.Guide.ShowFinger(button.transform.position, obj.transform.position);
		m_DragGuideEnable = false;
	}
	
	[SerializeField] private GameObject m_bg;
	/// <summary>
	/// Moves the bar and its background to local y 0 over 0.3 s. The coroutine ends after the same
	/// 0.3 s, so callers can yield on it.
	/// </summary>
	public IEnumerator Show()
	{
		CCAction.MoveLocalY(this.gameObject, 0f, 0.3f);
		CCAction.MoveLocalY(m_bg.gameObject, 0f, 0.3f);
		
		yield return new WaitForSeconds(0.3f);
	}
	
	/// <summary>
	/// Mirrors Show, sliding both objects 200 units down with the same timing.
	/// </summary>
	public IEnumerator Hide()
	{
		CCAction.MoveLocalY(this.gameObject, -200f, 0.3f);
		CCAction.MoveLocalY(m_bg.gameObject, -200f, 0.3f);
		
		yield return new WaitForSeconds(0.3f);
	}
	
	private static HomeControlBar m_Instance;
	public static HomeControlBar Instance
	{
		get
		{
			return m_Instance;
		}
	}
}
