/*
 * Lets a bedroom item be dragged onto the character, or onto the clock_Cube collider for the alarm
 * clock, and then plays a timed sequence of character clips, particles and sounds before reporting
 * star progress. Start resolves the character animation, the clock collider and a lock-state
 * control, and locked items call ShowRV instead of dragging. A hit during a drag sets IsPlaying,
 * hides the icon and starts PlayAnimation. While IsPlaying is set, moves and drag ends are
 * ignored. The coroutine switches the scene to Using, runs the branch for the item ID, then clears
 * IsPlaying and ends the drag itself with the saved pointer data.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale.Zenmenia;

public class BedroomDragItem : CCDragButton,IGameItem
{
    /// <summary>
    /// The item's own Image; hidden at the hit so only the loaded scene object shows, and
    /// re-enabled in MoveBackFinish.
    /// </summary>
    private Image mDragImage;

    [SerializeField]
    private GameItemID m_ItemID;

    /// <summary>
    /// Particle objects spawned during PlayAnimation; RemoveListeners destroys any still present,
    /// so they are not left behind if the sequence does not reach its own Destroy calls.
    /// </summary>
    private GameObject sleepPar;

    private GameObject radioPar;

    /// <summary>
    /// Collider of the scene object named clock_Cube, found in Start; the alarm clock's drop test
    /// is made against it instead of against the character.
    /// </summary>
    BoxCollider clock_colider;

    public GameObject mItemPanel;

    protected CCCharacterAnimation mAnimCtrl;

    /// <summary>
    /// True from the moment a drop target is hit until PlayAnimation finishes; while set, drag
    /// moves are ignored and OnCCDragEnd returns early.
    /// </summary>
    protected bool IsPlaying;

    /// <summary>
    /// Pointer data saved at the hit so PlayAnimation can end the drag itself once the sequence is
    /// over.
    /// </summary>
    protected PointerEventData endPointerData;

    /// <summary>
    /// Local position captured at press and put back in MoveBackFinish.
    /// </summary>
    protected Vector3 OriginLocalPos;

    private ButtonStateControl m_StateControl;

    [SerializeField]
    private float m_ShadowY = 0.002f;


    public GameItemID ItemID { get{ return m_ItemID;}}
    public Transform ItemTrans { get { return transform;}}




    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }
    [Inject]
    public ProcessBarAddSignal m_StarAddSignal { get; set; }
    [Inject]
    public GameData m_GameData { get; set; }

    #region Override Function

    protected override void AddListeners()
    {
        base.AddListeners();
    }


    protected override void RemoveListeners()
    {
        if(sleepPar != null)
        {
            Destroy(sleepPar);
        }

        if (radioPar != null)
        {
            Destroy(radioPar);
        }
        base.RemoveListeners();
    }
        
    bool GetDragEnable()
    {
        return GameMainController.SceneStaus == SceneStatus.Play;
    }

    protected override void Start()
    {
        base.Start();
        mAnimCtrl = m_CharacterManager.MainCharacter.Animation;
        mDragImage = GetComponent<Image>();
        clock_colider = GameObject.Find("clock_Cube").GetComponent<BoxCollider>();
        // Loads a lock-state control under the parent and initialises it with this item's IDs; the
        // press, click and drag start handlers check its IsLocked.
        m_StateControl = CCLoad.Load<ButtonStateControl>("ItemButtonState",transform.parent);
        m_StateControl.Init(mItemType.GameItemID,m_ItemID);
    }

    protected override void OnButtonPress(bool press)
    {
        base.OnButtonPress(press);
        if (m_StateControl.IsLocked)
            return;
        if (press)
        {
            OriginLocalPos = transform.localPosition;
            Vector3 tVec = m_CharacterManager.MainCharacter.Bone.BodyMiddlePos;
            // The alarm clock's guide finger ends at the body middle shifted by (-4.8, -3); other
            // items point straight at the body middle.
            if (ItemID == GameItemID.Bedroom_alarm_clock)
            {
                tVec += new Vector3(-4.8f,-3f);
                GameMainController.Guide.ShowFinger(transform.position, tVec);

            }
            else
            {
                GameMainController.Guide.ShowFinger(transform.position, tVec);
            }
        }
        else if (!InDrag)
        {
            // Releasing without a drag hides the finger; during a drag it stays until a hit or the
            // drag end hides it.
            GameMainController.Guide.Hide();
        }
    }

    protected override void OnButtonClick ()
    {
        if (m_StateControl.IsLocked)
        {
            m_StateControl.ShowRV();
             return;
        }
        base.OnButtonClick();
    }

    protected override void OnCCDragStart(PointerEventData eventData)
    {
        // A locked item calls ShowRV and returns before base, so no drag begins.
        if(m_StateControl.IsLocked)
        {
            m_StateControl.ShowRV();
            return;
        }

        base.OnCCDragStart(eventData);
        m_MainCtrl.SetTouchEnable(true);
    }

    protected override void OnCCDragMove(PointerEventData eventData)
    {
        // Once a hit has started the sequence, further moves are ignored so PlayAnimation starts
        // only once.
        if (IsPlaying)
            return;

        if (!InDrag)
               return;

        base.OnCCDragMove(eventData);

        // The hit test runs after base has moved the item; the alarm clock tests the mouse
        // position against clock_colider, every other item asks the character whether it is
        // touched.
        if (ItemID == GameItemID.Bedroom_alarm_clock)
        {
            if (IsTouchColider(clock_colider))
            {
                IsPlaying = true;

                mDragImage.enabled = false;

                StartCoroutine(PlayAnimation());
                endPointerData = eventData;
                GameMainController.Guide.Hide();
            }
        }
        else
        {
            if (m_CharacterManager.MainCharacter.IsTouch())
            {
                IsPlaying = true;

                mDragImage.enabled = false;

                StartCoroutine(PlayAnimation());
                endPointerData = eventData;
                GameMainController.Guide.Hide();
            }
        }
    }

    protected override void OnCCDragEnd(PointerEventData eventData)
    {
        if (!InDrag)
            return;

        // While the sequence runs the drag is left open; PlayAnimation clears IsPlaying before
        // calling this method with the saved pointer data, which lets base end the drag.
        if (IsPlaying)
            return;

        base.OnCCDragEnd(eventData);
        GameMainController.Guide.Hide();
    }

    public override void StopDrag()
    {
        base.StopDrag();

    }
        

    private IEnumerator PlayAnimation()
    {
        // Slides the item panel to x 150 over 0.3 s and marks the scene Using; both are undone at
        // the end of the coroutine.
        LeanTween.move(mItemPanel.GetComponent<RectTransform>(),new Vector3(150f,0f,0f),0.3f);
        GameMainController.SceneStaus = SceneStatus.Using;

        CCButtonAniData aniData = GetAnimData();
        // The item's scene object is loaded for every item and destroyed after the branches below.
        GameObject m_ItemObject = CCLoad.LoadGameObject(aniData.itemName);

        if (ItemID == GameItemID.Bedroom_nipple)//奶嘴直接进入睡眠，然后离场
        {
            mAnimCtrl.PlayAnimation(aniData.charactor_data);
            float tAnimTime = CCTool.GetAnimLength(m_CharacterManager.MainCharacter.gameObject, aniData.charactor_data.AnimName);
            // The three waits add up to the clip length: 4.6 s, then 4 s with the sleep particle,
            // then the rest; with a 10 s clip the last wait is 1.4 s.
            yield return new WaitForSeconds(4.6f);
            sleepPar = CCLoad.LoadGameObject("Particle_Bedroom_sleep", new Vector3(0.092f, 0.319f, 0.176f));
            yield return new WaitForSeconds(4f);
            if (sleepPar != null)
            {
                Destroy(sleepPar);
            }
            yield return new WaitForSeconds(tAnimTime - 8.6f);
        }

        if (ItemID == GameItemID.Bedroom_toys_001 || ItemID == GameItemID.Bedroom_toys_002)//小白马 泰迪两个玩具 第一步直接开始睡眠动作 做完睡觉动作后再拿玩具 再离场
        {
            mAnimCtrl.PlayAnimation(aniData.charactor_data);
            float tAnimTime = CCTool.GetAnimLength(m_CharacterManager.MainCharacter.gameObject, aniData.charactor_data.AnimName);
            // Same pattern with 5.6 s and 3.9 s, so the last wait is the clip length minus 9.5 s.
            yield return new WaitForSeconds(5.6f);
            sleepPar = CCLoad.LoadGameObject("Particle_Bedroom_sleep", new Vector3(0.092f, 0.319f, 0.176f));
            yield return new WaitForSeconds(3.9f);
            if (sleepPar != null)
            {
                Destroy(sleepPar);
            }
            yield return new WaitForSeconds(tAnimTime - 9.5f);
        }
        // Radio items replace the background music with one sound and keep the music particle for
        // the whole clip, then restore the bedroom music; they also match the general branch
        // below, so the blanket sequence follows.
        if (ItemID == GameItemID.Bedroom_radio_001 || ItemID == GameItemID.Bedroom_radio_002)
        {
            mAnimCtrl.PlayAnimation(aniData.charactor_data);
            CCSound.StopBgMusic();
            CCSound.Play("7.04");
            radioPar = CCLoad.LoadGameObject("Particle_Recorder_Music_Home", new Vector3(0.304f, 0.175f, 0.368f));
            float tAnimTime = CCTool.GetAnimLength(m_CharacterManager.MainCharacter.gameObject, aniData.charactor_data.AnimName);
            yield return new WaitForSeconds(tAnimTime);
            if (radioPar != null)
            {
                Destroy(radioPar);
            }
            CCSound.PlayBgMusic(GameSceneID.Bedroom);
        }

        if(ItemID != GameItemID.Bedroom_alarm_clock && 
            ItemID != GameItemID.Bedroom_toys_001 &&
            ItemID != GameItemID.Bedroom_toys_002 &&
            ItemID != GameItemID.Bedroom_nipple &&
            ItemID != GameItemID.Bedroom_blanket_001 &&
            ItemID != GameItemID.Bedroom_blanket_002)//睡眠动作
        {
            // Blanket down, sleep with the sleep particle, blanket up, each wait taken from that
            // clip's length.
            mAnimCtrl.PlayAnimation(GameData.Instance.CA_Bedroom_Blanket_Down);
            yield return new WaitForSeconds(mAnimCtrl.GetAnimLength(GameData.Instance.CA_Bedroom_Blanket_Down));
            sleepPar = CCLoad.LoadGameObject("Particle_Bedroom_sleep", new Vector3(0.092f, 0.319f, 0.176f));
            mAnimCtrl.PlayAnimation(GameData.Instance.CA_Bedroom_Blanket_Sleep);
            yield return new WaitForSeconds(mAnimCtrl.GetAnimLength(GameData.Instance.CA_Bedroom_Blanket_Sleep));
            if (sleepPar != null)
            {
                Destroy(sleepPar);
            }
            mAnimCtrl.PlayAnimation(GameData.Instance.CA_Bedroom_Blanket_Up);
            yield return new WaitForSeconds(mAnimCtrl.GetAnimLength(GameData.Instance.CA_Bedroom_Blanket_Up));
        }

        // Blanket items run the same three clips, with a sound added at the start.
        if (ItemID == GameItemID.Bedroom_blanket_001 || ItemID == GameItemID.Bedroom_blanket_002)
        {
            mAnimCtrl.PlayAnimation(GameData.Instance.CA_Bedroom_Blanket_Down);
            CCSound.Play("2.31");
            yield return new WaitForSeconds(mAnimCtrl.GetAnimLength(GameData.Instance.CA_Bedroom_Blanket_Down));
            sleepPar = CCLoad.LoadGameObject("Particle_Bedroom_sleep", new Vector3(0.092f, 0.319f, 0.176f));
            mAnimCtrl.PlayAnimation(GameData.Instance.CA_Bedroom_Blanket_Sleep);
            yield return new WaitForSeconds(mAnimCtrl.GetAnimLength(GameData.Instance.CA_Bedroom_Blanket_Sleep));
            if (sleepPar != null)
            {
                Destroy(sleepPar);
            }
            mAnimCtrl.PlayAnimation(GameData.Instance.CA_Bedroom_Blanket_Up);
            yield return new WaitForSeconds(mAnimCtrl.GetAnimLength(GameData.Instance.CA_Bedroom_Blanket_Up));
        }


        if(ItemID == GameItemID.Bedroom_alarm_clock)
        {        
            mAnimCtrl.PlayAnimation(GameData.Instance.CA_Bedroom_Blanket_Down);
            yield return new WaitForSeconds(mAnimCtrl.GetAnimLength(GameData.Instance.CA_Bedroom_Blanket_Down));
            sleepPar = CCLoad.LoadGameObject("Particle_Bedroom_sleep", new Vector3(0.092f, 0.319f, 0.176f));
            mAnimCtrl.PlayAnimation(GameData.Instance.CA_Bedroom_Blanket_Sleep);
            yield return new WaitForSeconds(mAnimCtrl.GetAnimLength(GameData.Instance.CA_Bedroom_Blanket_Sleep));
            if (sleepPar != null)
            {
                Destroy(sleepPar);
            }

            // After the sleep clips, the loaded object's own Animation plays alongside the
            // character clip; its GameShadow child is removed after 2.2 s and the rest of the clip
            // is waited out.
            m_ItemObject.GetComponent<Animation>().Play();
            mAnimCtrl.PlayAnimation(aniData.charactor_data);
            yield return new WaitForSeconds(2.2f);
            if (m_ItemObject.GetComponentInChildren<GameShadow>() != null)
            {
                    Destroy(m_ItemObject.GetComponentInChildren<GameShadow>().gameObject);
            }
            float tAnimTime = CCTool.GetAnimLength(m_CharacterManager.MainCharacter.gameObject, aniData.charactor_data.AnimName);
            yield return new WaitForSeconds( tAnimTime - 2.2f);

        }

        if (m_ItemObject != null)
        {
            Destroy(m_ItemObject);
        }

        // IsPlaying must be false before OnCCDragEnd below, or that call would return early and
        // the drag would never end.
        IsPlaying = false;
        // Progress is reported and the character smiles, then the drag is ended, the scene returns
        // to Play and the panel slides back to x 0.
        AddStar(m_ItemID);

        mAnimCtrl.PlayAnimation(m_GameData.CA_Bedroom_Smile);
        OnCCDragEnd(endPointerData);
        GameMainController.SceneStaus = SceneStatus.Play;
        LeanTween.move(mItemPanel.GetComponent<RectTransform>(), new Vector3(0f, 0f, 0f), 0.3f);
    }

    /// <summary>
    /// Runs once the item has returned; the saved press position is reapplied and the icon shown
    /// again, undoing the hide done at the hit.
    /// </summary>
    public override void MoveBackFinish()
    {
        base.MoveBackFinish();
        transform.localPosition = OriginLocalPos;

        mDragImage.enabled = true;
    }

    #endregion

    #region Local Function

    CCButtonAniData GetAnimData()
    {
        return m_GameData.GetButtonAniData(ItemID);
    }

    /// <summary>
    /// Dispatches the current scene's star value for the Released state, read from the main
    /// controller's game data.
    /// </summary>
    void AddStar(GameItemID pID)
    {
        m_StarAddSignal.Dispatch(m_MainCtrl.gameData.GetSceneStar(GameData.Instance.CurSceneID, SceneStarState.Released));
    }

    /// <summary>
    /// Hit test of the current mouse position against the given box collider.
    /// </summary>
    public bool IsTouchColider(BoxCollider b_colider)
    {
        return CCCollider.GetHitEnable(b_colider, Input.mousePosition);
    }

    #endregion


}
