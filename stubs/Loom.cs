// Replacement for the Loom helper, written from the game's call: actions queued from any thread run
// on the main thread, in the next Update of a hidden object kept across scenes.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Loom : MonoBehaviour
{
	static readonly List<Action> queued = new List<Action>();
	static Loom runner;

	public static void QueueOnMainThread(Action action)
	{
		lock (queued)
		{
			queued.Add(action);
			if (runner == null)
			{
				var go = new GameObject("~Loom");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<Loom>();
			}
		}
	}

	void Update()
	{
		Action[] now;
		lock (queued)
		{
			now = queued.ToArray();
			queued.Clear();
		}
		foreach (var action in now)
			action();
	}
}
