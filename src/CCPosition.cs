/*
 * Sets or shifts one coordinate of a Transform's position while keeping the others. Set_ and Add_
 * work on the world position, SetLocal_ and AddLocal on the local position. They are extension
 * methods, so they are called both as CCPosition.SetLocal_Y(trans, y) and as trans.SetLocal_Y(y).
 */
using UnityEngine;

public static class CCPosition
{
	public static void Set_X(this Transform trans, float x)
	{
		Vector3 pos = trans.position;
		pos.x = x;
		trans.position = pos;
	}

	public static void Set_Z(this Transform trans, float z)
	{
		Vector3 pos = trans.position;
		pos.z = z;
		trans.position = pos;
	}

	public static void Add_Y(this Transform trans, float y)
	{
		Vector3 pos = trans.position;
		pos.y += y;
		trans.position = pos;
	}

	public static void SetLocal_X(this Transform trans, float x)
	{
		Vector3 pos = trans.localPosition;
		pos.x = x;
		trans.localPosition = pos;
	}

	public static void SetLocal_Y(this Transform trans, float y)
	{
		Vector3 pos = trans.localPosition;
		pos.y = y;
		trans.localPosition = pos;
	}

	public static void SetLocal_Z(this Transform trans, float z)
	{
		Vector3 pos = trans.localPosition;
		pos.z = z;
		trans.localPosition = pos;
	}

	public static void AddLocal(this Transform trans, Vector3 offset)
	{
		trans.localPosition = trans.localPosition + offset;
	}

	/// <summary>
	/// Sets the local x and y of a UI element, keeping its local z.
	/// </summary>
	public static void SetLocalPosition(this RectTransform trans, Vector2 pos)
	{
		trans.localPosition = new Vector3(pos.x, pos.y, trans.localPosition.z);
	}
}
