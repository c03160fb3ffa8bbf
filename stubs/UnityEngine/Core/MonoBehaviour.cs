// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, coroutines and yield instructions, Time, and the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this };
			c.stack.Push(routine);
			c.Step();
			if (!c.done) Loop.coroutines.Add(c);
			return c;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Loop.Call(this, methodName)); }
		public void StopAllCoroutines() { foreach (Coroutine c in Loop.coroutines) if (c.owner == this) c.done = true; }

		public void Invoke(string methodName, float time) { Loop.invokes.Add(new Loop.Invocation { owner = this, method = methodName, at = Time.time + time }); }
		public void CancelInvoke() { Loop.invokes.RemoveAll(i => i.owner == this); }
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float waitUntil;
		internal int frame;
		internal bool done;

		internal bool Ready(bool endOfFrame)
		{
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (wait is WaitForSeconds) return Time.time >= waitUntil;
			if (wait is Coroutine c) return c.done;
			if (wait is AsyncOperation a) return a.isDone;
			return frame < Time.frameCount;
		}

		// Runs the routine up to its next yield; nested IEnumerators run inside it.
		internal void Step()
		{
			while (stack.Count > 0 && !done)
			{
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); break; }
				if (!more) { stack.Pop(); continue; }
				wait = e.Current;
				frame = Time.frameCount;
				if (wait is IEnumerator n) { stack.Push(n); continue; }
				if (wait is WaitForSeconds w) waitUntil = Time.time + w.seconds;
				return;
			}
			done = true;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// fixedDeltaTime is always 0.02 and has no setter here, while Unity lets scripts set it
		/// (0.02 is only Unity's default).
		/// </summary>
		public static float fixedDeltaTime { get { return Loop.Step; } }
		public static float fixedTime { get { return time; } }
		public static int frameCount { get; internal set; }
	}

	// The player loop: one step of stand-in time per frame (FixedUpdate runs once a frame).
	internal static class Loop
	{
		internal const float Step = 0.02f;
		internal class Invocation { internal MonoBehaviour owner; internal string method; internal float at; }
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<(Object, float)> destroyQueue = new List<(Object, float)>();
		// While the player builds a scene, Awake/OnEnable wait until all its objects exist (as in a scene load).
		internal static bool building;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return methods[(type, name)] = m;
		}

		// Calls a message method the way the engine does: by name, private ones too; exceptions are logged.
		internal static object Call(object target, string name)
		{
			MethodInfo m = Method(target.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(target, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		// Brings the components of go (and its children) in line with its active state: Awake, OnEnable, OnDisable.
		internal static void Refresh(GameObject go, Component only = null)
		{
			if (go.destroyed || building) return;
			bool active = go.activeInHierarchy;
			foreach (Component c in go.comps.ToArray())
			{
				if (only != null && c != only || !(c is MonoBehaviour mb) || mb.destroyed) continue;
				if (active && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
				bool on = active && mb.enabledField && !mb.destroyed;
				if (on == mb.onEnabled) continue;
				mb.onEnabled = on;
				if (!on && !active) foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
				Call(mb, on ? "OnEnable" : "OnDisable");
			}
			if (only == null) foreach (Transform t in go.transform.children.ToArray()) Refresh(t.gameObject);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				foreach (Transform t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
				foreach (Component c in go.comps.ToArray()) if (!(c is Transform)) DestroyNow(c);
				go.transform.parentField?.children.Remove(go.transform);
				go.transform.destroyed = true;
				GameObject.all.Remove(go);
			}
			else if (obj is MonoBehaviour mb)
			{
				if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
				if (mb.awoken) Call(mb, "OnDestroy");
				mb.go.comps.Remove(mb);
				coroutines.ForEach(c => { if (c.owner == mb) c.done = true; });
				invokes.RemoveAll(i => i.owner == mb);
			}
			else if (obj is Transform) return;
			else if (obj is Component c) c.go.comps.Remove(c);
			obj.destroyed = true;
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return GameObject.all.ToArray().SelectMany(g => g.comps.ToArray()).OfType<MonoBehaviour>();
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in Live())
				if (!mb.destroyed && mb.onEnabled && mb.started) Call(mb, message);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && (c.owner.destroyed || !c.owner.go.activeInHierarchy)) c.done = true;
				else if (!c.done && c.Ready(endOfFrame)) c.Step();
			coroutines.RemoveAll(c => c.done);
		}

		internal static void Frame()
		{
			// Every frame advances by exactly 0.02 seconds. In Unity, deltaTime is the measured
			// length of the last frame, so it varies from frame to frame.
			Time.deltaTime = Step;
			Time.time += Step;
			Time.frameCount++;
			foreach (MonoBehaviour mb in Live())
				if (!mb.destroyed && mb.onEnabled && !mb.started)
				{
					mb.started = true;
					if (Call(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
				}
			// FixedUpdate runs exactly once per frame here. In Unity it runs zero, one or several
			// times per frame, depending on how much time has passed since the last fixed step.
			Each("FixedUpdate");
			Each("Update");
			foreach (Invocation i in invokes.ToArray())
				if (Time.time >= i.at && invokes.Contains(i))
				{
					invokes.Remove(i);
					Call(i.owner, i.method);
				}
			RunCoroutines(false);
			Each("LateUpdate");
			// Destroyed objects are gone before the frame ends, so WaitForEndOfFrame resumes after them.
			foreach (var d in destroyQueue.ToArray())
				if (d.Item2 <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Item1); }
			RunCoroutines(true);
			SceneManagement.SceneManager.LoadPending();
		}
	}
}
