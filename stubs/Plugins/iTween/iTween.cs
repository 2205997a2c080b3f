// Stand-in for the iTween library: ValueTo tweens a number over the engine's frames and calls its callbacks; paths are straight segments between their points.
using System;
using System.Collections;
using UnityEngine;

/// <summary>One running tween, a component of the object it was started on.</summary>
public class iTween : MonoBehaviour
{
	public enum LoopType { none, loop, pingPong }

	Hashtable args;
	float from, to, time, delay, elapsed;
	LoopType loopType;
	bool reverse, done;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Keys: from, to, time (default 1), delay, easetype, looptype, onupdate(+target), oncomplete(+target, +params).</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		var tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.from = Convert.ToSingle(args["from"]);
		tween.to = Convert.ToSingle(args["to"]);
		tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		if (args.ContainsKey("looptype"))
			tween.loopType = args["looptype"] is LoopType ? (LoopType)args["looptype"] : (LoopType)Enum.Parse(typeof(LoopType), args["looptype"].ToString(), true);
	}

	/// <summary>Ends the object's tweens without calling their oncomplete.</summary>
	public static void Stop(GameObject target)
	{
		foreach (var tween in target.GetComponents<iTween>()) {
			tween.done = true;
			Destroy(tween);
		}
	}

	/// <summary>The point at percent (0..1) of the way along the points, each segment taking an equal share; zero for no points.</summary>
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path == null || path.Length == 0)
			return Vector3.zero;
		if (path.Length == 1)
			return path[0];
		float position = Mathf.Clamp(percent, 0f, 1f) * (path.Length - 1);
		int i = Mathf.Min((int)position, path.Length - 2);
		return Vector3.Lerp(path[i], path[i + 1], position - i);
	}

	void Update()
	{
		if (done)
			return;
		elapsed += Time.deltaTime;
		if (elapsed < delay)
			return;
		float t = time > 0f ? Mathf.Min((elapsed - delay) / time, 1f) : 1f;
		Callback("onupdate", from + (to - from) * Ease(reverse ? 1f - t : t));
		if (t < 1f)
			return;
		if (loopType == LoopType.none) {
			done = true;
			Destroy(this);
			Callback("oncomplete", args["oncompleteparams"]);
			return;
		}
		elapsed = delay;
		if (loopType == LoopType.pingPong)
			reverse = !reverse;
	}

	float Ease(float t)
	{
		switch (args.ContainsKey("easetype") ? args["easetype"].ToString().ToLowerInvariant() : "linear") {
		case "easeinquad": return t * t;
		case "easeoutquad": return t * (2f - t);
		case "easeinoutquad": return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
		case "easeincubic": return t * t * t;
		case "easeoutcubic": return 1f - (1f - t) * (1f - t) * (1f - t);
		case "easeinoutcubic": return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
		default: return t;
		}
	}

	/// <summary>Calls args[key] with the value: an Action, an Action&lt;object&gt;, or a method name sent to args[key + "target"] (else this object).</summary>
	void Callback(string key, object value)
	{
		var callback = args[key];
		if (callback is Action<object>)
			((Action<object>)callback)(value);
		else if (callback is Action)
			((Action)callback)();
		else if (callback is string) {
			var target = args[key + "target"] as GameObject ?? gameObject;
			target.SendMessage((string)callback, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}
