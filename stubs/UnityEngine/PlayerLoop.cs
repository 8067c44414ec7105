// Stand-in for the Unity engine's player loop. The host (the start program or a test) calls
// PlayerLoop.Step() once a frame, or Run(seconds). Each frame: time advances by a fixed frame
// (scaled by Time.timeScale), pending Starts run, physics triggers are reported, then Update, the
// due Invokes, the coroutines, the NavMeshAgents and LateUpdate; at the end of the frame destroyed
// objects go and a level asked for with Application.LoadLevel replaces the scene. An exception in a
// script is logged and the frame goes on. Scenes are not written: a test may register what a
// scene holds with RegisterScene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal class PendingInvoke
		{
			internal string method;
			internal float dueTime;
			internal float repeatRate;
		}

		/// <summary>Seconds of unscaled time per frame.</summary>
		public static float frameTime = 1f / 30f;

		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string pendingLevel;

		/// <summary>Registers what a scene holds: the builder runs when the scene is loaded.</summary>
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Empties the world and time, for a fresh run.</summary>
		public static void Reset()
		{
			foreach (GameObject g in sceneObjects.ToArray()) g.destroyed = true;
			foreach (GameObject g in sceneObjects) foreach (Component c in g.components) c.destroyed = true;
			sceneObjects.Clear();
			toStart.Clear();
			toDestroy.Clear();
			scenes.Clear();
			Physics.Reset();
			pendingLevel = null;
			Time.Reset();
			Application.loadedLevelName = string.Empty;
			Input.device.Reset();
			Resources.ClearCache();
		}

		/// <summary>Each live object is registered once, when it is made or copied.</summary>
		internal static void Register(GameObject go) { sceneObjects.Add(go); }
		internal static IEnumerable<GameObject> SceneObjects() { return sceneObjects.Where(g => !g.destroyed).ToList(); }
		internal static void NeedsStart(MonoBehaviour mb) { if (!mb.owner.isAsset) toStart.Add(mb); }

		internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeatRate)
		{
			mb.invokes.Add(new PendingInvoke { method = method, dueTime = Time.time + Math.Max(0, delay), repeatRate = repeatRate });
		}

		internal static void ScheduleDestroy(Object obj) { toDestroy.Add(obj); }

		internal static void LoadLevel(string name) { pendingLevel = name; }

		/// <summary>Runs frames for that many seconds of unscaled time.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / frameTime - 1e-4);
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>One frame.</summary>
		public static void Step()
		{
			Time.Advance(frameTime);
			Input.device.BeginFrame();
			RunStarts();
			Safe(Physics.ReportTriggers);
			CallOnStarted("FixedUpdate");
			CallOnStarted("Update");
			RunInvokes();
			Coroutine.StepAll();
			foreach (GameObject g in SceneObjects())
				if (g.activeInHierarchy)
					foreach (NavMeshAgent agent in g.GetComponents<NavMeshAgent>()) if (agent.enabled) Safe(agent.Tick);
			CallOnStarted("LateUpdate");
			EndOfFrame();
			Input.device.EndFrame();
		}

		static void Safe(Action a)
		{
			try { a(); } catch (Exception e) { Debug.LogException(e); }
		}

		/// <summary>Calls the message on every started, enabled script of an active object; a script
		/// turned off by an earlier one in the same pass is skipped.</summary>
		static void CallOnStarted(string name)
		{
			var live = new List<MonoBehaviour>();
			foreach (GameObject g in SceneObjects())
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).started && ((MonoBehaviour)c).enabled) live.Add((MonoBehaviour)c);
			foreach (MonoBehaviour mb in live)
				if (!mb.destroyed && mb.enabled && mb.owner.activeInHierarchy) Messages.CallLifecycle(mb, name);
		}

		static void RunStarts()
		{
			for (int guard = 0; guard < 100 && toStart.Count > 0; guard++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in toStart.ToArray())
				{
					if (mb.destroyed) { toStart.Remove(mb); continue; }
					if (mb.started || !mb.enabled || !mb.owner.activeInHierarchy) continue;
					toStart.Remove(mb);
					mb.started = true;
					any = true;
					Messages.CallLifecycle(mb, "Start");
				}
				if (!any) break;
			}
			toStart.RemoveAll(mb => mb.started || mb.destroyed);
		}

		static void RunInvokes()
		{
			foreach (GameObject g in SceneObjects())
			{
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed || mb.invokes.Count == 0) continue;
					foreach (PendingInvoke inv in mb.invokes.ToArray())
					{
						if (mb.destroyed) break;
						if (!mb.invokes.Contains(inv) || inv.dueTime > Time.time) continue;
						if (inv.repeatRate > 0) inv.dueTime += inv.repeatRate;
						else mb.invokes.Remove(inv);
						MethodInfo m = Messages.Find(mb.GetType(), inv.method, 0);
						if (m == null) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.method + " couldn't be called.");
						else Messages.Call(mb, m, new object[0]);
					}
				}
			}
		}

		static void EndOfFrame()
		{
			foreach (Object obj in toDestroy.ToArray())
			{
				toDestroy.Remove(obj);
				DestroyNow(obj);
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				foreach (GameObject g in SceneObjects())
					if (g.transform.parent == null && !g.keptOnLoad) DestroyNow(g);
				Application.loadedLevelName = level;
				Debug.Log("Loaded level " + level);
				Action build;
				if (scenes.TryGetValue(level, out build)) Safe(build);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				var all = new List<GameObject>();
				go.CollectHierarchy(all);
				foreach (GameObject g in all)
				{
					bool wasActive = g.activeInHierarchy;
					foreach (Component c in g.components.ToArray()) DestroyComponent(c, wasActive);
				}
				foreach (GameObject g in all) { g.destroyed = true; sceneObjects.Remove(g); }
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			}
			else if (comp != null)
			{
				if (comp is Transform) { Debug.LogError("Can't destroy Transform component of " + comp.name); return; }
				DestroyComponent(comp, comp.gameObject.activeInHierarchy);
				comp.gameObject.components.Remove(comp);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool wasActive)
		{
			if (c.destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				mb.StopAllCoroutines();
				mb.invokes.Clear();
				if (wasActive && mb.enabled && mb.awoken) Messages.CallLifecycle(mb, "OnDisable");
				if (mb.awoken) Messages.CallLifecycle(mb, "OnDestroy");
			}
			c.destroyed = true;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingOn;
		float resumeAt;
		internal bool done;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			owner.coroutines.Add(c);
			c.Advance();
			return c;
		}

		internal void Stop() { done = true; owner.coroutines.Remove(this); }

		bool Ready()
		{
			if (waitingOn == null) return true;
			if (waitingOn is WaitForSeconds) return Time.time >= resumeAt;
			if (waitingOn is Coroutine) return ((Coroutine)waitingOn).done;
			return true;
		}

		void Advance()
		{
			while (!done && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				// A nested routine, or a custom yield such as WWW, runs as part of this one.
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				waitingOn = y;
				if (y is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
			if (!done) Stop();
		}

		internal static void StepAll()
		{
			foreach (GameObject g in PlayerLoop.SceneObjects())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					foreach (Coroutine co in mb.coroutines.ToArray())
					{
						if (co.done || co.startFrame == Time.frameCount) continue;
						if (co.Ready()) co.Advance();
					}
				}
			}
		}

		readonly int startFrame = Time.frameCount;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	/// <summary>Done at once: nothing loads in the background.</summary>
	public class AsyncOperation : YieldInstruction { }
}
