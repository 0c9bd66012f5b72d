/*
 * Sets up the clinic scene by creating a target character with ClinicAnimationData, hiding the
 * main character, collecting the drag buttons under UIGrid and routing the progress bar finish to
 * a win clip and camera shot. Taps make the target character react, but only in Play status and
 * when no UI was touched. Grid buttons slide UIGrid between two pages with touch blocked during
 * the tween. Each GameItemFinishSignal runs AutoSwitchPage, which turns to the page that still has
 * unfinished items. Static guide accessors create shared CCGuideManager objects under the
 * Canvas_UI object on first use, for the item scripts to use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;

/// <summary>
/// Parameterless signal; this scene runs AutoSwitchPage each time it fires.
/// </summary>
public class GameItemFinishSignal : strange.extensions.signal.impl.Signal{}
public class GameClinicSceneManager : CCSceneBase
{

    public GameObject UIGrid;
    public GameObject TargerObj;
    GameItemBaseDragButton[] mBaseDragBtns;
    private CCCharacterControl mControl;
    private ClinicAnimationData mAnimData;

	#region Override Function

	/// <summary>
	/// Static, so one guide is shared by every script that reads guide; it is created on first
	/// access.
	/// </summary>
	private static CCGuideManager m_Guide;

	private static CCGuideManager[] m_Guides;

    [Inject]
    public TapGestureSignal tapGestureSignal {get; set;}
    [Inject]
    public GameItemFinishSignal m_ItemFinish { get; set;}

	protected override void AddListeners ()
	{
		base.AddListeners ();
		tapGestureSignal.AddListener (OnSceneTap);

        m_ItemFinish.AddListener(AutoSwitch);
	}

	protected override void RemoveListeners ()
	{
		tapGestureSignal.RemoveListener (OnSceneTap);
        m_ItemFinish.RemoveListener(AutoSwitch);

        base.RemoveListeners ();
	}

	void OnSceneTap (TapGesture pTapGesture)
	{
        // Taps are ignored outside Play status or when a UI element was hit; otherwise the target
        // character plays its touch reaction.
        if(GameMainController.SceneStaus != SceneStatus.Play)
            return;


        if (m_MainController.IsUGUITouched)
			return;
		if (m_CharacterManager.TargetCharacter.PlayTouch())
			return;
	}
		
	protected override void PlayInit ()
	{
		base.PlayInit ();

        // The clinic uses a newly created target character; the main character and its shadow are
        // hidden below.
        mControl = CCCharacterControl.CreateCharacter(GameData.CurCharaterID, transform);
        m_CharacterManager.TargetCharacter = mControl;

        m_CharacterManager.TargetCharacter.Shadow.OffsetY = 0.002f;

        m_CharacterManager.MainCharacter.Shadow.gameObject.SetActive(false);

        mAnimData = new ClinicAnimationData();
        mControl.Animation.SetAnimationData(mAnimData);
        mControl.Animation.SwitchAnimation();

        m_CharacterManager.MainCharacter.gameObject.SetActive(false);

        //进度条
        mBaseDragBtns = UIGrid.GetComponentsInChildren<GameItemBaseDragButton>();

        // When the progress bar finishes, OnProcessFinish plays the win clip and a camera
        // animation on the target character.
        GameProcessBarManager processbar = GameMainController.UICamera.GetComponentInChildren<GameProcessBarManager>();
        processbar.onFinish = this.OnProcessFinish;
        GameObject.FindWithTag("Player").GetComponent<CapsuleCollider>().center = new Vector3(0.15f,0.22f,0.21f);
	}

	void OnProcessFinish ()
	{
        mControl.Animation.PlayAnimation(mAnimData.GetWinData());
        ShowCameraAnim(mControl.gameObject);
	}

	#region Button

	protected override void OnButtonClick (CCButton button)
	{
        base.OnButtonClick (button);
		switch (button.ButtonID)
		{
		case GameButtonID.Grid_Next:
			GridNextClick ();
			break;
		case GameButtonID.Grid_Prev:
			GridPrevClick ();
			break;
		case GameButtonID.Scene_Check:
                ShowCheckPopup ();
			break;
		}
	}

	#region 

	void GridNextClick()
	{
        if (UIGrid != null)
        {
            // Next slides the grid to local Y 1058 and previous to 280, both over 0.3 s.
            CCAction.MoveLocalY(UIGrid, 1058,0.3f);
            StartCoroutine(TouchEnable(0.3f));
        }
	}

	void GridPrevClick()
	{
        if (UIGrid != null)
        {
            CCAction.MoveLocalY(UIGrid, 280,0.3f);
            StartCoroutine(TouchEnable(0.3f));
        }
	}

    void AutoSwitch()
    {
        StartCoroutine(AutoSwitchPage());
    }

    IEnumerator AutoSwitchPage()
    {
        bool first = true;
        bool second = true;
        // Buttons 0 to 3 form the first page and 4 to 7 the second, so at least eight buttons are
        // needed. If every first-page item is finished and some second-page item is not, the grid
        // moves to the next page after 1 s. The reverse case moves it back, and otherwise it
        // stays.
        for (int i = 0; i < 8; i++)
        {
            if (i < 4)
            {
                if (!mBaseDragBtns[i].hasFinished)
                {
                    first = false;
                }
            }
            else
            {
                if (!mBaseDragBtns[i].hasFinished)
                {
                    second = false;
                }
            }
        }

        yield return new WaitForSeconds(1);
        if (first && !second)
        {
            GridNextClick();
        }
        if (!first && second)
        {
            GridPrevClick();
        }
    }
    #endregion

    #region Guide

    void ShowCheckPopup()
	{
        m_MainController.ShowPopup("clinic_check_popup",IModalMaskType.Masked);
	}


    #endregion

    #endregion

    #endregion

    #region Local Function

    public static CCGuideManager guide
	{
		get
		{
			if (m_Guide == null)
			{
				m_Guide = CCGuideManager.Create (GameObject.FindWithTag("Canvas_UI").transform);
			}
			return m_Guide;
		}
	}

	public static CCGuideManager[] guides
	{
		get
		{
                // Five guides are created together; if any entry is null, including one whose
                // object was destroyed, the whole array is rebuilt.
                if (m_Guides == null)
				{
					m_Guides = new CCGuideManager[5]{ 
						CCGuideManager.Create (GameObject.FindWithTag("Canvas_UI").transform),
						CCGuideManager.Create (GameObject.FindWithTag("Canvas_UI").transform), 
						CCGuideManager.Create (GameObject.FindWithTag("Canvas_UI").transform), 
						CCGuideManager.Create (GameObject.FindWithTag("Canvas_UI").transform),
						CCGuideManager.Create (GameObject.FindWithTag("Canvas_UI").transform)
					};
				}
			foreach (var item in m_Guides)
			{
				if (item == null)
				{
					m_Guides = new CCGuideManager[5]{ 
						CCGuideManager.Create (GameObject.FindWithTag("Canvas_UI").transform),
						CCGuideManager.Create (GameObject.FindWithTag("Canvas_UI").transform), 
						CCGuideManager.Create (GameObject.FindWithTag("Canvas_UI").transform), 
						CCGuideManager.Create (GameObject.FindWithTag("Canvas_UI").transform),
						CCGuideManager.Create (GameObject.FindWithTag("Canvas_UI").transform)
					};
					break;
				}
			}
			return m_Guides;
		}
	}

	/// <summary>
	/// Hides each existing guide without creating any.
	/// </summary>
	public static void HideGuides()
	{
		if (m_Guides != null)
		{
			foreach (var item in m_Guides)
			{
				if (item != null)
				{
					item.Hide ();
				}
			}
		}
	}

    IEnumerator TouchEnable(float tTime)
    {
        // Touch is blocked for the tween time plus 0.05 s, so 0.35 s for the 0.3 s grid slide.
        tTime += 0.05f;
        m_MainController.SetTouchEnable(false);
        yield return new WaitForSeconds(tTime);
        m_MainController.SetTouchEnable(true);
    }
    #endregion
}
