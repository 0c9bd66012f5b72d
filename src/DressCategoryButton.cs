/*
 * Category tab on the wardrobe screen. It reports clicks through onCategoryClick and swaps its
 * background between the selected and unselected sprites. A tab already marked InSelected ignores
 * clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Spine;
using strange.extensions.signal.impl;

public class DressCategoryButton : CCDragButton
{
    [SerializeField]
    private DressType m_DressType;
    [SerializeField]
    private Sprite m_Selected;
    [SerializeField]
    private Sprite m_UnSelected;
    
    private Image m_Background;
    public bool InSelected = false;
    
    public DressType Category
    {
        get
        {
            return this.m_DressType;
        }
    }
    
    /// <summary>
    /// Looks up the Image once, on first access, and caches it for later calls.
    /// </summary>
    protected Image background
    {
        get
        {
            if (m_Background == null)
            {
                m_Background = GetComponent<Image>();
            }
            return m_Background;
        }
    }
    
    /// <summary>
    /// Starts as an empty handler, so a click can invoke it even when nothing has subscribed.
    /// </summary>
    public Action<DressCategoryButton> onCategoryClick = (t => { });
    
    protected override void Awake()
    {
        base.Awake();
    }
    
    protected override void OnButtonClick()
    {
        if (!InSelected)
        {
            base.OnButtonClick();
            onCategoryClick(this);
        }
    }
    
    public void SetBackground(Sprite bg)
    {
        this.background.sprite = bg;
    }
    
    /// <summary>
    /// Changes only this tab. Nothing here clears the other tabs, so the previous tab needs its own
    /// SetUnSeclected call.
    /// </summary>
    public void SetSelected()
    {
        this.background.sprite = m_Selected;
        InSelected = true;
    }
    
    public void SetUnSeclected()
    {
        this.background.sprite = m_UnSelected;
        InSelected = false;
    }
}
