/*
 * The gesture bridge: a view on the root beside GameMainController's FingerGestures. It hands the
 * plug-in's gestures and finger events on to the game's gesture signals, which the scenes listen to.
 */
using TabTale;

/// <summary>
/// Forwards seven static FingerGestures events (tap, drag, pinch, swipe, two-finger drag, finger
/// down, finger up) to the injected signals of matching type, subscribing each signal's Dispatch in
/// AddListeners and unsubscribing the same handlers in RemoveListeners.
/// </summary>
public class GameGestureView : GameView
{
	[Inject] public TapGestureSignal tapGestureSignal { get; set; }
	[Inject] public DragGestureSignal dragGestureSignal { get; set; }
	[Inject] public PinchGestureSignal pinchGestureSignal { get; set; }
	[Inject] public SwipeGestureSignal swipeGestureSignal { get; set; }
	[Inject] public TwoFingerDragGestureSignal twoFingerDragGestureSignal { get; set; }
	[Inject] public DownEventSignal downEventSignal { get; set; }
	[Inject] public UpEventSignal upEventSignal { get; set; }

	protected override void AddListeners()
	{
		base.AddListeners();
		FingerGestures.OnTap += tapGestureSignal.Dispatch;
		FingerGestures.OnDrag += dragGestureSignal.Dispatch;
		FingerGestures.OnPinch += pinchGestureSignal.Dispatch;
		FingerGestures.OnSwipe += swipeGestureSignal.Dispatch;
		// OnTwoFingerDrag also carries a DragGesture, so the separate signal is the only thing
		// that tells it apart from a one-finger drag.
		FingerGestures.OnTwoFingerDrag += twoFingerDragGestureSignal.Dispatch;
		FingerGestures.OnFingerDown += downEventSignal.Dispatch;
		FingerGestures.OnFingerUp += upEventSignal.Dispatch;
	}

	protected override void RemoveListeners()
	{
		// These events are static, so without unsubscribing they would keep dispatching into this
		// view's signals after it is gone.
		FingerGestures.OnTap -= tapGestureSignal.Dispatch;
		FingerGestures.OnDrag -= dragGestureSignal.Dispatch;
		FingerGestures.OnPinch -= pinchGestureSignal.Dispatch;
		FingerGestures.OnSwipe -= swipeGestureSignal.Dispatch;
		FingerGestures.OnTwoFingerDrag -= twoFingerDragGestureSignal.Dispatch;
		FingerGestures.OnFingerDown -= downEventSignal.Dispatch;
		FingerGestures.OnFingerUp -= upEventSignal.Dispatch;
		base.RemoveListeners();
	}
}
