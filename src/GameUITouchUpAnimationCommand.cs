/*
 * Runs when GameUITouchUpAnimationSignal is dispatched: the released UI object shrinks back by the
 * 1.1 factor GameUITouchDownAnimationCommand applied, so a press followed by a release leaves its
 * scale where it started.
 */
using UnityEngine;
using strange.extensions.command.impl;

public class GameUITouchUpAnimationCommand : Command
{
	[Inject]
	public GameObject target { get; set; }

	public override void Execute()
	{
		target.transform.localScale = target.transform.localScale / 1.1f;
	}
}
