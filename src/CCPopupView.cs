/*
 * A modal popup that scales itself in when started and out when closed, then closes its
 * AppModalView and dispatches close signals. Awake wires every child CCButton to OnButtonClick and
 * hides the object at zero scale. Start runs PlayStart, which dispatches the open signal and runs
 * StartShow to wait out Show's tween before calling OnShow. A close can come from the injected
 * close signal, the close button or the back button. ClosePopup ignores repeats through m_status,
 * then DelayClose waits for Hide's duration, closes the modal view, dispatches the close signals
 * with popupkey and runs delayCallBack once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;
using strange.extensions.signal.impl;

public class CCPopupViewCloseSignal : Signal{};

public class CCPopupViewOpenSignal : Signal{};

public class OnPopupClosedSingnal : Signal<string>{};

public class CCPopupClosedByClickCloseBtn : Signal<string>{};

[RequireComponent (typeof (AppModalView))]
public class CCPopupView : GameView, IBackButtonListener{

	public delegate void delegatewithoutparameter();

	protected enum PopupStatus
	{
		Non,
		Show,
		Close,
	}

	public const string mTargetPrefabName = "PhoneMessage/TestPopup";

	/// <summary>
	/// Key sent with both close signals so listeners such as CCSceneBase.OnPopupClosed can tell
	/// which popup closed; it stays empty unless a subclass or the inspector sets it.
	/// </summary>
	public string popupkey  = string.Empty;

	[Inject]
	public CCPopupViewCloseSignal m_CloseSignal 				{ get; set; }
	[Inject]
	public CCPopupViewOpenSignal m_OpenSignal 					{ get; set; }
	[Inject]
	public OnPopupClosedSingnal m_OnCloseSignal 				{ get; set; }
	[Inject]
	public GameMainController m_MainCtrl 						{ get; set; }

	/// <summary>
	/// One-shot callback that OnDelayClose runs after the close animation and then clears, so it
	/// has to be set again for each close.
	/// </summary>
	public delegatewithoutparameter delayCallBack;

	[Inject]
	public CCPopupClosedByClickCloseBtn	m_ClickCloseBtnToClosePopup { get; set; }

	/// <summary>
	/// Set by the close button and the back button so that DelayClose also dispatches
	/// m_ClickCloseBtnToClosePopup; once set it stays true.
	/// </summary>
	private bool ClosePopupByCloseBtn = false;
	protected AppModalView 			_view 						= null;

	/// <summary>
	/// Becomes Close as soon as closing begins; from then on ClosePopup ignores further calls, and
	/// OnEnable restarts the close.
	/// </summary>
	protected PopupStatus 			m_status 					= PopupStatus.Non;

	[Inject]
	public StoreData storeData                                  { get; set; }

	protected override void AddListeners()
	{
		base.AddListeners();
		m_CloseSignal.AddListener( ClosePopup );
		SubscribeToBackButtonEvent();
	}

	protected override void RemoveListeners()
	{
		base.RemoveListeners();
		m_CloseSignal.RemoveListener( ClosePopup );
		UnSubscribeFromBackButtonEvent();
	}

	protected override void Awake()
	{
		base.Awake();
		_view = GetComponent< AppModalView >();

		// Buttons are wired while the object is still active; it is then hidden at zero scale so
		// that Show can tween it up from nothing.
		Init();
		transform.localScale = Vector3.zero;
		gameObject.SetActive (false);
	}

	protected virtual void Init(){
		//Register Buttons
		CCButton[] pButtonsList = transform.GetComponentsInChildren<CCButton>();
		for (int i = 0; i< pButtonsList.Length ; i ++) {
			// Assignment replaces any handler already on the button, so each child button reports
			// only to this popup.
			pButtonsList[i].onClick = 		this.OnButtonClick;
		}
	}

	protected virtual void OnButtonClick(CCButton button){
		GameButtonID tbuttonID = button.ButtonID;
		switch (tbuttonID) {

		case GameButtonID.Popup_Close:
			ClosePopup ();
			// StartCoroutine runs DelayClose only up to its first yield, so this flag, set after
			// the call, still reaches its dispatch as long as Hide returns a positive duration.
			ClosePopupByCloseBtn = true;
			break;
		default:
			break;
		}
	}


	protected override void Start()
	{
		base.Start();

		PlayStart();
	}

	void OnEnable(){
		// Unity stops coroutines when an object is deactivated, so if a close was under way, it is
		// started over on re-enable.
		if (m_status == PopupStatus.Close) {
			HardClose();
		}
	}

	protected void ClosePopup ()
	{
		if (m_status == PopupStatus.Close) {
			return;
		}

		m_status = PopupStatus.Close;

		PlayEnd();

		StartCoroutine(DelayClose ());
	}

	/// <summary>
	/// Same steps as ClosePopup but without the status guard, so it restarts the hide even when a
	/// close is already recorded.
	/// </summary>
	protected void HardClose ()
	{
		m_status = PopupStatus.Close;
		PlayEnd();
		StartCoroutine(DelayClose ());
	}

	protected IEnumerator DelayClose ()
	{
		m_status = PopupStatus.Close;

		// The deadline is now plus Hide's duration, for example 0.5 s. Real time is used, matching
		// the tweens that ignore time scale, so the wait still ends when Time.timeScale is 0.
		float  pTimeDuration   =   Time.realtimeSinceStartup + Hide();

		while(Time.realtimeSinceStartup < pTimeDuration)
		{
			yield return new WaitForEndOfFrame();
		}

		// The modal view is closed first, then listeners are told by popupkey, and the callback
		// runs last.
		_view.Close ();
		m_OnCloseSignal.Dispatch( popupkey );
		if(ClosePopupByCloseBtn)
		{
			m_ClickCloseBtnToClosePopup.Dispatch( popupkey );
		}
		OnDelayClose ();
	}
	
	public virtual void OnDelayClose(){
		if (delayCallBack != null) {
			delayCallBack();
			delayCallBack = null;
		}
	}

	protected virtual void PlayStart ()
	{
		m_OpenSignal .Dispatch();
		StartCoroutine(StartShow());
	}

	protected virtual void PlayEnd ()
	{
	}

	public void SubscribeToBackButtonEvent()
	{
		backButtonService.AddListener(this);
	}
	
	public void UnSubscribeFromBackButtonEvent()
	{
		backButtonService.RemoveListener(this);
	}

	public bool HandleBackButtonPress()
	{
		return OnBackButtonPress();
	}

	public virtual bool OnBackButtonPress()
	{
		// While touch is disabled, it returns true and leaves the popup open; otherwise it marks
		// the close as button-driven, closes, and returns false.
		if(!m_MainCtrl.GetTouchEnable())
		{
			return true;
		}

		ClosePopupByCloseBtn = true;
		ClosePopup();

		return false;
	}

	protected IEnumerator StartShow ()
	{
		float  pTimeDuration   =   Time.realtimeSinceStartup + Show();
		
		while(Time.realtimeSinceStartup < pTimeDuration)
		{
			yield return new WaitForEndOfFrame();
		}

		OnShow();
	}
		
	[Inject]
	public BackButtonService backButtonService                  { get; set; }	
	
	/// <summary>
	/// Scale is reset and the object activated before tweening to full size. The returned 0.5 must
	/// match the tween length, because StartShow waits exactly that long before OnShow.
	/// </summary>
	protected virtual float Show()
	{
		transform.localScale = Vector3.zero;
		gameObject.SetActive(true);
		LeanTween.scale(gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeInOutSine).setIgnoreTimeScale(true);
		return 0.5f;
	}

	protected virtual float Hide()
	{
		LeanTween.scale(gameObject, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutSine).setIgnoreTimeScale(true);
		return 0.5f;
	}

	protected virtual void OnShow()
	{

	}
}
