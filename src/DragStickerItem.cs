/*
 * A sticker button that is dragged in two phases. On its first drag (DragFromStart) it moves under
 * mDragPanel with its collider off. A drop on the UI-layer collider named "Mask" switches it to
 * DragFree and fires endDragOnceCallBack once with the press position. Any other drop goes to the
 * base end-drag, and MoveBackFinish then restores its parent and collider. A free sticker follows
 * the pointer and destroys itself when dropped outside the Mask. A sticker that gameData marks as
 * locked gets a ButtonStateControl, and pressing it calls ShowRV instead of starting a drag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TabTale;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class DragStickerItem : CCDragButton,IGameItem
{
    private enum mDragType
    {
        DragFromStart,
        DragFree,
    }
	public Action<GameObject,Vector3> endDragOnceCallBack;
	public Action StartDragCallBack;
	private mDragType dragType;
	private Camera renderCamera;
	public StagramPhotoManager mPhotoManager;
	private Transform mRecordParent;

	public Transform mDragPanel;
	private Collider ImageCollider;
	[SerializeField]
	protected GameItemID m_ItemID;
	private ButtonStateControl m_StateControl;


	protected override void Start ()
	{
		base.Start ();
		// If no object is named "DialogCanvas Camera", renderCamera stays null, and drags use the
		// base OnCCDragMove and the UI camera for the drop test.
		GameObject cameraObj = GameObject.Find ("DialogCanvas Camera");
		if (cameraObj != null) {
			renderCamera = GameObject.Find ("DialogCanvas Camera").GetComponent<Camera> ();
		}
		mRecordParent = transform.parent;
		ImageCollider = GetComponent<Collider> ();
		ImageCollider.enabled = true;

        // For a locked sticker, a ButtonStateControl is taken from the children or loaded under
        // this transform, then initialised with this item's id. Otherwise only the component is
        // destroyed and the field is cleared, which makes every later lock check pass through.
        if (m_MainCtrl.gameData.GetStickerItemLockStatus(m_ItemID))
        {
            m_StateControl = GetComponentInChildren<ButtonStateControl>();
            if (m_StateControl == null)
            {
                m_StateControl = CCLoad.Load<ButtonStateControl>("ItemButtonState", transform);
            }
            m_StateControl.Init(mItemType.StickerItem, m_ItemID);
        }
        else 
        {
            m_StateControl = GetComponentInChildren<ButtonStateControl>();
            if (m_StateControl != null)
            {
                Destroy(m_StateControl);
            }
            m_StateControl = null;
                
        }
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		Clear();
		OnButtonClick ();
	}

	protected override void OnButtonPress (bool press)
	{
		// A sticker that is already placed in free mode skips the base press handling.
		if (dragType != mDragType.DragFree) {
			base.OnButtonPress (press);
		}
	}

	public GameItemID ItemID{	
		get {
            return m_ItemID;
		}
	}

	public Transform ItemTrans
	{
		get{ 
			return transform;
		}
	}

	public override void OnPointerDown (PointerEventData eventData)
	{
        // A locked sticker only calls ShowRV and never claims m_CurDrag, so its later drag events
        // return early.
        if (m_StateControl != null && m_StateControl.IsLocked)
        {
            m_StateControl.ShowRV();
            return;
        }

		Clear ();
		if (InDrag) {
			return;
		}
		if (InMoveBack) {
			return;
		}
		// A press is ignored while any item holds m_CurDrag. Otherwise this sticker claims it, and
		// the drag handlers below act only for the claimant.
		if (m_CurDrag != null) {
			return;
		}

		if (m_CurDrag == null) {
			m_CurDrag = this;
		}
			LocalScale = transform.localScale;
		OnButtonPress (true);
		startPos = transform.position;
		if (dragType == mDragType.DragFree) {
			mPhotoManager.mCurSelectSticker = gameObject;
		}
	}

	public override void OnBeginDrag (PointerEventData eventData)
	{
        if (m_StateControl != null && m_StateControl.IsLocked)
        {
            return;
        }
		if (m_CurDrag != this) {
			return;
		}
		OnCCDragStart (eventData);
		// StartDragCallBack fires on the first begun drag only and is then cleared.
		if (StartDragCallBack != null) {
			StartDragCallBack ();
			StartDragCallBack = null;
		}
		if (dragType == mDragType.DragFromStart) {
			// With its own collider disabled, the drop raycast in colliderwithFreeDragRange cannot
			// hit this sticker instead of the Mask.
			transform.parent = mDragPanel;
			ImageCollider.enabled = false;
		}
	}

	public override void OnDrag (PointerEventData eventData)
	{
		if (m_CurDrag != this) {
			return;
		}
		mOnCCDragMove (eventData);
	}

	protected void mOnCCDragMove (PointerEventData eventData)
	{
        if (m_StateControl != null && m_StateControl.IsLocked)
        {
            return;
        }

		if (InMoveBack) {
			return;
		}
		if (!InDrag) {
			return;
		}
		if (renderCamera == null) {
			base.OnCCDragMove (eventData);
			return;
		}
		if (dragType == mDragType.DragFromStart) {
			// The pointer's screen position is converted through renderCamera into a world
			// position, so the sticker sits under the pointer.
			transform.position = CCTool.GetWorldPosByCamera (eventData.position, renderCamera);
		} else {
			transform.position = CCTool.GetWorldPosByCamera (eventData.position, renderCamera);
		}
	}

	public override void OnEndDrag (PointerEventData eventData)
	{
        if (m_StateControl != null && m_StateControl.IsLocked)
        {
            return;
        }

		if (dragType == mDragType.DragFromStart) {
			// The first successful drop turns the sticker free permanently. After that, the else
			// branch handles every later drag.
			if (colliderwithFreeDragRange (eventData.position)) {
				dragType = mDragType.DragFree;
				if(endDragOnceCallBack!=null){
					endDragOnceCallBack (gameObject, startPos);
					endDragOnceCallBack = null;
				}
			} else {
				base.OnEndDrag (eventData);
			}
		} else {
			if (!colliderwithFreeDragRange (eventData.position)) {
				// If the destroyed sticker was the photo manager's selection, the selection is
				// cleared.
				if (mPhotoManager.mCurSelectSticker.Equals (gameObject)) {
					mPhotoManager.mCurSelectSticker = null;
				}
				Destroy (gameObject);
			}
		}
		// These resets run on every outcome, including after Destroy, because Unity destroys the
		// object only at the end of the frame.
		InDrag = false;
		m_MainCtrl.SetTouchEnable (true);
	}

	public override void MoveBackFinish ()
	{
		base.MoveBackFinish ();
		if (dragType == mDragType.DragFromStart) {
			transform.parent = mRecordParent;
			ImageCollider.enabled = true;
		}
	}

	protected bool colliderwithFreeDragRange (Vector3 pos)
	{
		// Without the dialog camera the drop is tested with the UI camera the drag moved on.
		Ray r = (renderCamera != null ? renderCamera : GameMainController.UICamera).ScreenPointToRay (pos);
		RaycastHit hit;
		// The ray reaches 10 units, hits only the "UI" layer, and counts only when the first
		// collider it hits is named "Mask".
		if (Physics.Raycast (r, out hit, 10.0f, 1 << LayerMask.NameToLayer ("UI"))) {
			if (hit.collider.name.Equals ("Mask")) {
				return true;
			}
		}
		return false;
	}
}
