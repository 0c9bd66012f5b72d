/*
 * Base for scene tools the player drags onto a character. At Start it reads whether its item is
 * already finished in the current scene, gathers the matching collider objects, and saves its
 * parent, sibling index and local position. A drag moves it onto the UI canvas on top of other
 * elements and sets the scene to Using. Moving back restores the saved placement and sets the
 * scene to Play. Subclasses call SetFinishStatus when an action succeeds: it plays feedback,
 * records the item as finished and adds its stars once, and raises the finish signal on every
 * call.
 */
using System.Collections.Generic;
using UnityEngine;
using TabTale.Zenmenia;

public class GameItemBaseDragButton : CCDragButton, IGameItem
{
	[SerializeField]
	protected GameItemID m_ItemID;
    public Transform m_TriggerPoint;
    public Transform m_OffsetPoint;
	public GameObject m_FinishStatus;

    protected bool IsPlaying = false;

	protected bool hasAction = false;
	public bool hasFinished = false;

    [Inject]
    public ProcessBarAddSignal m_StarAddSignal
    {
        get;
        set;
    }

    [Inject]
    public CCCharacterManager m_CharacterManager
    {
        get;
        set;
    }

    [Inject]
    public GameData m_GameData
    {
        get;
        set;
    }

	[Inject]
	public GameItemFinishSignal m_FinishSignal
	{
		get;
		set;
	}

	public GameItemID ItemID { get { return m_ItemID; } }
    public Transform ItemTrans { get { return transform; } }
	protected List<GameItemIDColliderObject> m_ItemChild;
    protected CCCharacterAnimation mAnimCtrl = null;

    private bool mPlayFinishParticle = false;

    protected override void Start()
    {
        base.Start();
		// Must run before GetColliders, which uses hasFinished to decide whether to disable or
		// collect the colliders.
		GetFinishStatus ();
        GetColliders();

        if (m_OffsetPoint != null)
        {
            // The offset point is negated, so a point at (0, 20, 0) gives a dragOffset of (0, -20,
            // 0).
            dragOffset = m_OffsetPoint.localPosition * -1.0f;
        }
		// Animations play on the target character when there is one, and on the main character
		// otherwise.
		if(m_CharacterManager.TargetCharacter!=null)
		{
        	mAnimCtrl = m_CharacterManager.TargetCharacter.Animation;
		}
		else
		{
			mAnimCtrl = m_CharacterManager.MainCharacter.Animation;
		}
        // MoveBackFinish restores these saved values after a drag.
        mOrignSiblingIndex = transform.GetSiblingIndex();
        mParentTrans = transform.parent;
        mOriginPos = transform.localPosition;
    }

	protected override void OnButtonPress(bool press)
	{
		base.OnButtonPress(press);
		if(press)
		{
			OnPressDown();
		}
        else if (!InDrag)
        {
            OnPressUp();
        }
	}
    protected virtual void OnPressDown()
    {

    }
    protected virtual void OnPressUp()
    {

    }
	/// <summary>
	/// when drag start
	/// </summary>
	protected override void OnCCDragStart(UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnCCDragStart(eventData);
		Vector3 pos = transform.position;
		// The world position is saved and restored around the reparent so the item does not jump.
		// Sibling index 100 draws it above its canvas siblings.
		transform.SetParent(GameMainController.Canvas_UI.transform);
		transform.position = pos;
		transform.SetSiblingIndex(100);
        GameMainController.SceneStaus = SceneStatus.Using;
	}

	protected override void OnCCDragMove(UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnCCDragMove(eventData);
		
	}

	/// <summary>
	/// when drag and release
	/// </summary>
	protected override void OnCCDragEnd(UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnCCDragEnd(eventData);
		if (hasAction)
		{
			return;
		}
	}

	public override void StopDrag ()
	{
		base.StopDrag ();
	}

	protected void GetFinishStatus()
	{
		m_MainCtrl.gameData.GetCurSceneItemFinish(m_ItemID);
		hasFinished = m_MainCtrl.gameData.GetCurSceneItemFinish(m_ItemID);
		if (m_FinishStatus != null)
			m_FinishStatus.SetActive (hasFinished);
	}

	protected void SetFinishStatus()
	{
        // The finish particle waits until the item has moved back, where MoveBackFinish spawns it.
        mPlayFinishParticle = true;
        PlayClincSmain();
        CCSound.Play(gameObject, "1.08", false);
		// The finish state, indicator and stars are applied only the first time. The finish signal
		// below fires on every successful use.
		if (!hasFinished)
		{
			m_MainCtrl.gameData.SetCurSceneItemFinish(m_ItemID);
			hasFinished = true;
			if (m_FinishStatus != null)
				m_FinishStatus.SetActive(true);
            m_StarAddSignal.Dispatch(m_MainCtrl.gameData.GetItemStar(m_ItemID));
		}
        m_FinishSignal.Dispatch();
    }

	void GetColliders()
	{
		m_ItemChild = new List<GameItemIDColliderObject>();
		// Searches the whole scene root. For a finished item, all of its colliders are disabled so
		// it cannot be applied again. Otherwise they are kept in m_ItemChild.
		foreach (GameItemIDColliderObject pObj in GameMainController.SceneManagerRoot.GetComponentsInChildren<GameItemIDColliderObject>())
		{
			if (pObj.m_GameItemID == m_ItemID)
			{
				if (hasFinished)
				{
					pObj.gameObject.SetActive(false);
					continue;
				}
				else
				{
					m_ItemChild.Add(pObj);
				}
			}
		}
	}

	protected Collider GetCollider(GameItemIDColliderObject pObj)
	{
		return pObj.GetComponent<Collider>();
	}

    private Transform mParentTrans;
    private int mOrignSiblingIndex;
    private Vector3 mOriginPos;

    public override void MoveBackFinish()
    {
        base.MoveBackFinish();
        if (mPlayFinishParticle)
        {
            mPlayFinishParticle = false;
			// Spawned at the drag start position with z set to -1.
			PlayParticle(new Vector3(startPos.x, startPos.y, -1));
		}
        transform.SetParent(mParentTrans);
        transform.SetSiblingIndex(mOrignSiblingIndex);
        transform.localPosition = mOriginPos;
        GameMainController.SceneStaus = SceneStatus.Play;
    }

    /// <summary>
    /// Only the Spa and Clinic scenes spawn a particle; in any other scene nothing is loaded.
    /// </summary>
    public void PlayParticle(Vector3 pPos)
    {
        if (m_MainCtrl.gameData.CurSceneID == GameSceneID.Spa)
        {
            CCLoad.LoadGameObject("particle_spa_drag_finished", pPos);
        }
        else if (m_MainCtrl.gameData.CurSceneID == GameSceneID.Clinic)
        {
            CCLoad.LoadGameObject("particle_clinic_drag_finished", pPos);
        }
    }
    void PlayClincSmain()
    {
        // In the Clinic the character smiles; in the Spa a star effect is loaded under the scene
        // root instead.
        if (m_MainCtrl.gameData.CurSceneID == GameSceneID.Clinic)
        {
            mAnimCtrl.PlayAnimation(m_MainCtrl.gameData.CA_Clinic_Smile);
        }
        else if (m_MainCtrl.gameData.CurSceneID == GameSceneID.Spa)
        {
            CCLoad.LoadGameObject("SPAFinsishStar", GameMainController.SceneManagerRoot, true);
        }
    }
}
