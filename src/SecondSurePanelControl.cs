/*
 * Shows a yes/no confirmation panel that scales in, records which button closed it, then scales
 * out over 0.3 seconds. After that it hides the panel and mask and reports the choice once through
 * HidePanelCallBackOnce. While the panel is shown it is registered with the back button service,
 * and a back press counts as "no".
 */
using UnityEngine;
using System.Collections;
using TabTale;
using System;
using System.Collections.Generic;

public class SecondSurePanelControl : GameView, IBackButtonListener
{
	[SerializeField]
	private GameObject mMask;
	[SerializeField]
	private GameObject mMainPanel;
	[SerializeField]
	private CCButton mSureBtn;
    [SerializeField]
    private CCButton mNotBtn;
	[Inject]
	public GameMainController m_MainCtrl { get; set; }
	/// <summary>
	/// Receives true for the sure button and false for the other button or a back press; it is
	/// cleared after one call, so every showing needs a fresh assignment.
	/// </summary>
	public Action<bool> HidePanelCallBackOnce;
	void Start ()
	{
		mSureBtn.onClick = OnSureButtonClick;
		mNotBtn.onClick = OnNotButtonClick;
	}

	public void ShowDelectPanel()
	{
		SubscribeToBackButtonEvent();
		// Starting from zero scale lets the 0.3-second tween grow the panel into view.
		mMainPanel.transform.localScale=Vector3.zero;
		mMask.SetActive(true);
		mMainPanel.SetActive(true);
		LeanTween.scale(mMainPanel,Vector3.one,0.3f);
	}
	private bool mIsSelectSure;
	protected void OnSureButtonClick(CCButton button)
	{
		mIsSelectSure=true;
		HideDelectPanel();
	}
    protected void OnNotButtonClick(CCButton button)
	{
		mIsSelectSure=false;
		HideDelectPanel();
	}

	public void HideDelectPanel()
	{
		// Unsubscribing happens at once, so further back presses during the hide animation no
		// longer reach this panel.
		StartCoroutine(HideAnim());
		UnSubscribeFromBackButtonEvent();
	}
	IEnumerator HideAnim()
	{
		LeanTween.scale(mMainPanel,Vector3.zero,0.3f);
		// The wait matches the tween length, so the panel is deactivated only after it has fully
		// shrunk.
		yield return new WaitForSeconds(0.3f);
		mMainPanel.SetActive(false);
		mMask.SetActive(false);
		if(HidePanelCallBackOnce!=null)
		{
			HidePanelCallBackOnce(mIsSelectSure);
			HidePanelCallBackOnce=null;
		}
	}

	#region BackButton

	[Inject]
	public BackButtonService backButtonService { get; set; }

	public void SubscribeToBackButtonEvent()
	{
		backButtonService.AddListener (this);
	}
	
	public void UnSubscribeFromBackButtonEvent()
	{
		backButtonService.RemoveListener (this);
	}

	#endregion BackButton

	#region IBackButtonListener implementation

	public bool HandleBackButtonPress()
	{
		return OnBackButtonPress();
	}
	public virtual bool OnBackButtonPress()
	{
		// While touch is disabled, the press returns true without closing the panel.
		if(!m_MainCtrl.GetTouchEnable())
		{
			return true;
		}
		mIsSelectSure=false;
		HideDelectPanel();
		return false;
	}
	#endregion
}
