// Stand-in for the FingerGestures plugin's component: while it is enabled, gestures the host raises
// (FingerGesturesHost) reach the subscribers of these events.
using System;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public static event Action<TapGesture> OnTap;
	public static event Action<DragGesture> OnDrag;
	public static event Action<DragGesture> OnTwoFingerDrag;
	public static event Action<PinchGesture> OnPinch;
	public static event Action<SwipeGesture> OnSwipe;
	public static event Action<FingerDownEvent> OnFingerDown;
	public static event Action<FingerUpEvent> OnFingerUp;

	static FingerGestures instance;

	static FingerGestures()
	{
		Host.ResetHooks.Add(() =>
		{
			OnTap = null;
			OnDrag = null;
			OnTwoFingerDrag = null;
			OnPinch = null;
			OnSwipe = null;
			OnFingerDown = null;
			OnFingerUp = null;
			instance = null;
			FingerGesturesHost.Clear();
		});
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	// Gestures pass when the scene has no FingerGestures object, or when it is enabled and active.
	static bool Listening
	{
		get { return instance == null || instance.isActiveAndEnabled; }
	}

	internal static void RaiseTap(TapGesture g) { if (Listening && OnTap != null) OnTap(g); }
	internal static void RaiseDrag(DragGesture g) { if (Listening && OnDrag != null) OnDrag(g); }
	internal static void RaiseTwoFingerDrag(DragGesture g) { if (Listening && OnTwoFingerDrag != null) OnTwoFingerDrag(g); }
	internal static void RaisePinch(PinchGesture g) { if (Listening && OnPinch != null) OnPinch(g); }
	internal static void RaiseSwipe(SwipeGesture g) { if (Listening && OnSwipe != null) OnSwipe(g); }
	internal static void RaiseFingerDown(FingerDownEvent e) { if (Listening && OnFingerDown != null) OnFingerDown(e); }
	internal static void RaiseFingerUp(FingerUpEvent e) { if (Listening && OnFingerUp != null) OnFingerUp(e); }
}
