/*
 * Runs the contest scene. It hides the main character, takes the UI controller from the UI canvas
 * and routes button presses to it. Left and right votes are counted up to five, and each one logs
 * the count and tells the UI whether voting is finished. Closing the stagrammobile or contestfinal
 * popup with its close button logs a map entry and sends the player to the map.
 */
using System;
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;

public class ContestSceneManager : CCSceneBase {

	private const int VoteTimes = 5;

	private int curSelectTime = 0;
	private ContestUiControl mUIControl;
	[Inject]
	public CCPopupClosedByClickCloseBtn m_ClickCloseBtnToClosePopup{ get; set;}

	protected override void PlayInit ()
	{
		base.PlayInit ();
		m_CharacterManager.MainCharacter.SetActive(false);

		// The lookup is cached, so later init calls reuse the same controller.
		if(mUIControl == null){
			mUIControl = GameMainController.Canvas_UI.GetComponent<ContestUiControl>();
		}
	}

	protected override void OnRegister ()
	{
		base.OnRegister ();
		CCBehavior.SetSceneState("From_Other", CCFlurry.SceneName(GameSceneID.Contest));
	}

	protected override void AddListeners ()
	{
		base.AddListeners ();	
		m_ClickCloseBtnToClosePopup.AddListener(OnPopupClosedClickCloseBtn);
	}

	protected override void RemoveListeners ()
	{
		base.RemoveListeners ();
		// This mirrors AddListeners, so the close-button signal stops reaching this scene once
		// listeners are removed.
		m_ClickCloseBtnToClosePopup.RemoveListener(OnPopupClosedClickCloseBtn);
	}

	protected override void PlayStart ()
	{
		base.PlayStart ();

		mUIControl.InitUI();
	}

	public override void OnLoadingFinished ()
	{
		base.OnLoadingFinished ();

		mUIControl.ShowStartNpcWordPanel();
	}

	protected void OnPopupClosedClickCloseBtn(string popupkey){
		if(popupkey.Equals("stagrammobile") || popupkey.Equals("contestfinal")){
			CCFlurry.Count("Scene_Entry", new object[]{"From_Other", "Map", "Session_Number", CCBehavior.SessionNumber});
			GameMainController.EnterScene(GameSceneID.Map);
		}
	}

	protected override void OnButtonClick (CCButton button)
	{
		switch (button.ButtonID)
		{
		case GameButtonID.Contest_SelectLeft:
		case GameButtonID.Contest_SelectRight:
			// The count is capped at VoteTimes, so presses after the fifth keep reporting 5 and
			// finish stays true.
			curSelectTime = Mathf.Min(curSelectTime+1 , VoteTimes);
			bool finish = (curSelectTime >= VoteTimes);
			sendFlurry(curSelectTime);

			mUIControl.voteforPanel(button.ButtonID);
			mUIControl.ChangeVotePanel(finish , curSelectTime);

		break;

		case GameButtonID.Contest_SureBegin:
			mUIControl.ShowVotePanel();

		break;

		case GameButtonID.Contest_swtich_Prize:			
			// This shows the finished state of the vote panel whatever number of votes has been
			// cast.
			mUIControl.ChangeVotePanel(true , curSelectTime);
		break;

		default :
			base.OnButtonClick(button);
			break;
		}
	}

	private void sendFlurry(int times)
	{
		CCFlurry.Count("Contest_Voting", new object[]{"Vote", times});
	}
}
