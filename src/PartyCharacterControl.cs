/*
 * Builds and stages the four party characters. Init creates all four up front, puts the first on
 * stage at once and parks the others off screen. After that, the enable signal starts MoveIn or
 * MoveOut coroutines, and the hat signal swaps a character's headdress. Two dictionaries share the
 * stage state: m_CurCharacter holds characters whose entrance has finished, and m_MoveCharacter
 * holds those playing an entrance or exit. Every add and remove path checks both, so a character
 * does not start a second transition while one runs. Init must run before either signal arrives,
 * since it creates these dictionaries.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;
using GameDataExtension;

public class PartyCharacterControl : TabTale.GameView
{
    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }

    [Inject]
    public PartyCharacterEnableSignal m_CharacterSignal { get; set; }

    [Inject]
    public PartyCharacterPlayHatSignal m_PlayHatSignal { get; set; }

    [Inject]
    public GameData m_GameData { get; set; }

    /// <summary>
    /// All four characters, created once in Init and reused; entering and leaving only move them
    /// and toggle them on and off.
    /// </summary>
    private Dictionary<GameCharacterID, CCCharacterControl> m_CharacterDict;
    /// <summary>
    /// A leaving character stays in here until its exit clip ends.
    /// </summary>
    private Dictionary<GameCharacterID, CCCharacterControl> m_CurCharacter;
    /// <summary>
    /// Acts as a lock: while a character is in here, no new entrance or exit starts for it.
    /// </summary>
    private Dictionary<GameCharacterID, CCCharacterControl> m_MoveCharacter;

    /// <summary>
    /// Each character's stage slot and its facing. These serve both as the entrance spot and as the
    /// hidden resting place.
    /// </summary>
    private Dictionary<GameCharacterID, Vector3> m_CharacterPos;
    private Dictionary<GameCharacterID, Vector3> m_CharacterAngle;

    private PartySceneManager m_SceneManager;

    /// <summary>
    /// Headdress worn before the first hat toggle, kept so it can be put back.
    /// </summary>
    private Dictionary<GameCharacterID, CCDressItemData> m_OriginHat;

    #region Lifecycle

    protected override void Start()
    {
        base.Start();

        // Needed by AddCharacterEnterFlurry.
        m_SceneManager = GetComponentInParent<PartySceneManager>();
    }

    #endregion

    #region Private Methods

    protected override void AddListeners()
    {
        base.AddListeners();

        m_CharacterSignal.AddListener(UpdateCharacter);
        m_PlayHatSignal.AddListener(PlayHat);
    }

    protected override void RemoveListeners()
    {
        m_CharacterSignal.RemoveListener(UpdateCharacter);
        m_PlayHatSignal.RemoveListener(PlayHat);

        base.RemoveListeners();
    }

    /// <summary>
    /// Creates the character.
    /// </summary>
    /// <returns>The character.</returns>
    /// <param name="ID">ID.</param>
    CCCharacterControl CreateCharacter(GameCharacterID ID)
    {
        var character = CCCharacterControl.CreateCharacter(ID, transform);
        // dress
        
        m_CharacterManager.SetDress(character, ID);

        // shadow follow
        character.Shadow.SetFollowRootTrans(character.Bone.MainBone.transform);
        // The shadow follows the main bone but not its vertical movement.
        character.Shadow.followY = false;

        // Each character gets its own PartyAnimationData, so the standby counters run
        // independently.
        var AnimData = new PartyAnimationData();
        character.Animation.SetAnimationData(AnimData);
        // Automatic clip switching stays off until MoveIn or InitDefaultCharacter turns it on.
        character.Animation.SetAutoSwithEnable(false);

        StartCoroutine(InitCharacterPos(character));

        return character;
    }

    /// <summary>
	/// Inits the character position.
	/// </summary>
	/// <returns>The character position.</returns>
	/// <param name="character">Character.</param>
	IEnumerator InitCharacterPos(CCCharacterControl character)
    {
        // Character_1 is placed by InitDefaultCharacter instead, so it skips the prepare clip and
        // parking.
        if (character.CharacterID == GameCharacterID.Character_1)
        {
            yield break;
        }
        CCAnimationData GoAni = m_GameData.CA_Party_Prepare_01;
        switch (character.CharacterID)
        {
            case GameCharacterID.Character_1:
                GoAni = m_GameData.CA_Party_Prepare_01;
                break;
            case GameCharacterID.Character_2:
                GoAni = m_GameData.CA_Party_Prepare_02;
                break;
            case GameCharacterID.Character_3:
                GoAni = m_GameData.CA_Party_Prepare_03;
                break;
            case GameCharacterID.Character_4:
                GoAni = m_GameData.CA_Party_Prepare_04;
                break;
        }
        // Parks the character far to the side while the prepare clip starts.
        character.transform.position = new Vector3(100, 0, 0);
        character.Animation.PlayAnimation(GoAni);
        // Init builds m_MoveCharacter and m_CurCharacter only after creating the characters. This
        // wait lets that finish before both are read below.
        yield return new WaitForSeconds(0.3f);
        // A character asked to enter during the wait is left alone instead of being hidden.
        if (m_MoveCharacter.ContainsKey(character.CharacterID) || m_CurCharacter.ContainsKey(character.CharacterID))
        {
            yield break;
        }
        // Otherwise it waits, hidden, on its own slot, so MoveIn only has to reactivate it.
        character.transform.position = m_CharacterPos[character.CharacterID];
        character.transform.localEulerAngles = m_CharacterAngle[character.CharacterID];
        character.SetActive(false);
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Init this instance.
    /// </summary>
	public void Init()
    {
        m_CharacterPos = new Dictionary<GameCharacterID, Vector3>();
        m_CharacterPos.Add(GameCharacterID.Character_1, new Vector3(0.3f, 0, 0.7f));
        m_CharacterPos.Add(GameCharacterID.Character_2, new Vector3(0.7f, 0, -0.06f));
        m_CharacterPos.Add(GameCharacterID.Character_3, new Vector3(-0.72f, 0, -0.374f));
        m_CharacterPos.Add(GameCharacterID.Character_4, new Vector3(-0.345f, 0, 0.551f));

        m_CharacterAngle = new Dictionary<GameCharacterID, Vector3>();
        m_CharacterAngle.Add(GameCharacterID.Character_1, new Vector3(0, -10, 0));
        m_CharacterAngle.Add(GameCharacterID.Character_2, new Vector3(0, -15, 0));
        m_CharacterAngle.Add(GameCharacterID.Character_3, new Vector3(0, 5, 0));
        m_CharacterAngle.Add(GameCharacterID.Character_4, new Vector3(0, 15, 0));

        m_CharacterDict = new Dictionary<GameCharacterID, CCCharacterControl>();

        CCCharacterControl character = CreateCharacter(GameCharacterID.Character_1);
        m_CharacterDict.Add(GameCharacterID.Character_1, character);

        character = CreateCharacter(GameCharacterID.Character_2);
        m_CharacterDict.Add(GameCharacterID.Character_2, character);

        character = CreateCharacter(GameCharacterID.Character_3);
        m_CharacterDict.Add(GameCharacterID.Character_3, character);

        character = CreateCharacter(GameCharacterID.Character_4);
        m_CharacterDict.Add(GameCharacterID.Character_4, character);

        // These must exist before InitDefaultCharacter adds Character_1 to m_CurCharacter.
        m_CurCharacter = new Dictionary<GameCharacterID, CCCharacterControl>();
        m_MoveCharacter = new Dictionary<GameCharacterID, CCCharacterControl>();

        InitDefaultCharacter(GameCharacterID.Character_1);
    }

    /// <summary>
    /// Play the specified ani.
    /// </summary>
    /// <param name="ani">Ani.</param>
    public void Play(CCAnimationData ani)
    {

    }

    /// <summary>
    /// Adds the character.
    /// </summary>
    /// <param name="ID">ID.</param>
    public void AddCharacter(GameCharacterID ID)
    {
        // Ignored when the character is already on stage (including while leaving) or still
        // entering.
        if (m_CurCharacter.ContainsKey(ID))
        {
            return;
        }
        if (m_MoveCharacter.ContainsKey(ID))
        {
            return;
        }

        StartCoroutine(MoveIn(ID));
    }

    /// <summary>
    /// Removes the character.
    /// </summary>
    /// <param name="ID">ID.</param>
    public void RemoveCharacter(GameCharacterID ID)
    {
        // Only a character that is on stage and not mid-transition is sent out. A leaving
        // character is in both dictionaries and stops at the second check.
        if (!m_CurCharacter.ContainsKey(ID))
        {
            return;
        }

        if (m_MoveCharacter.ContainsKey(ID))
        {
            return;
        }

        StartCoroutine(MoveOut(ID));
    }

    IEnumerator MoveIn(GameCharacterID ID)
    {
        // Checked again because UpdateCharacter starts this coroutine without AddCharacter's
        // guards.
        if (m_CurCharacter.ContainsKey(ID))
        {
            yield break;
        }

        if (m_MoveCharacter.ContainsKey(ID))
        {
            yield break;
        }

        CCCharacterControl character = m_CharacterDict[ID];
        // Registered as moving before anything visible happens, so a removal during the entrance
        // waits in MoveOut.
        m_MoveCharacter.Add(ID, character);
        character.transform.position = m_CharacterPos[ID];
        character.transform.localEulerAngles = m_CharacterAngle[ID];
        character.SetActive(true);

        character.Animation.SetAutoSwithEnable(true);
        CCAnimationData aniData = GetInAnimation(ID);
        // Blocks until the entrance clip ends, then plays a random greeting.
        yield return StartCoroutine(character.Animation.StartPlay(aniData));
        character.Animation.PlayAnimation(GetHello());
        // Moves the character from one dictionary to the other with no yield in between, so no
        // check ever finds it in neither.
        m_MoveCharacter.Remove(ID);
        m_CurCharacter.Add(ID, character);
    }

    IEnumerator MoveOut(GameCharacterID ID)
    {
        // If the character is still entering (moving but not yet on stage), this waits. An exit
        // requested mid-entrance then runs once the entrance ends.
        while (m_MoveCharacter.ContainsKey(ID) && !m_CurCharacter.ContainsKey(ID))
        {
            yield return null;
        }

        if (!m_CurCharacter.ContainsKey(ID))
        {
            yield break;
        }

        // Already leaving, because it is in both dictionaries, so the duplicate request is
        // dropped.
        if (m_MoveCharacter.ContainsKey(ID))
        {
            yield break;
        }

        CCCharacterControl character = m_CharacterDict[ID];
        // Stays in m_CurCharacter while leaving; that is how the other checks tell an exit from an
        // entrance.
        m_MoveCharacter.Add(ID, character);
        character.Animation.SetAutoSwithEnable(false);
        CCAnimationData aniData = GetOutAnimation(ID);
        yield return StartCoroutine(character.Animation.StartPlay(aniData));
        m_MoveCharacter.Remove(ID);
        character.SetActive(false);
        m_CurCharacter.Remove(ID);
    }

    public void UpdateCharacter(GameCharacterID ID, bool enable)
    {
        if (enable)
        {
            // Reports an entrance only for a character that is neither on stage nor moving.
            if (!m_CurCharacter.ContainsKey(ID) && !m_MoveCharacter.ContainsKey(ID))
                AddCharacterEnterFlurry();
            StartCoroutine(MoveIn(ID));
        }
        else
        {
            StartCoroutine(MoveOut(ID));
        }
    }

    private void PlayHat(GameCharacterID ID, bool enable)
    {
        if (m_OriginHat == null)
        {
            m_OriginHat = new Dictionary<GameCharacterID, CCDressItemData>();
        }

        CCCharacterControl Character = m_CharacterDict[ID];

        CCDressItemData Dress = Character.Dress.GetDressItem(DressType.Headdress);

        // The current headdress is saved once per character, and only when its index is 12 or
        // lower. Later calls never replace a saved entry.
        if (Dress.m_DressType == DressType.Headdress && Dress.m_index <= 12)
        { 
            if (!m_OriginHat.ContainsKey(ID))
            {
                m_OriginHat.Add(ID, Dress);
            }
        }

        if (enable)
        {
            // The party hat index is 12 plus the numeric value of the ID, with colour index 1.
            Character.Dress.AddDress(DressType.Headdress, 12 + (int)ID, 1);
        }
        else
        {
            // Restores the saved headdress with its colour, or removes the headdress when nothing
            // was saved.
            if (m_OriginHat.ContainsKey(ID))
            {
                Dress = m_OriginHat[ID];
                Character.Dress.AddDress(DressType.Headdress, Dress.m_index, Dress.m_ColorIndex);
            }
            else
            {
                Character.Dress.RemoveDress(DressType.Headdress);
            }
        }
    }

    /// <summary>
    /// Any ID outside the four gets the first entrance clip; GetOutAnimation falls back the same
    /// way.
    /// </summary>
    CCAnimationData GetInAnimation(GameCharacterID ID)
    {
        switch (ID)
        {
            case GameCharacterID.Character_1:
                return m_GameData.CA_Party_In_01;
            case GameCharacterID.Character_2:
                return m_GameData.CA_Party_In_02;
            case GameCharacterID.Character_3:
                return m_GameData.CA_Party_In_03;
            case GameCharacterID.Character_4:
                return m_GameData.CA_Party_In_04;
            default:
                break;
        }
        return m_GameData.CA_Party_In_01;
    }

    CCAnimationData GetOutAnimation(GameCharacterID ID)
    {
        switch (ID)
        {
            case GameCharacterID.Character_1:
                return m_GameData.CA_Party_Out_01;
            case GameCharacterID.Character_2:
                return m_GameData.CA_Party_Out_02;
            case GameCharacterID.Character_3:
                return m_GameData.CA_Party_Out_03;
            case GameCharacterID.Character_4:
                return m_GameData.CA_Party_Out_04;
            default:
                break;
        }
        return m_GameData.CA_Party_Out_01;
    }

    CCAnimationData GetHello()
    {
        return CCTool.RandomBool ? m_GameData.CA_Party_Dazhaohu_01 : m_GameData.CA_Party_Dazhaohu_02;
    }

    /// <summary>
    /// Puts a character straight onto its slot and into m_CurCharacter with only a greeting: no
    /// entrance clip and no pass through m_MoveCharacter.
    /// </summary>
    void InitDefaultCharacter(GameCharacterID pID)
    {
        var ID = pID;
        var Character = m_CharacterDict[ID];
        Character.Animation.SetAutoSwithEnable(true);
        Character.Animation.PlayAnimation(GetHello());
        Character.transform.position = m_CharacterPos[Character.CharacterID];
        Character.transform.localEulerAngles = m_CharacterAngle[Character.CharacterID];
        m_CurCharacter.Add(ID, Character);
    }

    public void AddCharacterEnterFlurry()
    {
        // Counts the arriving character too, so with two characters on stage the scene manager
        // receives 3. Characters still entering are not counted.
        var pNum = m_CurCharacter.Count + 1;
        this.m_SceneManager.AddCharacterEnterFlurry(pNum);
    }

    #endregion
}
