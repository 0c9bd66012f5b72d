/*
 * Drives the home scene's play mode, in which a hand panel slides in holding one item for the
 * player to drag onto the main character. ShowHand enters the mode: it hides the bar, lowers the
 * process bar and moves the camera closer. It then walks the character to the camera's x and
 * slides the hand in, and buttons respond only after that. HideHand reverses each step and returns
 * the camera to the position ShowHand saved, so the two are meant to be called as a pair. It also
 * keeps a shuffled queue of the five playable items and maps each item to its scene, for the
 * prompt that picks what to offer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.command.impl;
using TabTale;
using TabTale.Zenmenia;
using TabTale.Publishing;
using Component = UnityEngine.Component;
public class HomeControlPlay : GameView
{
    private HomeControlCharacter m_HomeCharacterControl;
    private HomeControlBar m_BarChontrol;

    private GameProcessBarManager m_ProcessBar;

    [SerializeField]
    private GameObject m_HandRoot;

    private HomePrompt m_prompt;

    private PlayStatus m_status;
    /// <summary>
    /// Static flag other code can read. It turns true as soon as ShowHand runs, but false only once
    /// the hand has fully slid back out in RemovePlayState.
    /// </summary>
    public static bool InPlay = false;

    private enum PlayStatus
    {
        Ready,
        Play
    }

    /// <summary>
    /// Camera target in play mode. ShowHand overwrites its x with the camera's current x, so only y
    /// and z come from here.
    /// </summary>
    private Vector3 CameraNearPos = new Vector3(0, 0.94f, 6.27f);
    /// <summary>
    /// Camera position saved by ShowHand and returned to by HideHand.
    /// </summary>
    private Vector3 CameraPos;

    [Inject]
    public GameMainController m_MainControl { get; set; }

    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }
    private HomePromptDragButton m_DragButton;

    protected override void Awake()
    {
        base.Awake();
        InitSortItem();

    }
    protected override void Start()
    {
        base.Start();
        m_HomeCharacterControl = FindObjectOfType<HomeControlCharacter>();
        m_BarChontrol = FindObjectOfType<HomeControlBar>();
        m_ProcessBar = FindObjectOfType<GameProcessBarManager>();
        // Parks the process bar at y 100. ShowHand slides it to -70 and HideHand slides it back to
        // 100.
        m_ProcessBar.transform.localPosition = new Vector3(0, 100, 0);
        var buttons = GetComponentsInChildren<CCButton>();
        foreach (var button in buttons)
        {
            // Every child CCButton routes through OnButtonClick, which ignores clicks until the
            // hand is fully in.
            button.onClick = OnButtonClick;
        }
        m_DragButton = GetComponentInChildren<HomePromptDragButton>();
        // The hand starts hidden at x -250, the same spot MoveBackHand returns it to.
        m_HandRoot.transform.localPosition = new Vector3(-250, 0, 0);
        m_HandRoot.SetActive(false);
    }

    public void ShowHand()
    {
        InPlay = true;
        StartCoroutine(m_BarChontrol.Hide());
        StartCoroutine(InitPlayState());
        CCAction.MoveLocalY(m_ProcessBar.gameObject, -70, 0.3f, LeanTweenType.linear);

        CameraPos = Camera.main.transform.position;
        CameraNearPos.x = Camera.main.transform.position.x;
        CCAction.Move(Camera.main.gameObject, CameraNearPos, 0.3f, LeanTweenType.linear);

        if (m_prompt == null)
        {
            m_prompt = FindObjectOfType<HomePrompt>();
        }
        m_prompt.Stop();
    }

    IEnumerator InitPlayState()
    {
        // Only horizontal distance matters. A character within 0.2 units of the camera's x skips
        // the walk; an offset of 0.15, for example, goes straight to showing the hand.
        float offset = m_CharacterManager.MainCharacter.transform.position.x - Camera.main.transform.position.x;
        if (Mathf.Abs(offset) > 0.2f)
        {
            m_HomeCharacterControl.StopMove();
            m_HomeCharacterControl.MoveTo(Camera.main.transform.position.x);

            // Polls each frame until the walk is reported done, so the hand never appears while
            // the character is still moving.
            while (m_HomeCharacterControl.InMove)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        m_HandRoot.SetActive(true);
        CCAction.MoveLocalX(m_HandRoot, 0, 0.3f, LeanTweenType.linear);

        // Waits out the 0.3 s slide before switching to Play, so buttons stay ignored during the
        // animation.
        yield return new WaitForSeconds(0.3f);

        m_status = PlayStatus.Play;
    }

    public void HideHand()
    {
        // Set at once, so buttons stop responding before the hand has finished leaving.
        m_status = PlayStatus.Ready;
        StartCoroutine(m_BarChontrol.Show());
        StartCoroutine(RemovePlayState());
        CCAction.Move(Camera.main.gameObject, CameraPos, 0.3f, LeanTweenType.linear);
        CCAction.MoveLocalY(m_ProcessBar.gameObject, 100, 0.3f, LeanTweenType.linear);
    }

    public IEnumerator RemovePlayState()
    {
        // Touch stays off for the 0.3 s slide-out and is re-enabled only after InPlay is cleared.
        m_MainControl.SetTouchEnable(false);

        yield return StartCoroutine(MoveBackHand());
        m_HandRoot.SetActive(false);

        InPlay = false;
        m_MainControl.SetTouchEnable(true);
    }

    public IEnumerator MoveBackHand()
    {
        CCAction.MoveLocalX(m_HandRoot, -250, 0.3f, LeanTweenType.linear);
        yield return new WaitForSeconds(0.3f);
    }

    private void OnButtonClick(CCButton button)
    {
        if (m_status != PlayStatus.Play)
        {
            return;
        }
        // A click that lands while the item is being dragged is ignored.
        if (m_DragButton.InDragMove)
        {
            return;
        }

        GameButtonID id = button.ButtonID;
        switch (id)
        {
            case GameButtonID.Popup_Close:
                HideHand();
                break;
        }
    }

    public void SetPlayItem(GameItemID itemID)
    {
        m_DragButton.SetItemID(itemID);
    }

    private Dictionary<GameSceneID, List<GameItemID>> m_SceneItemDict;

    private List<GameItemID> m_SortItemArray;

    private void InitSortItem()
    {
        //feed,playroom,singroom
        m_SceneItemDict = new Dictionary<GameSceneID, List<GameItemID>>();

        m_SceneItemDict.Add(GameSceneID.Feed, new List<GameItemID>() { GameItemID.Feed_003, GameItemID.Feed_006 });
        m_SceneItemDict.Add(GameSceneID.HomePlay, new List<GameItemID>() { GameItemID.Homeplay_Baozhi, GameItemID.Homeplay_Xiezi });
        m_SceneItemDict.Add(GameSceneID.Singroom, new List<GameItemID>() { GameItemID.Homeplay_Shouyinji });

        m_SortItemArray = new List<GameItemID>() { GameItemID.Feed_003, GameItemID.Feed_006, GameItemID.Homeplay_Baozhi, GameItemID.Homeplay_Xiezi, GameItemID.Homeplay_Shouyinji };
    }

    private void SortItemArray()
    {
        // Draws one random remaining item at a time into a new list until none are left. The
        // integer form of Random.Range excludes its upper bound, so index always points at an
        // existing entry.
        List<GameItemID> tempArray = new List<GameItemID>(m_SortItemArray.ToArray());
        List<GameItemID> sortArray = new List<GameItemID>();

        while (true)
        {
            if (tempArray.Count == 0)
            {
                break;
            }
            int index = UnityEngine.Random.Range(0, tempArray.Count);
            sortArray.Add(tempArray[index]);
            tempArray.RemoveAt(index);
        }
        m_SortItemArray = new List<GameItemID>(sortArray.ToArray());
    }

    public GameSceneID GetSceneID(GameItemID item)
    {
        // Returns the first scene whose list holds the item. An item in no list falls back to
        // Feed.
        foreach (var sceneItem in m_SceneItemDict)
        {
            if (sceneItem.Value.Contains(item))
            {
                return sceneItem.Key;
            }
        }
        return GameSceneID.Feed;
    }

    /// <summary>
    /// -1 means no shuffle has happened yet, so GetNextItem shuffles on first use.
    /// </summary>
    private int m_Index = -1;

    public GameItemID GetNextItem()
    {
        // Walks the shuffled list and reshuffles once it is used up. With five items, calls one to
        // five return one full shuffled pass and the sixth call starts a new pass at index 0.
        if (m_Index == -1 || m_Index >= m_SortItemArray.Count)
        {
            SortItemArray();
            m_Index = 0;
        }
        GameItemID itemID = m_SortItemArray[m_Index];
        m_Index++;
        return itemID;
    }
}
