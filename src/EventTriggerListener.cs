/*
 * Turns pointer events on a UI object into plain callbacks that take the object: Get adds (or
 * finds) the listener on the object, and the caller sets the callbacks it wants.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class EventTriggerListener : MonoBehaviour, IPointerUpHandler, IPointerExitHandler
{
	public Action<GameObject> onUp;
	public Action<GameObject> onExit;

	public static EventTriggerListener Get(GameObject go)
	{
		EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
		if (listener == null)
		{
			listener = go.AddComponent<EventTriggerListener>();
		}
		return listener;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (onUp != null)
		{
			onUp(gameObject);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (onExit != null)
		{
			onExit(gameObject);
		}
	}
}
