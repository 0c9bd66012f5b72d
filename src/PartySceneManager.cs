/*
 * Runs the party scene in two phases. In design, PlayStart builds the character, waits for the
 * HomePlay scene to unlock, and times the "PartyDesign" analytics session. The Party_Start button
 * switches partyStatus to Dance, plays the camera animation, adds three characters, hides the
 * build UI before showing play, and moves timing to the "PartyDance" key. The static Instance is
 * set in PlayStart, and tempReleaseState is true from the end of CheckLock until PlayEnd.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using strange.extensions.signal.impl;

using TabTale.Plugins.TPDCDistribution;


using TabTale.Payments;
using TabTale.Factories;
using com.tabtale.adsdk;
using com.tabtale.publishingsdk;
using com.tabtale.analytics;
using SimpleJSON;

using TabTale;
using TabTale.Zenmenia;


#pragma warning disable 0414

public class PartySceneManager:CCSceneBase
{
	public static PartySceneManager Instance
	{
		get
		{
			return _this;
		}
	}

	private static PartySceneManager _this;

	public static bool tempReleaseState = false;

	public static PartyStatus partyStatus;
	[SerializeField]
	private PartyPlayControl m_Play;
	[SerializeField]
	private PartyUIControl m_Build;

	[SerializeField]
	private PartyCharacterControl m_Character;

	[SerializeField]
	private Transform m_CameraPos;
	[SerializeField]
	private Transform m_CameraTarget;
	[SerializeField]
	private Animation m_CameraAnim;

	[SerializeField]
	private Image m_NextBtnImage;

	[SerializeField]
	private GameObject m_SceneLight;
	[SerializeField]
	private PartyPlayControl m_PartyPlayControl;


	private bool categoryFinished = false;



    /// <summary>
    /// The main camera's position and aim are reassigned here every frame, so camera placement is
    /// controlled through m_CameraPos and m_CameraTarget.
    /// </summary>
    void Update()
    {
        Camera.main.transform.position = m_CameraPos.position;
        Camera.main.transform.LookAt(m_CameraTarget.position);
    }


	[Inject]
	public TapGestureSignal tapGestureSignal{ get; set; }
	[Inject]
	public GameDelayLoadLevelSignal delaySignal{ get; set; }

	[Inject]
	public PartyCategoryFinishSignal categoryFinishSignal{ get; set; }

	protected override void AddListeners ()
	{
		base.AddListeners ();
		// partyStatus is static, so it is reset to Desiger both here and in RemoveListeners, and
		// each scene load starts in design.
		partyStatus = PartyStatus.Desiger;
		tapGestureSignal.AddListener (OnSceneTap);
		categoryFinishSignal.AddListener (OnCategoryFinish);

		m_MainController.hasShowedFirstProcessDaily = true;

       if (m_SceneLight != null) 
        {
            m_SceneLight.SetActive(false); 
        }

	}

	protected override void RemoveListeners ()
	{
		partyStatus = PartyStatus.Desiger;
		tapGestureSignal.RemoveListener (OnSceneTap);
		categoryFinishSignal.RemoveListener (OnCategoryFinish);
		base.RemoveListeners ();
	}
	private List<PartyCategory> mFinishList;

	private void OnCategoryFinish (PartyCategory pVal)
	{
		// Each category is counted once and repeats are ignored. mFinishList is created in
		// PlayInit, so this signal needs PlayInit to have run.
		if (mFinishList.Contains (pVal)) {
			return;
		}
		mFinishList.Add (pVal);
		AddDesignFlurry ();
	}

	private void OnSceneTap (TapGesture pTapGesture)
	{
		// Taps reach the main character only in Play status and when no UGUI element was touched.
		if (GameMainController.SceneStaus != SceneStatus.Play) {
			return;
		}
		if (m_MainController.IsUGUITouched) {
			return;
		}
		if (m_CharacterManager.MainCharacter.PlayTouch()) {
			return;
		}
	}

	protected override void PlayInit ()
	{
		base.PlayInit ();
		m_CharacterManager.MainCharacter.SetActive(false);

		CCPosition.Set_X (Camera.main.transform, -0.3f);

		// The serialized m_Character is replaced by the PartyCharacterControl on this same object.
		m_Character = GetComponent<PartyCharacterControl> ();

		mFinishList = new List<PartyCategory> ();
	}

	protected override void PlayStart ()
	{
		// Instance stays null until PlayStart.
		_this = this;
		base.PlayStart ();

		StartCoroutine (InitCharacter ());
        StartCoroutine(CheckLock());


        m_SceneFlurryKey = "PartyDesign";
        SceneTimeStart();
        StartCoroutine(SceneTimeUpdate());

        m_PartyPlayControl.OnPlayBell = OnPlayBell;
	}

    public override void OnLoadingFinished()
    {
        base.OnLoadingFinished();
        SendEntytCount(m_SceneFlurryKey);
    }

    void OnPlayBell(bool pStatus)
    {
        if (pStatus)
        {
            m_CameraAnim.Play("party_camera_init");
        }
        else
        {
            m_CameraAnim.Play("party_camera");
        }
    }

    IEnumerator CheckLock()
    {
        yield return new WaitForEndOfFrame();
        // The coroutine polls each frame until HomePlay is unlocked. Only then, and only without
        // the Park purchase, is the daily present marked shown and its start time set.
        while (storeData.IsSceneLocked(GameSceneID.HomePlay))
        {
            yield return new WaitForEndOfFrame();
        }

        if (!storeData.IsPurchased(GameProductID.Park)) 
        {
            m_MainController.gameData.DailyPresentMessageHasShowed = true;
            m_MainController.gameData.SetDailyPresentStartTime();
        }

		tempReleaseState = true;
    }

	protected override void PlayEnd ()
	{
		base.PlayEnd ();

        SceneTimeEnd();
		tempReleaseState=false;
	}


	IEnumerator InitCharacter ()
	{
		// delaySignal is dispatched true while the character initialises and false after half a
		// second.
		delaySignal.Dispatch (true);
		m_Character.Init ();

		yield return new WaitForSeconds (0.5f);
		delaySignal.Dispatch (false);
	}

	IEnumerator ShowPlay ()
	{
		m_CameraAnim.Play ("party_camera");
        CCAction.MoveX(Camera.main.gameObject,0f,0.2f,LeanTweenType.linear);
		// Touch stays off through the whole transition. m_Build.Hide finishes before
		// m_Play.StartShow starts.
		m_MainController.SetTouchEnable (false);

        m_Character.AddCharacter(GameCharacterID.Character_2);
        m_Character.AddCharacter(GameCharacterID.Character_3);
        m_Character.AddCharacter(GameCharacterID.Character_4);
        yield return StartCoroutine(m_Build.Hide());
		yield return StartCoroutine (m_Play.StartShow ());
		m_MainController.SetTouchEnable (true);
	}

	protected override void OnButtonClick (CCButton button)
	{
		base.OnButtonClick (button);
		switch (button.ButtonID) {

		case GameButtonID.Party_Start:
			partyStatus = PartyStatus.Dance;
			StartCoroutine (ShowPlay ());
			AddDesignFlurry ();
            SceneEnterDance();
			break;

        default:
            break;
		}
	}

    #region Flurry

    public static bool firstDesign=false;
    public static bool SecondDesign=false;



    string m_SceneFlurryKey;

    void SceneTimeStart()
    {
        m_bSceneLocked = storeData.IsPurchased(GameProductID.Park);
        if (string.IsNullOrEmpty(m_SceneFlurryKey))
        {
            return;
        }
        // The timer key depends on both the scene key and the current Park purchase state, which
        // is re-read here and in SceneTimeEnd.
        CCFlurry.TimeStart(CCFlurry.SceneDurationKey(m_SceneFlurryKey, m_bSceneLocked));
    }

    void SceneTimeEnd()
    {
        m_bSceneLocked = storeData.IsPurchased(GameProductID.Park);
        if (string.IsNullOrEmpty(m_SceneFlurryKey))
        {
            return;
        }
        CCFlurry.TimeEnd(CCFlurry.SceneDurationKey(m_SceneFlurryKey, m_bSceneLocked));
    }

    void SceneEnterDance()
    {

        if(m_SceneLight!=null)
        {
            m_SceneLight.SetActive(true);
        }

        // The design timer must end while m_SceneFlurryKey still holds "PartyDesign". Only then is
        // the key switched and the dance timer started.
        SceneTimeEnd();
        m_SceneFlurryKey = "PartyDance";
        SendEntytCount(m_SceneFlurryKey);
        SceneTimeStart();
    }

    IEnumerator SceneTimeUpdate()
    {
        while (true)
        {
            bool lastState = m_bSceneLocked;
            m_bSceneLocked = storeData.IsPurchased(GameProductID.Park);

            // When the Park purchase state read each frame goes from true to false, the timer is
            // ended and restarted under the new state's key.
            if (lastState && !m_bSceneLocked)
            {
                SceneTimeEnd();
                SceneTimeStart();
            }

            yield return new WaitForEndOfFrame();
        }
    }
	private void AddDesignFlurry ()
	{
	}
		

	public void AddCharacterEnterFlurry (int count)
	{
	}

    public void AddPlayItemFlurry(string key)
    {
    }
    #endregion
}
