/*
 * Scene signals bound in GameContext. PlayAllStarFinishSignal and ShowPromptBubbleSignal carry no
 * payload. SelectHomeSignal carries the chosen scene ID. GiftCarStartSignal carries the scene
 * whose gift the map's car brings, and GiftCarEndSignal the current character once the car has
 * driven off.
 */
using strange.extensions.signal.impl;

public class PlayAllStarFinishSignal : Signal { }

public class SelectHomeSignal : Signal<GameSceneID> { }

public class ShowPromptBubbleSignal : Signal { }

public class GiftCarStartSignal : Signal<GameSceneID> { }

public class GiftCarEndSignal : Signal<GameCharacterID> { }
