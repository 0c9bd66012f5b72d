/*
 * Hands the cover character a random pose on each call and never repeats one until all six entries
 * have played. The entries are the cover animation and five basic poses taken from
 * GameData.Instance. GetTouchData returns null, so touches bring no reaction data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TabTale.Zenmenia;

public class GameCoverPageAnimation : ISceneAnimationData
{

    List<CCAnimationData> m_basicData;
    List<CCAnimationData> m_isPlayData;

    int random_count;

    public GameCoverPageAnimation()
    {
        Init();
    }

    void Init()
    {
        GameData data = GameData.Instance;
        m_isPlayData = new List<CCAnimationData>();
        m_basicData = new List<CCAnimationData>{ data.CA_CoverPage,
                                                 data.CA_Basic_Pose_01,
                                                 data.CA_Basic_Pose_02,
                                                 data.CA_Basic_Pose_03,
                                                 data.CA_Basic_Pose_04,
                                                 data.CA_Basic_Pose_05};
    }

    /// <summary>
    /// Once the played list is as long as the source list, it is emptied and a new cycle begins.
    /// The draw is then rerolled while it hits an entry already played, so six calls return each
    /// entry once.
    /// </summary>
    public CCAnimationData GetNextAnimData()
    {
        int randomIndex = UnityEngine.Random.Range(0, m_basicData.Count);
        if (m_isPlayData.Count == m_basicData.Count)
        {
            m_isPlayData.Clear();
        }
        while (m_isPlayData.Contains(m_basicData[randomIndex]))
        {
            randomIndex = UnityEngine.Random.Range(0, m_basicData.Count);
        }
        m_isPlayData.Add(m_basicData[randomIndex]);
        return m_basicData[randomIndex];
    }

    public CCAnimationData GetTouchData(CharacterPart part)
    {
        return null;
    }

}
