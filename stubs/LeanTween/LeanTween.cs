// Stand-in for the LeanTween tweening plug-in: tweens advance on the player loop's Time through one hidden driver object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds nine of LeanTween's ease types and numbers them from linear as 0, so their numeric values
/// need not match the library's.
/// </summary>
public enum LeanTweenType
{
	linear,
	easeInQuad,
	easeOutQuad,
	easeInOutQuad,
	easeInCubic,
	easeOutCubic,
	easeOutSine,
	easeInOutSine,
	easeSpring
}

public class LTDescr
{
	internal GameObject target;
	internal float time, delay, passed;
	internal int loops;
	internal bool started, back;
	internal LeanTweenType ease;
	internal Vector3 point;
	internal Action begin;
	internal Action<float> apply;
	internal Action<float> onUpdate;
	internal Action onComplete;
	internal Action<object> onCompleteObject;
	internal object onCompleteParam;

	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
	public LTDescr setPoint(Vector3 point) { this.point = point; return this; }
	// -1 repeats for ever; a ping-pong tween never completes.
	public LTDescr setLoopPingPong(int loops) { this.loops = loops; return this; }
	public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	// The optional parameter keeps `delegate { }` bound to the Action form above.
	public LTDescr setOnComplete(Action<object> onComplete, object onCompleteParam = null)
	{
		onCompleteObject = onComplete;
		this.onCompleteParam = onCompleteParam;
		return this;
	}

	// Advances by dt; true when the tween has reached its end.
	internal bool Tick(float dt)
	{
		if (delay > 0f)
		{
			delay -= dt;
			return false;
		}
		if (!started)
		{
			started = true;
			begin?.Invoke();
		}
		passed += dt;
		float r = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
		apply(Ease(back ? 1f - r : r));
		if (r < 1f)
		{
			return false;
		}
		if (loops == 0)
		{
			return true;
		}
		loops = loops > 0 ? loops - 1 : loops;
		back = !back;
		passed = 0f;
		return false;
	}

	private float Ease(float t)
	{
		switch (ease)
		{
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case LeanTweenType.easeInCubic: return t * t * t;
			case LeanTweenType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
			case LeanTweenType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case LeanTweenType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
			// Overshoots the end and settles back on it.
			case LeanTweenType.easeSpring: return 1f - (1f - t) * (1f - t) * Mathf.Cos(t * Mathf.PI * 2.5f);
			default: return t;
		}
	}
}

public class LeanTween : MonoBehaviour
{
	private static List<LTDescr> tweens = new List<LTDescr>();

	private static LeanTween driver;

	/// <summary>
	/// Every tween advances on the scaled Time.deltaTime. Unlike LeanTween, the stub offers no way
	/// to run a tween on unscaled time.
	/// </summary>
	private void Update()
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			// A destroyed target drops its tweens without callbacks.
			if (!tweens.Contains(d) || (d.target && !d.Tick(Time.deltaTime)))
			{
				continue;
			}
			tweens.Remove(d);
			if (d.target)
			{
				d.onComplete?.Invoke();
				d.onCompleteObject?.Invoke(d.onCompleteParam);
			}
		}
	}

	private static LTDescr Add(GameObject target, float time, Action begin, Action<float> apply)
	{
		if (!driver)
		{
			GameObject go = new GameObject("~LeanTween");
			DontDestroyOnLoad(go);
			driver = go.AddComponent<LeanTween>();
		}
		LTDescr d = new LTDescr { target = target, time = time, begin = begin, apply = apply };
		tweens.Add(d);
		return d;
	}

	public static bool isTweening(GameObject go)
	{
		return tweens.Exists(d => d.target == go);
	}

	public static void cancel(GameObject go)
	{
		tweens.RemoveAll(d => d.target == go);
	}

	public static LTDescr value(GameObject go, float from, float to, float time)
	{
		LTDescr d = null;
		d = Add(go, time, null, t => d.onUpdate?.Invoke(from + (to - from) * t));
		return d;
	}

	public static LTDescr value(GameObject go, Action<float> onUpdate, float from, float to, float time)
	{
		return value(go, from, to, time).setOnUpdate(onUpdate);
	}

	public static LTDescr alpha(RectTransform rect, float to, float time)
	{
		Graphic graphic = rect.GetComponent<Graphic>();
		float from = 0f;
		return Add(rect.gameObject, time, () => from = graphic.color.a, t =>
		{
			Color c = graphic.color;
			c.a = from + (to - from) * t;
			graphic.color = c;
		});
	}

	public static LTDescr alphaCanvas(CanvasGroup group, float to, float time)
	{
		float from = 0f;
		return Add(group.gameObject, time, () => from = group.alpha, t => group.alpha = from + (to - from) * t);
	}

	public static LTDescr move(GameObject go, Vector3 to, float time)
	{
		Transform tr = go.transform;
		Vector3 from = Vector3.zero;
		return Add(go, time, () => from = tr.position, t => tr.position = from + (to - from) * t);
	}

	public static LTDescr move(RectTransform rect, Vector3 to, float time)
	{
		Vector3 from = Vector3.zero;
		return Add(rect.gameObject, time, () => from = rect.anchoredPosition3D, t => rect.anchoredPosition3D = from + (to - from) * t);
	}

	public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
	{
		Transform tr = go.transform;
		Vector3 from = Vector3.zero;
		return Add(go, time, () => from = tr.localPosition, t => tr.localPosition = from + (to - from) * t);
	}

	public static LTDescr moveX(RectTransform rect, float to, float time)
	{
		float from = 0f;
		return Add(rect.gameObject, time, () => from = rect.anchoredPosition.x, t =>
		{
			Vector2 p = rect.anchoredPosition;
			p.x = from + (to - from) * t;
			rect.anchoredPosition = p;
		});
	}

	public static LTDescr moveY(GameObject go, float to, float time)
	{
		Transform tr = go.transform;
		float from = 0f;
		return Add(go, time, () => from = tr.position.y, t =>
		{
			Vector3 p = tr.position;
			p.y = from + (to - from) * t;
			tr.position = p;
		});
	}

	public static LTDescr rotate(GameObject go, Vector3 to, float time)
	{
		Transform tr = go.transform;
		Vector3 from = Vector3.zero;
		return Add(go, time, () => from = tr.eulerAngles, t => tr.eulerAngles = from + (to - from) * t);
	}

	public static LTDescr rotateLocal(GameObject go, Vector3 to, float time)
	{
		Transform tr = go.transform;
		Vector3 from = Vector3.zero;
		return Add(go, time, () => from = tr.localEulerAngles, t => tr.localEulerAngles = from + (to - from) * t);
	}

	/// <summary>
	/// Turns by degrees about a world axis through the tween's point (local to the object, its origin by default).
	/// </summary>
	public static LTDescr rotateAround(GameObject go, Vector3 axis, float degrees, float time)
	{
		Transform tr = go.transform;
		LTDescr d = null;
		Vector3 pivot = Vector3.zero;
		float done = 0f;
		d = Add(go, time, () => pivot = tr.TransformPoint(d.point), t =>
		{
			tr.RotateAround(pivot, axis, degrees * t - done);
			done = degrees * t;
		});
		return d;
	}

	public static LTDescr scale(GameObject go, Vector3 to, float time)
	{
		Transform tr = go.transform;
		Vector3 from = Vector3.zero;
		return Add(go, time, () => from = tr.localScale, t => tr.localScale = from + (to - from) * t);
	}

	public static LTDescr scale(RectTransform rect, Vector3 to, float time)
	{
		return scale(rect.gameObject, to, time);
	}
}
