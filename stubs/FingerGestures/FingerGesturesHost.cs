// Host side of the FingerGestures stand-in: tests and the example raise a player's gestures here; each call
// moves Input's mouse like the finger would, then raises the matching FingerGestures event.
using UnityEngine;

public static class FingerGesturesHost
{
	static Vector2 dragStart;
	static Vector2 twoFingerDragStart;

	internal static void Clear()
	{
		dragStart = Vector2.zero;
		twoFingerDragStart = Vector2.zero;
	}

	// A finger touched and lifted at the position.
	public static void Tap(Vector2 position)
	{
		Host.SetMouse(position, false);
		FingerGestures.RaiseTap(new TapGesture { Position = position });
	}

	// One step of a one-finger drag: position is where the finger is now, delta its move since the last step.
	// Started takes position - delta as the start position; Ended (Finished) lifts the finger.
	public static void Drag(ContinuousGesturePhase phase, Vector2 position, Vector2 delta)
	{
		FingerGestures.RaiseDrag(MakeDrag(ref dragStart, phase, position, delta));
	}

	// One step of a two-finger drag, as Drag.
	public static void TwoFingerDrag(ContinuousGesturePhase phase, Vector2 position, Vector2 delta)
	{
		FingerGestures.RaiseTwoFingerDrag(MakeDrag(ref twoFingerDragStart, phase, position, delta));
	}

	// One step of a pinch: delta is the change of the gap between the fingers (positive spreads them).
	public static void Pinch(ContinuousGesturePhase phase, float delta)
	{
		FingerGestures.RaisePinch(new PinchGesture { Phase = phase, Delta = delta });
	}

	public static void Swipe(SwipeDirection direction)
	{
		FingerGestures.RaiseSwipe(new SwipeGesture { Direction = direction });
	}

	public static void FingerDown(Vector2 position)
	{
		Host.SetMouse(position, true);
		FingerGestures.RaiseFingerDown(new FingerDownEvent { Position = position });
	}

	public static void FingerUp(Vector2 position)
	{
		Host.SetMouse(position, false);
		FingerGestures.RaiseFingerUp(new FingerUpEvent());
	}

	static DragGesture MakeDrag(ref Vector2 start, ContinuousGesturePhase phase, Vector2 position, Vector2 delta)
	{
		if (phase == ContinuousGesturePhase.Started)
			start = position - delta;
		Host.SetMouse(position, phase != ContinuousGesturePhase.Ended);
		return new DragGesture
		{
			Phase = phase,
			Position = position,
			StartPosition = start,
			DeltaMove = delta,
			TotalMove = position - start,
		};
	}
}
