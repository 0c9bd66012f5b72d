/*
 * Shows a home-screen rewarded-ad offer in one of three states by toggling two objects: free when
 * an ad is ready, locked when it is not, and released (both hidden) once the ad has paid out or
 * everything is bought. Init resets the played flag and picks the state. ShowRV then either
 * requests an ad tagged with a fixed key or opens a mini store popup. The result comes back
 * through a signal handler that releases the offer on success or shows a prompt on failure.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Publishing;

public class HomeRvControl : GameView
{
    [SerializeField]
    private GameObject m_FreeObj;
    [SerializeField]
    private GameObject m_LockObj;

    [HideInInspector]
    public bool IsLocked = false;

    public bool IsRvReady = false;
    
    /// <summary>
    /// Tags this control's ad requests so RewardResultEvent can tell its own results apart from
    /// other requests sharing the same signal.
    /// </summary>
    private static string RVRequestKey = "home_RV_RequestKey";
    [HideInInspector]
    public bool isRvplayed = false;
    [Inject]
    public RequestRewardedAdsSignal requestRvSignal { get; set; }


    [Inject]
    public RewardedAdResultSignal rewardAdResultSignal { get; set; }
    [Inject]
    public IRewardedAds rewardedAds { get; set; }
    [Inject]
    public GameMainController m_MainControl { get; set; }
    [Inject]
    public StoreData storeData { get; set; }

    
    protected override void AddListeners ()
    {
        base.AddListeners();
        rewardAdResultSignal.AddListener(RewardResultEvent);
    }

    protected override void RemoveListeners ()
    {
        base.RemoveListeners();
        // Paired with AddListeners so the handler is detached whenever the view drops its
        // listeners.
        rewardAdResultSignal.RemoveListener(RewardResultEvent);
    }


    /// <summary>
    /// Invoked once per successful ad result, before the offer is hidden; defaults to a no-op so it
    /// is never null.
    /// </summary>
    public Action onRvPlayed = () => { };

    public void Init()
    {
        isRvplayed = false;
        UpdateState();
    }
    protected override void Start ()
    {

        base.Start();

    }

    /// <summary>
    /// Precedence: a played ad wins, then a full purchase, then ad availability; e.g. not played,
    /// not bought and ad ready gives the free state.
    /// </summary>
    private void UpdateState()
    {
        if (isRvplayed)
        {
            SetReleasedState();
            return;
        }

        // Cached here and read by ShowRV, so ShowRV acts on availability as of the last Init.
        IsRvReady = rewardedAds.IsAdReady();
        
        if (storeData.IsPurchased(GameProductID.AllItems) || isRvplayed)
        {
            SetReleasedState();
        }
        else if(IsRvReady)
        {
            SetFreeState();
        }
        else
        {
            SetLockState();
        }
    }

    public void SetLockState()
    {
        m_FreeObj.SetActive(false);
        m_LockObj.SetActive(true);
    }

    public void SetFreeState()
    {
        m_FreeObj.SetActive(true);
        m_LockObj.SetActive(false);
    }

    public void SetReleasedState()
    {
        m_FreeObj.SetActive(false);
        m_LockObj.SetActive(false);
    }

    void RewardResultEvent(bool pResult, TabTale.GameElementData pData)
    {

        // Results for any other key are ignored.
        if (pData.key != RVRequestKey)
            return;

        if (pResult)
        {
            isRvplayed = true;
            onRvPlayed();
            SetReleasedState();
        }
        else
        {
        
            HomePrompt prompt = FindObjectOfType<HomePrompt>();
            prompt.Show();
        }
    }
    
    /// <summary>
    /// Always returns true, whichever branch runs.
    /// </summary>
    public bool ShowRV()
    {
        if (IsRvReady)
        {
            GameElementData data = new GameElementData(TabTale.GameElementType.State, RVRequestKey, 0);//Request AdsType RV
            requestRvSignal.Dispatch(data);
        }
        else
        {
            m_MainControl.ShowPopup("Panel_MiniStore", TabTale.IModalMaskType.Masked);
            MiniStoreManager.MiniStoreType = mStoreType.ItemMini;
        }

        return true;
    }
}
