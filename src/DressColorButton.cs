/*
 * Colour swatch for one dress item. Init writes the button's serialized colorIndex onto the item
 * data and loads the swatch sprite named by the game data. It also attaches a lock control when
 * colorIndex is 2 or 3. A click on a locked swatch opens the lock's ShowRV; any other click passes
 * the button to onColorClick. A static field holds the one highlighted swatch across all
 * instances.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class DressColorButton : CCButton
{
    /// <summary>
    /// Shared by every swatch. SetUnSeclected does not reset it, so it keeps pointing at the last
    /// selected swatch.
    /// </summary>
    private static DressColorButton m_SelectedButton;
    
    [SerializeField]
    private Image m_ImageColor;
    [SerializeField]
    private GameObject m_Selected;
    
    private bool InSelected = false;
    
    [SerializeField]
    private int colorIndex = 1;
    
    public CCDressItemData dressItemData;
    
    [Inject]
    public CCCharacterManager m_MainDress
    {
        get;
        set;
    }
    
    [Inject]
    public GameMainController m_MainCtrl
    {
        get;
        set;
    }
    
    [Inject]
    public DressSceneChangeDress dressChange
    {
        get;
        set;
    }
    
    public Action<DressColorButton> onColorClick = (t => { });
    
    ButtonStateControl m_StateControl;
    
    protected override void Start()
    {
        base.Start();
        m_ImageColor = GetComponent<Image>();
    }
    
    protected override void AddListeners()
    {
        base.AddListeners();
    }
    
    protected override void RemoveListeners()
    {
        base.RemoveListeners();
    }
    
    /// <summary>
    /// A locked swatch stops here, and neither the base click nor onColorClick runs.
    /// </summary>
    protected override void OnButtonClick()
    {
        if (m_StateControl != null && m_StateControl.IsLocked)
        {
            m_StateControl.ShowRV();
            return;
        }
        base.OnButtonClick();
        onColorClick(this);
    }
    
    /// <summary>
    /// Turns off any other highlighted swatch, then makes this one the static selection. Calling
    /// this again on the current selection only re-shows its highlight.
    /// </summary>
    public void SetSelected()
    {
        InSelected = true;
        m_Selected.SetActive(true);
        if (m_SelectedButton != this)
        {
            if (m_SelectedButton != null)
            {
                m_SelectedButton.SetUnSeclected();
            }
            m_SelectedButton = this;
        }
    }
    
    public void SetUnSeclected()
    {
        InSelected = false;
        m_Selected.SetActive(false);
    }
    
    public void SetSprite(CCColorType type)
    {
        string colorName = string.Empty;
        m_ImageColor.sprite = CCLoad.LoadSprite(colorName);
        m_ImageColor.SetNativeSize();
    }
    
    /// <summary>
    /// Dispatches the dress-change signal with the item's type before the item is added to the main
    /// character's dress.
    /// </summary>
    public void AddDress()
    {
        dressChange.Dispatch(dressItemData.m_DressType);
        m_MainDress.MainCharacter.Dress.AddDress(dressItemData);
    }
    
    /// <summary>
    /// Writes colorIndex into this button's own copy of the item data (a struct), so the lock key
    /// and product ID built in InitLock carry this button's colour.
    /// </summary>
    public void Init(CCDressItemData data)
    {
        dressItemData = data;
        dressItemData.m_ColorIndex = colorIndex;
        
        string colorName = m_MainCtrl.gameData.ChangeColorBtnSpriteName(data, colorIndex);
        
        m_ImageColor.sprite = CCLoad.LoadSprite(colorName);
        
        m_ImageColor.SetNativeSize();
        
        if (colorIndex == data.m_ColorIndex)
        {
            SetSelected();
        }
        InitLock();
    }
    
    /// <summary>
    /// On repeat calls the existing lock control is reused rather than loaded again. D3 pads to
    /// three digits, so item index 5 with colour 2 gives a product ID of the type name followed by
    /// _005_002.
    /// </summary>
    void InitLock()
    {
        if (this.colorIndex == 2 || this.colorIndex == 3)
        {
            if (m_StateControl == null)
            {
                m_StateControl = CCLoad.Load<ButtonStateControl>("ItemButtonState", this.transform);
            }
            m_StateControl.LockScale = Vector3.one * 0.7f;
            m_StateControl.FreeScale = Vector3.one * 0.8f;
            m_StateControl.FreePosition = new Vector3(0, -30, 0);
            m_StateControl.LockPosition = new Vector3(0, -25f, 0);
            
            string lockKey = this.dressItemData.m_DressType.ToString() + "_index_" + this.dressItemData.m_index.ToString() + "_color_" + this.dressItemData.m_ColorIndex.ToString();
            string productID = string.Format("{0}_{1:D3}_{2:D3}", this.dressItemData.m_DressType.ToString(), this.dressItemData.m_index, this.dressItemData.m_ColorIndex);
            m_StateControl.Init(mItemType.DressItemColor, lockKey, productID, false);
        }
    }
}
