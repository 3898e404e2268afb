// Stands in for iTween, the tweening library: each call adds an iTween component to the target
// that moves, scales or rotates its transform over "time" (or at "speed"), after "delay", on the
// frame loop (Update; on unscaled time with "ignoretimescale"), eased by "easetype", looping with
// "looptype" loop. At the end of each run it sends the "oncomplete" message to
// "oncompletetarget" (or the target itself) with "oncompleteparams". Argument names are read
// without regard to case. A new tween replaces a running one of the same kind on the target.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeOutCubic, easeInOutCubic, easeOutQuart, easeOutExpo, easeInBack, easeOutBack, easeInOutBack }

	public enum LoopType { none, loop }

	enum Kind { None, Move, Scale, Rotate, Shake }

	Kind kind = Kind.None;
	Hashtable args;
	bool isLocal, ignoreTimeScale, started, stopped;
	float time, delay, elapsed;
	EaseType ease = EaseType.easeOutExpo;
	LoopType loop = LoopType.none;
	// what the tween needs: the target of a move, or a scale, rotation or shake amount
	Vector3? toPosition, toScale, byScale, toRotation, byRotation, shakeAmount, fromScale;
	// x, y, z given alone (null where not given)
	float? ax, ay, az;
	float speed;
	Vector3 startPosition, startScale, startRotation, endPosition, endScale, endRotation;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("iTween.Hash: an odd number of arguments");
			return null;
		}
		for (int i = 0; i < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args, true); }
	public static void ScaleFrom(GameObject target, Vector3 scale, float time) { ScaleFrom(target, Hash("scale", scale, "time", time)); }
	public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args, false, true); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args, false, true); }
	public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, Kind.Shake, args); }

	/// <summary>Stops and removes every tween on the target, where it stands.</summary>
	public static void Stop(GameObject target)
	{
		if (target == null)
			return;
		foreach (iTween t in target.GetComponents<iTween>())
			t.Dispose();
	}

	static void Launch(GameObject target, Kind kind, Hashtable args, bool from = false, bool by = false)
	{
		if (target == null || args == null)
			return;
		var a = new Hashtable();
		foreach (DictionaryEntry e in args)
			a[e.Key.ToString().ToLowerInvariant()] = e.Value;
		foreach (iTween other in target.GetComponents<iTween>())
			if (other.kind == kind && !other.stopped)
				other.Dispose();
		iTween t = target.AddComponent<iTween>();
		t.Setup(kind, a, from, by);
	}

	void Setup(Kind kind, Hashtable a, bool from, bool by)
	{
		this.kind = kind;
		args = a;
		isLocal = Bool("islocal", false);
		ignoreTimeScale = Bool("ignoretimescale", false);
		time = Number("time") ?? 1f;
		delay = Number("delay") ?? 0f;
		speed = Number("speed") ?? 0f;
		ease = Enum("easetype", EaseType.easeOutExpo);
		loop = Enum("looptype", LoopType.none);
		ax = Number("x"); ay = Number("y"); az = Number("z");
		if (a["position"] is Vector3 p) toPosition = p;
		if (a["rotation"] is Vector3 r) { if (by) byRotation = r; else toRotation = r; }
		if (a["amount"] is Vector3 am) { if (kind == Kind.Shake) shakeAmount = am; else if (kind == Kind.Rotate) byRotation = am; else byScale = am; }
		if (a["scale"] is Vector3 s) { if (from) fromScale = s; else if (by) byScale = s; else toScale = s; }
		if (kind == Kind.Scale && from && fromScale == null)
			fromScale = Override(transform.localScale);
		if (kind == Kind.Scale && by && byScale == null)
			byScale = new Vector3(ax ?? 1f, ay ?? 1f, az ?? 1f);
		if (kind == Kind.Rotate && by && byRotation == null)
			byRotation = new Vector3(ax ?? 0f, ay ?? 0f, az ?? 0f);
		if (kind == Kind.Shake && shakeAmount == null)
			shakeAmount = new Vector3(ax ?? 0f, ay ?? 0f, az ?? 0f);
		// ScaleFrom shows the starting scale at once, also while the delay runs.
		if (fromScale != null)
		{
			endScale = transform.localScale;
			transform.localScale = fromScale.Value;
		}
	}

	bool Bool(string key, bool fallback)
	{
		object v = args[key];
		return v is bool b ? b : fallback;
	}

	float? Number(string key)
	{
		object v = args[key];
		if (v == null || v is string || !(v is IConvertible))
			return null;
		return Convert.ToSingle(v, System.Globalization.CultureInfo.InvariantCulture);
	}

	T Enum<T>(string key, T fallback) where T : struct
	{
		object v = args[key];
		if (v is T t) return t;
		T parsed;
		if (v is string s && System.Enum.TryParse(s, true, out parsed)) return parsed;
		return fallback;
	}

	Vector3 Override(Vector3 v)
	{
		return new Vector3(ax ?? v.x, ay ?? v.y, az ?? v.z);
	}

	Vector3 Position
	{
		get { return isLocal ? transform.localPosition : transform.position; }
		set { if (isLocal) transform.localPosition = value; else transform.position = value; }
	}

	Vector3 Rotation
	{
		get { return isLocal ? transform.localEulerAngles : transform.eulerAngles; }
		set { if (isLocal) transform.localEulerAngles = value; else transform.eulerAngles = value; }
	}

	// Takes the start values when the tween begins (after its delay) and works out the ends.
	void Begin()
	{
		started = true;
		elapsed = 0f;
		startPosition = Position;
		startScale = transform.localScale;
		startRotation = Rotation;
		float distance = 0f;
		switch (kind)
		{
			case Kind.Move:
				endPosition = toPosition ?? Override(startPosition);
				distance = (endPosition - startPosition).magnitude;
				break;
			case Kind.Scale:
				if (fromScale != null) startScale = fromScale.Value;
				else if (byScale != null) endScale = Vector3.Scale(startScale, byScale.Value);
				else endScale = toScale ?? Override(startScale);
				distance = (endScale - startScale).magnitude;
				break;
			case Kind.Rotate:
				// RotateBy turns by whole turns: 1 is 360 degrees.
				endRotation = byRotation != null ? startRotation + byRotation.Value * 360f : (toRotation ?? Override(startRotation));
				distance = (endRotation - startRotation).magnitude;
				break;
		}
		if (speed > 0f)
			time = distance / speed;
	}

	void Update()
	{
		if (kind == Kind.None || stopped)
			return;
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!started)
		{
			delay -= dt;
			if (delay > 0f)
				return;
			Begin();
			dt = 0f;
		}
		elapsed += dt;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(t);
		if (t < 1f)
			return;
		if (loop == LoopType.loop)
		{
			Complete();
			// Each run starts again from the same start values.
			elapsed = 0f;
			if (kind == Kind.Move) Position = startPosition;
			if (kind == Kind.Rotate) Rotation = startRotation;
			if (kind == Kind.Scale) transform.localScale = startScale;
			return;
		}
		Dispose();
		Complete();
	}

	void Apply(float t)
	{
		float f = Ease(ease, t);
		switch (kind)
		{
			case Kind.Move:
				Position = startPosition + (endPosition - startPosition) * f;
				break;
			case Kind.Scale:
				transform.localScale = startScale + (endScale - startScale) * f;
				break;
			case Kind.Rotate:
				Rotation = startRotation + (endRotation - startRotation) * f;
				break;
			case Kind.Shake:
				// Random turns within the amount, dying away over the time; back to the start at the end.
				Vector3 amount = shakeAmount.Value * (1f - t);
				Rotation = t < 1f
					? startRotation + new Vector3(UnityEngine.Random.Range(-amount.x, amount.x), UnityEngine.Random.Range(-amount.y, amount.y), UnityEngine.Random.Range(-amount.z, amount.z))
					: startRotation;
				break;
		}
	}

	void Complete()
	{
		string method = args["oncomplete"] as string;
		if (string.IsNullOrEmpty(method))
			return;
		GameObject receiver = args["oncompletetarget"] as GameObject;
		if (receiver == null)
			receiver = gameObject;
		object parameters = args["oncompleteparams"];
		if (parameters != null)
			receiver.SendMessage(method, parameters, SendMessageOptions.DontRequireReceiver);
		else
			receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	void Dispose()
	{
		stopped = true;
		Destroy(this);
	}

	static float Ease(EaseType ease, float t)
	{
		const float s = 1.70158f;
		switch (ease)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return -t * (t - 2f);
			case EaseType.easeOutCubic: t -= 1f; return t * t * t + 1f;
			case EaseType.easeInOutCubic:
				t *= 2f;
				if (t < 1f) return 0.5f * t * t * t;
				t -= 2f; return 0.5f * (t * t * t + 2f);
			case EaseType.easeOutQuart: t -= 1f; return -(t * t * t * t - 1f);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInBack: return t * t * ((s + 1f) * t - s);
			case EaseType.easeOutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
			case EaseType.easeInOutBack:
				float s2 = s * 1.525f;
				t *= 2f;
				if (t < 1f) return 0.5f * (t * t * ((s2 + 1f) * t - s2));
				t -= 2f; return 0.5f * (t * t * ((s2 + 1f) * t + s2) + 2f);
			default: return t;
		}
	}
}
