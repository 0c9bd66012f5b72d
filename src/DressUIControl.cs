/*
 * Runs the dress-up screen's category tabs and item grid for the main character. Start collects
 * the child category buttons and opens Top. Each category click restarts UpdateList, which slides
 * the grid away, rebuilds it through LoadList from the DressData counts, and slides it back. Item
 * clicks put a dress on or take it off, drive the colour bar through the colour signals, and save
 * the character's dress each time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using TabTale;
using P31RestKit;
using TabTale.Zenmenia;


//--------------------------------------------
public class DressUIControl : GameView
{
	//==========================================



	//==========================================
	[Inject] public GameMainController m_MainControl { get; set; }
	[Inject] public CCCharacterManager m_CharacterManager { get; set; }
	[Inject] public GameData m_GameDress { get; set; }
	[Inject] public DressColorInitSignal m_ColorInitSingal { get; set; }
	[Inject] public DressColorBarShowSignal m_ColorBarShowSingal { get; set; }
	[Inject] public DressSceneChangeDress dressChange{ get; set; }
	[Inject] public DressSceneCategoryBtnClick dressCategoryClick{get;set;}
	//==========================================

	List<DressCategoryButton> m_CategoryList; // UI頭部選單
	DressType m_DressCategory;                // 目前分類
	DressCategoryButton m_SelectedCategory;   // 目前被選分類按鈕
	[SerializeField] CCScrollControl m_ItemScroll;


	/// <summary>
	/// Category and index pairs worn since Start; PlayStar checks it so that wearing the same item
	/// again adds no further star.
	/// </summary>
	public List<CCDressItemData> m_DressHistory;


	protected override void Start ()
	{
		base.Start();
		InitCategory();
		m_DressHistory = new List<CCDressItemData>();
	}


	void InitCategory ()
	{
		DressCategoryButton[] tBtns = GetComponentsInChildren<DressCategoryButton>();
		m_CategoryList = new List<DressCategoryButton>(tBtns);
		
		foreach (var btn in m_CategoryList)
		{
			btn.onCategoryClick = OnCategoryClick;
			// Top is the tab opened on entry, and it is selected through the same path that a user
			// click takes.
			if (btn.Category == DressType.Top)
			{
				OnCategoryClick(btn);
			}
		}
	}


	void OnCategoryClick (DressCategoryButton button)
	{
		if (m_SelectedCategory != null)
		{
			m_SelectedCategory.SetUnSeclected();
		}

		button.SetSelected();
		m_SelectedCategory = button;
		SetCategory(button.Category);
		CCDragButton.Clear();

		// 紀錄目前分類
		dressCategoryClick.Dispatch(button.Category);
	}
	
	
	void SetCategory (DressType category)
	{
		m_DressCategory = category;
		StartCoroutine(UpdateList());
	}
	
	
	/// <summary>
	/// Touch and scrolling stay off for the whole sequence: a 0.3 s slide down by 768 units, clear,
	/// rebuild, then a 0.3 s slide back to 0. This way no item can be clicked while the list is
	/// half built.
	/// </summary>
	IEnumerator UpdateList ()
	{
		m_MainControl.SetTouchEnable(false);
		m_ItemScroll.ScrollRect.enabled = false;

		RectTransform rectTrans = m_ItemScroll.GridGroup.GetComponent<RectTransform>();
		float height = rectTrans.GetHeight();
		CCAction.MoveLocalY(m_ItemScroll.GridGroup.gameObject, -768, 0.3f, LeanTweenType.linear);
		yield return new WaitForSeconds(0.3f);

		m_ItemScroll.Clear();
		yield return new WaitForEndOfFrame();
		LoadList();
		// Waiting a frame after LoadList lets the layout size the new grid, so the height read
		// next reflects the new item count.
		yield return new WaitForEndOfFrame();

		// The grid starts one grid height above its rest position and slides down to 0, so the new
		// list enters from above.
		CCPosition.SetLocal_Y(m_ItemScroll.GridGroup.transform, rectTrans.GetHeight());
		CCAction.MoveLocalY(m_ItemScroll.GridGroup.gameObject, 0, 0.3f, LeanTweenType.linear);
		yield return new WaitForSeconds(0.3f);
		m_ItemScroll.ScrollRect.enabled = true;
		m_MainControl.SetTouchEnable(true);
	}
	
	
	void LoadList ()
	{
		bool enableColor = true;
		CCDressItemData dressData = m_CharacterManager.MainCharacter.Dress.GetDressItem(m_DressCategory);

   		// 哪些部位要隱藏顏色
		if (!DressData.EnableColor(m_DressCategory))
		{
			m_ColorBarShowSingal.Dispatch(false);
			enableColor = false;
		}
		

		int max = DressData.Instance.GetCount(m_DressCategory);
		// Indices run from 0 through max inclusive, so a count of 5 creates six buttons, indexed 0
		// to 5.
		for (int i = 0; i <= max; i++)
		{
			DressItemButton item = DressItemButton.Create(m_ItemScroll.GridGroup.transform, m_DressCategory, i);
			item.onItemClick = OnItemClick;

			// Only the item the character currently wears is pre-selected. Its colour data feeds
			// the colour bar unless this category hides colour.
			if (dressData.m_index == i)
			{
				item.SetSelected();

				// 目前穿著，有被選到 , 不管是 hat or nohat , 都要 send
				if (enableColor)
				{
					m_ColorInitSingal.Dispatch(dressData);
					m_ColorBarShowSingal.Dispatch(true);
				}	
			}
		}

		m_ItemScroll.UpdateGrid(false);
	}


	void OnItemClick (DressItemButton button)
	{
		if (button == null )				return ;


		CCDressItemData old = m_CharacterManager.MainCharacter.Dress.GetDressItem(button.Category);
		// Clicking an unselectable item, or the one already worn, takes that category off the
		// character; any other item is put on.
		if (!button.EnableSelcted() || (old.m_DressType == button.Category && old.m_index == button.Index))
		{
			button.SetSelected();
			button.SetUnSelected();
			m_CharacterManager.MainCharacter.Dress.RemoveDress(button.Category);

			if (DressData.EnableColor(button.Category) )
				m_ColorBarShowSingal.Dispatch(false);				
		}
		else
		{
			button.SetSelected();

			// 穿別的衣服
			// change dress here, 細節在 CCCharacterDress.AddDress 裡完成
			m_CharacterManager.MainCharacter.Dress.AddDress(button.Category, button.Index, 1);
			// A record with the same category, index and third argument 1 as passed to AddDress
			// initialises the colour controls.
			CCDressItemData n = new CCDressItemData(button.Category, button.Index, 1);
			m_ColorInitSingal.Dispatch(n);

			PlayStar(button);

			dressChange.Dispatch(n.m_DressType);

			// 目前所穿衣服，真的要顯示顏色喔 (同 start 的設定，那邊是給讀取進來時用的)
			if ( DressData.EnableColor(button.Category) )
				m_ColorBarShowSingal.Dispatch(true);		
		}
		
		m_CharacterManager.SaveCharacterDress();

	}


	void Save ()
	{
		CCDressItemData[] datas = m_CharacterManager.MainCharacter.Dress.GetDressData();
		m_CharacterManager.SetDressData(m_CharacterManager.MainCharacterID, datas);
		m_CharacterManager.Save();
	}


	//==========================================
	bool InDressHistory(DressType _type, int _index)
	{
		foreach (var hist in m_DressHistory)
		{
			if (hist.m_DressType == _type && hist.m_index == _index)
			{
				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// Adds the dress scene's released star amount only the first time an item is worn, then
	/// records the item.
	/// </summary>
	void PlayStar(DressItemButton button)
	{
		if (!InDressHistory (button.Category, button.Index))
		{
			GameSignal.Instance.ProcessBarAdd(GameData.Instance.GetSceneStar(GameSceneID.Dress, SceneStarState.Released));
			m_DressHistory.Add(new CCDressItemData(button.Category, button.Index, 1));
		}
	}
}
