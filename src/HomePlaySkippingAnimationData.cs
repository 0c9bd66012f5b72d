/*
 * Animation data for the skipping game: every idle request returns the skipping standby clip, and
 * touches return null.
 */
using TabTale;
using TabTale.Zenmenia;

public class HomePlaySkippingAnimationData : ISceneAnimationData
{
    public CCAnimationData GetNextAnimData()
    {
        return GameData.Instance.CA_Homeplay_Skipping_Standby;
    }

    public CCAnimationData GetTouchData(CharacterPart part)
    {
        return null;
    }
}
