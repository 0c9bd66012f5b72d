/*
 * Supplies one character's idle clip sequence for the party scene: one or two standby clips picked
 * at random, then one of four dance clips, repeating. Touches on any part give the same head-hit
 * clip. All clips come from the GameData singleton when the object is built.
 */
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;
using GameDataExtension;

public class PartyAnimationData : ISceneAnimationData
{
    #region Field
    private List<CCAnimationData> m_basicData;
    private List<CCAnimationData> m_PoseData;

    private GameData m_Data;

    /// <summary>
    /// Standby clips left before the next dance. Unity's integer Random.Range(1, 3) gives 1 or 2.
    /// </summary>
    private int standby_Count;

    #endregion

    #region Public methods

    public PartyAnimationData()
    {
        Init();
    }

    void Init()
    {
        m_Data = GameData.Instance;
        m_basicData = new List<CCAnimationData>() { m_Data.CA_Basic_Standby_01,
                                                    m_Data.CA_Basic_Standby_02 };

        m_PoseData = new List<CCAnimationData>() { m_Data.CA_Party_Dance_01,
                                                   m_Data.CA_Party_Dance_02,
                                                   m_Data.CA_Party_Dance_03,
                                                   m_Data.CA_Party_Dance_04};

        standby_Count = Random.Range(1, 3);}

    public CCAnimationData GetNextAnimData()
    {
        // Example: with a count of 2, the calls give standby, standby, and then, at 0, a dance and
        // a fresh count.
        if (standby_Count <= 0)
        {
            standby_Count = Random.Range(1, 3);
            int pIndex = Random.Range(0, m_PoseData.Count);
            return m_PoseData[pIndex];
        }
        else
        {
            standby_Count--;
            int pIndex = Random.Range(0, m_basicData.Count);
            return m_basicData[pIndex];
        }
    }

    public CCAnimationData GetTouchData(CharacterPart part)
    {
        return m_Data.CA_Hit_Head;
    }
	#endregion
}
