/*
 * Keyboard shortcuts used while developing (for example a key that takes a photo or sends the
 * gift car).
 */
using UnityEngine;

public static class CCInput
{
	public static bool GetKeyDown(KeyCode key)
	{
		return Input.GetKeyDown(key);
	}
}
