/*
 * Answers every animation request, whether next or touch on any part, with the single stand-by
 * clip set by SetStanbyData.
 */
using UnityEngine;
using TabTale;

public class CCScenePlayerData:ISceneAnimationData
{	
	public CharacterAniStatus mStatus;
	public   CCAnimationData Basic_StandBy;
	public CCAnimationData GetNextAnimData()
	{	
		return Basic_StandBy;
	}
	public CCAnimationData GetTouchData(CharacterPart part)
	{	return Basic_StandBy;
	}
	public void SetStanbyData(CCAnimationData pStandbyNormal)
	{
		Basic_StandBy = pStandbyNormal;
	}
}
