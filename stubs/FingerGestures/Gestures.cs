// Stand-in for the FingerGestures plugin's gesture and finger event types: plain data the host fills in.
using UnityEngine;

// Ended and Finished name the same moment: the end of a continuous gesture.
public enum ContinuousGesturePhase
{
	Started,
	Updated,
	Ended,
	Finished = Ended,
}

public enum SwipeDirection
{
	Left,
	Right,
}

public class TapGesture
{
	public Vector2 Position { get; internal set; }
}

public class DragGesture
{
	public ContinuousGesturePhase Phase { get; internal set; }
	public Vector2 Position { get; internal set; }
	public Vector2 StartPosition { get; internal set; }
	public Vector2 DeltaMove { get; internal set; }
	public Vector2 TotalMove { get; internal set; }
}

public class PinchGesture
{
	public ContinuousGesturePhase Phase { get; internal set; }
	// Change of the gap between the two fingers since the last update, in pixels.
	public float Delta { get; internal set; }
}

public class SwipeGesture
{
	public SwipeDirection Direction { get; internal set; }
}

public class FingerDownEvent
{
	public Vector2 Position { get; internal set; }
}

public class FingerUpEvent
{
}
