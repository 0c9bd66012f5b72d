/*
 * Drives an item button's indicator through three looks: locked, free by rewarded video, or
 * unlocked. Init, or Start as a fallback, sets the item type and reward key; UpdateState then asks
 * the store data whether the item is locked and picks a look. It runs again whenever the refresh
 * or price-update signal fires. ShowRV, called on a press, either requests a rewarded ad and waits
 * for its result, or opens the mini store. A matching reward releases the key temporarily and
 * dispatches the refresh signal, so every listening button re-evaluates.
 */
using System;
using UnityEngine;
using TabTale;
using TabTale.Publishing;
using TabTale.Zenmenia;

public class ButtonStateControl : TabTale.GameView
{
    [Inject]
    public UpdateRvButtonSignal refreshRvSignal { get; set; }

    [Inject]
    public RequestRewardedAdsSignal requestRvSignal { get; set; }

    [Inject]
    public RewardedAdResultSignal rewardAdResultSignal { get; set; }

    [Inject]
    public IRewardedAds rewardedAds { get; set; }

    [Inject]
    public GameMainController m_MainControl { get; set; }

    [Inject]
    public StoreUpdatePriceSignal m_RequestUpdatePriceSignal { get; set; }

    [Inject]
    public StoreData storeData { get; set; }
    [SerializeField]
    GameObject m_FreeObj;
    [SerializeField]
    GameObject m_LockObj;

    [HideInInspector]
    public bool IsLocked = false;
    public bool IsRvReady = false;
    string m_RVKey = string.Empty;
    string m_RVFlurry = string.Empty;
    bool b_NoAdsPurchased = false;
    bool m_bShowRVEnable = false;
    GameItemID m_ItemID;
    mItemType itemType;

    public bool IsStoreLock = false;

    public GameObject getFreeEffect;

    public Action onUpdateState = delegate { };

    protected override void AddListeners()
    {
        base.AddListeners();
        // Both signals re-run UpdateState, so one button's refresh dispatch updates every live
        // button, not just itself.
        refreshRvSignal.AddListener(UpdateState);
        m_RequestUpdatePriceSignal.AddListener(UpdateState);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        getFreeEffect = null;
        refreshRvSignal.RemoveListener(UpdateState);
        m_RequestUpdatePriceSignal.RemoveListener(UpdateState);
        rewardAdResultSignal.RemoveListener(RewardResultEvent);
    }

    /// <summary>
    /// UpdateState runs at once, so the fields must be set before it. An empty analytics key makes
    /// GetRVName return empty, which silences the impression and click events.
    /// </summary>
    public void Init(mItemType pItemType, string pRVKey, string pRVFlurryKey = "", bool isStoreLock = false)
    {
        itemType = pItemType;
        m_RVKey = pRVKey;
        m_RVFlurry = pRVFlurryKey;
        IsStoreLock = isStoreLock;
        UpdateState();
    }

    /// <summary>
    /// The id's text serves as both the reward key and the analytics key, and this path is never
    /// store-locked.
    /// </summary>
    public void Init(mItemType pItemType, GameItemID pItemID)
    {
        m_ItemID = pItemID;
        Init(pItemType, pItemID.ToString(), pItemID.ToString());
    }

	public Vector3 FreePosition
	{
		set
		{
			m_FreeObj.transform.localPosition = value;
		}
	}
	public Vector3 FreeScale
    {
    	set
	    {
			m_FreeObj.transform.localScale = value;
		}
	}
	public Vector3 LockPosition
	{
		set
		{
			m_LockObj.transform.localPosition = value;
		}
	}
	public Vector3 LockScale
	{
		set
		{
			m_LockObj.transform.localScale = value;
		}
	}
	
    protected override void Start()
    {
        base.Start();
        // This runs only when no id-based Init set an id, and it needs an IGameItem component on
        // the parent to read the id from.
        if (itemType == mItemType.GameItemID && m_ItemID == GameItemID.None)
        {
            IGameItem m_GachaponItem = transform.parent.GetComponent<IGameItem>();
            m_ItemID = m_GachaponItem.ItemID;
            m_RVKey = m_ItemID.ToString();
            m_RVFlurry = m_RVKey;
            UpdateState();
        }
    }

    /// <summary>
    /// Item types outside these branches keep their previous IsLocked value.
    /// </summary>
    void UpdateState()
    {
        if (itemType == mItemType.GameItemID)
        {
            IsLocked = StoreData.Instance.IsItemLocked(m_ItemID);
        }
        else if (itemType == mItemType.DressItem || itemType == mItemType.DressItemColor)
        {
            IsLocked = StoreData.Instance.IsItemLocked(GameProductID.AllItems, m_RVKey);
        }
        else if(itemType == mItemType.ParkItem)
        {
            IsLocked = StoreData.Instance.IsParkItemsLocked(m_ItemID, m_RVKey);
        }
        else if(itemType == mItemType.StickerItem)
        {
            IsLocked = StoreData.Instance.IsStickerLocked(GameProductID.AllItems, m_RVKey);
        }
        IsRvReady = rewardedAds.IsAdReady();
        b_NoAdsPurchased = storeData.IsPurchased(GameProductID.NoAds);
        // This is reset before deciding, so ShowRV opens the store unless this pass re-enables the
        // video offer.
        m_bShowRVEnable = false;
        if (IsLocked)
        {
            // The video offer needs all four conditions. For example, a locked item with an ad
            // ready but no-ads bought shows the lock instead.
            if (!IsStoreLock && !b_NoAdsPurchased && IsRvReady)
            {
                SetFreeState();
                // An impression is sent every time the free look is chosen, including on each
                // later refresh.
                SendRVImpression();
                m_bShowRVEnable = true;
            }
            else
            {
                SetLockState();
                m_bShowRVEnable = false;
            }
            
        }
        else
        {
            SetReleasedState();
        }
        onUpdateState();
    }

    private void SetLockState()
    {
        m_FreeObj.SetActive(false);
        m_LockObj.SetActive(true);
    }

    private void SetFreeState()
    {
        m_FreeObj.SetActive(true);
        m_LockObj.SetActive(false);
    }

    private void SetReleasedState()
    {
        m_FreeObj.SetActive(false);
        m_LockObj.SetActive(false);
    }

    void RewardResultEvent(bool pResult, GameElementData pData)
    {
        // Other buttons share this signal. A result for another key returns here and leaves this
        // handler subscribed until its own result arrives.
        if (pData.key != m_RVKey) return; 
        if (pResult)
        {
            if(getFreeEffect != null)
            {
                 GameObject tEffectObj = GameObject.Instantiate(getFreeEffect);
                 tEffectObj.transform.SetParent(transform);
                 tEffectObj.transform.localPosition = Vector3.zero;
                 tEffectObj.transform.localEulerAngles = Vector3.zero;
                 tEffectObj.transform.localScale = new Vector3(130,130,1);
                 CCSound.Play(GameAudioType.GetFree);
            }

            // The temporary release is recorded whether or not an effect prefab is set.
            GameData.Instance.AddTempRelease(m_RVKey);
        }
        // This dispatch also runs on failure, so buttons re-check ad readiness and no-ads status.
        refreshRvSignal.Dispatch();
        rewardAdResultSignal.RemoveListener(RewardResultEvent);
    }

    /// <summary>
    /// Returns false only for unlocked items. True means the press was handled by an ad request or
    /// by the store.
    /// </summary>
    public bool ShowRV()
    {
        if (!IsLocked) return false;
        if (m_bShowRVEnable)
        {
            SendRVClick();
            rewardAdResultSignal.AddListener(RewardResultEvent);
            GameElementData rvData = new GameElementData(GameElementType.State, m_RVKey, 0);
            requestRvSignal.Dispatch(rvData);
        }
        else
        {
            m_MainControl.ShowPopup("Panel_MiniStore", IModalMaskType.Masked);
            MiniStoreManager.MiniStoreType = mStoreType.ItemMini;
        }
        return true;
    }

    void SendRVImpression()
    {
        string pRVname = GetRVName();
        if (!string.IsNullOrEmpty(pRVname)) CCFlurry.RewardedVideosImpression(pRVname);
    }

    void SendRVClick()
    {
        string pRVname = GetRVName();
        if (!string.IsNullOrEmpty(pRVname)) CCFlurry.RewardedVideosClicked(pRVname);
    }

    /// <summary>
    /// Joins the scene name and the analytics key with "_". Scene "Park" and key "Ball" give
    /// "Park_Ball". An empty part yields an empty name.
    /// </summary>
    string GetRVName()
    {
        string sceneName = CCFlurry.SceneName(m_MainControl.gameData.CurSceneID);
        if (string.IsNullOrEmpty(sceneName)) return sceneName;
        if (string.IsNullOrEmpty(m_RVFlurry)) return m_RVFlurry;
        return sceneName + "_" + m_RVFlurry;
    }
}
