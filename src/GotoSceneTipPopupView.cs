/*
 * Chooses a destination scene and its localized prompt from the current scene when the popup
 * starts, then on confirm enters that scene, logs an analytics entry and closes. The sceneID
 * stored in Start is what the confirm button later uses for both entering and logging. From any
 * scene other than Feed, Map or Race, no text or sceneID is set here.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale.Zenmenia;

public class GotoSceneTipPopupView : CCPopupView 
{
	private const string KichenGoRace = "txt_goRace";
	private const string MapGoKichen = "txt_race_goKichen";
	private const string RaceGoClinic = "txt_race_goClinic";
	private const string RaceGoSpa = "txt_race_goSpa";
	private const string RaceGoBedroom = "txt_race_goBedroom";
	private const string RaceGoKichen = "txt_click_race_goKichen";

	[SerializeField]
	private Text GoSceneText;
	/// <summary>
	/// Set only in Start and read by the confirm handler.
	/// </summary>
	private GameSceneID sceneID;
	
	protected override void Start()
	{
		base.Start();

		if (GameData.Instance.CurSceneID == GameSceneID.Feed) {
			GoSceneText.text = GameLocalization.Get (KichenGoRace);
			sceneID = GameSceneID.Race;
		} else if (GameData.Instance.CurSceneID == GameSceneID.Map) {
			GoSceneText.text = GameLocalization.Get (MapGoKichen);
			sceneID = GameSceneID.Feed;
		} else if (GameData.Instance.CurSceneID == GameSceneID.Race) {
			// The int upper bound is exclusive, so num is 0 to 3 and each of the four destinations
			// is equally likely.
			int num = UnityEngine.Random.Range (0, 4);
			switch (num) {
			case 0:
				GoSceneText.text = GameLocalization.Get (RaceGoClinic);
				sceneID = GameSceneID.Clinic;
				break;
			case 1:
				GoSceneText.text = GameLocalization.Get (RaceGoSpa);
				sceneID = GameSceneID.Spa;
				break;
			case 2:
				GoSceneText.text = GameLocalization.Get (RaceGoBedroom);
				sceneID = GameSceneID.Bedroom;
				break;
			case 3:
				GoSceneText.text = GameLocalization.Get (RaceGoKichen);
				sceneID = GameSceneID.Feed;
				break;
			}
		}
	}
	
	protected override void OnButtonClick(CCButton button)
	{
		switch (button.ButtonID)
		{
		case GameButtonID.Popup_Sure:
			// Logging uses the same sceneID, so entry and event always name one scene.
			GameMainController.EnterScene(sceneID);
			AddEntryFlurry(sceneID);
			ClosePopup();
			break;
		case GameButtonID.Popup_Close:
			ClosePopup();
			break;
		default:
			// Other button IDs fall through to the base popup handling.
			base.OnButtonClick(button);
			break;
		}
	}

	private void AddEntryFlurry(GameSceneID ID) {
		string sceneName =CCFlurry.SceneName(ID);
		CCBehavior.SetSceneState("From_Other", sceneName);
		// Joins the scene name and the text for its lock state with an underscore.
		string sceneNameParam = string.Format("{0}_{1}",
		                                      sceneName,
		                                      CCFlurry.GetSceneState(storeData.IsSceneLocked(ID)));
		// Counts a Scene_Entry event tagged with the joined name and the current session number.
		CCFlurry.Count("Scene_Entry",
		               "From_Other", sceneNameParam,
		               "Session_Number", CCBehavior.SessionNumber);
	}
}
