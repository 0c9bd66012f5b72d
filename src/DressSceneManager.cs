/*
 * Runs the dress-up scene: gesture signals rotate the character and zoom the camera, while dress
 * signals play reaction animations and turn the character for some categories. PlayInit has to run
 * first. It sets up the character's shadow and animation data, caches the main camera and its
 * starting position, and starts a coroutine that counts seconds. The drag and pinch handlers share
 * one flag that records whether a UI element was touched when the gesture began. The first dress
 * change reveals the contest button, whose click either turns the photo guide off or switches to
 * the cover shoot scene.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;

public class DressSceneManager: CCSceneBase
{
    private Transform m_MainCamera;

    private Vector3 m_CameraMoveDir;
    private float m_CameraOffSet;

    /// <summary>
    /// Zoom limits: pinching moves the camera along the line between these two points, and each
    /// axis is clamped to their range.
    /// </summary>
    private Vector3 m_CameraFarPos = new Vector3(-0.167f, 0.44f, 1.5f);
    private Vector3 m_CameraNearPos = new Vector3(-0.153f, 0.535f, 1.820178f);

    private Vector3 m_CameraOriginPos;

    [Inject]
    public TapGestureSignal tapGestureSignal { get; set; }
    [Inject]
    public DragGestureSignal dragGestureSignal { get; set; }
    [Inject]
    public PinchGestureSignal pinchGestureSignal { get; set; }
    [Inject]
    public DressSceneChangeDress dressChange { get; set; }
    [Inject]
    public DressSceneCategoryBtnClick dressCategoryClick { get; set; }

    protected override void AddListeners()
    {
        base.AddListeners();
        tapGestureSignal.AddListener(OnSceneTap);
        dragGestureSignal.AddListener(OnSceneDrag);
        pinchGestureSignal.AddListener(OnScenePinch);
        dressChange.AddListener(OnDressChange);
        dressCategoryClick.AddListener(OnCategoryBtnClick);
    }

    protected override void RemoveListeners()
    {
        tapGestureSignal.RemoveListener(OnSceneTap);
        dragGestureSignal.RemoveListener(OnSceneDrag);
        pinchGestureSignal.RemoveListener(OnScenePinch);
        dressChange.RemoveListener(OnDressChange);
        dressCategoryClick.RemoveListener(OnCategoryBtnClick);
        base.RemoveListeners();
    }

    [SerializeField]
    GameObject ContestButton;

    protected override  void PlayInit()
    {
        base.PlayInit();
        createBoo();
        m_MainCamera = Camera.main.transform;
        // The direction points from the near point to the far point, so a positive pinch delta
        // moves the camera toward the far point.
        m_CameraMoveDir = m_CameraFarPos - m_CameraNearPos;
        m_CameraOffSet = m_CameraFarPos.z - m_CameraNearPos.z;
        m_CameraOriginPos = m_MainCamera.position;
        mGuide = GameMainController.Guide;

        // The guide flag is read from the saved record. The timer coroutine is started by name so
        // that PlayEnd can stop it by that same name.
        EnableGuide = GameMainController.Record.GetGuideEnale("Guide_Dress_Photo");
        StartCoroutine("StartPhotoGuide");
    }

    public GameObject photoGameObject;

    private void createBoo()
    {
        m_CharacterManager.MainCharacter.Shadow.SetFollowRootTrans(m_CharacterManager.MainCharacter.Bone.MainBone.transform);
        m_CharacterManager.MainCharacter.Shadow.followY = false;

        HomeAnimationData pAnimData = new HomeAnimationData();
        mAnimCtrl = m_CharacterManager.MainCharacter.Animation;
        mAnimCtrl.SetAnimationData(pAnimData);
        mAnimCtrl.SwitchAnimation();
    }

    private void OnProcessFinish()
    {
        mAnimCtrl.PlayAnimation(m_MainController.gameData.CA_Bedroom_Win);
    }

    private CCCharacterAnimation mAnimCtrl;

    protected override void PlayStart()
    {
        base.PlayStart();
    }

    protected override void PlayEnd()
    {
        StopCoroutine("StartPhotoGuide");
        if (mGuide != null)
        {
            mGuide.HideTouch();
        }
        base.PlayEnd();
    }

    void OnSceneTap(TapGesture pTapGesture)
    {
        if (GameMainController.SceneStaus != SceneStatus.Play)
        {
            return;
        }

        if (m_MainController.IsUGUITouched)
        {
            return;
        }

        if (m_CharacterManager.MainCharacter.PlayTouch())
        {
            return;
        }
   }

    private bool isUGUITouched;
    private bool m_IsDragRotating;
    void OnSceneDrag(DragGesture pDragGesture)
    {
        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                {
                    // The UI flag is sampled once when the gesture starts and kept until it ends,
                    // so a drag that began on UI never rotates the character.
                    isUGUITouched = m_MainController.IsUGUITouched;
                    // The drag counts as a rotation only if its first horizontal movement is
                    // larger than its vertical movement. When it does, the character's running
                    // CCAction is stopped before the drag turns it.
                    m_IsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
                    if (m_IsDragRotating)
                    {
                        CCAction.Stop((m_CharacterManager.MainCharacter).gameObject);
                    }
                    break;
                }
            case ContinuousGesturePhase.Updated:
                {
                    if (!isUGUITouched && m_IsDragRotating)
                    {
                        // Turns half a degree per unit of horizontal movement, in the opposite
                        // direction: a delta of 20 turns the character by -10 degrees about Y.
                        m_CharacterManager.MainCharacter.transform.Rotate(0, -pDragGesture.DeltaMove.x * 0.5f, 0);
                    }
                    break;
                }
            case ContinuousGesturePhase.Ended:
                {
                    isUGUITouched = false;
                    break;
                }
        }
    }

    void OnScenePinch(PinchGesture pPinchGesture)
    {
        switch (pPinchGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                {
                    isUGUITouched = m_MainController.IsUGUITouched;
                    break;
                }
            case ContinuousGesturePhase.Updated:
                {
                    if (!isUGUITouched)
                    {
                        Vector3 _cameraPos = m_MainCamera.transform.localPosition;
                        // The step scales with the pinch delta and the frame time. For example,
                        // delta 1 at 0.02 s moves the camera 0.016 of the near-to-far vector.
                        _cameraPos = _cameraPos + m_CameraMoveDir * pPinchGesture.Delta * Time.deltaTime * 0.8f;
                        // Clamping each axis keeps the camera inside the box spanned by the near
                        // and far points, even when a step overshoots.
                        _cameraPos.x = CheckValue(_cameraPos.x, m_CameraNearPos.x, m_CameraFarPos.x);
                        _cameraPos.y = CheckValue(_cameraPos.y, m_CameraNearPos.y, m_CameraFarPos.y);
                        _cameraPos.z = CheckValue(_cameraPos.z, m_CameraNearPos.z, m_CameraFarPos.z);

                        m_MainCamera.transform.localPosition = _cameraPos;
                    }
                    break;
                }
            case ContinuousGesturePhase.Ended:
                {
                    isUGUITouched = false;
                    break;
                }
        }
    }

    float CheckValue(float value, float near, float far)
    {
        // Near can be larger than far on an axis (for x, -0.153 against -0.167), so the bounds are
        // put in order before clamping.
        float min, max;
        if (near > far)
        {
            min = far;
            max = near;
        }
        else
        {
            min = near;
            max = far;
        }
        return Mathf.Clamp(value, min, max);
    }

    DressType currType = DressType.Top;

    void OnDressChange(DressType type)
    {
        CCSound.Play("1.10");

        // Shows the contest button on the first change only. Checking activeSelf stops the click
        // handler from being added more than once.
        SetContestButtonState();

        // Dress and Bottom play no animation. Glass and Headdress share one look animation, Shoes
        // has another, and every other type plays the dress look.
        switch (type)
        {
            case DressType.Dress:
                break;
            case DressType.Glass:
            case DressType.Headdress:
                m_CharacterManager.MainCharacter.Animation.PlayAnimation(
                    m_MainController.gameData.CA_Dress_Look_Hair);
                break;
            case DressType.Shoes:
                m_CharacterManager.MainCharacter.Animation.PlayAnimation(
                    m_MainController.gameData.CA_Dress_Look_Shoe);
                break;
            case DressType.Bottom:
                break;
            default:
                m_CharacterManager.MainCharacter.Animation.PlayAnimation(
                    m_MainController.gameData.CA_Dress_Look_Dress);
                break;
        }
    }

    void SetContestButtonState()
    {
        if (!ContestButton.activeSelf)
        {
            ContestButton.SetActive(true);
            ContestButton.GetComponent<CCButton>().onClick += OnButtonClick;
        }
    }

    void OnCategoryBtnClick(DressType type)
    {
        if (currType != type)
        {
            // The character turns only when entering or leaving Bottom: to 60 degrees on entry and
            // back to 0 on exit. Its running tweens are cancelled first so the two rotations don't
            // overlap.
            if (currType == DressType.Bottom || type == DressType.Bottom)
            {
                switch (type)
                {
                    case DressType.Bottom:
                        LeanTween.cancel((m_CharacterManager.MainCharacter.gameObject));
                        CCAction.RotateToY(m_CharacterManager.MainCharacter.gameObject, 60, 0.5f,
                            LeanTweenType.linear);
                        break;
                    default:
                        LeanTween.cancel((m_CharacterManager.MainCharacter.gameObject));
                        CCAction.RotateToY(m_CharacterManager.MainCharacter.gameObject, 0, 0.5f,
                            LeanTweenType.linear);
                        break;
                }
            }
        }

        // Selecting the same category again skips the turn but still resets the camera.
        currType = type;

        ResetCameraAndCharaceter();
    }

    void ResetCameraAndCharaceter()
    {
        // Returns the camera over 0.5 s to the position cached in PlayInit, which undoes any pinch
        // zoom.
        CCAction.Move(Camera.main.gameObject, m_CameraOriginPos, 0.5f, LeanTweenType.linear);
    }

    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
        switch (button.ButtonID)
        {
            case GameButtonID.Photo_ScreenShot:
                EnableGuide = false;
                // Taking a screenshot turns the photo guide off in the saved record and hides any
                // hint on screen.
                GameMainController.Record.SetGuideEnable("Guide_Dress_Photo", EnableGuide);

                if (mGuide != null)
                {
                    mGuide.HideTouch();
                }
                break;
            case GameButtonID.Dress_GoContest:
                GameMainController.EnterScene(GameSceneID.CoverShoot);
                CCFlurry.Count("Scene_Entry", "From_Other", "CoverShoot", "Session_Number", CCBehavior.SessionNumber);
                // time holds the number of whole seconds counted by StartPhotoGuide.
                CCFlurry.Count("Go_To_Contest", "Time_spent_in_scene_sec", time);
                break;
        }
    }

    private CCGuideManager mGuide;
    private bool EnableGuide;
    private float time;

    IEnumerator StartPhotoGuide()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            time++;
            // The hint appears once, at the 60th second, and only if the guide is still enabled.
            // time keeps counting after that.
            if (EnableGuide && time == 60)
            {
                mGuide.ShowTouch(photoGameObject.transform.position);
            }
        }
    }
}
