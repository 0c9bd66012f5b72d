/*
 * Base behaviour for a furniture item the player drags around a home room. Start sets up physics
 * and colour: InitCollider derives movement limits from mesh bounds, copies the materials so
 * tinting stays per object, and locks the item; Init and AddShadow then prepare optional
 * particles, TV player and shadow. A drag calls SetMoveState, subclasses feed positions through
 * SetPosition and overlaps into mCollisionList, and OnDragEnd either deletes the item when it is
 * released over the control bar or locks it, sliding it back to mLockPos if it still overlaps. A
 * touch toggles lamp, radio and TV.
 */
using System.Collections.Generic;
using System.Linq;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

public class HomeDragBase : GameView
{
    //活动范围
    private const float MaxX = 3.6f;

    /// <summary>
    /// Room edges in world units; InitCollider turns these and the mirrored MaxX into pivot limits
    /// for each item, and MaxZ is the smaller z value.
    /// </summary>
    private const float MaxZ = -2.29f;
    private const float MinZ = 0.10f;
    protected Color CollishColor = new Color(1f, 0f, 0f, 1f);
    /// <summary>
    /// Set by SetMoveState to every HomeDragBase in this hierarchy, this one included; it stays
    /// null until the first drag.
    /// </summary>
    private List<HomeDragBase> ChildList;
    protected Color LockColor = new Color(150F / 255F, 150F / 255F, 150F / 255F, 255F / 255F);
    protected Color NormalColor = new Color(150F / 255F, 150F / 255F, 150F / 255F, 255F / 255F);
    public Vector3 DragOffset;
    public bool Enable_Height = true;
    [System.NonSerialized]
    public MeshCollider mMeshCollider;
    public HomeItemInfo m_info;
    public HomeDragBase.DragType itemDragType;

    [Inject]
    public GameRecordStateModel m_record { get; set; }

    /// <summary>
    /// Pivot limits derived in InitCollider from the mesh bounds; SetPosition overrides clamp to
    /// them.
    /// </summary>
    protected float Pos_Max_X;

    protected float Pos_Min_X;

    protected float Pos_Max_Z;

    protected float Pos_Min_Z;
    protected float Pos_Lock_Y;
    protected HomeDragBase.MoveState moveState;
    protected HomeDragBase.ColorType m_ColorType;

    /// <summary>
    /// True while the pointer's screen y is below HomeControlBar.BackBarPosY: a dragged item is
    /// hidden there, and one released there is deleted.
    /// </summary>
    public static bool EnableToBar()
    {
        return Input.mousePosition.y < HomeControlBar.BackBarPosY;
    }

    protected bool Inited;

    protected HomeButtonMenu mDragButton;


    protected Rigidbody mRagidBody;

    /// <summary>
    /// Objects overlapping this one while it moves; subclasses add and remove them on collision
    /// events, SetLockState clears the list, and any entry marks the spot as blocked.
    /// </summary>
    protected List<GameObject> mCollisionList = new List<GameObject>();
    public bool CollishWithFloor;

    ///  <summary>
    ///  锁住的位置
    ///  </summary>
    protected Vector3 mLockPos;

    /// <summary>
    /// Original _Color of each renderer material, index-aligned with m_MeshRenderer.sharedMaterials
    /// so the Set*Color methods can restore them.
    /// </summary>
    private List<Color> DefaultColor = new List<Color>();

    [System.NonSerialized]
    public Transform mParent;

    protected Transform mDefaultParent;
    public Vector3 LockPos
    {
        get { return mLockPos; }
    }

    protected Transform DefaultParent
    {
        get
        {
            if (mDefaultParent == null)
            {
                mDefaultParent = GameObject.Find("GameObjectRoot").transform;
            }
            return mDefaultParent;
        }
    }

    /// <summary>
    /// Adds a non-convex collider when none exists, so SetMoveState and SetLockState can always
    /// toggle convex through this property.
    /// </summary>
    public MeshCollider MeshCollider
    {
        get
        {
            if (mMeshCollider == null)
            {
                mMeshCollider = GetComponent<MeshCollider>();


                if (mMeshCollider == null)
                {
                    mMeshCollider = gameObject.AddComponent<MeshCollider>();
                    mMeshCollider.convex = false;
                }
            }
            return mMeshCollider;
        }
    }

    public virtual bool IsInCollision()
    {
        if (mCollisionList.Count == 0)
        {
            return false;
        }
        return true;
    }


    public void RemoveCollider(GameObject obj)
    {
        if (mCollisionList.Contains(obj))
        {
            mCollisionList.Remove(obj);
        }
    }

    protected Animation mAnimation;

    protected override void Awake()
    {
        base.Awake();
        mAnimation = GetComponent<Animation>();
    }

    /// <summary>
    /// Order matters: mDefaultParent is assigned before AddShadow parents the shadow to it, and
    /// InitCollider fills m_MeshRenderer, which AddShadow reads for bounds.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        mDefaultParent = GameObject.Find("GameObjectRoot").transform;
        InitCollider();
        Init();
        AddShadow();
    }

    protected GameShadow m_Shadow;

    /// <summary>
    /// The shadow lives under the root rather than under this object, so it has to be destroyed on
    /// its own.
    /// </summary>
    public void DestorySelf()
    {
        if (m_Shadow != null)
        {
            GameObject.Destroy(m_Shadow.gameObject);
        }

        GameObject.Destroy(gameObject);
    }

    private ParticleSystem m_Particle;//乐器音效

    private MeshRenderer m_MeshRenderer;

    private HomeTVPlayer m_MediaPlayer;
    private bool m_TvShowEnable;
    private Vector3 m_TvPos = Vector3.zero;


    protected virtual void Init()
    {
        m_Particle = GetComponentInChildren<ParticleSystem>();
        if (m_Particle != null)
        {
            m_Particle.gameObject.SetActive(false);
        }

        // A TV player is parked at local y 1000, out of view, and its real local position is kept
        // for SwitchTV to restore.
        m_MediaPlayer = GetComponentInChildren<HomeTVPlayer>();
        if (m_MediaPlayer != null)
        {
            m_TvPos = m_MediaPlayer.transform.localPosition;
            m_MediaPlayer.transform.localPosition = new Vector3(0, 1000, 0);
        }

    }

    public virtual void SetPosition(Vector3 pos)
    {

    }

    protected virtual void OnCollisionEnter(Collision collision)
    {

    }

    protected virtual void OnCollisionExit(Collision collision)
    {

    }

    /// <summary>
    /// Floor and Props items keep position freedom but no rotation; Wall items also lose z movement
    /// so they stay on the wall plane.
    /// </summary>
    void InitRagidBody()
    {
        if (itemDragType == HomeDragBase.DragType.Floor || itemDragType == HomeDragBase.DragType.Props)
        {
            mRagidBody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        }

        if (itemDragType == HomeDragBase.DragType.Wall)
        {
            mRagidBody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        }
    }


    /// <summary>
    /// Freezes every axis while the body is non-kinematic during a drag, so physics reports
    /// contacts but never pushes the item; SetPosition moves it through the transform.
    /// </summary>
    void LockRagidBody()
    {
        mRagidBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
    }

    /// <summary>
    /// Runs once, guarded by Inited. It needs a MeshRenderer in the hierarchy, because its bounds
    /// set the limits.
    /// </summary>
    public void InitCollider()
    {
        if (Inited)
        {
            return;
        }
        Inited = true;

        mRagidBody = GetComponent<Rigidbody>();
        if (mRagidBody == null)
        {
            mRagidBody = gameObject.AddComponent<Rigidbody>();
            mRagidBody.useGravity = false;
            mRagidBody.isKinematic = true;
        }

        MeshRenderer mesh = gameObject.GetComponentInChildren<MeshRenderer>();

        // Offsets the room edges by the mesh's extent from the pivot. With dif.x 0.2 and size.x 1,
        // Pos_Max_X = 3.6 - 0.7 = 2.9, and the right edge then lands at 2.9 + 0.2 + 0.5 = 3.6.
        Vector3 dif = mesh.bounds.center - this.transform.position;
        Vector3 size = mesh.bounds.size;
        Pos_Max_X = MaxX - (dif.x + size.x / 2);
        Pos_Min_X = -Pos_Max_X;
        // With dif.z 0 and size.z 1, Pos_Max_Z = -2.29 + 0.5 = -1.79, which puts the near-z edge
        // on MaxZ, and Pos_Min_Z = 0.10 - 0.5 = -0.40.
        Pos_Max_Z = MaxZ - (dif.z - size.z / 2);
        Pos_Min_Z = MinZ + (dif.z - size.z / 2);

        if (itemDragType == HomeDragBase.DragType.Wall)
        {
            Vector3 Pos = this.transform.position;
            Pos.z = Pos_Max_Z;
            this.transform.position = Pos;
        }

        InitMeshRenderer();

        InitRagidBody();

        SetLockState();
    }


    /// <summary>
    /// Records the default colours before swapping in instantiated copies, so later tinting changes
    /// only this object and never the shared material assets.
    /// </summary>
    private void InitMeshRenderer()
    {
        m_MeshRenderer = gameObject.GetComponentInChildren<MeshRenderer>();
        Material[] materials = m_MeshRenderer.sharedMaterials;
        foreach (var item in materials)
        {
            DefaultColor.Add(item.GetColor("_Color"));
        }

        List<Material> list = new List<Material>();

        for (int i = 0; i < materials.Length; i++)
        {
            Material mat = materials[i];
            list.Add(Material.Instantiate(mat));
        }
        m_MeshRenderer.sharedMaterials = list.ToArray();
    }


    public virtual void SetMoveState()
    {
        moveState = HomeDragBase.MoveState.Move;

        LockRagidBody();
        // A non-kinematic Rigidbody needs a convex MeshCollider in Unity, so convex is switched on
        // before isKinematic is cleared.
        MeshCollider.convex = true;
        mRagidBody.isKinematic = false;
        UpdateColor();

        ChildList = new List<HomeDragBase>(GetComponentsInChildren<HomeDragBase>());

        // Stops any put or touch animation so its Update no longer overwrites the position being
        // dragged.
        HomeDragAnimation.Instance.Stop();
    }


    public virtual void SetLockState()
    {
        moveState = HomeDragBase.MoveState.Lock;

        InitRagidBody();
        MeshCollider.convex = false;
        mRagidBody.isKinematic = true;
        UpdateColor();

        // mLockPos is updated only at a free spot, so MoveBack returns to the last valid
        // placement; OnDragEnd calls MoveBack before this clears the list.
        if (!IsInCollision())
        {
            mLockPos = this.transform.position;
        }
        this.transform.position = this.transform.position;
        mCollisionList.Clear();
        DragOffset = Vector3.zero;
    }




    /// <summary>
    /// Over the bar, the item and its shadow are hidden and the drag buttons of every item in
    /// ChildList follow the pointer in UI space, unless the own button is itself being dragged.
    /// Elsewhere the buttons hide again.
    /// </summary>
    protected void UpdateActive()
    {
        if (EnableToBar())
        {
            this.gameObject.SetActive(false);

            if (m_Shadow != null)
            {
                m_Shadow.gameObject.SetActive(false);
            }
            if (ChildList != null)
            {
                Vector3 pos = CCTool.GetScreenToUIWorldPos(Input.mousePosition);
                foreach (HomeDragBase item in ChildList)
                {
                    item.DragButton.SetShowEnable(true);
                    if (!DragButton.ButtonInDrag)
                    {
                        item.DragButton.transform.position = pos;
                    }

                }
            }
        }
        else
        {

            DragButton.SetShowEnable(false);
            this.gameObject.SetActive(true);

            if (m_Shadow != null)
            {
                m_Shadow.gameObject.SetActive(true);
            }

            if (ChildList != null)
            {
                foreach (HomeDragBase item in ChildList)
                {
                    item.DragButton.SetShowEnable(false);
                }
            }
        }
        UpdateColor();
    }


    /// <summary>
    /// Lock state always restores defaults; while moving, any overlap tints the item with
    /// CollishColor. Inactive objects are skipped.
    /// </summary>
    protected virtual void UpdateColor()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (moveState == MoveState.Lock)
        {
            SetNormalColor();
            return;
        }


        if (IsInCollision())
        {
            SetCollisionColor();
        }
        else
        {
            SetMoveColor();
        }
    }

    public enum ColorType
    {
        None,
        Move,
        Collish,
    }

    /// <summary>
    /// m_ColorType caches the last tint so repeated calls skip material writes; it starts as None,
    /// matching the untouched defaults.
    /// </summary>
    public void SetNormalColor()
    {
        if (m_ColorType == ColorType.None)
        {
            return;
        }

        m_ColorType = ColorType.None;
        Material[] materials = m_MeshRenderer.sharedMaterials;
        for (int i = 0; i < materials.Length; i++)
        {
            materials[i].SetColor("_Color", DefaultColor[i]);
        }
    }

    public void SetMoveColor()
    {
        if (m_ColorType == ColorType.Move)
        {
            return;
        }

        m_ColorType = ColorType.Move;
        Material[] materials = m_MeshRenderer.sharedMaterials;
        for (int i = 0; i < materials.Length; i++)
        {
            Color col = DefaultColor[i];
            materials[i].SetColor("_Color", col);
        }
    }

    public void SetCollisionColor()
    {
        if (m_ColorType == ColorType.Collish)
        {
            return;
        }

        m_ColorType = ColorType.Collish;

        Material[] materials = m_MeshRenderer.sharedMaterials;
        for (int i = 0; i < materials.Length; i++)
        {
            materials[i].SetColor("_Color", CollishColor);
        }
    }

    /// <summary>
    /// Tweens back to mLockPos, passing 0.3f and linear LeanTween easing to CCAction.Move.
    /// </summary>
    public void MoveBack()
    {
        CCAction.Move(gameObject, mLockPos, 0.3f, LeanTweenType.linear);
    }


    public HomeButtonMenu DragButton
    {
        get { return mDragButton; }
        set { mDragButton = value; }
    }

    protected bool IsColliderInside(MeshCollider otherCollider)
    {
        return false;
    }

    /// <summary>
    /// Needs a prior SetMoveState, because ChildList is read here. Release over the bar destroys
    /// every hierarchy item, this one included, and increments HomeGiftRemoved; otherwise the item
    /// is locked.
    /// </summary>
    public void OnDragEnd()
    {
        if (EnableToBar())
        {
            foreach (var item in ChildList)
            {
                item.DragButton.ResetButton();
                Destroy(item.gameObject);
            }

            if (m_Shadow != null)
            {
                Destroy(m_Shadow.gameObject);
            }
            Destroy(gameObject);

            m_record.HomeGiftRemoved++;
        }
        else
        {
            if (IsInCollision())
            {
                MoveBack();
            }
            else
            {
                PlayPutAnimation();
            }

            SetLockState();
        }
    }

    public enum DragType
    {
        Floor,
        Wall,
        Props
    }

    public enum MoveState
    {
        None, Move, Lock
    }

    public void PlayPutAnimation()
    {
        HomeDragAnimation.Instance.Play(this.gameObject);

        CCSound.Play(GameAudioType.Home_Model_Putdown);
    }

    /// <summary>
    /// Besides the shared animation, toggles whichever of lamp, radio particles and TV this item
    /// has.
    /// </summary>
    public void PlayTouchAnimation()
    {
        HomeDragAnimation.Instance.Play(this.gameObject);

        SwitchLight();

        SwitchRadio();
        
        SwitchTV();

        CCSound.Play(GameAudioType.Home_Model_Click);
    }


    private void SwitchLight()
    {
        // Only the four lamp tags switch a light, and those prefabs need a HomeLight component.
        if (m_info.tag == HomeItemTag.Home_01_Lamp || m_info.tag == HomeItemTag.Home_02_Lamp || m_info.tag == HomeItemTag.Home_03_Lamp || m_info.tag == HomeItemTag.Home_04_Lamp)
        {
            HomeLight light = GetComponent<HomeLight>();
            light.SwitchLight();
        }
    }




    /// <summary>
    /// Items with a particle child act as radios: the particle visibility flips, and a looping
    /// "radio" clip plays or stops on the first MeshRenderer's CCCharacterAnimation.
    /// </summary>
    private void SwitchRadio()
    {
        if (m_Particle != null)
        {
            bool enable = m_Particle.gameObject.activeSelf;
            enable = !enable;
            m_Particle.gameObject.SetActive(enable);
            var mesh = gameObject.GetComponentInChildren<MeshRenderer>();
            if (mesh == null) { return; }
            CCCharacterAnimation animation = mesh.GetComponent<CCCharacterAnimation>();
            if (animation == null) { return; }
            if (enable)
            {
                CCAnimationData data = new CCAnimationData("radio", string.Empty, WrapMode.Loop);
                animation.PlayAnimation(data);
            }
            else
            {
                animation.Stop();
            }
        }
    }

    /// <summary>
    /// Shows the player at its saved position and plays it, or parks it at local y 1000 and stops
    /// it.
    /// </summary>
    private void SwitchTV()
    {

        if (m_MediaPlayer == null) { return; }
        m_TvShowEnable = !m_TvShowEnable;
        if (m_TvShowEnable)
        {
            m_MediaPlayer.transform.localPosition = m_TvPos;
            m_MediaPlayer.Play();
        }
        else
        {
            m_MediaPlayer.transform.localPosition = new Vector3(0, 1000, 0);
            m_MediaPlayer.Stop();
        }
    }


    private void AddShadow()
    {
        // Wall items and both carpet tags get no shadow; others get one under the root, sized from
        // the renderer bounds, with followY off.
        if (itemDragType == DragType.Wall || m_info.tag == HomeItemTag.Carpet_01 || m_info.tag == HomeItemTag.Carpet_02)
        {
            return;
        }

        GameShadow g = GameShadow.Create(this.transform, mDefaultParent);
        g.followY = false;
        g.InitSize(m_MeshRenderer.bounds);
        m_Shadow = g;

    }




    /// <summary>
    /// Loads the prefab named by HomeData for info and fills mParent and m_info right after the
    /// load, before Start runs, so Start and AddShadow can read m_info.
    /// </summary>
    public static HomeDragBase Create(HomeItemInfo info, Transform parentTrans, Vector3 pos)
    {
        string prefabName = HomeData.Instance.GetPrefabsName(info);
        GameObject go = CCLoad.LoadGameObject(prefabName, parentTrans, true);
        go.transform.position = pos;
        HomeDragBase drag = go.GetComponent<HomeDragBase>();
        drag.mParent = parentTrans;
        drag.m_info = info;
        return drag;
    }

}
