/*
 * Clothing item tile. Create loads the dress_item prefab under a parent, sets the tile's name and
 * icon from DressData, then asks the game data whether the item is locked. Clicks on a locked tile
 * go to the lock control's ShowRV, and all other clicks reach onItemClick. A static field holds
 * the single selected tile, and SetSelected, SetUnSelected and Switch keep it in step with each
 * tile's InSelected flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine;
using System;

public class DressItemButton : CCDragButton
{
    /// <summary>
    /// Shared across all tiles. SetUnSelected clears it only when it points at this tile.
    /// </summary>
    private static DressItemButton SelectedButton;

    DressType m_category;
    int m_index;
    [SerializeField]
    Image m_Icon;
    [SerializeField]
    GameObject m_bg;
    [SerializeField]
    GameObject m_Selected;
    public bool InSelected = false;
    
    public int Index
    {
        get { return this.m_index; }
    }
    
    public DressType Category
    {
        get { return this.m_category; }
    }
    ButtonStateControl m_StateControl;
    
    public static DressItemButton Create(Transform parent, DressType category,int index)
    {
        DressItemButton btn = CCLoad.Load<DressItemButton>("dress_item", parent);
        btn.InitInfo(category, index);
        btn.InitLock(category, index);
        
        return btn;
    }
    
    public void InitInfo(DressType category, int index)
    {
        m_category = category;
        m_index = index;
        name = DressData.GetDressItemName(category, index);
        string iconPath = DressData.GetDressIconPath(category, index);
        CCLoad.SetSprite(m_Icon, iconPath);
        // Index 0 has its background hidden, and through EnableSelcted it never shows the
        // highlight.
        if (index == 0)
        {
            m_bg.SetActive(false);
        }
    }
    
    /// <summary>
    /// Both checks build the same key and a three-digit-padded product ID, so index 7 gives the
    /// type name plus _007. The store-lock check passes true to Init and the plain lock check
    /// passes false.
    /// </summary>
    private void InitLock(DressType category, int index)
    {
        bool isColorLocked = m_MainCtrl.gameData.GetDressItemStoreLockStatus(category, index);
        if (isColorLocked)
        {
            this.m_StateControl = CCLoad.Load<ButtonStateControl>("ItemButtonState", this.transform);
            string lockKey = category.ToString() + "_index_" + index.ToString();
            string lockProductID = string.Format("{0}_{1:D3}", category.ToString(), index);
            this.m_StateControl.Init(mItemType.DressItemColor, lockKey, lockProductID, true);
        }
        bool isLocked = m_MainCtrl.gameData.GetDressItemLockStatus(category, index);
        if (isLocked)
        {
            this.m_StateControl = CCLoad.Load<ButtonStateControl>("ItemButtonState", this.transform);
            string lockKey = category.ToString() + "_index_" + index.ToString();
            string productID = string.Format("{0}_{1:D3}", category.ToString(), index);
            this.m_StateControl.Init(mItemType.DressItemColor, lockKey, productID, false);
        }
    }
    
    public Action<DressItemButton> onItemClick = (t => { });
    
    protected override void OnButtonClick()
    {
        if (m_StateControl != null && m_StateControl.IsLocked)
        {
            m_StateControl.ShowRV();
            return;
        }
        base.OnButtonClick();
        onItemClick(this);
    }
    
    /// <summary>
    /// Index 0 still sets InSelected and becomes the static selection; only its highlight object
    /// stays hidden. A later Switch on it therefore unselects it.
    /// </summary>
    public void SetSelected()
    {
        if (EnableSelcted())
        {
            m_Selected.SetActive(true);
        }
        else
        {
            m_Selected.SetActive(false);
        }
        InSelected = true;
        if (SelectedButton != this)
        {
            if (SelectedButton != null)
            {
                SelectedButton.SetUnSelected();
            }
            SelectedButton = this;
        }
    }
    
    public void SetUnSelected()
    {
        this.m_Selected.SetActive(false);
        InSelected = false;
        if (SelectedButton == this)
        {
            SelectedButton = null;
        }
    }
    
    /// <summary>
    /// Toggles using InSelected rather than the highlight object, so it behaves the same for index
    /// 0.
    /// </summary>
    public void Switch()
    {
        if (InSelected)
        {
            SetUnSelected();
        }
        else
        {
            SetSelected();
        }
    }
    
    public bool EnableSelcted()
    {
        return m_index != 0;
    }
}
