// Stand-in for NGUI, the UI plug-in: widgets (UIWidget, UILabel, UITexture) hold their colour,
// size, depth and pivot (nothing is drawn); UIButton runs its onClick delegates on OnClick;
// EventDelegate calls a method by name; UIRoot holds the manual height; UICamera delivers the
// pointer events of the host-driven device (Input.device) as NGUI's messages; UIDragDropItem turns
// those drag messages into its drag-and-drop calls; NGUIMath and NGUIText measure widgets and text.
// Widget and button state lives in [SerializeField] fields, so Instantiate copies it; views may set
// the public properties (text, color, width, pivot, mainTexture, ...).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	[SerializeField] int mDepth;
	[SerializeField] AspectRatioSource mKeepAspect;
	[SerializeField] float mAspectRatio = 1;
	bool awake;

	void Awake() { awake = true; }

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	public int width
	{
		get { return mWidth; }
		set
		{
			mWidth = Math.Max(value, 2);
			if (mKeepAspect == AspectRatioSource.BasedOnWidth) mHeight = Math.Max(Mathf.RoundToInt(mWidth / mAspectRatio), 2);
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			mHeight = Math.Max(value, 2);
			if (mKeepAspect == AspectRatioSource.BasedOnHeight) mWidth = Math.Max(Mathf.RoundToInt(mHeight * mAspectRatio), 2);
		}
	}

	/// <summary>Setting a ratio source keeps the current width to height ratio from then on.</summary>
	public AspectRatioSource keepAspectRatio
	{
		get { return mKeepAspect; }
		set
		{
			mKeepAspect = value;
			if (value != AspectRatioSource.Free && mHeight > 0) mAspectRatio = (float)mWidth / mHeight;
		}
	}

	/// <summary>Changing the pivot of a live widget keeps its rectangle where it is: the transform
	/// moves (a view setting the pivot before the widget wakes sets it in place).</summary>
	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value) return;
			Vector3 before = awake ? transform.TransformPoint(localCorners[0]) : Vector3.zero;
			mPivot = value;
			if (!awake) return;
			Vector3 after = transform.TransformPoint(localCorners[0]);
			Vector3 p = transform.position;
			transform.position = new Vector3(p.x + before.x - after.x, p.y + before.y - after.y, p.z);
		}
	}

	/// <summary>Where the transform sits in the rectangle: (0, 0) bottom left, (1, 1) top right.</summary>
	Vector2 pivotOffset
	{
		get { int i = (int)mPivot; return new Vector2(i % 3 * 0.5f, 1 - i / 3 * 0.5f); }
	}

	/// <summary>Bottom-left, top-left, top-right, bottom-right, in the widget's local space.</summary>
	public Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = string.Empty;
	[SerializeField] int mFontSize = 16;

	public string text { get { return mText; } set { mText = value ?? string.Empty; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }

	/// <summary>Loads this label's font size and area into NGUIText, for CalculatePrintedSize.</summary>
	public void UpdateNGUIText()
	{
		NGUIText.fontSize = mFontSize;
		NGUIText.rectWidth = width;
		NGUIText.rectHeight = height;
	}
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>The enabled state of the object's collider (of the button itself when it has none).</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider c = GetComponent<Collider>();
			return c == null || c.enabled;
		}
		set
		{
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			else enabled = value;
		}
	}

	protected virtual void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

/// <summary>A call of a method by name on a script, private methods included.</summary>
[Serializable]
public class EventDelegate
{
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	public bool oneShot;

	public EventDelegate() { }
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public bool isValid { get { return mTarget != null && !string.IsNullOrEmpty(mMethodName); } }

	/// <summary>Calls the method; false when the target is gone or has no such method.</summary>
	public bool Execute()
	{
		if (!isValid) return false;
		MethodInfo m = Messages.Find(mTarget.GetType(), mMethodName, 0);
		if (m == null)
		{
			Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName + "()");
			return false;
		}
		Messages.Call(mTarget, m, new object[0]);
		return true;
	}

	/// <summary>Runs each delegate of the list in order; one-shot delegates are removed after they run.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
		{
			if (d == null || !list.Contains(d)) continue;
			d.Execute();
			if (d.oneShot) list.Remove(d);
		}
	}

	public override string ToString() { return (mTarget != null ? mTarget.GetType().Name : "null") + "." + mMethodName; }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 1080;
	/// <summary>UI units per screen pixel.</summary>
	public float pixelSizeAdjustment { get { return (float)manualHeight / Screen.height; } }
}

/// <summary>Delivers the device's pointer events, one at a time. A press lasts one frame: the press
/// messages go in one frame, the release messages in the next, and the next event is taken the frame
/// after, so that scripts polling a pressed state in Update see it. A held drag sends its delta in
/// steps over its hold time, moving the touch position with it, then lets go.</summary>
public class UICamera : MonoBehaviour
{
	/// <summary>Receives the events of taps that hit no widget with an enabled collider.</summary>
	public static GameObject fallThrough;
	public static Vector2 lastTouchPosition;

	PointerEvent held;
	GameObject heldTarget;
	float heldSince;
	Vector2 dragSent;

	void Update()
	{
		if (held != null)
		{
			if (DragStep()) return;
			PointerEvent e = held;
			held = null;
			if (e.isDrag) Send(heldTarget, "OnDragEnd", null);
			Send(heldTarget, "OnPress", false);
			if (!e.isDrag) Send(heldTarget, "OnClick", null);
			heldTarget = null;
			return;
		}
		PointerEvent next = Input.device.NextPointerEvent();
		if (next == null) return;
		lastTouchPosition = next.screenPosition;
		GameObject target = next.target;
		Collider c = target != null && target.activeInHierarchy ? target.GetComponent<Collider>() : null;
		if (c == null || !c.enabled) target = fallThrough;
		if (target == null) return;
		Send(target, "OnPress", true);
		held = next;
		heldTarget = target;
		heldSince = Time.unscaledTime;
		dragSent = Vector2.zero;
		if (next.isDrag)
		{
			Send(target, "OnDragStart", null);
			DragStep();
		}
	}

	/// <summary>Sends the part of the held drag's delta due by now; false once its hold is over and all
	/// of it was sent.</summary>
	bool DragStep()
	{
		if (!held.isDrag) return false;
		float done = held.holdSeconds > 0 ? Mathf.Clamp01((Time.unscaledTime - heldSince) / held.holdSeconds) : 1;
		if (done >= 1 && dragSent == held.delta) return false;
		Send(heldTarget, "OnDrag", held.delta * done - dragSent);
		dragSent = held.delta * done;
		lastTouchPosition = held.screenPosition + dragSent;
		return true;
	}

	static void Send(GameObject go, string message, object value)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
	}
}

public static class NGUIMath
{
	/// <summary>The bounds of the widgets on t and its active children, in t's local space.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform t)
	{
		UIWidget[] widgets = t.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
		Bounds b = new Bounds(t.InverseTransformPoint(widgets[0].transform.TransformPoint(widgets[0].localCorners[0])), Vector3.zero);
		foreach (UIWidget w in widgets)
			foreach (Vector3 corner in w.localCorners)
				b.Encapsulate(t.InverseTransformPoint(w.transform.TransformPoint(corner)));
		return b;
	}
}

/// <summary>Text measuring with the settings a label loaded (UILabel.UpdateNGUIText): each character is
/// taken as half the font size wide and a line as the font size high; words wrap at rectWidth.</summary>
public static class NGUIText
{
	public static int fontSize = 16;
	public static int rectWidth = 1000000;
	public static int rectHeight = 1000000;

	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		float charWidth = fontSize * 0.5f, maxWidth = 0;
		int lines = 0;
		foreach (string paragraph in text.Split('\n'))
		{
			float line = 0;
			lines++;
			foreach (string word in paragraph.Split(' '))
			{
				float w = word.Length * charWidth, withSpace = line > 0 ? line + charWidth + w : w;
				if (line > 0 && withSpace > rectWidth) { maxWidth = Math.Max(maxWidth, line); lines++; line = w; }
				else line = withSpace;
			}
			maxWidth = Math.Max(maxWidth, line);
		}
		return new Vector2(maxWidth, lines * fontSize);
	}
}

/// <summary>An item dragged by the UICamera's drag messages: OnDragStart starts it, OnDrag moves it by the
/// delta (in UI units), OnDragEnd drops it (no drop surface is known: null).</summary>
public class UIDragDropItem : MonoBehaviour
{
	bool dragging;

	protected virtual void Start() { }
	protected virtual void Update() { }

	protected virtual void OnDragStart() { StartDragging(); }
	protected virtual void OnDrag(Vector2 delta)
	{
		if (!dragging) return;
		UIRoot root = GetComponentInParent<UIRoot>();
		OnDragDropMove(root != null ? delta * root.pixelSizeAdjustment : delta);
	}
	protected virtual void OnDragEnd() { StopDragging(null); }

	public virtual void StartDragging()
	{
		if (dragging) return;
		dragging = true;
		OnDragDropStart();
	}

	public virtual void StopDragging(GameObject go)
	{
		if (!dragging) return;
		dragging = false;
		OnDragDropRelease(go);
	}

	protected virtual void OnDragDropStart() { }
	protected virtual void OnDragDropMove(Vector2 delta) { transform.localPosition += (Vector3)delta; }
	protected virtual void OnDragDropRelease(GameObject surface) { OnDragDropEnd(); }
	protected virtual void OnDragDropEnd() { }
}

/// <summary>Tweens the colour of the object's widget from 'from' to 'to' over 'duration' seconds.</summary>
public class TweenColor : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }
	public Color from = Color.white;
	public Color to = Color.white;
	public float duration = 1;
	public Style style;
	public bool ignoreTimeScale = true;
	float factor;

	void Update()
	{
		UIWidget w = GetComponent<UIWidget>();
		factor += (ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime) / Math.Max(duration, 1e-4f);
		if (factor >= 1 && style == Style.Once) { factor = 1; enabled = false; }
		float f = factor % 2;
		if (style == Style.Loop) f = factor % 1;
		else if (style == Style.PingPong && f > 1) f = 2 - f;
		if (w != null) w.color = Color.Lerp(from, to, Math.Min(f, 1));
	}
}
