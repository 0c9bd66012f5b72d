/*
 * Builds one hidden guide character for each of the four character IDs except the current one, and
 * parents each to the main camera. Every 30 seconds it shows one of them at random. Start must
 * call InitCharacter before StartGuide, because the coroutine reads m_IDList and m_CharacterDict.
 * Touch passes taps to the guide shown most recently, and StopGuide ends the loop and hides every
 * guide object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale;

public class HomeControlGuide : GameView {

    /// <summary>
    /// IDs left after the current character is removed; if the current ID is one of the four, three
    /// remain.
    /// </summary>
    private List<GameCharacterID> m_IDList;
    private Dictionary<GameCharacterID, HomeSelectGuide> m_CharacterDict;
    private HomeSelectGuide m_CurSelectGuide;
    private Coroutine m_guide;

    public HomeControlGuide()
    { }
    protected override void Start()
    {
        base.Start();
        InitCharacter(); 
        StartGuide();
    }
    void InitCharacter()
    {
        m_IDList = new List<GameCharacterID>() { GameCharacterID.Character_1, GameCharacterID.Character_2, GameCharacterID.Character_3, GameCharacterID.Character_4 };
        // List.Remove drops only the first match and does nothing if the ID is absent, so a
        // current ID outside these four leaves all four in the list.
        m_IDList.Remove(TabTale.Zenmenia.GameData.CurCharaterID);
       
        m_CharacterDict = new Dictionary<GameCharacterID, HomeSelectGuide>();
        foreach (GameCharacterID ID in m_IDList)
        {
            GameObject tmp = new GameObject(CCEnum.Get(ID, 0));           
            tmp.transform.parent = Camera.main.transform;
            tmp.name = ID.ToString();
            HomeSelectGuide guide=tmp.AddComponent<HomeSelectGuide>();
            guide.CreateCharacrter(ID); 
            m_CharacterDict.Add(ID, guide);
        }  
    }
    IEnumerator SelectGuide()
    {
        while (true)
        {
            float waitTime = 30f; ;
            yield return new WaitForSeconds(waitTime);
            // The integer overload of Random.Range excludes its max, so index runs from 0 to
            // Count-1.
            int index = UnityEngine.Random.Range(0,m_IDList.Count);
            GameCharacterID ID=m_IDList[index];
            m_CharacterDict[ID].Show() ;
            // This keeps pointing at the last shown guide even after it hides itself; that guide's
            // own EnableTouch flag then rejects taps.
            m_CurSelectGuide= m_CharacterDict[ID];
        }
    }
    public void StartGuide()
    {
        // Stops a second call from starting a parallel loop.
        if (m_guide != null)
            return;
       m_guide= StartCoroutine(SelectGuide());
    }
    public void StopGuide()
    {
        StopCoroutine(m_guide);
        m_guide = null;
        foreach(KeyValuePair<GameCharacterID, HomeSelectGuide> pair in m_CharacterDict)
        {
            pair.Value.gameObject.SetActive(false);
            
        }
    }
    /// <summary>
    /// Returns true only when the current guide accepted the tap.
    /// </summary>
    public bool Touch()
    {
        if (m_CurSelectGuide != null)
        {
            if (m_CurSelectGuide.Touch())
                return true;
        }
        return false;
    }
}
