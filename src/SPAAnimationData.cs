/*
 * Supplies the spa scene's character animations. It picks at random between two standby clips read
 * from GameData when constructed, and returns one fixed touch clip whatever part is touched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TabTale.Zenmenia;

public class SPAAnimationData : ISceneAnimationData
{
    private List<CCAnimationData> m_basicData;

    public SPAAnimationData()
    {
        this.Init();
    }
    private void Init()
    {
        GameData gameData = GameData.Instance;
        this.m_basicData = new List<CCAnimationData>(){
            gameData.CA_SPA_Standby01,
            gameData.CA_SPA_Standby02,
        };
    }

    #region ISceneAnimationData implementation

    public CCAnimationData GetNextAnimData()
    {
        // With int arguments Random.Range excludes the upper bound, so with two entries it returns
        // index 0 or 1.
        int random = UnityEngine.Random.Range(0, m_basicData.Count);
        return m_basicData[random];
    }

    public CCAnimationData GetTouchData(CharacterPart part)
    {
        return GameData.Instance.CA_SPA_Touch;
    }

    #endregion
}
