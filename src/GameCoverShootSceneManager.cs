/*
 * Runs the cover shoot scene, where three photo views are filled in a fixed order and each shot is
 * preceded by a white flash. Start collects the child photo views into a map keyed by photo ID,
 * and shooting, path lookups, cleanup and restart all read that map. A restart signal wipes the
 * temporary files, hides the photos and reopens the start popup. A save signal does the same after
 * first detaching the saved file from its view. A selection signal opens a talk panel that closes
 * itself after a delay unless a button has closed it first.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using System.IO;
using TabTale;

public class GameCoverShootSceneManager : CCSceneBase
{
    /// <summary>
    /// Set in Start, so Instance returns null until then.
    /// </summary>
    private static GameCoverShootSceneManager _this;

    public static GameCoverShootSceneManager Instance
    {
        get
        {
            return _this;
        }
    }
    [Inject]
    public CSRestartSingal m_RestartSingal { get; set; }
    [Inject]
    public SaveImageSignal m_SavePhotoSingal { get; set; }
    [Inject]
    public CSStartSelectedSingal m_SelectedSingal { get; set; }

    [SerializeField]
    private RectTransform m_Camera_White;

    private string m_SavePath;

    private Dictionary<CoverPhotoID, CoverShootPhotoView> m_ShotViewDict;
    private CoverShootPhotoView m_CurShootView;

    private CSCameraControl m_CameraControl;

    [SerializeField]
    private GameObject m_CameraEffect;


    [SerializeField]
    private GameObject m_ShotButton;

    [SerializeField]
    private GameObject TalkObj;

    protected override void OnRegister()
    {
        base.OnRegister();
        CCBehavior.SetSceneState("From_Other", CCFlurry.SceneName(GameSceneID.CoverShoot));
    }

    protected override void AddListeners()
    {
        base.AddListeners();
        m_RestartSingal.AddListener(RestartScene);
        m_SavePhotoSingal.AddListener(SetSavePath);
        m_SelectedSingal.AddListener(SetTalkPanelPos);
    }
    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_RestartSingal.RemoveListener(RestartScene);
        m_SavePhotoSingal.RemoveListener(SetSavePath);
        m_SelectedSingal.RemoveListener(SetTalkPanelPos);
    }

    protected override void Start()
    {
        base.Start();
        _this = this;

        CSAnimationData pAnimData = new CSAnimationData();
        m_CharacterManager.MainCharacter.Animation.SetAnimationData(pAnimData);
        m_CharacterManager.MainCharacter.Animation.SwitchAnimation();
        m_CameraControl = GetComponentInChildren<CSCameraControl>();

        m_ShotViewDict = new Dictionary<CoverPhotoID, CoverShootPhotoView>();

        CoverShootPhotoView[] arr = GetComponentsInChildren<CoverShootPhotoView>();
        foreach (CoverShootPhotoView view in arr)
        {
            // Each photo ID has to be unique among the child views, because Dictionary.Add throws
            // on a duplicate key.
            m_ShotViewDict.Add(view.PhotoID, view);
        }

    }

    public override void OnLoadingFinished()
    {
        base.OnLoadingFinished();
        m_MainController.ShowPopup("cover_start", IModalMaskType.Masked);
    }

    protected override void PlayEnd()
    {
        base.PlayEnd();
        DeleteTempFile();
    }


    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
        switch(button.ButtonID)
        {
            case GameButtonID.Photo_Photoshot:
                StartCoroutine(PhotoShot());
                break;

            case GameButtonID.Photo_OpenTalkPanel:
                isMoveDown = true;
                // Stopping SetTalkOpen by name works because SetTalkPanelPos starts it by name.
                // The panel then slides down straight away.
                StopCoroutine("SetTalkOpen");
                LeanTween.moveLocalY(TalkObj, -250, 0.2f);
                break;
        }
    }

    IEnumerator PhotoShot()
    {
        m_CameraEffect.SetActive(false);
        m_MainController.SetTouchEnable(false);
        // The white overlay fades in over 0.1 s and back to transparent over 0.1 s before the next
        // view is taken.
        LeanTween.color(m_Camera_White, Color.white, 0.1f);
        yield return new WaitForSeconds(0.1f);
        LeanTween.color(m_Camera_White, new Color(1, 1, 1, 0), 0.1f);
        yield return new WaitForSeconds(0.1f);

        if(m_CurShootView != null)
        {
            m_CurShootView.SetSelectedEnable(false);
        }

        // Waits for the next view's TakeShoot to finish before the camera moves or the result
        // popup opens.
        m_CurShootView = GetNextShootView();
        yield return StartCoroutine(m_CurShootView.TakeShoot());

        m_CameraEffect.SetActive(true);

        // After the first photo the camera moves to step 1, and after the second to step 2. The
        // third photo hides the shot button and opens the result popup instead.
        if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_01)
        {
            m_CameraControl.MoveIn(1);
        }
        else if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_02)
        {
            m_CameraControl.MoveIn(2);
        }

        if(m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_03)
        {
            m_ShotButton.SetActive(false);
            m_MainController.ShowPopup("cover_result", IModalMaskType.Masked);
        }
    }


    private CoverShootPhotoView GetNextShootView()
    {
        // The order cycles 01, 02, 03 and back to 01. With no current view it starts at 01.
        if (m_CurShootView == null)
        {
            return m_ShotViewDict[CoverPhotoID.CS_Cover_01];
        }

        if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_01)
        {
            return m_ShotViewDict[CoverPhotoID.CS_Cover_02];
        }
        else if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_02)
        {
            return m_ShotViewDict[CoverPhotoID.CS_Cover_03];
        }
        return m_ShotViewDict[CoverPhotoID.CS_Cover_01];
    }

    public string GetPhotoPath(CoverPhotoID ID)
    {
        // This lookup and GetPhotoSprite throw KeyNotFoundException for an ID that has no child
        // view.
        return m_ShotViewDict[ID].SavePath;
    }

    public Sprite GetPhotoSprite(CoverPhotoID ID)
    {
        return m_ShotViewDict[ID].Photo.sprite;
    }

    private void RestartScene()
    {
        DeleteTempFile();
        foreach (KeyValuePair<CoverPhotoID, CoverShootPhotoView> item in m_ShotViewDict)
        {
            item.Value.Photo.gameObject.SetActive(false);
        }
        // Restart moves the camera to step 0, before the steps 1 and 2 used after the first two
        // shots.
        m_CameraControl.MoveIn(0);
        m_ShotButton.SetActive(true);
        m_MainController.ShowPopup("cover_start", IModalMaskType.Masked);
    }

    private void DeleteTempFile()
    {
        foreach (KeyValuePair<CoverPhotoID, CoverShootPhotoView> item in m_ShotViewDict)
        {
            // File.Exists returns false for an empty path, so a view whose path SetSavePath
            // cleared is skipped.
            if(File.Exists(item.Value.SavePath))
            {
                File.Delete(item.Value.SavePath);
            }
        }
    }

    private void SetSavePath(string _SavePath)
    {
        m_SavePath = _SavePath;
        foreach (KeyValuePair<CoverPhotoID, CoverShootPhotoView> item in m_ShotViewDict)
        {
            // The view holding the saved file gets an empty path, so the restart below does not
            // delete that file.
            if(item.Value.SavePath == _SavePath)
            {
                item.Value.SavePath = string.Empty;
            }
        }
        RestartScene();
    }

    private void SetTalkPanelPos(CoverPhotoID ID)
    {
        StartCoroutine("SetTalkOpen");
    }

    private bool isMoveDown;

    IEnumerator SetTalkOpen()
    {
        isMoveDown = false;
        // Waits 1.8 s, raises the panel to 0 over 0.2 s, waits 2 s more, then lowers it to -250
        // unless the open-panel button has already done so.
        yield return new WaitForSeconds(0.2f * 9);
        LeanTween.moveLocalY(TalkObj, 0, 0.2f);
        yield return new WaitForSeconds(0.2f * 10);
        if (isMoveDown)
        {
            yield break;
        }
        isMoveDown = true;
        LeanTween.moveLocalY(TalkObj, -250, 0.2f);
    }

}
