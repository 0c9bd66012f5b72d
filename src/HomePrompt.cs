/*
 * Shows a bubble that follows a target and offers either the next play item or a rewarded-video
 * gift, and handles the tap on it. Show clears any current prompt and picks a new one, taking the
 * item and its scene from HomeControlPlay. The pattern is three play-item prompts in a row, then
 * one gift. Tapping a play item hands it to HomeControlPlay and opens the hand. Tapping the gift
 * gives it at once if everything is purchased; otherwise it plays a rewarded video when one is
 * ready, or else opens the mini store.
 */
using System.Collections;
using System.Collections.Generic;
using TabTale;
using TabTale.Publishing;
using UnityEngine;
using strange.extensions.command.impl;
using TabTale.Zenmenia;
using System;

public class HomePrompt : GameView
{
    [Inject]
    public IRewardedAds rewardedAds { get; set; }
    [Inject]
    public GameMainController m_MainControl { get; set; }
    [Inject]
    public TabTale.Zenmenia.GameRecordStateModel m_record { get; set; }
    [Inject]
    public StoreData storeData { get; set; }

    public GameObject m_PromptBubble;

    /// <summary>
    /// Added in local space after Update has placed the bubble on the target's UI position.
    /// </summary>
    private Vector3 m_PromptOffset = new Vector3(200, 300, 0);

    private GameSceneID m_SceneID;

    private CCButton m_Button;

    private Transform m_FollowTarget;

    [SerializeField]
    private Dictionary<GameSceneID, GameObject> m_DictScene;

    [SerializeField]
    private GameObject m_Feed;
    [SerializeField]
    private GameObject m_HomePlay;
    [SerializeField]
    private GameObject m_Singroom;

    [SerializeField]
    private GameObject m_GiftIcon;

    [SerializeField]
    private HomeRvControl m_RVControl;

    private GameObject mCurShowObj;

    private Coroutine m_Coroutine;

    private enum HomePromptType
    {
        PlayItem,
        RVGift
    }

    private HomePromptType m_PromtType;

    private HomeControlPlay m_HomeControlPlay;
    /// <summary>
    /// Loads the "Home_prompt" prefab under parent and returns its HomePrompt, or null when loading
    /// fails.
    /// </summary>
    public static HomePrompt Create(Transform parent)
    {
        GameObject go = CCLoad.LoadGameObject("Home_prompt", parent, true);
        if (go == null)
        {
            return null;
        }
        return go.GetComponent<HomePrompt>();
    }

    protected override void Awake()
    {
        base.Awake();
        m_Button = GetComponentInChildren<CCButton>();
        m_Button.onClick = OnItemClick;
        m_DictScene = new Dictionary<GameSceneID, GameObject> { { GameSceneID.Feed, m_Feed }, { GameSceneID.HomePlay, m_HomePlay }, { GameSceneID.Singroom, m_Singroom } };
        m_PromptBubble.SetActive(false);
        m_HomeControlPlay = FindObjectOfType<HomeControlPlay>();
        // When a rewarded video finishes, the gift is shown the same way as for a buyer of all
        // items.
        m_RVControl.onRvPlayed = ShowGift;
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Hides the bubble, stops the stored coroutine if there is one and returns the RV control to
    /// its released state. HomeControlPlay.ShowHand also calls this.
    /// </summary>
    public void Stop()
    {
        HideSprite();
        if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
        }
        m_RVControl.SetReleasedState();
    }

    public void Show()
    {
        Stop();
        HideSprite();

        SetPromptScene();
    }

    private int m_RandomCount;
    private GameSceneID m_SeclectedSceneID;
    private GameItemID m_RandomItemID;

    private CCGuideManager m_guide;
    private void SetPromptScene()
    {
        m_PromtType = GetRandomType();
        if (m_PromtType == HomePromptType.PlayItem)
        {
            m_RandomItemID = m_HomeControlPlay.GetNextItem();
            m_SeclectedSceneID = m_HomeControlPlay.GetSceneID(m_RandomItemID);
            // GetSceneID returns only Feed, HomePlay or Singroom, the same three keys this
            // dictionary holds, so the lookup finds an object.
            mCurShowObj = m_DictScene[m_SeclectedSceneID];
        }
        else
        {
            mCurShowObj = m_GiftIcon;
            m_RVControl.Init();
        }
        mCurShowObj.SetActive(true);
        m_PromptBubble.SetActive(true);

        // Until a tap records the flag, each prompt shows a touch hint at the shown object.
        if (!m_record.GetBool("UB_HomePromptGuide"))
        {
            m_guide = CCGuideManager.Create(mCurShowObj.transform);
            m_guide.ShowTouch(mCurShowObj.transform.position);
        }
    }

    private GameSceneID GetRandomScene()
    {
        int index = UnityEngine.Random.Range(0, m_DictScene.Count);

        int i = 0;
        foreach (KeyValuePair<GameSceneID, GameObject> item in m_DictScene)
        {
            if (i == index)
            {
                return item.Key;
            }
            i++;
        }
        return GameSceneID.HomePlay;
    }

    public void SetFollowTarget(Transform target)
    {
        m_FollowTarget = target;
    }

    protected void OnItemClick(CCButton button)
    {
        if (m_PromtType == HomePromptType.PlayItem)
        {
            // The item must be set before ShowHand, which opens the hand with the drag button
            // already showing that item.
            m_HomeControlPlay.SetPlayItem(m_RandomItemID);
            m_HomeControlPlay.ShowHand();
        }
        else
        {
            if (storeData.IsPurchased(GameProductID.AllItems))
            {
                HomeGiftEffect.ShowGift();//unlocked gift
            }
            else
            {
                if (m_RVControl.IsRvReady)
                {
                    m_RVControl.ShowRV();
                }
                else
                {
                    m_MainControl.ShowPopup("Panel_MiniStore", IModalMaskType.Masked);
                    MiniStoreManager.MiniStoreType = mStoreType.ItemMini;
                }
            }
        }
        // Clears the bubble after any tap, and stops the camera's automatic motion so the view
        // stays put.
        Stop();

        var mHC = FindObjectOfType<HomeControlCamera>();
        if (mHC != null)
        {
            mHC.StopAutoMove();
        }

        // This is the same flag checked in SetPromptScene, and m_guide is the guide created there.
        if (!m_record.GetBool("UB_HomePromptGuide"))
        {
            m_guide.Hide();
            m_record.SetData("UB_HomePromptGuide", true);
        }
    }

    IEnumerator StartPrompt()
    {
        while (true)
        {
            yield return new WaitForSeconds(2f);
            SetPromptScene();
            yield return new WaitForSeconds(8f);
            HideSprite();

            m_RVControl.SetReleasedState();
        }
    }

    private void Update()
    {
        if (m_FollowTarget == null)
        {
            return;
        }
        // Converts the target's scene position to a UI position every frame, so the bubble tracks
        // a moving target.
        Vector3 pos = CCTool.GetSceneToUIWorldPos(m_FollowTarget.position);
        m_PromptBubble.transform.position = pos;
        CCPosition.AddLocal(m_PromptBubble.transform, m_PromptOffset);
    }

    private void HideSprite()
    {
        // mCurShowObj is null before the first prompt, so at that point only the bubble is hidden.
        if (mCurShowObj != null)
        {
            mCurShowObj.SetActive(false);
        }
        m_PromptBubble.SetActive(false);
    }

    private HomePromptType GetRandomType()
    {
        m_RandomCount++;
        // Calls one, two and three return PlayItem. The fourth returns RVGift and resets the
        // counter to 0, so the cycle repeats.
        if (m_RandomCount % 4 == 0)
        {
            m_RandomCount = 0;
            return HomePromptType.RVGift;
        }
        return HomePromptType.PlayItem;
    }

    public void ShowGift()
    {
        HomeGiftEffect.ShowGift();
    }

}
