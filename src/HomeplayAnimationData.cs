/*
 * Supplies the home-play character's animations. Idle requests return random basic standby clips,
 * with a random pose clip before every two or three of them. A touched body part maps to a touch
 * or hit clip.
 */
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;
using System.Collections.Generic;

public class HomeplayAnimationData : ISceneAnimationData
{
		private List<CCAnimationData> m_basicData;
		private List<CCAnimationData> m_PoseData;

		private int random_count;

		public HomeplayAnimationData ()
		{
				Init ();
		}

		private void Init ()
		{
				GameData gameData = GameData.Instance;
				
				m_basicData = new List<CCAnimationData> () {
						gameData.CA_Basic_Standby_01,
						gameData.CA_Basic_Standby_02,
				};
				
				m_PoseData = new List<CCAnimationData> ()
				{
						gameData.CA_Homeplay_Pose_01,
						gameData.CA_Homeplay_Pose_02,				
				};

		}


		public  CCAnimationData GetNextAnimData ()
		{

				// random_count starts at 0, so the first call returns a pose. Random.Range(2, 4)
				// on ints yields 2 or 3, so 2 or 3 standby clips follow each pose before the next
				// one.
				if (random_count <= 0) {
						random_count = Random.Range (2, 4);

						int PoseIndex = Random.Range (0, this.m_PoseData.Count);
						return m_PoseData [PoseIndex];

				} else {
						random_count -= 1;

						int index = Random.Range (0, this.m_basicData.Count);
						return m_basicData [index];
				}


		}

		public  CCAnimationData GetTouchData (CharacterPart part)
		{
				GameData gameData = GameData.Instance;

				switch (part) {
				case CharacterPart.Body:
						return gameData.CA_Touch;
				case CharacterPart.Head:
						return gameData.CA_Hit_Head;
				case CharacterPart.Left_Foot:
						return gameData.CA_Hit_Foot_L;
				case CharacterPart.Right_Foot:
						return gameData.CA_Hit_Foot_R;
				}
				// Any part not listed above gets no animation.
				return null;
				
		}
}
