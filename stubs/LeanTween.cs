// Replacement for the LeanTween tweening library, written from the game's calls: scale tweens on
// scaled time, driven from the Update of a hidden object kept across scenes.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
	internal GameObject target;
	internal Vector3 from, to;
	internal float time, passed;
	internal bool pingPong;
	internal Func<float, float> ease = t => t;
	internal Action onComplete;

	public LTDescr setEaseInOutBounce()
	{
		ease = t => t < 0.5f ? (1 - BounceOut(1 - 2 * t)) / 2 : (1 + BounceOut(2 * t - 1)) / 2;
		return this;
	}

	// Swings past the target and back, dying out, ending where it began.
	public LTDescr setEaseShake()
	{
		ease = t => Mathf.Sin(t * Mathf.PI * 4) * (1 - t);
		return this;
	}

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

	static float BounceOut(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1 / d)
			return n * t * t;
		if (t < 2 / d)
			return n * (t -= 1.5f / d) * t + 0.75f;
		if (t < 2.5f / d)
			return n * (t -= 2.25f / d) * t + 0.9375f;
		return n * (t -= 2.625f / d) * t + 0.984375f;
	}
}

public class LeanTween : MonoBehaviour
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTween runner;

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		if (runner == null)
		{
			var go = new GameObject("~LeanTween");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTween>();
		}
		var tween = new LTDescr { target = gameObject, from = gameObject.transform.localScale, to = to, time = time };
		tweens.Add(tween);
		return tween;
	}

	public static void cancel(GameObject gameObject) => tweens.RemoveAll(t => t.target == gameObject);

	void Update()
	{
		tweens.RemoveAll(t => t.target == null);
		foreach (var tween in tweens.ToArray())
		{
			tween.passed += Time.deltaTime;
			float r = tween.passed / tween.time;
			bool done = !tween.pingPong && r >= 1;
			r = tween.pingPong ? Mathf.PingPong(r, 1) : Mathf.Min(r, 1);
			tween.target.transform.localScale = Vector3.Lerp(tween.from, tween.to, tween.ease(r));
			if (done)
			{
				tweens.Remove(tween);
				tween.onComplete?.Invoke();
			}
		}
	}
}
