/*
 * UI signals bound in GameContext. The splash-screen and button-touch signals carry no payload.
 * The touch animation signals carry the touched UI object; GameContext runs
 * GameUITouchDownAnimationCommand or GameUITouchUpAnimationCommand when one is dispatched.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class ShowUISplashScreenSignal : Signal { }

public class HideUISplashScreenSignal : Signal { }

public class ForbidButtonUITouchSignal : Signal { }

public class GameUITouchDownAnimationSignal : Signal<GameObject> { }

public class GameUITouchUpAnimationSignal : Signal<GameObject> { }
