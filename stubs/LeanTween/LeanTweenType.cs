// Stand-in for LeanTween's easing names: the easing curves the game picks for its tweens.
public enum LeanTweenType
{
	linear,
	easeInSine,
	easeOutSine,
	easeInOutSine,
	easeInQuad,
	easeInOutQuad,
	easeInBack,
	easeOutBack,
	easeOutBounce,
	easeOutElastic,
}
