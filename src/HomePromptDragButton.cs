/*
 * Drag button in the play hand that carries the chosen item onto the main character and plays the
 * matching scene. SetItemID picks which icon shows, and pressing draws a guide finger toward the
 * character. Once a drag touches the character, the icon hides, the hand slides back and
 * PlayAnimation runs. PlayAnimation marks the scene as in use, spawns the item at the character
 * and plays the character's animation while filling the process bar over the same time. It then
 * marks the scene complete, ends the drag and calls HomeControlPlay.HideHand. The radio item
 * instead plays a random dance with party music and a three-stage item animation.
 */
using UnityEngine;
using System.Collections;
using TabTale;
using UnityEngine.EventSystems;
using TabTale.Zenmenia;
using Image = UnityEngine.UI.Image;

public class HomePromptDragButton : CCDragButton,IGameItem
{
    [SerializeField]
    private GameItemID m_ItemID;

    private Image mDragImage;

    [SerializeField]
    private GameObject m_HomePlay_Shoes;
    [SerializeField]
    private GameObject m_HomePlay_paper;
    [SerializeField]
    private GameObject m_Feed_Xiangchang;
    [SerializeField]
    private GameObject m_Feed_Bingjingling;
    [SerializeField]
    private GameObject m_Homeplay_Dance;

    private GameObject m_SelectedObj;

    public GameItemID ItemID
    {
        get { return m_ItemID; }
    }

    public Transform ItemTrans
    {
        get { return transform; }
    }

    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }

    [Inject]
    public ProcessBarAddSignal m_StarAddSignal { get; set; }

    [Inject]
    public GameData m_GameData { get; set; }

    /// <summary>
    /// HomeControlPlay reads this to ignore button clicks in the middle of a drag.
    /// </summary>
    public bool InDragMove
    {
        get { return InDrag; }
    }

    /// <summary>
    /// True from the touch that starts a scene until PlayAnimation ends. It blocks later drag
    /// moves, so each drag starts a scene only once.
    /// </summary>
    protected bool IsPlaying;

    /// <summary>
    /// The drag event saved when the scene starts, passed to OnCCDragEnd when the scene finishes.
    /// </summary>
    protected PointerEventData endPointerData;

    protected Vector3 OriginLocalPos;

    protected override void AddListeners()
    {
        base.AddListeners();

    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
    }

    private bool GetDragEnable()
    {
        return GameMainController.SceneStaus == SceneStatus.Play;
    }

    protected override void Start()
    {
        base.Start();
        mDragImage = GetComponent<Image>();
        processBar = FindObjectOfType<GameProcessBarManager>();
        // Cached for PlayProcessBar, which fills this bar.
        processBar.IgnoreGameState = true;
    }

    protected override void OnButtonPress(bool press)
    {
        base.OnButtonPress(press);
        if (press)
        {
            // Saved so MoveBackFinish can put the button back where the press began.
            OriginLocalPos = transform.localPosition;
            Vector3 centerPos = m_CharacterManager.MainCharacter.Bone.BodyMiddlePos;
            GameMainController.Guide.ShowFinger(transform.position, centerPos);
        }
        else if(!InDrag)
        {
            // A release without a drag removes the finger. During a drag the finger stays until
            // the character is touched or the drag ends.
            GameMainController.Guide.Hide();
        }
    }

    protected override void OnCCDragStart(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnCCDragStart(eventData);

        m_MainCtrl.SetTouchEnable(true);
    }

    protected override void OnCCDragMove(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (IsPlaying)
        {
            return;
        }
        if (!InDrag)
        {
            return;
        }

        base.OnCCDragMove(eventData);

        // The first move that reaches the character starts the scene, and IsPlaying then drops
        // every later move.
        if (m_CharacterManager.MainCharacter.IsTouch())
        {
            IsPlaying = true;
            mDragImage.enabled = false;
            m_SelectedObj.SetActive(false);
           
            StartCoroutine(PlayAnimation());
            endPointerData = eventData;
            //hide move 
            GameMainController.Guide.Hide();
            var home= GetComponentInParent<HomeControlPlay>();
            // Slides the hand out while the character plays. HideHand at the end of PlayAnimation
            // slides it again and then hides it.
            StartCoroutine(home.MoveBackHand());
        }
    }

    protected override void OnCCDragEnd(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnCCDragEnd(eventData);
        GameMainController.Guide.Hide();

    }

    public override void StopDrag()
    {
        base.StopDrag();
    }

    GameProcessBarManager processBar;
    IEnumerator PlayAnimation()
    {
        // The scene status is Using for the whole scene and becomes Complete once it is done.
        GameMainController.SceneStaus = SceneStatus.Using;

        if (m_ItemID == GameItemID.Homeplay_Shouyinji)
        {
            yield return StartCoroutine(PlayRadio());
        }
        else
        {
            CCButtonAniData aniData = GetAnimData();
            GameObject m_ItemObject = CCLoad.LoadGameObject(aniData.itemName, Vector3.zero);
            m_ItemObject.transform.position = m_CharacterManager.MainCharacter.transform.position;
            AddShadow(m_ItemObject);

            m_CharacterManager.MainCharacter.Animation.PlayAnimation(aniData.charactor_data);
            if (m_ItemID == GameItemID.Feed_006)
            {
                // This item uses fixed timings. The bar fills over 5.43333 s, the item's animation
                // stops at 5.2 s, the item slides to x -1.5 over 0.4333 s and is then destroyed.
                StartCoroutine(PlayProcessBar(5.43333f));

                yield return new WaitForSeconds(5.2f);
                m_ItemObject.GetComponent<Animation>().Stop();
                CCAction.MoveX(m_ItemObject, -1.5f, 0.4333f, LeanTweenType.linear);

                yield return new WaitForSeconds(0.4333f);
                // A destroyed Unity object compares equal to null, so this skips an object that is
                // already gone.
                if (m_ItemObject != null)
                {
                    Destroy(m_ItemObject);
                }
            }
            else
            {
                Animation ani = m_ItemObject.GetComponent<Animation>();
                // The item and character animations can differ in length. The item is destroyed
                // after its own clip ends, while the bar and the wait follow the character's
                // animation.
                float itemTime = ani.clip.length;
                float time = CCTool.GetAnimLength(m_CharacterManager.MainCharacter.gameObject, aniData.charactor_data.AnimName);
                StartCoroutine(PlayProcessBar(time));
                StartCoroutine(DelayDestory(m_ItemObject, itemTime));

                yield return new WaitForSeconds(time);
            }
        }  

        GameMainController.SceneStaus = SceneStatus.Complete;

        IsPlaying = false;
        // Ends the drag with the event saved when the scene started.
        OnCCDragEnd(endPointerData);

        FindObjectOfType<HomeControlPlay>().HideHand();
    }

    IEnumerator DelayDestory(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        if (obj != null)
        {
            Destroy(obj);
        }
    }

    private void AddShadow(GameObject m_ItemObject)
    {
        HomeShadowTag shadowTag = m_ItemObject.GetComponent<HomeShadowTag>();
        if (shadowTag != null)
        {
            // Only prefabs with a HomeShadowTag get a shadow. It follows the tag's ShadowBone and
            // is sized from the skinned mesh bounds when there are any, otherwise from the mesh
            // renderer.
            var shadow = GameShadow.Create(m_ItemObject.transform, m_ItemObject.transform.parent);
            shadow.OffsetY = 0.002f;
            shadow.followY = false;
            shadow.SetFollowRootTrans(shadowTag.ShadowBone.transform);

            if (shadowTag.m_SkinnedMeshRender != null)
            {
                shadow.InitSize(shadowTag.m_SkinnedMeshRender.bounds);
            }
            else
            {
                shadow.InitSize(shadowTag.MeshRender.bounds);
            }
            if(ItemID==GameItemID.Homeplay_Xiezi)
            {
                shadow.ResetRootOffset();
            }
            // For Feed_006 the shadow keeps no 0.002 lift.
            if (ItemID == GameItemID.Feed_006)
            {
                shadow.OffsetY = 0;
            }
        }
    }

    IEnumerator PlayRadio()
    {
        CCAnimationData[] aniArray = {m_GameData.CA_Party_Dance_02,m_GameData.CA_Party_Dance_03,m_GameData.CA_Party_Dance_04 };
        // The integer form of Random.Range excludes the maximum, so this picks one of the three
        // dances.
        int index = UnityEngine.Random.Range(0, aniArray.Length);
        CCAnimationData ani = aniArray[index];
        m_CharacterManager.MainCharacter.Animation.PlayAnimation(ani);

        CCSound.PlayBgMusic(GameAudioType.Party_BgMusic_02);

        float time = CCTool.GetAnimLength(m_CharacterManager.MainCharacter.gameObject, ani.AnimName);
        StartCoroutine(PlayRadioItem(time));
        StartCoroutine(PlayProcessBar(time));

        yield return new WaitForSeconds(time);

        // Once the dance ends, switches the music back to the current scene's track.
        CCSound.PlayBgMusic(m_GameData.CurSceneID);
    }

    IEnumerator PlayRadioItem(float time)
    {
        GameObject m_ItemObject = CCLoad.LoadGameObject("homeplay@shouyinji", Vector3.zero);
        m_ItemObject.transform.position = m_CharacterManager.MainCharacter.transform.position;

        AddShadow(m_ItemObject);

        Animation animation = m_ItemObject.GetComponent<Animation>();
        animation.Play("in");
        float intime = CCTool.GetAnimLength(m_ItemObject, "in");
        yield return new WaitForSeconds(intime);

        animation.wrapMode = WrapMode.Loop;
        animation.Play("play");

        float endtime = CCTool.GetAnimLength(m_ItemObject, "out");
        // The loop runs for whatever is left of the dance after the in and out clips. A 6 s dance
        // with a 1 s in and a 1 s out loops "play" for 4 s, so "out" ends when the dance does.
        yield return new WaitForSeconds(time - intime - endtime);

        // Switching to Once makes "out" play a single time.
        animation.wrapMode = WrapMode.Once;

        animation.Play("out");
        yield return new WaitForSeconds(endtime);

        Destroy(m_ItemObject);
    }

    IEnumerator PlayProcessBar(float time)
    {
        float start = 0f;
        while (true)
        {
            // Progress is elapsed time over the duration, truncated to an int. At half the time,
            // the bar shows half of MaxValue rounded down.
            start += Time.deltaTime;
            if (start > time)
            {
                // Clamping makes the last value exactly MaxValue, which ends the loop.
                start = time;
            }
            int value = (int)(start/time * GameProcessBarManager.MaxValue);
            processBar.SetValue(value);
            if (value == GameProcessBarManager.MaxValue)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    public override void MoveBackFinish()
    {
        base.MoveBackFinish();
        // Restores the position recorded on press and shows the image again after the touch in
        // OnCCDragMove hid it.
        transform.localPosition = OriginLocalPos;
        mDragImage.enabled = true;
    }

    private CCButtonAniData GetAnimData()
    {
        return m_GameData.GetButtonAniData(ItemID);
    }

    private void AddStar(GameItemID pID)
    {
        GameProcessBarManager pbm = FindObjectOfType<GameProcessBarManager>();
        pbm.SetValue(GameProcessBarManager.MaxValue);
    }

    public void SetItemID(GameItemID ID)
    {
        m_ItemID = ID;
        // Hides the previous item's icon so only one shows. An ID missing from the switch keeps
        // the previous object assigned, so that object is shown again.
        if(m_SelectedObj!=null)
        {
            m_SelectedObj.SetActive(false);
        }
           
        switch(ID)
        {
            case GameItemID.Feed_003:
                m_SelectedObj = m_Feed_Bingjingling;
                break;
            case GameItemID.Feed_006:
                m_SelectedObj = m_Feed_Xiangchang;
                break;
            case GameItemID.Homeplay_Shouyinji:
                m_SelectedObj = m_Homeplay_Dance;
                break;
            case GameItemID.Homeplay_Baozhi:
                m_SelectedObj = m_HomePlay_paper;
                break;
            case GameItemID.Homeplay_Xiezi:
                m_SelectedObj = m_HomePlay_Shoes;
                break;
        }
        if(m_SelectedObj!=null)
        {
            m_SelectedObj.SetActive(true);
        }
    }
}



/// <summary>
/// Strange signal type that carries no parameters.
/// </summary>
public class HomeGiftEndSignal : strange.extensions.signal.impl.Signal
{
}
