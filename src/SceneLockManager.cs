/*
 * Shows a popup that locks a scene, counts down to its unlock and then hands over to the mini
 * store. In HomePlay, the Start coroutine shows the remaining unlock time once a second. When that
 * time runs out or the store reports HomePlay unlocked, it asks for a price update and closes the
 * popup. When the popup is shown, it replaces itself with the mini store after one second, but
 * only once until ClearShowTime resets the static counter. Both the back button and the device
 * back key go to the Map.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SceneLockManager : CCPopupView
{
    [SerializeField]
    private CCButton m_BackButton;

    [SerializeField] 
    private GameObject m_TimeCountDown;

    [Inject]
    public StoreUpdatePriceSignal m_RequestUpdatePriceSignal { get; set; }

    protected override void Awake()
    {
        base.Awake();

        m_BackButton.onClick = OnButtonClick;
        // Stays hidden until OnShow activates it, so it cannot be pressed before the popup is
        // shown.
        m_BackButton.gameObject.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(InitCountDown());
    }

    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);

        switch (button.ButtonID)
        {
            case GameButtonID.Store_Ministore:
                _view.Close();
                m_MainCtrl.ShowPopup("Panel_MiniStore", TabTale.IModalMaskType.Masked);
                MiniStoreManager.MiniStoreType = mStoreType.ActivityMini;
                break;

            case GameButtonID.Scene_Back:
                GameMainController.EnterScene(GameSceneID.Map);
                break;
			
			default:
				break;
        }
    }

    public override bool OnBackButtonPress()
    {
        GameMainController.EnterScene(GameSceneID.Map);

        return true;
    }

    public override void OnDelayClose()
    {
        base.OnDelayClose();
    }

    protected override void OnShow()
    {
        base.OnShow();
        m_BackButton.gameObject.SetActive(true);

        StartCoroutine(ShowMiniStore());
    }

    IEnumerator InitCountDown()
    {
        if (m_TimeCountDown == null)
        {
            yield break;
        }

        // The countdown only runs for HomePlay; in every other scene the timer object is hidden.
        if (m_MainCtrl.gameData.CurSceneID != GameSceneID.HomePlay)
        {
            m_TimeCountDown.SetActive(false);
            yield break;
        }
        
        Text mCountDownText = m_TimeCountDown.GetComponentInChildren<Text>();
        if (mCountDownText == null)
        {
            m_TimeCountDown.SetActive(false);
            yield break;
        }

        // The time is read again from gameData after each wait rather than counted down here. For
        // example, 1h 5m 9s is shown as "01:05:09".
        System.TimeSpan remainingTime = m_MainCtrl.gameData.UnlockRemainingTimeSpan;

        // The loop ends on whichever comes first: time reaching zero or the store no longer
        // reporting HomePlay as locked.
        while (remainingTime.TotalSeconds > 0 && storeData.IsSceneLocked(GameSceneID.HomePlay))
        {
            string timeText = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)remainingTime.TotalHours, remainingTime.Minutes, remainingTime.Seconds);
            mCountDownText.text = timeText;

            yield return new WaitForSeconds(1f);

            remainingTime = m_MainCtrl.gameData.UnlockRemainingTimeSpan;
        }

        // This is reached on both exits, so the price update and the close happen whether the
        // unlock came from time or from the store.
        m_RequestUpdatePriceSignal.Dispatch();

        yield return new WaitForEndOfFrame();

        ClosePopup();
    }

    /// <summary>
    /// Static, so it is shared by every instance of the popup. After the first automatic mini store
    /// it stays non-zero until ClearShowTime.
    /// </summary>
    private static int ShowTime = 0;

    IEnumerator ShowMiniStore()
    {
        if(ShowTime != 0)
        {
            yield break;
        }
        ShowTime++;
        if(ShowTime > 100)
        {
            ShowTime = 100;
        }
        yield return new WaitForSeconds(1f);

        // If the popup was closed during the one-second wait, the mini store is not opened.
        if(m_status == PopupStatus.Close)
        {
            yield break;
        }
        _view.Close();
        m_MainCtrl.ShowPopup("Panel_MiniStore", TabTale.IModalMaskType.Masked);
        MiniStoreManager.MiniStoreType = mStoreType.ActivityMini;
    }

    public static void ClearShowTime()
    {
        ShowTime = 0;
    }
}
