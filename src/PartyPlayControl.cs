/*
 * Runs the party scene's play panel: three bars that slide on and off screen, a photo button, and
 * item buttons for particle effects, a hat toggle and a doorbell sequence. Each item and photo
 * click also reports a name through AddPlayItemFlurry. Presence of a character is read from the
 * character buttons. The hat and bell reach the characters only by dispatching the hat and enable
 * signals. The panel replays its hide and show whenever the enable signal fires, except during the
 * bell. StartShow must run first, because its Init call fills m_buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using GameDataExtension;

public class PartyPlayControl : TabTale.GameView
{
    [Inject]
    public GameMainController m_MainControl { get; set; }

    [Inject]
    public PartyCharacterEnableSignal m_CharacterSignal { get; set; }

    [Inject]
    public PartyCharacterPlayHatSignal m_PlayHatSignal { get; set; }

    #region Field

    [SerializeField]
    private Transform m_Top;
    [SerializeField]
    private Transform m_Down;
    [SerializeField]
    private Transform m_Right;

    private PartyCharacterControl m_CharacterControl;

    private PartyCharacterButton[] m_buttons;

    /// <summary>
    /// True for the whole bell sequence. It blocks a second bell and stops this panel reacting to
    /// the enable signals the bell sends.
    /// </summary>
    private bool InPlayBell = false;

    /// <summary>
    /// Shared by all characters; each hat click flips it and sends the new value to every present
    /// character.
    /// </summary>
    private bool isPlayingHat = false;

    /// <summary>
    /// Starts as an empty handler so it can be invoked with no subscribers. It receives true when
    /// the bell starts and false when it ends.
    /// </summary>
    public System.Action<bool> OnPlayBell = (bool status) => { };

    #endregion

    #region Private methods

    protected override void AddListeners()
    {
        base.AddListeners();

        m_CharacterSignal.AddListener(UpdateCharacter);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();

        m_CharacterSignal.RemoveListener(UpdateCharacter);
    }


    void Init()
    {
        m_CharacterControl = FindObjectOfType<PartyCharacterControl>();
        CCButton[] buttons = GetComponentsInChildren<CCButton>();
        foreach (CCButton button in buttons)
        {
            button.onClick = OnButtonClick;
        }

        CCItemButton[] items = GetComponentsInChildren<CCItemButton>();
        foreach (CCItemButton item in items)
        {
            item.onItemClick = OnItemClick;
        }

        m_buttons = GetComponentsInChildren<PartyCharacterButton>();
        foreach (PartyCharacterButton item in m_buttons)
        {
            if (item.CharacterID == GameCharacterID.Character_1) continue;
            item.SetSelected();
        }
    }

    /// <summary>
    /// Reads the matching button's Selected state, not the character itself, and returns false when
    /// no button has the ID.
    /// </summary>
    public bool IsCharacterInScene(GameCharacterID ID)
    {
        foreach (PartyCharacterButton item in m_buttons)
        {
            if (item.CharacterID == ID)
            {
                return item.Selected;
            }
        }
        return false;
    }

    #endregion

    #region Button Click
    private void OnButtonClick(CCButton button)
    {
        switch (button.ButtonID)
        {
            case GameButtonID.Party_PhotoShot:
            {
                m_MainControl.ShowPopup("party_photo_shot", IModalMaskType.Masked);
                PartySceneManager.Instance.AddPlayItemFlurry("Photo");
                break;
            }
        }
    }

    private void OnItemClick(GameItemID ID)
    {
        switch (ID)
        {
            case GameItemID.Party_Caidai:
            {
                PlayCaidai();
                PartySceneManager.Instance.AddPlayItemFlurry("DrapRibbon");
                break;
            }
            case GameItemID.Party_Bubble:
            {
                PlayBubble();
                PartySceneManager.Instance.AddPlayItemFlurry("Bubble");
                break;
            }
            case GameItemID.Party_Hat:
            {
                PlayHat();
                PartySceneManager.Instance.AddPlayItemFlurry("Hat");
                break;
            }
            case GameItemID.Party_Bell:
            {
                StartCoroutine(PlayBell());
                PartySceneManager.Instance.AddPlayItemFlurry("DoorBell");
                break;
            }
            case GameItemID.Party_Fangk:
            {
                PlayFangk();
                PartySceneManager.Instance.AddPlayItemFlurry("PiecePaper");
                break;
            }
            case GameItemID.Party_Star:
            {
                PlayStar();
                PartySceneManager.Instance.AddPlayItemFlurry("Star");
                break;
            }
        }
    }

    void UpdateCharacter(GameCharacterID ID, bool enable)
    {
        // The bell dispatches this signal for each character; without this check, each dispatch
        // would restart the hide and show.
        if (InPlayBell)
        {
            return;
        }
        StartCoroutine(UpdateShow());
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Starts the show.
    /// </summary>
    /// <returns>The show.</returns>
    public IEnumerator StartShow()
    {
        // Snaps the bars to the same off-screen offsets Hide uses, so they start hidden before
        // sliding in.
        CCPosition.SetLocal_Y(m_Top, 150);
        CCPosition.SetLocal_Y(m_Down, -200);
        CCPosition.SetLocal_X(m_Right, 150);

        yield return new WaitForSeconds(3.5f);
        gameObject.SetActive(true);
        Init();

        yield return StartCoroutine(Show());
    }

    IEnumerator UpdateShow()
    {
        float time = 0.5f;

		// Touch stays off from the start of the hide until the show ends: 0.5 + 3.5 + 0.5, about
		// 4.5 seconds.
		m_MainControl.SetTouchEnable(false);

        yield return StartCoroutine(Hide());
        yield return new WaitForSeconds(3.5f);
        yield return StartCoroutine(Show());

        m_MainControl.SetTouchEnable(true);
    }

    IEnumerator Hide()
    {
        float time = 0.5f;
        // Each tween runs 0.5 seconds and the coroutine waits that long, so a caller that yields
        // on it resumes when the bars are off screen.
        CCAction.MoveLocalY(m_Top.gameObject, 150, time, LeanTweenType.linear);
        CCAction.MoveLocalY(m_Down.gameObject, -200, time, LeanTweenType.linear);
        CCAction.MoveLocalX(m_Right.gameObject, 150, time, LeanTweenType.linear);
        yield return new WaitForSeconds(time);
    }

    IEnumerator Show()
    {
        float time = 0.5f;
        CCAction.MoveLocalY(m_Top.gameObject, 0, time, LeanTweenType.linear);
        CCAction.MoveLocalY(m_Down.gameObject, 0, time, LeanTweenType.linear);
        CCAction.MoveLocalX(m_Right.gameObject, 0, time, LeanTweenType.linear);
        yield return new WaitForSeconds(time);
    }

    IEnumerator PlayBell()
    {
        if (InPlayBell)
        {
            yield break;
        }
        // The sound plays even when no character is present and the sequence stops below.
        CCSound.Play("6.08");

        var tHasCharacterInScene = false;
        if (IsCharacterInScene(GameCharacterID.Character_1))
        { tHasCharacterInScene = true; }
        else if (IsCharacterInScene(GameCharacterID.Character_2))
        { tHasCharacterInScene = true; }
        else if (IsCharacterInScene(GameCharacterID.Character_3))
        { tHasCharacterInScene = true; }
        else if (IsCharacterInScene(GameCharacterID.Character_4))
        { tHasCharacterInScene = true; }
        else
        {
            tHasCharacterInScene = false;
        }

        if (!tHasCharacterInScene)
        {
            yield break;
        }

        InPlayBell = true;

        //隐藏右下角按钮

        OnPlayBell(true);

        yield return StartCoroutine(Hide());

        //人物离开
        PlayBellCharacter(GameCharacterID.Character_1, false);
        PlayBellCharacter(GameCharacterID.Character_2, false);
        PlayBellCharacter(GameCharacterID.Character_3, false);
        PlayBellCharacter(GameCharacterID.Character_4, false);

        // Present characters leave, come back after 3.5 seconds, and the panel returns 3.5 seconds
        // after that.
        yield return new WaitForSeconds(3.5f);

        //人物参会
        PlayBellCharacter(GameCharacterID.Character_1, true);
        PlayBellCharacter(GameCharacterID.Character_2, true);
        PlayBellCharacter(GameCharacterID.Character_3, true);
        PlayBellCharacter(GameCharacterID.Character_4, true);

        yield return new WaitForSeconds(3.5f);

        //显示右下角按钮
        yield return StartCoroutine(Show());

        OnPlayBell(false);

        InPlayBell = false;
    }

    void PlayBellCharacter(GameCharacterID ID, bool showEnable)
    {
        var hasCharacterInScene = IsCharacterInScene(ID);

        if (!hasCharacterInScene)
        { return; }

        // Character_4 neither leaves nor returns; on both calls it plays its own party clip
        // instead. Its control is found by searching the scene root, and the search stops at the
        // first match.
        if (ID == GameCharacterID.Character_4)
        {
            var tCCCharacterControlArray = GameMainController.SceneManagerRoot.transform.GetComponentsInChildren<CCCharacterControl>();
            foreach (CCCharacterControl _CCCharacterControl in tCCCharacterControlArray)
            {
                if (_CCCharacterControl.CharacterID == GameCharacterID.Character_4)
                {
                    _CCCharacterControl.Animation.PlayAnimation(m_MainControl.gameData.CA_Party_04);
                    break;
                }
            }
        }
        else
        {
			// PartyCharacterControl receives this and runs MoveOut or MoveIn.
			m_CharacterSignal.Dispatch(ID, showEnable);
        }


    }

    /// <summary>
	/// Plaies the hat.
	/// </summary>
    void PlayHat()
    {
        // Example: the first click sets true and puts hats on; the next sets false and restores
        // saved headdresses. The flag flips even with no character present.
        isPlayingHat = !isPlayingHat;
        PlayHatCharacter(GameCharacterID.Character_1, isPlayingHat);
        PlayHatCharacter(GameCharacterID.Character_2, isPlayingHat);
        PlayHatCharacter(GameCharacterID.Character_3, isPlayingHat);
        PlayHatCharacter(GameCharacterID.Character_4, isPlayingHat);
    }

    void PlayHatCharacter(GameCharacterID ID, bool pPlay)
    {
        if (!IsCharacterInScene(ID))
        {
            return;
        }
		m_PlayHatSignal.Dispatch(ID, pPlay);
	}

    /// <summary>
    /// Plaies the caidai.
    /// </summary>
    void PlayCaidai()
    {
		// Each effect plays its sound and loads a particle prefab under the main camera's parent.
		CCSound.Play(GameAudioType.Party_Caidai);

		CCLoad.LoadGameObject("CongratulationParticleParent", Camera.main.transform.parent, true);
    }

    void PlayBubble()
    {
		CCSound.Play(GameAudioType.Party_Bubble);
		CCLoad.LoadGameObject("Particle_bubble_01", Camera.main.transform.parent, true);
    }

    void PlayFangk()
    {
		CCSound.Play(GameAudioType.Party_Fangk);
		CCLoad.LoadGameObject("particle_suipian_01", Camera.main.transform.parent, true);
  	}

    void PlayStar()
    {
		CCSound.Play(GameAudioType.Party_Star);
		CCLoad.LoadGameObject("particle_xingxing_01", Camera.main.transform.parent, true);
    }
    #endregion
}
