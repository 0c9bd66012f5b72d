/*
 * Turns pointer events into button callbacks: down and up go through OnButtonPress, which raises
 * onPress and, when PressAnimation is set, scales the object to 1.1 times its Awake scale with a
 * click sound on press and back on release, while a click raises onClick. A button turned off by
 * SetEnable(false) ignores the pointer.
 */
using System;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class CCButton : GameView, IPointerDownHandler, IPointerClickHandler, IPointerUpHandler
{
	private Vector3 _localScale;

	[SerializeField]
	private GameButtonID m_ButtonID;

	public GameButtonID ButtonID
	{
		get
		{
			return this.m_ButtonID;
		}
	}

	[SerializeField]
	protected GameAudioType m_SoundType = GameAudioType.Button_Normal;

	public Action<CCButton> onClick = delegate(CCButton t)
	{
	};

	public Action<CCButton, bool> onPress = delegate(CCButton button, bool press)
	{
	};

	[SerializeField]
	protected bool m_Enable = true;

	public bool PressAnimation = true;

	protected override void Awake()
	{
		base.Awake();
		// Captured once, so press scaling always multiplies this original scale and not an already
		// enlarged one: a scale of 1 grows to 1.1 and returns to exactly 1.
		this._localScale = base.transform.localScale;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (!this.m_Enable)
		{
			return;
		}
		this.OnButtonClick();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!this.m_Enable)
		{
			return;
		}
		this.OnButtonPress(true);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (!this.m_Enable)
		{
			return;
		}
		this.OnButtonPress(false);
	}

	protected virtual void OnButtonPress(bool press)
	{
		// Raised before the PressAnimation check, so listeners hear every press and release even
		// with the animation off.
		this.onPress(this, press);
		if (!this.PressAnimation)
		{
			return;
		}
		float scale = (!press) ? 1f : 1.1f;
		if (press)
		{
			CCSound.Play("1.01");
		}
		base.transform.localScale = this._localScale * scale;
	}

	public void SetEnable(bool enable)
	{
		this.m_Enable = enable;
	}

	protected virtual void OnButtonClick()
	{
		this.onClick(this);
	}
}
