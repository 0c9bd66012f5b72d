/*
 * Daily gift popup that marks the gift message as shown when it opens. On the first showing in
 * this process, it hides the Later button and centres the Go button. Sure sets a flag before
 * closing. After the delayed close, that flag sends the player to the home scene and records the
 * scene entry. Close only dismisses the popup.
 */
using UnityEngine;
using TabTale.Zenmenia;

public class DailyGiftPopupView : CCPopupView
{
	[Inject]
	public SelectHomeSignal m_SlectSignal{get;set;}

	[SerializeField]
	private GameObject m_LaterBtn;
	[SerializeField]
	private GameObject m_GoBtn;

	private bool mIsSureColse = false;
	protected override void Start()
	{
		base.Start();
		m_MainCtrl.gameData.DailyPresentMessageHasShowed = true;
		AddOpenFlurry();
		if(!m_MainCtrl.hasShowedFirstProcessDaily)
		{
			m_MainCtrl.hasShowedFirstProcessDaily = true;
			m_LaterBtn.SetActive(false);
			m_GoBtn.transform.localPosition = new Vector3(0 ,0 ,0 );
		}
	}

	protected override void OnButtonClick(CCButton button)
	{
		switch (button.ButtonID)
		{
		case GameButtonID.Popup_Sure:
            // Set before ClosePopup so that OnDelayClose sees it and performs the scene change.
            mIsSureColse = true;
			ClosePopup();
			AddClickFlurry("GoNow");
			break;
		case GameButtonID.Popup_Close:
			ClosePopup();
			AddClickFlurry("Close");
			break;
		}
	}

    public override void OnDelayClose()
    {
        base.OnDelayClose();
        if (mIsSureColse)
        {
            m_SlectSignal.Dispatch(GameSceneID.HomePlay);
            CCBehavior.SetSceneState("From_Other", "Park");
            CCFlurry.Count("Scene_Entry", "From_Other", "Park", "Session_Number", CCBehavior.SessionNumber);

			GameMapSelectManager.IsMapClickEnter = false;
		}
	}
	
	void AddOpenFlurry()
	{

	}

	void AddClickFlurry(string buttonName)
	{
	}
	
	
}
