/*
 * Supplies pose animations: the constructor builds five one-shot clips, pose01 to pose05. Each
 * GetNextAnimData call returns a random one, and GetTouchData returns null, so touches get no
 * reaction.
 */
using UnityEngine;
using System.Collections.Generic;


public class AIPlayerAnimData : ISceneAnimationData 
{
	private List<CCAnimationData> m_basicData;
	public AIPlayerAnimData()
	{
		Init ();
	}
	
	private void Init()
	{
		m_basicData = new List<CCAnimationData>
			{
				new CCAnimationData("pose01", string.Empty, WrapMode.Once),
				new CCAnimationData("pose02", string.Empty, WrapMode.Once),
				new CCAnimationData("pose03", string.Empty, WrapMode.Once),
				new CCAnimationData("pose04", string.Empty, WrapMode.Once),
				new CCAnimationData("pose05", string.Empty, WrapMode.Once)
			};
	}
	
	int random_count = 0;

	#region ISceneAnimationData implementation
	public CCAnimationData GetNextAnimData ()
	{
		// The upper bound is exclusive, so any of the five can come, including the pose just
		// played.
		return m_basicData [Random.Range (0, m_basicData.Count)];
	}
	
	public CCAnimationData GetTouchData(CharacterPart part)
	{
		return null;
	}
	#endregion

}
