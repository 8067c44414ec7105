// Stand-in for iTween, the tweening plug-in (as customised by the game), and its iTweenPath.
// Each tween is an iTween component on the tweened object that runs in its Update, frame by frame,
// and is removed as soon as it ends or is stopped (so GetComponent<iTween>() tells whether one
// runs). Keys: time (default 1), delay, easetype (default easeOutExpo), looptype (none, loop,
// pingPong), islocal, ignoretimescale (then Time.unscaledDeltaTime, else Time.deltaTime; left out,
// false, as in iTween: a tween runs on scaled time unless it asks for real time), name,
// onupdate/onupdatetarget/onupdateparams, oncomplete/oncompletetarget/oncompleteparams; the
// callbacks are sent by method name with SendMessage to the target (default: the tweened object);
// a looped tween sends oncomplete at the end of each pass. Start values are taken when the delay
// is over. A new tween of a kind (move, scale, rotate, color, audio, shake) stops the older ones of
// that kind on the object; value tweens run side by side. The game's own additions:
// ScaleToPunch scales to the given scale with an overshoot (easeOutBack), popping an object into
// view; easeOutExpoMovingEffect moves an object to the given local position with easeOutExpo.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
	}
	public enum LoopType { none, loop, pingPong }

	/// <summary>The kind (move, scale, rotate, color, value, audio, shake), the method (to, by, punch,
	/// expo, rotation) and the name given with the "name" key.</summary>
	public string type, method, tweenName;

	Hashtable args;
	float time, delay, elapsed;
	EaseType ease;
	LoopType loop;
	bool isLocal, realTime, begun, reverse, finished;
	Vector3 from, to;
	Vector3[] path;
	Color colorFrom, colorTo;
	object valueFrom, valueTo;
	AudioSource audioSource;
	Vector2 audioFrom, audioTo;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i] is string ? ((string)args[i]).ToLowerInvariant() : args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { RotateTo(target, Hash("rotation", rotation, "time", time)); }
	/// <summary>"amount" is in whole turns: (0, 0.25, 0) turns 90 degrees about y.</summary>
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotate", "by"); }
	/// <summary>Tweens "from" to "to" (float, Vector2, Vector3 or Color) and sends each value to onupdate.</summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }
	/// <summary>Tweens "volume" and "pitch" of the object's AudioSource.</summary>
	public static void AudioTo(GameObject target, Hashtable args) { Launch(target, args, "audio", "to"); }
	public static void AudioTo(GameObject target, float volume, float pitch, float time) { AudioTo(target, Hash("volume", volume, "pitch", pitch, "time", time)); }
	/// <summary>Tweens the colour of the object's widgets, renderers' materials and lights to "color".</summary>
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, "color", "to"); }
	/// <summary>Shakes the rotation by up to "amount" degrees, fading out, then puts it back.</summary>
	public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, args, "shake", "rotation"); }
	public static void ShakeRotation(GameObject target, Vector3 amount, float time) { ShakeRotation(target, Hash("amount", amount, "time", time)); }

	/// <summary>Pops the object to the given local scale, overshooting it a little before settling.</summary>
	public static void ScaleToPunch(GameObject target, Vector3 scale, float time)
	{
		Launch(target, Hash("scale", scale, "time", time, "easetype", EaseType.easeOutBack), "scale", "punch");
	}

	/// <summary>Moves the object to the given local position, fast at first then slowing (easeOutExpo).</summary>
	public static void easeOutExpoMovingEffect(GameObject target, Vector3 position, float time)
	{
		Launch(target, Hash("position", position, "time", time, "islocal", true, "easetype", EaseType.easeOutExpo), "move", "expo");
	}

	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>()) t.Kill();
	}

	/// <summary>Stops the tweens whose kind (or kind and method, as "moveto") starts with the given
	/// type; "position" and "rotation" name the move and rotate tweens.</summary>
	public static void Stop(GameObject target, string type)
	{
		if (target == null || type == null) return;
		string k = type.ToLowerInvariant();
		if (k == "position") k = "move";
		if (k == "rotation") k = "rotate";
		foreach (iTween t in target.GetComponents<iTween>())
			if ((t.type + t.method).StartsWith(k)) t.Kill();
	}

	public static void StopByName(GameObject target, string name)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>()) if (t.tweenName == name) t.Kill();
	}

	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		if (target == null) { Debug.LogError("iTween: no object to tween"); return; }
		if (type != "value")
			foreach (iTween old in target.GetComponents<iTween>()) if (old.type == type) old.Kill();
		iTween t = target.AddComponent<iTween>();
		t.type = type;
		t.method = method;
		t.args = args;
		t.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1;
		t.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0;
		t.ease = Parse(args["easetype"], EaseType.easeOutExpo);
		t.loop = Parse(args["looptype"], LoopType.none);
		t.isLocal = args.ContainsKey("islocal") && Convert.ToBoolean(args["islocal"]);
		t.realTime = args.ContainsKey("ignoretimescale") && Convert.ToBoolean(args["ignoretimescale"]);
		t.tweenName = args["name"] as string;
	}

	static T Parse<T>(object v, T fallback) where T : struct
	{
		if (v is T) return (T)v;
		T parsed;
		return v is string && Enum.TryParse((string)v, true, out parsed) ? parsed : fallback;
	}

	void Kill()
	{
		finished = true;
		DestroyImmediate(this);
	}

	void Update()
	{
		if (finished) return;
		if (args == null) { Kill(); return; }
		float dt = realTime ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!begun)
		{
			delay -= dt;
			if (delay > 0) return;
			dt = -delay;
			begun = true;
			Begin();
		}
		elapsed += dt;
		float t = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
		Apply(t);
		if (finished) return;
		if (t < 1) return;
		if (loop == LoopType.none)
		{
			finished = true;
			Callback("oncomplete", args["oncompleteparams"]);
			DestroyImmediate(this);
			return;
		}
		elapsed = 0;
		if (loop == LoopType.pingPong) reverse = !reverse;
		Callback("oncomplete", args["oncompleteparams"]);
	}

	Vector3 Euler { get { return isLocal ? transform.localEulerAngles : transform.eulerAngles; } }

	/// <summary>Takes the start values and works out the end values.</summary>
	void Begin()
	{
		switch (type)
		{
			case "move":
				from = isLocal ? transform.localPosition : transform.position;
				to = Vec(args["position"], true, from);
				var nodes = new List<Vector3>();
				if (args["path"] is Vector3[]) nodes.AddRange((Vector3[])args["path"]);
				if (nodes.Count > 0)
				{
					if (nodes[0] != from) nodes.Insert(0, from);
					path = nodes.ToArray();
					to = path[path.Length - 1];
				}
				break;
			case "scale":
				from = transform.localScale;
				to = Vec(args["scale"], false, from);
				break;
			case "rotate":
				from = Euler;
				if (method == "by") to = from + Vec(args["amount"], false, Vector3.zero) * 360;
				else
				{
					object r = args["rotation"];
					Vector3 target = r is Transform ? (isLocal ? ((Transform)r).localEulerAngles : ((Transform)r).eulerAngles) : Vec(r, false, from);
					to = from + new Vector3(Mathf.DeltaAngle(from.x, target.x), Mathf.DeltaAngle(from.y, target.y), Mathf.DeltaAngle(from.z, target.z));
				}
				break;
			case "shake":
				from = Euler;
				to = Vec(args["amount"], false, Vector3.zero);
				break;
			case "color":
				colorFrom = CurrentColor();
				colorTo = args["color"] is Color ? (Color)args["color"] : colorFrom;
				break;
			case "value":
				valueFrom = args["from"];
				valueTo = args["to"];
				break;
			case "audio":
				audioSource = GetComponent<AudioSource>();
				if (audioSource == null) { Debug.LogError("iTween AudioTo: no AudioSource on " + name); Kill(); return; }
				audioFrom = new Vector2(audioSource.volume, audioSource.pitch);
				audioTo = new Vector2(args.ContainsKey("volume") ? Convert.ToSingle(args["volume"]) : audioFrom.x,
					args.ContainsKey("pitch") ? Convert.ToSingle(args["pitch"]) : audioFrom.y);
				break;
		}
	}

	static Vector3 Vec(object v, bool position, Vector3 fallback)
	{
		if (v is Vector3) return (Vector3)v;
		if (v is Vector2) return (Vector2)v;
		if (v is Transform) return position ? ((Transform)v).position : ((Transform)v).localScale;
		return fallback;
	}

	/// <summary>Sets the values for a time fraction t of the pass.</summary>
	void Apply(float t)
	{
		float p = Ease(ease, reverse ? 1 - t : t);
		object updateValue = args["onupdateparams"];
		switch (type)
		{
			case "move":
				Vector3 pos = path != null ? PathPoint(p) : Vector3.LerpUnclamped(from, to, p);
				if (isLocal) transform.localPosition = pos; else transform.position = pos;
				if (path != null && args.ContainsKey("orienttopath") && Convert.ToBoolean(args["orienttopath"]))
				{
					Vector3 ahead = PathPoint(Math.Min(p + 0.01f, 1)), here = PathPoint(Math.Max(p - 0.01f, 0));
					if (isLocal && transform.parent != null) { ahead = transform.parent.TransformPoint(ahead); here = transform.parent.TransformPoint(here); }
					if ((ahead - here).sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(ahead - here);
				}
				break;
			case "scale":
				transform.localScale = Vector3.LerpUnclamped(from, to, p);
				break;
			case "rotate":
			case "shake":
				Vector3 e = Vector3.LerpUnclamped(from, to, p);
				if (type == "shake")
				{
					float fade = 1 - t;
					e = from + new Vector3(UnityEngine.Random.Range(-to.x, to.x), UnityEngine.Random.Range(-to.y, to.y), UnityEngine.Random.Range(-to.z, to.z)) * fade;
				}
				if (isLocal) transform.localEulerAngles = e; else transform.eulerAngles = e;
				break;
			case "color":
				SetColor(colorFrom + (colorTo - colorFrom) * p);
				break;
			case "value":
				updateValue = Lerp(valueFrom, valueTo, p);
				break;
			case "audio":
				audioSource.volume = audioFrom.x + (audioTo.x - audioFrom.x) * p;
				audioSource.pitch = audioFrom.y + (audioTo.y - audioFrom.y) * p;
				break;
		}
		Callback("onupdate", updateValue);
	}

	static object Lerp(object a, object b, float p)
	{
		if (a is Vector3 || b is Vector3) return Vector3.LerpUnclamped(Vec(a, true, Vector3.zero), Vec(b, true, Vector3.zero), p);
		if (a is Vector2 && b is Vector2) return (Vector2)Vector3.LerpUnclamped((Vector2)a, (Vector2)b, p);
		if (a is Color && b is Color) return (Color)a + ((Color)b - (Color)a) * p;
		float fa = Convert.ToSingle(a ?? 0f), fb = Convert.ToSingle(b ?? 0f);
		return fa + (fb - fa) * p;
	}

	Vector3 PathPoint(float p)
	{
		p = Mathf.Clamp01(p);
		float total = 0;
		for (int i = 1; i < path.Length; i++) total += Vector3.Distance(path[i - 1], path[i]);
		float d = p * total;
		for (int i = 1; i < path.Length; i++)
		{
			float seg = Vector3.Distance(path[i - 1], path[i]);
			if (d <= seg && seg > 0) return Vector3.Lerp(path[i - 1], path[i], d / seg);
			d -= seg;
		}
		return path[path.Length - 1];
	}

	Color CurrentColor()
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) return w.color;
		Renderer r = GetComponent<Renderer>();
		if (r != null) return r.material.color;
		Light l = GetComponent<Light>();
		return l != null ? l.color : Color.white;
	}

	void SetColor(Color c)
	{
		foreach (UIWidget w in GetComponents<UIWidget>()) w.color = c;
		foreach (Renderer r in GetComponents<Renderer>()) r.material.color = c;
		foreach (Light l in GetComponents<Light>()) l.color = c;
	}

	void Callback(string key, object value)
	{
		string m = args[key] as string;
		if (string.IsNullOrEmpty(m)) return;
		GameObject target = args[key + "target"] as GameObject;
		if (target == null) target = gameObject;
		target.SendMessage(m, value, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The eased fraction for a time fraction t: 0 at 0 and 1 at 1 (punch ends back at 0).</summary>
	public static float Ease(EaseType e, float t)
	{
		switch (e)
		{
			case EaseType.linear: return t;
			case EaseType.spring: return t >= 1 ? 1 : 1 - (float)(Math.Cos(t * Math.PI * 2.5) * Math.Exp(-5 * t));
			case EaseType.punch: return (float)(Math.Sin(t * Math.PI * 3) * (1 - t));
		}
		string n = e.ToString();
		bool inOut = n.StartsWith("easeInOut"), isIn = !inOut && n.StartsWith("easeIn");
		string family = n.Substring(inOut ? 9 : isIn ? 6 : 7);
		if (isIn) return In(family, t);
		if (!inOut) return 1 - In(family, 1 - t);
		return t < 0.5f ? In(family, 2 * t) / 2 : 1 - In(family, 2 - 2 * t) / 2;
	}

	static float In(string family, float x)
	{
		switch (family)
		{
			case "Quad": return x * x;
			case "Cubic": return x * x * x;
			case "Quart": return x * x * x * x;
			case "Quint": return x * x * x * x * x;
			case "Sine": return 1 - (float)Math.Cos(x * Math.PI / 2);
			case "Expo": return x <= 0 ? 0 : (float)Math.Pow(2, 10 * (x - 1));
			case "Circ": return 1 - (float)Math.Sqrt(Math.Max(0, 1 - x * x));
			case "Back": return x * x * (2.70158f * x - 1.70158f);
			case "Elastic": return x <= 0 || x >= 1 ? x : -(float)(Math.Pow(2, 10 * (x - 1)) * Math.Sin((x - 1.075) * 2 * Math.PI / 0.3));
			case "Bounce": return 1 - BounceOut(1 - x);
		}
		return x;
	}

	static float BounceOut(float x)
	{
		if (x < 1 / 2.75f) return 7.5625f * x * x;
		if (x < 2 / 2.75f) { x -= 1.5f / 2.75f; return 7.5625f * x * x + 0.75f; }
		if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return 7.5625f * x * x + 0.9375f; }
		x -= 2.625f / 2.75f;
		return 7.5625f * x * x + 0.984375f;
	}
}

/// <summary>A path for iTween to follow: its nodes in world space.</summary>
public class iTweenPath : MonoBehaviour
{
	public List<Vector3> nodes = new List<Vector3>();
}
