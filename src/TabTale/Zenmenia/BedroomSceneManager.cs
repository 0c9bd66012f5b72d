/*
 * Configures the bedroom scene. The main character gets BedroomAniamtionData, its shadow is tied
 * to the main bone, and the progress bar finish plays the win clip with a camera animation. Taps
 * in Play status that miss the UI make the character play its touch reaction. Grid buttons slide
 * UIGrid between two pages while touch is briefly blocked.
 */
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;

namespace TabTale.Zenmenia
{
public class BedroomSceneManager : CCSceneBase
{
    [SerializeField]
    private GameObject UIGrid;
    private CCCharacterAnimation mAnimCtrl;
    private Vector3 mTVOriginPos;

    #region Override Function

    [Inject]
    public TapGestureSignal tapGestureSignal {get; set;}

    protected override void AddListeners()
    {
        base.AddListeners();
        tapGestureSignal.AddListener (OnSceneTap);
    }

    protected override void RemoveListeners()
    {
        tapGestureSignal.RemoveListener (OnSceneTap);
        base.RemoveListeners();		
    }

    void OnSceneTap (TapGesture pTapGesture)
    {
        if (GameMainController.SceneStaus != SceneStatus.Play)
            return;

        if (GameMainController.SceneStaus != SceneStatus.Play)
            return;
        if (m_MainController.IsUGUITouched)
            return;
        if (m_CharacterManager.MainCharacter.PlayTouch())
            return;
    }
    #region Button

    protected override void PlayInit ()
    {
        base.PlayInit ();
            var mCharacter = m_CharacterManager.MainCharacter;
        mAnimCtrl = mCharacter.Animation;
        BedroomAniamtionData aniData = new BedroomAniamtionData();
        mAnimCtrl.SetAnimationData(aniData);
        mAnimCtrl.SwitchAnimation();

        // The shadow stops following Y, has its root offset reset and then follows the main bone's
        // transform.
        mCharacter.Shadow.followY = false;
        mCharacter.Shadow.ResetRootOffset();
        mCharacter.Shadow.SetFollowRootTrans(mCharacter.Bone.MainBone.transform);

        GameProcessBarManager processbar = GameMainController.UICamera.GetComponentInChildren<GameProcessBarManager>();
        processbar.onFinish = this.OnProcessFinish;
    }

    void OnProcessFinish ()
    {
        mAnimCtrl.PlayAnimation(m_MainController.gameData.CA_Bedroom_Win);
        ShowCameraAnim(mAnimCtrl.gameObject);
    }

    protected override void PlayEnd()
    {
        base.PlayEnd();
    }
        
    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick (button);
        switch (button.ButtonID)
        {
            case GameButtonID.Grid_Next:
                GridNextClick();
                break;
            case GameButtonID.Grid_Prev:
                GridPrevClick();
                break;
        }
    }

    void GridNextClick()
    {
        if (UIGrid != null)
        {
            // Linear slide to local Y 750 for next and -30 for previous, with touch blocked for
            // 0.35 s.
            CCAction.MoveLocalY(UIGrid,750, 0.3f,LeanTweenType.linear);

            StartCoroutine(TouchEnable(0.3f));
        }
    }

    void GridPrevClick()
    {
        if(UIGrid != null)
        {
            CCAction.MoveLocalY(UIGrid, -30,0.3f,LeanTweenType.linear);
            StartCoroutine(TouchEnable(0.3f));
        }
    }
        
    System.Collections.IEnumerator TouchEnable(float tTime)
    {
        tTime += 0.05f;
        m_MainController.SetTouchEnable(false);
        yield return new WaitForSeconds(tTime);
        m_MainController.SetTouchEnable(true);
    }
    #endregion
    #endregion
}
}
