/*
 * Forwards pointer drags to delegates that callers assign. OnBeginDrag stores the press position,
 * each OnDrag passes the event and that position to OnDragMoveUpdate, and OnEndDrag calls
 * OnDrageEndCallBack. A delegate that is not assigned is skipped.
 */
using UnityEngine;
using TabTale;
using System;
using UnityEngine.EventSystems;

public class BoaderDragControl:GameView,IBeginDragHandler,IDragHandler,IEndDragHandler{
	private Transform mMainPanel;

	protected override void OnRegister ()
	{
		mMainPanel = transform.parent;	
		base.OnRegister ();
	}

	public Action<PointerEventData,Vector2> OnDragMoveUpdate;
	public Action OnDrageEndCallBack;
	protected virtual void OnCCDragMove(PointerEventData eventData){
		if (OnDragMoveUpdate != null) {
			// startPos is the screen position saved in OnBeginDrag, so a receiver can measure the
			// total offset against eventData.position.
			OnDragMoveUpdate (eventData,startPos);
		}
	}
	private Vector2 startPos;
	public virtual void OnBeginDrag(PointerEventData eventData){
		startPos = eventData.position;

	}
	public virtual void OnDrag(PointerEventData eventData){
		OnCCDragMove (eventData);
	}

	public virtual void OnEndDrag(PointerEventData eventData){
		if (OnDrageEndCallBack !=null) {
			OnDrageEndCallBack ();
		}
	}

}
