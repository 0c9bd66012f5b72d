/*
 * Messages for the tester, such as the note to restart the game after the store was reset.
 */
using UnityEngine;

public static class CCLog
{
	public static void ShowPopMsg(string msg)
	{
		Debug.LogWarning(msg);
	}
}
