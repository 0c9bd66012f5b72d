/*
 * Lets one item at a time be pressed, clicked and dragged during play, then returned to its start.
 * The static m_CurDrag is claimed on pointer down and released on pointer up, and drag events act
 * only for the button holding it. Drag start turns touch off through m_MainCtrl, moves follow the
 * pointer, and drag end runs IMoveBack. IMoveBack glides or jumps back, turns touch on and calls
 * MoveBackFinish.
 */
using System;
using System.Collections;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class CCDragButton : GameView, IPointerDownHandler, IPointerClickHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	/// <summary>
	/// Shared by every instance: while it is set, no other button can take a press.
	/// </summary>
	public static CCDragButton m_CurDrag { get; set; }

	/// <summary>
	/// Drops the claim without any pointer-up logic, so a leftover m_CurDrag stops blocking every
	/// button.
	/// </summary>
	public static void Clear()
	{
		CCDragButton.m_CurDrag = null;
	}

	[Inject]
	public GameMainController m_MainCtrl { get; set; }

	private Vector3 _localScale;

	public Vector3 LocalScale
	{
		get
		{
			return this._localScale;
		}
		set
		{
			this._localScale = value;
		}
	}

	public GameButtonID m_ButtonID;

	public GameAudioType m_SoundType = GameAudioType.Button_Normal;

	public Action<CCDragButton> onClick = delegate(CCDragButton t)
	{
	};

	public Action<CCDragButton, bool> onPress = delegate(CCDragButton button, bool press)
	{
	};

	public Vector3 dragOffset = Vector3.zero;

	protected override void Awake()
	{
		base.Awake();
		this._localScale = base.transform.localScale;
	}

	protected Vector3 startPos;

	protected Vector3 startLocalPos;

	protected override void Start()
	{
		base.Start();
		// OnPointerDown refreshes this, so the return goes to where the latest press began.
		this.startPos = base.transform.position;
	}

	public bool BackAnimation = true;

	protected bool InDrag;

	protected bool InMoveBack;

	public virtual void OnPointerClick(PointerEventData eventData)
	{
		if (GameMainController.SceneStaus != SceneStatus.Play)
		{
			return;
		}
		this.OnButtonClick();
	}

	public virtual void OnPointerDown(PointerEventData eventData)
	{
		if (this.InDrag)
		{
			return;
		}
		if (this.InMoveBack)
		{
			return;
		}
		if (CCDragButton.m_CurDrag != null)
		{
			return;
		}
		if (CCDragButton.m_CurDrag == null)
		{
			// The claim is taken before the play check, so outside play a down still holds
			// m_CurDrag until the matching up.
			CCDragButton.m_CurDrag = this;
		}
		if (GameMainController.SceneStaus != SceneStatus.Play)
		{
			return;
		}
		this.OnButtonPress(true);
		this.startPos = base.transform.position;
	}

	public virtual void OnPointerUp(PointerEventData eventData)
	{
		// Scale is reset on every up, even on a button that holds no claim.
		base.transform.localScale = this._localScale * 1f;
		if (CCDragButton.m_CurDrag != this)
		{
			return;
		}
		CCDragButton.m_CurDrag = null;
		this.OnButtonPress(false);
	}

	protected virtual void OnButtonPress(bool press)
	{
		if (this.InDrag && press)
		{
			return;
		}
		if (this.InMoveBack)
		{
			return;
		}
		float scale = (!press) ? 1f : 1.1f;
		if (press)
		{
			CCSound.Play("1.01");
		}
		base.transform.localScale = this._localScale * scale;
		this.onPress(this, press);
	}

	protected virtual void OnButtonClick()
	{
		// Unity sends the click after the up, which has already cleared this button's claim, so
		// this mostly stops a click while another button is held.
		if (CCDragButton.m_CurDrag != null && CCDragButton.m_CurDrag != this)
		{
			return;
		}
		if (this.InDrag)
		{
			return;
		}
		this.onClick(this);
	}

	public virtual void OnBeginDrag(PointerEventData eventData)
	{
		if (CCDragButton.m_CurDrag != this)
		{
			return;
		}
		if (GameMainController.SceneStaus != SceneStatus.Play)
		{
			return;
		}
		this.OnCCDragStart(eventData);
	}

	public virtual void OnDrag(PointerEventData eventData)
	{
		if (CCDragButton.m_CurDrag != this)
		{
			return;
		}
		this.OnCCDragMove(eventData);
	}

	public virtual void OnEndDrag(PointerEventData eventData)
	{
		// No claim check here; StopDrag ignores a button that is not in a drag.
		this.OnCCDragEnd(eventData);
	}

	protected virtual void OnCCDragStart(PointerEventData eventData)
	{
		if (this.InMoveBack)
		{
			return;
		}
		if (this.InDrag)
		{
			return;
		}
		this.InDrag = true;
		this.m_MainCtrl.SetTouchEnable(false);
		this.OnButtonPress(false);
	}

	protected virtual void OnCCDragMove(PointerEventData eventData)
	{
		if (this.InMoveBack)
		{
			return;
		}
		if (!this.InDrag)
		{
			return;
		}
		base.transform.position = CCTool.GetScreenToUIWorldPos(eventData.position);
		// dragOffset is read in the object's local space, so the offset scales and rotates with
		// it.
		base.transform.position = base.transform.TransformPoint(this.dragOffset);
	}

	protected virtual void OnCCDragEnd(PointerEventData eventData)
	{
		this.StopDrag();
	}

	public virtual void StopDrag()
	{
		if (this.InMoveBack)
		{
			return;
		}
		if (!this.InDrag)
		{
			return;
		}
		this.InDrag = false;
		this.MoveBack();
	}

	protected void MoveBack()
	{
		base.StartCoroutine(this.IMoveBack());
	}

	protected IEnumerator IMoveBack()
	{
		if (this.BackAnimation)
		{
			this.InMoveBack = true;
			float distance = Vector3.Distance(base.transform.position, this.startPos);
			// Speed is 30 units per second: from 60 units away the glide takes 2 seconds.
			float time = distance / 30f;
			LeanTween.move(base.transform.gameObject, this.startPos, time).setIgnoreTimeScale(true);
			// Real time is used because the tween ignores time scale, so InMoveBack clears when
			// the glide ends even while the game is paused.
			float pTimeDuration = Time.realtimeSinceStartup + time;
			while (Time.realtimeSinceStartup < pTimeDuration)
			{
				yield return new WaitForEndOfFrame();
			}
			this.InMoveBack = false;
		}
		else
		{
			base.transform.position = this.startPos;
		}
		// Touch comes back only after the return, matching the disable in OnCCDragStart.
		this.m_MainCtrl.SetTouchEnable(true);
		this.MoveBackFinish();
	}

	/// <summary>
	/// Empty hook for subclasses, called after each return.
	/// </summary>
	public virtual void MoveBackFinish()
	{
	}
}
