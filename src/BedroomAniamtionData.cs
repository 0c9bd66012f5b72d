/*
 * Picks the bedroom character's clips from GameData.Instance. It plays a pose clip, then two or
 * three standby clips, and repeats. Touching any part gets the hit clip.
 */
using UnityEngine;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;

public class BedroomAniamtionData : ISceneAnimationData
{
		private List<CCAnimationData> m_basicData;
		private List<CCAnimationData> m_PoseData;
		private int random_count;

		public BedroomAniamtionData ()
		{
				Init ();
		}

		private void Init ()
		{
				GameData gameData = GameData.Instance;
				m_basicData = new List<CCAnimationData> { gameData.CA_Bedroom_Standby01 };
				m_PoseData = new List<CCAnimationData> { gameData.CA_Bedroom_Standby02 };

		}



		public CCAnimationData GetNextAnimData ()
		{
				// random_count starts at zero, so the first call returns a pose. The integer
				// Range(2, 4) excludes 4, so the countdown is reset to 2 or 3.
				if (random_count <= 0) {
						random_count = UnityEngine.Random.Range (2, 4) ;
						int rID = UnityEngine.Random.Range (0, m_PoseData.Count);
						return m_PoseData [rID];
				}
	
				random_count--;
				int rID2 = UnityEngine.Random.Range (0, m_basicData.Count);
				return m_basicData [rID2];
		}

		public CCAnimationData GetTouchData (CharacterPart part)
		{
				return GameData.Instance.CA_Bedroom_Hit;

		}
}
