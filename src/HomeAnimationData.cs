/*
 * Picks the home character's clips from GameData.Instance, for the home, dress and photo scenes.
 * It plays a basic pose, then one or two basic standby clips, and repeats. Touches get the basic
 * hit clip of the touched part. The CA_Home_* clips (move, in, out, win) are played by the home
 * scene itself.
 */
using System.Collections.Generic;
using TabTale.Zenmenia;

public class HomeAnimationData : ISceneAnimationData
{
	private List<CCAnimationData> m_basicData;
	private List<CCAnimationData> m_PoseData;
	private int random_count;

	public HomeAnimationData()
	{
		Init();
	}

	private void Init()
	{
		GameData gameData = GameData.Instance;
		m_basicData = new List<CCAnimationData> { gameData.CA_Basic_Standby_01, gameData.CA_Basic_Standby_02 };
		m_PoseData = new List<CCAnimationData>
		{
			gameData.CA_Basic_Pose_01,
			gameData.CA_Basic_Pose_02,
			gameData.CA_Basic_Pose_03,
			gameData.CA_Basic_Pose_04,
			gameData.CA_Basic_Pose_05,
		};
	}

	public CCAnimationData GetNextAnimData()
	{
		// random_count starts at zero, so the first call returns a pose; Range(1, 3) gives 1 or 2.
		if (random_count <= 0)
		{
			random_count = UnityEngine.Random.Range(1, 3);
			return m_PoseData[UnityEngine.Random.Range(0, m_PoseData.Count)];
		}
		random_count--;
		return m_basicData[UnityEngine.Random.Range(0, m_basicData.Count)];
	}

	public CCAnimationData GetTouchData(CharacterPart part)
	{
		GameData gameData = GameData.Instance;
		switch (part)
		{
		case CharacterPart.Head:
			return gameData.CA_Hit_Head;
		case CharacterPart.Left_Foot:
			return gameData.CA_Hit_Foot_L;
		case CharacterPart.Right_Foot:
			return gameData.CA_Hit_Foot_R;
		default:
			return gameData.CA_Touch;
		}
	}
}
