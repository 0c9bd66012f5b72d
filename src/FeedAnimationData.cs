/*
 * Supplies the feed scene's character animations: a random standby sequence that places the pose
 * clip between basic clips, and one touch reaction used for every body part.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TabTale.Zenmenia;


public class FeedAnimationData : ISceneAnimationData
{
	GameData data;
	List<CCAnimationData> m_basicData ;
	List<CCAnimationData> m_PoseData ;

	int random_count;


	public FeedAnimationData ()
	{
		Init();
	}
	private void Init ()
	{
		data = GameData.Instance;
		m_basicData = new List<CCAnimationData> { data.CA_Feed_Standby };
		m_PoseData = new List<CCAnimationData> { data.CA_Feed_Standby_02 };
		

	}


	// 執行 standby animations
	public CCAnimationData GetNextAnimData ()
	{
		// random_count starts at 0, so the first call returns a pose and sets the count to 1 or 2.
		// With 2, the next two calls return basic clips and the third returns another pose.
		if (random_count <= 0)
		{
			random_count = UnityEngine.Random.Range(1, 3);
			int r1 = UnityEngine.Random.Range(0, m_PoseData.Count);
			return m_PoseData[r1];
		}

		random_count--;

		int r2 = UnityEngine.Random.Range(0, m_basicData.Count);
		return m_basicData[r2]; //待機第1段
	}
	

	// 被touch後的動作
	public CCAnimationData GetTouchData (CharacterPart part)
	{
		return data.CA_Feed_Touch;
	}


}
