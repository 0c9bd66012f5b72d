/*
 * Starts the scenes' tweens through LeanTween: world or local moves, rotations to Euler angles and
 * scaling, each over a time with an ease (linear unless given). Stop cancels every tween running
 * on the object, so a new move can take over from one still running.
 */
using UnityEngine;

public static class CCAction
{
	public static LTDescr Move(GameObject go, Vector3 to, float time, LeanTweenType ease = LeanTweenType.linear)
	{
		return LeanTween.move(go, to, time).setEase(ease);
	}

	public static LTDescr MoveX(GameObject go, float to, float time, LeanTweenType ease = LeanTweenType.linear)
	{
		return LeanTween.moveX(go, to, time).setEase(ease);
	}

	public static LTDescr MoveY(GameObject go, float to, float time, LeanTweenType ease = LeanTweenType.linear)
	{
		return LeanTween.moveY(go, to, time).setEase(ease);
	}

	public static LTDescr MoveZ(GameObject go, float to, float time, LeanTweenType ease = LeanTweenType.linear)
	{
		return LeanTween.moveZ(go, to, time).setEase(ease);
	}

	public static LTDescr MoveLocal(GameObject go, Vector3 to, float time, LeanTweenType ease = LeanTweenType.linear)
	{
		return LeanTween.moveLocal(go, to, time).setEase(ease);
	}

	public static LTDescr MoveLocalX(GameObject go, float to, float time, LeanTweenType ease = LeanTweenType.linear)
	{
		return LeanTween.moveLocalX(go, to, time).setEase(ease);
	}

	public static LTDescr MoveLocalY(GameObject go, float to, float time, LeanTweenType ease = LeanTweenType.linear)
	{
		return LeanTween.moveLocalY(go, to, time).setEase(ease);
	}

	/// <summary>
	/// Turns the object to the given Euler angles.
	/// </summary>
	public static LTDescr RotateTo(GameObject go, Vector3 eulerAngles, float time, LeanTweenType ease = LeanTweenType.linear)
	{
		return LeanTween.rotate(go, eulerAngles, time).setEase(ease);
	}

	/// <summary>
	/// Turns the object about y to the given angle, keeping its x and z angles.
	/// </summary>
	public static LTDescr RotateToY(GameObject go, float y, float time, LeanTweenType ease = LeanTweenType.linear)
	{
		Vector3 angles = go.transform.eulerAngles;
		angles.y = y;
		return RotateTo(go, angles, time, ease);
	}

	public static LTDescr ScaleTo(GameObject go, Vector3 to, float time, LeanTweenType ease = LeanTweenType.linear)
	{
		return LeanTween.scale(go, to, time).setEase(ease);
	}

	public static void Stop(GameObject go)
	{
		LeanTween.cancel(go);
	}
}
