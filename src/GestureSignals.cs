/*
 * Signals that carry FingerGestures input to the scenes: taps, one- and two-finger drags, pinches,
 * swipes, and the raw finger down and up events. GameContext binds them as cross-context
 * singletons, so a scene manager that listens on one hears every gesture dispatched on it.
 * EnableFingerGestureSignal carries no payload.
 */
using strange.extensions.signal.impl;

public class TapGestureSignal : Signal<TapGesture> { }

public class DragGestureSignal : Signal<DragGesture> { }

public class PinchGestureSignal : Signal<PinchGesture> { }

public class SwipeGestureSignal : Signal<SwipeGesture> { }

public class TwoFingerDragGestureSignal : Signal<DragGesture> { }

public class EnableFingerGestureSignal : Signal { }

public class DownEventSignal : Signal<FingerDownEvent> { }

public class UpEventSignal : Signal<FingerUpEvent> { }
