// Stand-in for iTween, the game's tweening library: a tween is a component that moves its value to the end over its
// time (easing is not modelled), then removes itself and sends `oncomplete` to its target. The path functions use the
// path maths shared with the Vectrosity and MotionPath stand-ins.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, spring, easeOutSine, easeOutCubic }
	public enum LoopType { none, loop }

	static readonly List<iTween> running = new List<iTween>();

	string tweenName;
	float duration;
	float elapsed;
	LoopType loopType;
	Action<float> apply;
	GameObject completeTarget;
	string complete;
	object completeParams;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		// An odd last argument is dropped here, whereas iTween itself logs an error and returns
		// null when the count is odd.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	static float Number(Hashtable args, string key, float otherwise)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : otherwise;
	}

	// distance is what the tween covers, for a tween given a speed instead of a time.
	static void Launch(GameObject target, Hashtable args, float distance, Action<float> apply)
	{
		// Of the options shared by all tweens, only speed, time, name, looptype and the three
		// oncomplete keys are read. Options such as delay and easetype therefore have no effect
		// here, unlike in iTween.
		iTween tween = target.AddComponent<iTween>();
		tween.apply = apply;
		tween.duration = args.Contains("speed") ? distance / Number(args, "speed", 1f) : Number(args, "time", 1f);
		tween.tweenName = args["name"] as string;
		tween.loopType = args.Contains("looptype") ? (LoopType)args["looptype"] : LoopType.none;
		tween.complete = args["oncomplete"] as string;
		tween.completeTarget = args["oncompletetarget"] as GameObject;
		tween.completeParams = args["oncompleteparams"];
		running.Add(tween);
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = duration > 0 ? Mathf.Min(1f, elapsed / duration) : 1f;
		apply(t);
		if (t < 1f)
		{
			return;
		}
		if (loopType != LoopType.none)
		{
			elapsed = 0;
			return;
		}
		running.Remove(this);
		Destroy(this);
		if (complete != null)
		{
			(completeTarget ?? gameObject).SendMessage(complete, completeParams);
		}
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		Vector3 from = t.position;
		Vector3 to = (Vector3)args["position"];
		Launch(target, args, Vector3.Distance(from, to), f => t.position = Vector3.Lerp(from, to, f));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		Vector3 from = t.localScale;
		Vector3 to = (Vector3)args["scale"];
		Launch(target, args, Vector3.Distance(from, to), f => t.localScale = Vector3.Lerp(from, to, f));
	}

	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		Quaternion from = t.localRotation;
		Vector3 amount = args.Contains("amount") ? (Vector3)args["amount"] : new Vector3(Number(args, "x", 0), Number(args, "y", 0), Number(args, "z", 0));
		Launch(target, args, amount.magnitude, f => t.localRotation = from * Quaternion.Euler(amount * f));
	}

	public static void RotateAdd(GameObject target, Vector3 amount, float time)
	{
		RotateAdd(target, Hash("amount", amount, "time", time));
	}

	// Turns at once to face the target; with an axis, only about that axis.
	public static void LookTo(GameObject target, Hashtable args)
	{
		object look = args["looktarget"];
		Vector3 point = look is Transform ? ((Transform)look).position : (Vector3)look;
		Vector3 dir = point - target.transform.position;
		if ((string)args["axis"] == "y")
		{
			dir.y = 0;
		}
		if (dir.sqrMagnitude > 1e-10f)
		{
			target.transform.rotation = Quaternion.LookRotation(dir);
		}
	}

	public static void AudioTo(GameObject target, Hashtable args)
	{
		AudioSource source = (args["audiosource"] as AudioSource) ?? target.GetComponent<AudioSource>();
		float from = source.volume;
		float to = Number(args, "volume", from);
		Launch(target, args, Mathf.Abs(to - from), f => source.volume = Mathf.Lerp(from, to, f));
	}

	// Shakes about the start position and ends where it began.
	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Transform t = target.transform;
		Vector3 start = t.position;
		Launch(target, Hash("time", time), 0, f => t.position = f < 1f ? start + Vector3.Scale(amount, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))) * (1f - f) : start);
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		Transform t = target.transform;
		Vector3 start = t.localScale;
		Launch(target, Hash("time", time), 0, f => t.localScale = start + amount * (Mathf.Sin(f * Mathf.PI) * (1f - f)));
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in running.Where(r => r.gameObject == target).ToArray())
		{
			running.Remove(tween);
			Destroy(tween);
		}
	}

	public static void StopByName(string name)
	{
		foreach (iTween tween in running.Where(r => r.tweenName == name).ToArray())
		{
			running.Remove(tween);
			Destroy(tween);
		}
	}

	public static int Count(GameObject target)
	{
		return running.Count(r => r.gameObject == target && !r.destroyed);
	}

	public static float PathLength(Vector3[] path)
	{
		return PathMath.Length(PathMath.Curve(path));
	}

	public static void PutOnPath(GameObject target, Vector3[] path, float percent)
	{
		PutOnPath(target.transform, path, percent);
	}

	public static void PutOnPath(Transform target, Vector3[] path, float percent)
	{
		target.position = PathMath.PointAt(PathMath.Curve(path), percent);
	}
}
