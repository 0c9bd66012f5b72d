// Stand-in for the LeanTween plugin: tweens of position, rotation, scale, UI colour and plain values that
// really run on the simulated clock, advanced once a frame by a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTweenRunner runner;

	static LeanTween()
	{
		Host.ResetHooks.Add(() =>
		{
			tweens.Clear();
			runner = null;
		});
	}

	// ---- position ----

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			Vector3 from = t.position;
			return r => t.position = Lerp(from, to, r);
		});
	}

	// A cubic Bezier path in world space: the points come in groups of four (start, control, control, end).
	public static LTDescr move(GameObject gameObject, Vector3[] path, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () => r => t.position = Bezier(path, r));
	}

	// A UI element moves its anchored position.
	public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
	{
		return Add(rectTrans.gameObject, time, () =>
		{
			Vector3 from = rectTrans.anchoredPosition3D;
			return r => rectTrans.anchoredPosition3D = Lerp(from, to, r);
		});
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			Vector3 from = t.localPosition;
			return r => t.localPosition = Lerp(from, to, r);
		});
	}

	// A cubic Bezier path in local space, points as in move(GameObject, Vector3[], float).
	public static LTDescr moveLocal(GameObject gameObject, Vector3[] path, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () => r => t.localPosition = Bezier(path, r));
	}

	public static LTDescr moveX(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			float from = t.position.x;
			return r => { Vector3 p = t.position; p.x = Lerp(from, to, r); t.position = p; };
		});
	}

	public static LTDescr moveY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			float from = t.position.y;
			return r => { Vector3 p = t.position; p.y = Lerp(from, to, r); t.position = p; };
		});
	}

	public static LTDescr moveZ(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			float from = t.position.z;
			return r => { Vector3 p = t.position; p.z = Lerp(from, to, r); t.position = p; };
		});
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			float from = t.localPosition.x;
			return r => { Vector3 p = t.localPosition; p.x = Lerp(from, to, r); t.localPosition = p; };
		});
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			float from = t.localPosition.y;
			return r => { Vector3 p = t.localPosition; p.y = Lerp(from, to, r); t.localPosition = p; };
		});
	}

	// A Catmull-Rom spline in world space through path[1] .. path[n-2]; the first and last points only
	// shape the ends.
	public static LTDescr moveSpline(GameObject gameObject, Vector3[] path, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () => r => t.position = CatmullRom(path, r));
	}

	// ---- rotation ----

	// Turns the euler angles from their current values to the given ones.
	public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			Vector3 from = t.eulerAngles;
			return r => t.eulerAngles = Lerp(from, to, r);
		});
	}

	public static LTDescr rotateZ(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			float from = t.localEulerAngles.z;
			return r => { Vector3 e = t.localEulerAngles; e.z = Lerp(from, to, r); t.localEulerAngles = e; };
		});
	}

	// ---- scale ----

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			Vector3 from = t.localScale;
			return r => t.localScale = Lerp(from, to, r);
		});
	}

	public static LTDescr scaleX(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			float from = t.localScale.x;
			return r => { Vector3 s = t.localScale; s.x = Lerp(from, to, r); t.localScale = s; };
		});
	}

	public static LTDescr scaleY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			float from = t.localScale.y;
			return r => { Vector3 s = t.localScale; s.y = Lerp(from, to, r); t.localScale = s; };
		});
	}

	// ---- UI colour ----

	// Fades the alpha of the UI graphic (Image, Text, RawImage) on the element.
	public static LTDescr alpha(RectTransform rectTrans, float to, float time)
	{
		return Add(rectTrans.gameObject, time, () =>
		{
			Graphic g = rectTrans.GetComponent<Graphic>();
			if (g == null)
				return r => { };
			float from = g.color.a;
			return r => { Color c = g.color; c.a = Lerp(from, to, r); g.color = c; };
		});
	}

	// Tweens the colour of the UI graphic (Image, Text, RawImage) on the element.
	public static LTDescr color(RectTransform rectTrans, Color to, float time)
	{
		return Add(rectTrans.gameObject, time, () =>
		{
			Graphic g = rectTrans.GetComponent<Graphic>();
			if (g == null)
				return r => { };
			Color from = g.color;
			return r => g.color = new Color(Lerp(from.r, to.r, r), Lerp(from.g, to.g, r), Lerp(from.b, to.b, r), Lerp(from.a, to.a, r));
		});
	}

	// ---- plain values ----

	// Calls onUpdate every frame with the value going from 'from' to 'to'; it ends with the owner object.
	public static LTDescr value(GameObject gameObject, Action<float> onUpdate, float from, float to, float time)
	{
		return Add(gameObject, time, () => r => onUpdate(Lerp(from, to, r)));
	}

	// ---- control ----

	// Stops every tween of the object where it is, without completion callbacks.
	public static void cancel(GameObject gameObject)
	{
		foreach (LTDescr d in tweens)
		{
			if (!d.done && ReferenceEquals(d.target, gameObject))
				d.done = true;
		}
		tweens.RemoveAll(d => d.done);
	}

	// ---- engine ----

	static LTDescr Add(GameObject target, float time, Func<Action<float>> begin)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTweenRunner>();
		}
		LTDescr d = new LTDescr(target, time, begin);
		tweens.Add(d);
		return d;
	}

	internal static void Tick()
	{
		if (tweens.Count == 0)
			return;
		float dt = Time.deltaTime;
		float unscaledDt = Time.unscaledDeltaTime;
		foreach (LTDescr d in tweens.ToArray())
		{
			if (!d.done)
				d.Advance(d.IgnoresTimeScale ? unscaledDt : dt);
		}
		tweens.RemoveAll(d => d.done);
	}

	internal static float Ease(LeanTweenType type, float t)
	{
		const float back = 1.70158f;
		switch (type)
		{
			case LeanTweenType.easeInSine:
				return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case LeanTweenType.easeOutSine:
				return Mathf.Sin(t * Mathf.PI / 2f);
			case LeanTweenType.easeInOutSine:
				return (1f - Mathf.Cos(Mathf.PI * t)) / 2f;
			case LeanTweenType.easeInQuad:
				return t * t;
			case LeanTweenType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
			case LeanTweenType.easeInBack:
				return (back + 1f) * t * t * t - back * t * t;
			case LeanTweenType.easeOutBack:
			{
				float u = t - 1f;
				return 1f + (back + 1f) * u * u * u + back * u * u;
			}
			case LeanTweenType.easeOutBounce:
			{
				const float n = 7.5625f, d = 2.75f;
				if (t < 1f / d) return n * t * t;
				if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
				if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
				t -= 2.625f / d;
				return n * t * t + 0.984375f;
			}
			case LeanTweenType.easeOutElastic:
				if (t <= 0f) return 0f;
				if (t >= 1f) return 1f;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
			default:
				return t;
		}
	}

	// Written so that r == 1 gives exactly 'to'; r may leave [0, 1] for the overshooting eases.
	static float Lerp(float from, float to, float r)
	{
		return from * (1f - r) + to * r;
	}

	static Vector3 Lerp(Vector3 from, Vector3 to, float r)
	{
		return new Vector3(Lerp(from.x, to.x, r), Lerp(from.y, to.y, r), Lerp(from.z, to.z, r));
	}

	static Vector3 Bezier(Vector3[] p, float r)
	{
		int segments = Math.Max(1, p.Length / 4);
		r = Mathf.Clamp01(r);
		int s = Math.Min((int)(r * segments), segments - 1);
		float u = r * segments - s;
		float v = 1f - u;
		int i = s * 4;
		return p[i] * (v * v * v) + p[i + 1] * (3f * v * v * u) + p[i + 2] * (3f * v * u * u) + p[i + 3] * (u * u * u);
	}

	static Vector3 CatmullRom(Vector3[] p, float r)
	{
		int segments = Math.Max(1, p.Length - 3);
		r = Mathf.Clamp01(r);
		int s = Math.Min((int)(r * segments), segments - 1);
		float u = r * segments - s;
		Vector3 p0 = p[s], p1 = p[s + 1], p2 = p[s + 2], p3 = p[s + 3];
		if (r >= 1f)
			return p2;
		return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u)
			+ (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
	}
}

// The hidden object that advances the tweens once a frame; it is kept across scene loads and made
// again when a fresh world destroyed it.
internal class LeanTweenRunner : MonoBehaviour
{
	void Update()
	{
		LeanTween.Tick();
	}
}
