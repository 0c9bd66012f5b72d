/*
 * Serves the pose animations from GameData in shuffled rounds of five. GetNextAnimData takes the
 * head of the current round and records it as the last animation. When the round is empty,
 * RandomList builds a new one. Touch requests always get the same touch animation, whatever part
 * is given.
 */
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

public class CSAnimationData : ISceneAnimationData {

    private List<CCAnimationData> m_RandomData = new List<CCAnimationData>();
    private List<CCAnimationData> m_PoseData;
    private CCAnimationData m_LastAnimation;

    public CSAnimationData()
    {
        Init();
    }

    private void Init()
    {
        var gameData = GameData.Instance;

        m_PoseData = new List<CCAnimationData>() { gameData.CA_Basic_Pose_01, gameData.CA_Basic_Pose_02, gameData.CA_Basic_Pose_03, gameData.CA_Basic_Pose_04, gameData.CA_CS_Pose};
    }

    public CCAnimationData GetNextAnimData()
    {
        if (m_RandomData.Count == 0)
        {
            RandomList();
        }

        var tmp = m_RandomData[0];
        m_LastAnimation = tmp;
        m_RandomData.Remove(tmp);

        return tmp;
    }

    public CCAnimationData GetTouchData(CharacterPart part)
    {
        return GameData.Instance.CA_Touch;
    }

    /// <summary>
    /// The last pose is left out of the shuffle and put back later, so every pose still appears
    /// once per round.
    /// </summary>
    private void RandomList()
    {
        List<CCAnimationData> tmpList = new List<CCAnimationData>(m_PoseData.ToArray());
        if (m_LastAnimation != null)
        {
            tmpList.Remove(m_LastAnimation);
        }
        m_RandomData.Clear();
        for (int i = 0, j = tmpList.Count; i < j; i++)
        {
            var tmp = tmpList.GetRandomItem();

            m_RandomData.Add(tmp);
            tmpList.Remove(tmp);
        }
        if (m_LastAnimation != null)
        {
            // The integer Random.Range excludes 4, so index is 1, 2 or 3, never 0. The last-played
            // pose therefore never starts the next round. With four poses shuffled in, index 3 is
            // still in range.
            int index = Random.Range(1, 4);
            m_RandomData.Insert(index, m_LastAnimation);
        }
    }

}
