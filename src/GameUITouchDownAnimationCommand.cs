/*
 * Runs when GameUITouchDownAnimationSignal is dispatched: the touched UI object grows to 1.1 times
 * its scale, the same press look CCButton gives itself. GameUITouchUpAnimationCommand undoes it.
 */
using UnityEngine;
using strange.extensions.command.impl;

public class GameUITouchDownAnimationCommand : Command
{
	[Inject]
	public GameObject target { get; set; }

	public override void Execute()
	{
		target.transform.localScale = target.transform.localScale * 1.1f;
	}
}
