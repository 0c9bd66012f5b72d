/*
 * Handles the buttons of the contest's final popup. Two of them leave for the map or dress scene
 * and log the entry, and any other button falls through to the base popup handling.
 */
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;

public class ContestFinalTipPopup : CCPopupView {
	
	protected override void OnButtonClick (CCButton button)
	{
		switch (button.ButtonID)
		{
		case GameButtonID.Contest_Final_backMap:
			GameMainController.EnterScene(GameSceneID.Map);
			AddEntryFlurry(GameSceneID.Map);
			break;
		case GameButtonID.Contest_Final_backDress:
			GameMainController.EnterScene(GameSceneID.Dress);
			AddEntryFlurry(GameSceneID.Dress);
			break;
		default :
			base.OnButtonClick(button);
			break;
		}
	}
	
	private void AddEntryFlurry(GameSceneID ID)
	{
		string scenename = CCFlurry.SceneName(ID);
		CCBehavior.SetSceneState("From_Other", scenename);
		// The state joins the scene name and a label derived from whether that scene is locked,
		// separated by an underscore.
		string state = string.Format("{0}_{1}", scenename, CCFlurry.GetSceneState(storeData.IsSceneLocked(ID)));
		CCFlurry.Count("Scene_Entry", new object[]{"From_Other", state, "Session_Number", CCBehavior.SessionNumber});
	}
}
