/*
 * Animation data for the ball game: every idle request returns the ball standby clip, and touches
 * return null.
 */
using TabTale;
using TabTale.Zenmenia;

public class HomePlayBallAnimationData : ISceneAnimationData
{
    public CCAnimationData GetNextAnimData()
    {
        return GameData.Instance.CA_Homeplay_Ball_Standby;
    }

    public CCAnimationData GetTouchData(CharacterPart part)
    {
        return null;
    }
}
