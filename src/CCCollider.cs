/*
 * Ray tests from a screen point: the ray goes from the given camera (the main camera when none is
 * given) through the point. They answer whether one collider is hit and where, every component of
 * a type on the colliders under the point, or the hit under the current touch.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CCCollider
{
	const float RayLength = 10000f;

	/// <summary>
	/// The hit of the ray on collider alone; an empty hit (collider null) when it misses.
	/// </summary>
	public static RaycastHit GetColliderHit(Camera cam, Collider collider, Vector3 screenPos)
	{
		RaycastHit hit = new RaycastHit();
		if (cam == null || collider == null)
		{
			return hit;
		}
		Ray ray = cam.ScreenPointToRay(screenPos);
		if (!collider.Raycast(ray, out hit, RayLength))
		{
			return new RaycastHit();
		}
		return hit;
	}

	public static RaycastHit GetColliderHit(Collider collider, Vector3 screenPos)
	{
		return GetColliderHit(Camera.main, collider, screenPos);
	}

	/// <summary>
	/// The world point where the ray meets collider; Vector3.zero when it misses.
	/// </summary>
	public static Vector3 GetColliderPos(Camera cam, Collider collider, Vector3 screenPos)
	{
		RaycastHit hit = GetColliderHit(cam, collider, screenPos);
		if (hit.collider == null)
		{
			return Vector3.zero;
		}
		return hit.point;
	}

	public static Vector3 GetColliderPos(Collider collider, Vector3 screenPos)
	{
		return GetColliderPos(Camera.main, collider, screenPos);
	}

	public static bool GetHitEnable(Collider collider, Vector3 screenPos)
	{
		return GetColliderHit(collider, screenPos).collider != null;
	}

	/// <summary>
	/// Whether the current touch (the mouse position) is on collider.
	/// </summary>
	public static bool IsTouchCollider(Collider collider)
	{
		return GetHitEnable(collider, Input.mousePosition);
	}

	/// <summary>
	/// The nearest hit of the main camera's ray through the current touch (the mouse position);
	/// an empty hit when it meets nothing.
	/// </summary>
	public static RaycastHit GetTouchHit()
	{
		RaycastHit hit;
		if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
		{
			return new RaycastHit();
		}
		return hit;
	}

	/// <summary>
	/// Every hit of the main camera's ray whose object has a T.
	/// </summary>
	public static List<RaycastHit> GetHitList<T>(Vector3 screenPos) where T : Component
	{
		List<RaycastHit> list = new List<RaycastHit>();
		foreach (RaycastHit hit in RaycastAll(Camera.main, screenPos))
		{
			if (hit.transform.GetComponent<T>() != null)
			{
				list.Add(hit);
			}
		}
		return list;
	}

	/// <summary>
	/// The T on every collider the ray meets, in the order of the hits.
	/// </summary>
	public static List<T> GetComponents<T>(Camera cam, Vector3 screenPos) where T : Component
	{
		List<T> list = new List<T>();
		foreach (RaycastHit hit in RaycastAll(cam, screenPos))
		{
			T comp = hit.collider.GetComponent<T>();
			if (comp != null)
			{
				list.Add(comp);
			}
		}
		return list;
	}

	static RaycastHit[] RaycastAll(Camera cam, Vector3 screenPos)
	{
		Ray ray = cam.ScreenPointToRay(screenPos);
		return Physics.RaycastAll(ray.origin, ray.direction, RayLength);
	}
}
