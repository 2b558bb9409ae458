// Stand-in for the Unity engine's player loop: the frame loop that the example and the tests drive. It sends the
// MonoBehaviour messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnTriggerEnter,
// OnApplicationPause, OnDestroy), runs coroutines and Invoke on scaled time, checks trigger overlaps and destroys at the end
// of the frame. Not part of Unity's API: the host's side of the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each frame advances game time by exactly this amount, whatever the wall clock does,
		/// while Unity's deltaTime follows the real frame time.
		/// </summary>
		public const float FrameTime = 1f / 30f;

		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static bool loading;

		internal class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float at;
		}

		class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator body;
			public Coroutine handle;
			public object waitingOn;
			public float resumeAt;
		}

		// Destroys the whole scene at once, so that a test can build the game again.
		public static void Reset()
		{
			foreach (GameObject go in sceneObjects.ToArray())
			{
				Forget(go);
			}
			sceneObjects.Clear();
			destroyQueue.Clear();
			invokes.Clear();
			behaviours.Clear();
			awoken.Clear();
			started.Clear();
			routines.Clear();
			touching.Clear();
			Time.Reset();
			Input.Clear();
		}

		// While the scene is being built, Awake and OnEnable wait for EndLoad, as in a scene load.
		public static void BeginLoad()
		{
			loading = true;
		}

		public static void EndLoad()
		{
			loading = false;
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				Wake(b);
			}
		}

		// A prefab is an asset: it stays out of the scene until it is instantiated.
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.asset = true;
				sceneObjects.Remove(t.gameObject);
				foreach (Component c in t.gameObject.components)
				{
					behaviours.Remove(c as MonoBehaviour);
				}
			}
			return go;
		}

		internal static void Register(GameObject copy)
		{
			foreach (Transform t in copy.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.asset = false;
				sceneObjects.Add(t.gameObject);
				foreach (Component c in t.gameObject.components)
				{
					Added(c);
				}
			}
		}

		internal static void Added(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || c.owner.asset)
			{
				return;
			}
			behaviours.Add(b);
			Wake(b);
		}

		static void Wake(MonoBehaviour b)
		{
			if (loading || b.destroyed || !b.gameObject.activeInHierarchy)
			{
				return;
			}
			if (awoken.Add(b))
			{
				Messages.Call(b, "Awake", null);
			}
			if (b.enabled && !b.destroyed)
			{
				Messages.Call(b, "OnEnable", null);
			}
		}

		internal static void Activated(GameObject go)
		{
			foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>())
			{
				if (behaviours.Contains(b))
				{
					Wake(b);
				}
			}
		}

		internal static void Enabled(Behaviour b)
		{
			MonoBehaviour m = b as MonoBehaviour;
			if (m != null && behaviours.Contains(m) && !loading)
			{
				Messages.Call(m, "OnEnable", null);
			}
		}

		internal static void Deactivated(GameObject go)
		{
			routines.RemoveAll(r => r.owner.transform.IsChildOf(go.transform));
		}

		internal static bool MatchesPath(Transform t, string[] parts)
		{
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if (t == null || t.name != parts[i])
				{
					return false;
				}
				t = t.parent;
			}
			return true;
		}

		static bool Live(MonoBehaviour b)
		{
			return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && !b.gameObject.asset;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive");
				return null;
			}
			Routine r = new Routine { owner = owner, name = name, body = body, handle = new Coroutine() };
			Step(r);
			if (!r.handle.done)
			{
				routines.Add(r);
			}
			return r.handle;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Routine r in routines.Where(r => r.owner == owner && (name == null || r.name == name)).ToArray())
			{
				r.handle.done = true;
				routines.Remove(r);
			}
		}

		static void Step(Routine r)
		{
			bool more;
			try
			{
				more = r.body.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogError("Coroutine of " + r.owner.GetType().Name + ": " + e);
				more = false;
			}
			if (!more)
			{
				r.handle.done = true;
				return;
			}
			r.waitingOn = r.body.Current;
			WaitForSeconds wait = r.waitingOn as WaitForSeconds;
			if (wait != null)
			{
				r.resumeAt = Time.time + wait.seconds;
			}
		}

		static bool Ready(Routine r, bool fixedStep)
		{
			object w = r.waitingOn;
			if (w is WaitForFixedUpdate)
			{
				return fixedStep;
			}
			if (fixedStep)
			{
				return false;
			}
			if (w is WaitForSeconds)
			{
				return Time.time >= r.resumeAt;
			}
			if (w is WWW)
			{
				return ((WWW)w).WaitDone();
			}
			if (w is Coroutine)
			{
				return ((Coroutine)w).done;
			}
			return true;
		}

		static void Resume(bool fixedStep)
		{
			foreach (Routine r in routines.ToArray())
			{
				if (routines.Contains(r) && !r.owner.destroyed && Ready(r, fixedStep))
				{
					Step(r);
					if (r.handle.done)
					{
						routines.Remove(r);
					}
				}
			}
		}

		static void Send(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (Live(b) && started.Contains(b))
				{
					Messages.Call(b, message, null);
				}
			}
		}

		// One frame of the game: time moves by FrameTime times timeScale.
		public static void Frame()
		{
			Time.Advance(FrameTime);
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (Live(b) && awoken.Contains(b) && started.Add(b))
				{
					// A Start that yields runs on as a coroutine.
					IEnumerator routine = Messages.Call(b, "Start", null) as IEnumerator;
					if (routine != null)
					{
						StartCoroutine(b, routine, null);
					}
				}
			}
			if (Time.deltaTime > 0)
			{
				// FixedUpdate runs once per frame with the frame's own step, while Unity runs it
				// at a fixed step (0.02 seconds by default) zero or more times per frame.
				Send("FixedUpdate");
				Resume(true);
				CheckTriggers();
			}
			Send("Update");
			foreach (Invocation i in invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).ToArray())
			{
				invokes.Remove(i);
				if (!i.target.destroyed)
				{
					Messages.Call(i.target, i.method, null);
				}
			}
			// A coroutine that was started earlier in this same frame, in Start or Update, and
			// yielded null is already resumed here, while Unity waits for the next frame.
			Resume(false);
			Send("LateUpdate");
			DestroyQueued();
			Input.EndFrame();
		}

		// Runs frames for the given game seconds (at least one frame).
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-3));
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		// Runs frames until the condition holds or the frame limit is reached; returns whether it holds.
		public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
		{
			for (int i = 0; i < maxFrames && !condition(); i++)
			{
				Frame();
			}
			return condition();
		}

		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (Live(b))
				{
					Messages.Call(b, "OnApplicationPause", paused);
				}
			}
		}

		static void DestroyQueued()
		{
			foreach (Object o in destroyQueue.ToArray())
			{
				GameObject go = o as GameObject;
				if (go != null)
				{
					foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
					{
						Forget(t.gameObject);
					}
					if (go.transform.parent != null)
					{
						go.transform.SetParentSilently(null);
					}
				}
				else
				{
					Component c = o as Component;
					if (c != null)
					{
						c.owner.components.Remove(c);
						Drop(c);
					}
				}
			}
			destroyQueue.Clear();
		}

		static void Forget(GameObject go)
		{
			go.destroyed = true;
			sceneObjects.Remove(go);
			foreach (Component c in go.components)
			{
				Drop(c);
			}
		}

		static void Drop(Component c)
		{
			c.destroyed = true;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				if (awoken.Contains(b))
				{
					Messages.Call(b, "OnDestroy", null);
				}
				behaviours.Remove(b);
				routines.RemoveAll(r => r.owner == b);
				invokes.RemoveAll(i => i.target == b);
			}
		}

		// A trigger fires when the world boxes of two enabled colliders begin to overlap and a script on either
		// object takes OnTriggerEnter.
		static void CheckTriggers()
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in sceneObjects)
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go.components)
					{
						Collider col = c as Collider;
						// The isTrigger flag is not checked and no Rigidbody is needed here, while
						// in Unity a trigger event needs a trigger collider on one side and a
						// Rigidbody on one of the two objects.
						if (col != null && col.enabled && !col.destroyed)
						{
							colliders.Add(col);
						}
					}
				}
			}
			List<Collider> receivers = colliders.Where(c => c.gameObject.components.Any(m => m is MonoBehaviour && Messages.Find(m.GetType(), "OnTriggerEnter") != null)).ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider r in receivers)
			{
				foreach (Collider other in colliders)
				{
					if (other.gameObject == r.gameObject || !Overlap(r, other))
					{
						continue;
					}
					now.Add((r, other));
					if (!touching.Contains((r, other)))
					{
						foreach (Component m in r.gameObject.components.ToArray())
						{
							if (m is MonoBehaviour && Live((MonoBehaviour)m))
							{
								Messages.Call(m, "OnTriggerEnter", other);
							}
						}
					}
				}
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		static bool Overlap(Collider a, Collider b)
		{
			return a.bounds.Intersects(b.bounds);
		}
	}

	public class Coroutine
	{
		internal bool done;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForFixedUpdate
	{
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeScale = 1f;

		internal static void Advance(float frame)
		{
			deltaTime = frame * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = 0;
			deltaTime = 0;
			timeScale = 1f;
		}
	}
}
