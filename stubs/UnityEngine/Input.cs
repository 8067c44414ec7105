// Stand-in for the Unity engine's Input, read from a device that the host drives (Input.device):
// keys pressed for a frame or held, axes, touches, and pointer events on GameObjects that NGUI's
// UICamera stand-in delivers (taps and drags). Device calls take effect on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Menu = 319, Mouse0 = 323, Mouse1 = 324,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
		JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
		JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14,
		JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>A pointer event on a GameObject, for the UI event system to deliver.</summary>
	public sealed class PointerEvent
	{
		public GameObject target;
		public bool isDrag;
		public Vector2 delta;
		public Vector2 screenPosition;
		/// <summary>Seconds a drag is held, its delta spread over them, before it is let go.</summary>
		public float holdSeconds;
	}

	/// <summary>The input device the host drives.</summary>
	public sealed class InputDevice
	{
		readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		readonly List<KeyValuePair<KeyCode, bool>> pressQueue = new List<KeyValuePair<KeyCode, bool>>();
		readonly List<KeyCode> releaseNext = new List<KeyCode>();
		readonly List<KeyCode> releaseAfter = new List<KeyCode>();
		readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		readonly Queue<Touch[]> touchFrames = new Queue<Touch[]>();
		readonly Queue<PointerEvent> pointerQueue = new Queue<PointerEvent>();
		internal Touch[] touches = new Touch[0];
		public string[] joystickNames = new string[0];

		/// <summary>Presses a key for one frame: down on the next frame, up on the one after.</summary>
		public void PressKey(KeyCode key) { pressQueue.Add(new KeyValuePair<KeyCode, bool>(key, true)); }
		/// <summary>Holds a key down until it is released.</summary>
		public void HoldKey(KeyCode key, bool hold)
		{
			if (hold) pressQueue.Add(new KeyValuePair<KeyCode, bool>(key, false));
			else releaseNext.Add(key);
		}
		public void SetAxis(string name, float value) { axes[name] = value; }
		/// <summary>Queues the touches of one frame; frames queued are played one a frame.</summary>
		public void QueueTouches(params Touch[] frame) { touchFrames.Enqueue(frame); }
		/// <summary>Queues a tap or click on a GameObject, for the UI event system.</summary>
		public void Click(GameObject target, Vector2 screenPosition) { pointerQueue.Enqueue(new PointerEvent { target = target, screenPosition = screenPosition }); }
		/// <summary>Queues a drag of a GameObject (null: of nothing) by a screen delta from a screen
		/// position, held for that many seconds, for the UI event system.</summary>
		public void Drag(GameObject target, Vector2 delta, float holdSeconds = 0, Vector2 screenPosition = default(Vector2))
		{
			pointerQueue.Enqueue(new PointerEvent { target = target, isDrag = true, delta = delta, holdSeconds = holdSeconds, screenPosition = screenPosition });
		}
		/// <summary>The next pointer event, or null; read by the UI event system.</summary>
		public PointerEvent NextPointerEvent() { return pointerQueue.Count > 0 ? pointerQueue.Dequeue() : null; }
		public bool anyPending { get { return pointerQueue.Count > 0 || pressQueue.Count > 0 || touchFrames.Count > 0; } }

		internal bool GetKey(KeyCode k) { return held.Contains(k); }
		internal bool GetKeyDown(KeyCode k) { return down.Contains(k); }
		internal bool AnyKeyDown { get { return down.Count > 0; } }
		internal float GetAxis(string n) { float v; return axes.TryGetValue(n, out v) ? v : 0; }

		internal void BeginFrame()
		{
			foreach (var p in pressQueue)
			{
				if (held.Add(p.Key)) down.Add(p.Key);
				if (p.Value) releaseAfter.Add(p.Key);
			}
			pressQueue.Clear();
			foreach (KeyCode k in releaseNext) held.Remove(k);
			releaseNext.Clear();
			touches = touchFrames.Count > 0 ? touchFrames.Dequeue() : new Touch[0];
		}

		internal void EndFrame()
		{
			down.Clear();
			releaseNext.AddRange(releaseAfter);
			releaseAfter.Clear();
		}

		internal void Reset()
		{
			held.Clear(); down.Clear(); pressQueue.Clear(); releaseNext.Clear(); releaseAfter.Clear();
			axes.Clear(); touchFrames.Clear(); pointerQueue.Clear(); touches = new Touch[0];
		}
	}

	public static class Input
	{
		public static readonly InputDevice device = new InputDevice();
		public static bool GetKey(KeyCode key) { return device.GetKey(key); }
		public static bool GetKeyDown(KeyCode key) { return device.GetKeyDown(key); }
		public static bool anyKeyDown { get { return device.AnyKeyDown; } }
		public static float GetAxis(string axisName) { return device.GetAxis(axisName); }
		public static Touch[] touches { get { return device.touches.ToArray(); } }
		public static int touchCount { get { return device.touches.Length; } }
		public static string[] GetJoystickNames() { return device.joystickNames; }
	}
}
