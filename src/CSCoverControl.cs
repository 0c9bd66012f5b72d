/*
 * Switches the background between a normal backdrop and a selected cover image, driven by two
 * injected signals. A bool signal toggles which of the two is shown. The selection signal picks
 * the cover sprite from a CoverPhotoID. Listeners are attached in AddListeners and detached in
 * RemoveListeners, so both signals act only between those calls.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;
using TabTale;

/// <summary>
/// Dispatching true shows the selected cover and hides the normal background, and false does the
/// reverse.
/// </summary>
public class CSCoverShowSingal : Signal<bool> { };

public class CSCoverControl : GameView
{
    [SerializeField]
    private Sprite[] m_PhotoCoverArray;

    [Inject]
    public CSCoverShowSingal m_CoverShowSingal { get; set; }
    [Inject]
    public CSStartSelectedSingal m_SelectedSingal { get; set; }

    [SerializeField]
    private GameObject m_Nomal_Bg;

    [SerializeField]
    private Image m_SelectedCover;

    protected override void AddListeners()
    {
        base.AddListeners();
        m_CoverShowSingal.AddListener(SetCoverEnable);
        m_SelectedSingal.AddListener(SetPhotoCover);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_CoverShowSingal.RemoveListener(SetCoverEnable);
        m_SelectedSingal.RemoveListener(SetPhotoCover);
    }

    protected override void Start()
    {
        base.Start();
        
    }

    public void SetCoverEnable(bool enable)
    {
        // Only the cover image is null-checked. m_Nomal_Bg must be assigned or this throws.
        if (m_SelectedCover != null)
        {
            m_SelectedCover.gameObject.SetActive(enable);
        }

        m_Nomal_Bg.SetActive(!enable);
    }

    private void SetPhotoCover(CoverPhotoID ID)
    {
        // IDs map in order to array slots, CS_Cover_01 to 0 through CS_Cover_10 to 9, so
        // m_PhotoCoverArray needs ten sprites. Any other ID leaves the sprite as it was.
        switch (ID)
        {
            case CoverPhotoID.CS_Cover_01:
                m_SelectedCover.sprite = m_PhotoCoverArray[0];break;
            case CoverPhotoID.CS_Cover_02:
                m_SelectedCover.sprite = m_PhotoCoverArray[1]; break;
            case CoverPhotoID.CS_Cover_03:
                m_SelectedCover.sprite = m_PhotoCoverArray[2]; break;
            case CoverPhotoID.CS_Cover_04:
                m_SelectedCover.sprite = m_PhotoCoverArray[3]; break;
            case CoverPhotoID.CS_Cover_05:
                m_SelectedCover.sprite = m_PhotoCoverArray[4]; break;
            case CoverPhotoID.CS_Cover_06:
                m_SelectedCover.sprite = m_PhotoCoverArray[5]; break;
            case CoverPhotoID.CS_Cover_07:
                m_SelectedCover.sprite = m_PhotoCoverArray[6]; break;
            case CoverPhotoID.CS_Cover_08:
                m_SelectedCover.sprite = m_PhotoCoverArray[7]; break;
            case CoverPhotoID.CS_Cover_09:
                m_SelectedCover.sprite = m_PhotoCoverArray[8]; break;
            case CoverPhotoID.CS_Cover_10:
                m_SelectedCover.sprite = m_PhotoCoverArray[9]; break;
        }
    }

	
}
