// Stand-in for the game engine (not the real engine): the scene, the frame loop (messages,
// Invoke, coroutines, end-of-frame Destroy) and level loading.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds the scene's object list and a timed destroy queue, and runs one frame per Step in a
	/// fixed order: Start for awoken behaviours, fixed steps with physics, Update, due Invokes,
	/// coroutines, LateUpdate, end-of-frame coroutines, then due destroys and any pending level
	/// load. Adding components, activation and enable changes reach Awake, OnEnable and OnDisable
	/// through Wake and Sleep, and these paths do nothing while suspendMessages is above zero.
	/// </summary>
	static class World
	{
		internal sealed class Invocation
		{
			internal readonly string method; internal float time; internal readonly float repeat;
			internal Invocation (string m, float t, float r) { method = m; time = t; repeat = r; }
		}

		static List<GameObject> objects = new List<GameObject> ();
		static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)> ();
		internal static int suspendMessages;
		internal static string pendingLevel;
		internal static float fixedAccumulator;

		internal static void Reset ()
		{
			objects = new List<GameObject> ();
			destroyQueue.Clear ();
			suspendMessages = 0;
			pendingLevel = null;
			fixedAccumulator = 0f;
		}

		internal static void Register (GameObject go) { objects.Add (go); }
		internal static IEnumerable<GameObject> AllObjects () { return objects.ToArray (); }

		static IEnumerable<MonoBehaviour> Behaviours ()
		{
			foreach (GameObject go in objects.ToArray ())
				foreach (Component c in go.components.ToArray ())
					if (c is MonoBehaviour b) yield return b;
		}

		static bool Live (MonoBehaviour b) { return !b.destroyed && b.gameObject.activeInHierarchy; }

		internal static void ComponentAdded (Component c)
		{
			if (suspendMessages == 0 && c is MonoBehaviour b && Live (b)) Wake (b);
		}

		static void Wake (MonoBehaviour b)
		{
			if (!b.awoken) { b.awoken = true; Messages.Call (b, "Awake"); }
			if (b.enabled && !b.onEnabledCalled && Live (b)) { b.onEnabledCalled = true; Messages.Call (b, "OnEnable"); }
		}

		static void Sleep (MonoBehaviour b)
		{
			if (b.onEnabledCalled) { b.onEnabledCalled = false; Messages.Call (b, "OnDisable"); }
		}

		internal static void ActivateTree (GameObject go)
		{
			if (suspendMessages > 0 || !go.activeInHierarchy) return;
			List<MonoBehaviour> list = new List<MonoBehaviour> (go.GetComponentsInChildren<MonoBehaviour> ());
			foreach (MonoBehaviour b in list) if (Live (b)) Wake (b);
		}

		internal static void ActiveChanged (GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive || suspendMessages > 0) return;
			if (now) ActivateTree (go);
			else
			{
				// A deactivated sound stops and does not resume on its own.
				foreach (AudioSource a in go.GetComponentsInChildren<AudioSource> (true)) a.Stop ();
				foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour> (true))
				{
					if (b.gameObject.activeSelf == false && b.gameObject != go) continue;
					Sleep (b);
					b.StopAllCoroutines ();
				}
			}
		}

		internal static void EnabledChanged (Behaviour behaviour)
		{
			if (!(behaviour is MonoBehaviour b) || suspendMessages > 0 || !Live (b)) return;
			if (b.enabled) Wake (b); else Sleep (b);
		}

		internal static void ScheduleDestroy (Object obj, float t)
		{
			if (obj.pendingDestroy && t > 0f) return;
			if (t <= 0f) obj.pendingDestroy = true;
			destroyQueue.Add ((obj, Time.time + t));
		}

		internal static void DestroyNow (Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray ()) DestroyNow (child.gameObject);
				foreach (Component c in go.components.ToArray ()) DestroyNow (c);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove (go.transform);
				objects.Remove (go);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour b)
				{
					if (b.gameObject.activeInHierarchy) Sleep (b);
					b.StopAllCoroutines ();
					b.CancelInvoke ();
					if (b.awoken) Messages.Call (b, "OnDestroy");
				}
				c.destroyed = true;
				if (c is Transform) return;
				c.gameObject.components.Remove (c);
			}
			else obj.destroyed = true;
		}

		// One frame: Start, fixed steps, Update, Invoke, coroutines, LateUpdate, end of frame.
		internal static void Step (float dt)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			Time.frameCount++;
			Time.realtimeSinceStartup += dt;
			RunStarts ();
			fixedAccumulator += dt;
			// There is no cap on fixed steps per frame, so a long dt runs every due step, whereas
			// Unity limits them through Time.maximumDeltaTime.
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				foreach (MonoBehaviour b in Behaviours ()) if (b.started && b.isActiveAndEnabled) Messages.Call (b, "FixedUpdate");
				Physics2D.Step (Time.fixedDeltaTime);
			}
			foreach (MonoBehaviour b in Behaviours ()) if (b.started && b.isActiveAndEnabled) Messages.Call (b, "Update");
			RunInvokes ();
			RunCoroutines (false);
			foreach (MonoBehaviour b in Behaviours ()) if (b.started && b.isActiveAndEnabled) Messages.Call (b, "LateUpdate");
			RunCoroutines (true);
			EndOfFrame ();
			Input.EndFrame ();
		}

		static void RunStarts ()
		{
			bool again = true;
			while (again)
			{
				again = false;
				foreach (MonoBehaviour b in Behaviours ())
					if (!b.started && b.awoken && b.isActiveAndEnabled)
					{
						b.started = true;
						again = true;
						object r = Messages.Call (b, "Start");
						if (r is IEnumerator e) b.StartCoroutine (e);
					}
			}
		}

		// As in the engine, a due Invoke runs even while its object is switched off.
		static void RunInvokes ()
		{
			foreach (MonoBehaviour b in Behaviours ())
				foreach (Invocation inv in b.invokes.ToArray ())
				{
					if (b.destroyed || inv.time > Time.time + 1e-4f || !b.invokes.Contains (inv)) continue;
					if (inv.repeat >= 0f) inv.time += Mathf.Max (inv.repeat, 1e-4f); else b.invokes.Remove (inv);
					Messages.Call (b, inv.method);
				}
		}

		static void RunCoroutines (bool endOfFrame)
		{
			foreach (MonoBehaviour b in Behaviours ())
				foreach (Coroutine c in b.coroutines.ToArray ())
				{
					if (c.done || !Live (b)) continue;
					bool eof = c.waiting is WaitForEndOfFrame;
					if (eof != endOfFrame) continue;
					if (c.waiting is WaitForSeconds && c.resumeAt > Time.time + 1e-4f) continue;
					if (!eof && c.frame == Time.frameCount) continue;
					Advance (b, c);
				}
		}

		internal static void Advance (MonoBehaviour b, Coroutine c)
		{
			c.frame = Time.frameCount;
			if (!c.routine.MoveNext ()) { c.done = true; b.coroutines.Remove (c); return; }
			c.waiting = c.routine.Current;
			if (c.waiting is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
		}

		static void EndOfFrame ()
		{
			foreach (var entry in destroyQueue.ToArray ())
				if (entry.time <= Time.time + 1e-4f)
				{
					destroyQueue.Remove (entry);
					DestroyNow (entry.obj);
				}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				EngineHost.LoadLevel (level);
			}
		}

		internal static void DestroyScene ()
		{
			foreach (GameObject go in objects.ToArray ())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad && !go.isAsset) DestroyNow (go);
			destroyQueue.Clear ();
		}
	}
}
