/*
 * The stars one scene gives for a given star state: starValue holds one entry per completed
 * round, so the first entry is the reward of the first completion, the second of the next, and so
 * on. GameData.GetSceneStar keeps giving the last entry once they run out.
 */
using System.Collections.Generic;

namespace TabTale.Zenmenia
{
	public class SceneStarValue
	{
		public SceneStarState state;
		public List<int> starValue;

		public SceneStarValue(SceneStarState pState, int[] pStarValue)
		{
			state = pState;
			starValue = new List<int>(pStarValue);
		}
	}
}
