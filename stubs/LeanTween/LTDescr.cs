// Stand-in for LeanTween's tween descriptor: one running tween on the simulated clock with its chained settings.
using System;
using UnityEngine;

public class LTDescr
{
	// Called once when the tween reaches its end (never for a ping-pong loop or a cancelled tween).
	public Action onComplete;

	internal readonly GameObject target;
	internal bool done;

	readonly float time;
	readonly Func<Action<float>> begin;   // reads the start value when the tween starts; returns the setter for an eased ratio
	Action<float> apply;
	LeanTweenType ease = LeanTweenType.linear;
	float delay;
	bool ignoreTimeScale;
	bool pingPong;
	bool forward = true;
	float passed;

	internal LTDescr(GameObject target, float time, Func<Action<float>> begin)
	{
		this.target = target;
		this.time = time;
		this.begin = begin;
	}

	internal bool IgnoresTimeScale { get { return ignoreTimeScale; } }

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	public LTDescr setDelay(float delay)
	{
		this.delay = delay;
		return this;
	}

	public LTDescr setIgnoreTimeScale(bool useUnscaledTime)
	{
		ignoreTimeScale = useUnscaledTime;
		return this;
	}

	// Loops for ever: start to target, back to start, and so on.
	public LTDescr setLoopPingPong()
	{
		pingPong = true;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	internal void Advance(float dt)
	{
		if (target == null)
		{
			// The object was destroyed: the tween ends without a callback.
			done = true;
			return;
		}
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f)
				return;
			dt = -delay;
			delay = 0f;
		}
		if (apply == null)
			apply = begin();
		passed += dt;

		if (!pingPong)
		{
			if (time <= 0f || passed >= time)
			{
				apply(1f);
				done = true;
				if (onComplete != null)
					onComplete();
				return;
			}
			apply(LeanTween.Ease(ease, passed / time));
			return;
		}

		if (time <= 0f)
		{
			apply(1f);
			return;
		}
		while (passed >= time)
		{
			passed -= time;
			forward = !forward;
		}
		float r = passed / time;
		apply(forward ? LeanTween.Ease(ease, r) : 1f - LeanTween.Ease(ease, r));
	}
}
