/*
 * Declares three StrangeIoC signal types, which carry a button ID, a tooltip category with a
 * visibility flag, and a scene status.
 */
using UnityEngine;
using strange.extensions.signal.impl;

using TabTale;
using TabTale.Zenmenia;

	public class GameCommonIdButtonSignal : Signal <GameButtonID>
	{
		
	}

	public class ShowOrHideToolTipSignal : Signal <AssetCategoryType, bool>
	{

	}

	public class SceneStatusChangedSingal : Signal <SceneStatus>
	{

	}
