/*
 * Supplies the clinic character's clips: a random standby clip for idle, and fixed clips for touch
 * and win.
 */
using System.Collections.Generic;
using TabTale.Zenmenia;
using UnityEngine;

public class ClinicAnimationData : ISceneAnimationData
{
    private List<CCAnimationData> m_basicData1;

    public ClinicAnimationData()
    {
        Init();
    }

    void Init()
    {

        m_basicData1 = new List<CCAnimationData>()
        {
            GameData.Instance.CA_Clinic_Standby01,
            GameData.Instance.CA_Clinic_Standby02,

        };
    }

    public CCAnimationData GetNextAnimData()
    {
        // Random.Range with ints excludes the upper bound, so n is 0 or 1 for the two standby
        // clips.
        int n = UnityEngine.Random.Range(0, m_basicData1.Count);
        return m_basicData1[n];
    }

    public CCAnimationData GetTouchData(CharacterPart part)
    {
        return GameData.Instance.CA_Clinic_Touch;
    }

    public CCAnimationData GetWinData()
    {
        return GameData.Instance.CA_Clinic_win;
    }

}
