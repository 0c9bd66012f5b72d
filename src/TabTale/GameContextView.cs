/*
 * The start: the context view on the root of the first scene. Awake keeps the root across level
 * loads, creates GameContext with itself and binds the root's GameMainController,
 * CCCharacterManager and StoreData by value, so every view and command injected from then on shares
 * these instances.
 */
using UnityEngine;
using strange.extensions.context.impl;

namespace TabTale
{
	public class GameContextView : ContextView
	{
		void Awake()
		{
			DontDestroyOnLoad(gameObject);
			GameContext gameContext = new GameContext(this);
			context = gameContext;
			gameContext.injectionBinder.Bind<GameMainController>().ToValue(GetComponentInChildren<GameMainController>(true));
			gameContext.injectionBinder.Bind<CCCharacterManager>().ToValue(GetComponentInChildren<CCCharacterManager>(true));
			gameContext.injectionBinder.Bind<StoreData>().ToValue(GetComponentInChildren<StoreData>(true));
		}
	}
}
