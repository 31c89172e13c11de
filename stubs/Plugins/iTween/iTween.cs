// Stand-in for iTween (third-party Unity asset): the static calls add an iTween component to the target
// that moves its transform (MoveTo, LookTo, RotateAdd, ShakePosition) or a value sent by name to a method
// (ValueTo's onupdate) over game time in the player loop, from the hashtable arguments the callers pass
// (name, time or speed, delay, easetype, looptype, islocal, position/path, looktarget, amount, from/to,
// onupdate/onupdatetarget, oncomplete/oncompletetarget/oncompleteparams). A tween starts when its
// component first runs, so a tween disabled right after it was made waits until it is enabled again.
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
		easeInCirc, easeOutCirc, easeInOutCirc, linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic, punch
	}

	public enum LoopType { none, loop, pingPong }

	/// <summary>The arguments of every live tween, newest first; each holds its "target" GameObject.</summary>
	public static List<Hashtable> tweens = new List<Hashtable>();

	static List<iTween> s_live = new List<iTween>();

	public string _name;
	public bool isRunning;
	public bool isPaused;
	public LoopType loopType = LoopType.none;
	public EaseType easeType = EaseType.easeOutExpo;

	string type;
	float time = 1f;
	float delay = 0f;
	Hashtable mArgs;
	float mDelayLeft;
	float mRunning;
	bool mReverse;
	Vector3 mFrom, mTo;
	Vector3[] mPath;
	Quaternion mFromRot, mToRot;
	object mValueFrom, mValueTo;

	// ---- static calls ----

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		Hashtable args = new Hashtable();
		args["position"] = position;
		args["time"] = time;
		MoveTo(target, args);
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value"); }
	public static void LookTo(GameObject target, Hashtable args) { Launch(target, args, "look"); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "rotateadd"); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake"); }

	/// <summary>Stops and removes every tween.</summary>
	public static void Stop()
	{
		iTween[] all = s_live.ToArray();
		for (int i = 0; i < all.Length; ++i) if (all[i] != null) all[i].Dispose();
		s_live.Clear();
		tweens.Clear();
	}

	/// <summary>Pauses every tween (they resume when enabled again).</summary>
	public static void Pause()
	{
		for (int i = 0; i < s_live.Count; ++i)
		{
			if (s_live[i] == null) continue;
			s_live[i].isPaused = true;
			s_live[i].enabled = false;
		}
	}

	static void Launch(GameObject target, Hashtable args, string type)
	{
		if (target == null) return;
		args = (Hashtable)args.Clone();
		args["target"] = target;
		args["type"] = type;
		tweens.Insert(0, args);
		iTween t = target.AddComponent<iTween>();
		s_live.Add(t);
		t.mArgs = args;
		t.type = type;
		t._name = args.Contains("name") ? (string)args["name"] : null;
		// Only enum values are read for looptype and easetype here; iTween itself also accepts
		// their names as strings, which this cast rejects.
		if (args.Contains("looptype")) t.loopType = (LoopType)args["looptype"];
		if (args.Contains("easetype")) t.easeType = (EaseType)args["easetype"];
		if (args.Contains("delay")) t.delay = System.Convert.ToSingle(args["delay"]);
		if (args.Contains("time")) t.time = System.Convert.ToSingle(args["time"]);
		t.mDelayLeft = t.delay;
	}

	// ---- the running tween ----

	void OnEnable() { isPaused = false; }

	void Update()
	{
		if (mArgs == null) return;
		// Tweens always run on scaled game time here; the ignoretimescale argument that iTween
		// honours is not read, so a tween stands still while Time.timeScale is 0.
		float dt = Time.deltaTime;
		if (!isRunning)
		{
			if (mDelayLeft > 0f) { mDelayLeft -= dt; return; }
			// No onstart message is sent when the tween begins, unlike iTween, which sends onstart
			// to onstarttarget once the delay has passed.
			Begin();
		}
		mRunning += dt;
		float pct = time > 0f ? Mathf.Clamp01(mRunning / time) : 1f;
		Apply(Ease(easeType, mReverse ? 1f - pct : pct), pct >= 1f);
		if (pct < 1f) return;
		if (loopType == LoopType.none) { Complete(); return; }
		mRunning = 0f;
		if (loopType == LoopType.pingPong) mReverse = !mReverse;
	}

	bool IsLocal { get { return mArgs.Contains("islocal") && (bool)mArgs["islocal"]; } }

	Vector3 Pos
	{
		get { return IsLocal ? transform.localPosition : transform.position; }
		set { if (IsLocal) transform.localPosition = value; else transform.position = value; }
	}

	static Vector3 PointOf(object o) { return o is Transform ? ((Transform)o).position : (Vector3)o; }

	/// <summary>Takes the start values where the object stands when the tween starts running.</summary>
	void Begin()
	{
		isRunning = true;
		mRunning = 0f;
		float distance = 0f;
		switch (type)
		{
			case "move":
				mFrom = Pos;
				if (mArgs.Contains("path"))
				{
					Vector3[] nodes = (Vector3[])mArgs["path"];
					mPath = new Vector3[nodes.Length + 1];
					mPath[0] = mFrom;
					System.Array.Copy(nodes, 0, mPath, 1, nodes.Length);
					for (int i = 1; i < mPath.Length; ++i) distance += Vector3.Distance(mPath[i - 1], mPath[i]);
				}
				else
				{
					mTo = mArgs.Contains("position") ? PointOf(mArgs["position"]) : mFrom;
					distance = Vector3.Distance(mFrom, mTo);
				}
				break;
			case "look":
				mFromRot = transform.rotation;
				Vector3 dir = PointOf(mArgs["looktarget"]) - transform.position;
				mToRot = dir != Vector3.zero ? Quaternion.LookRotation(dir) : mFromRot;
				distance = Vector3.Angle(transform.forward, dir);
				break;
			case "rotateadd":
				mFromRot = transform.localRotation;
				mTo = (Vector3)mArgs["amount"];
				distance = mTo.magnitude;
				break;
			case "shake":
				mFrom = Pos;
				mTo = (Vector3)mArgs["amount"];
				break;
			case "value":
				mValueFrom = mArgs["from"];
				mValueTo = mArgs["to"];
				break;
		}
		if (!mArgs.Contains("time") && mArgs.Contains("speed"))
		{
			float speed = System.Convert.ToSingle(mArgs["speed"]);
			time = speed > 0f ? distance / speed : 0f;
		}
	}

	void Apply(float e, bool last)
	{
		switch (type)
		{
			case "move": Pos = mPath != null ? OnPath(e) : mFrom + (mTo - mFrom) * e; break;
			case "look": transform.rotation = Quaternion.Slerp(mFromRot, mToRot, e); break;
			case "rotateadd": transform.localRotation = mFromRot * Quaternion.Euler(mTo * e); break;
			case "shake":
				if (last) { Pos = mFrom; break; }
				float fade = 1f - Mathf.Clamp01(mRunning / Mathf.Max(time, 0.0001f));
				Pos = mFrom + new Vector3(mTo.x * Random.Range(-1f, 1f), mTo.y * Random.Range(-1f, 1f), mTo.z * Random.Range(-1f, 1f)) * fade;
				break;
			case "value": Send("onupdate", "onupdatetarget", Value(e)); break;
		}
	}

	/// <summary>
	/// A path is followed along straight lines between its nodes at even speed, where iTween moves
	/// along a smoothed curve through them; a path given as Transforms, which iTween also accepts,
	/// is not read.
	/// </summary>
	Vector3 OnPath(float e)
	{
		float total = 0f;
		for (int i = 1; i < mPath.Length; ++i) total += Vector3.Distance(mPath[i - 1], mPath[i]);
		float along = total * Mathf.Clamp01(e);
		for (int i = 1; i < mPath.Length; ++i)
		{
			float seg = Vector3.Distance(mPath[i - 1], mPath[i]);
			if (along <= seg && seg > 0f) return Vector3.Lerp(mPath[i - 1], mPath[i], along / seg);
			along -= seg;
		}
		return mPath[mPath.Length - 1];
	}

	object Value(float e)
	{
		if (mValueFrom is Vector3) return (Vector3)mValueFrom + ((Vector3)mValueTo - (Vector3)mValueFrom) * e;
		if (mValueFrom is Vector2) return (Vector2)mValueFrom + ((Vector2)mValueTo - (Vector2)mValueFrom) * e;
		if (mValueFrom is Color)
		{
			Color a0 = (Color)mValueFrom, b0 = (Color)mValueTo;
			return new Color(a0.r + (b0.r - a0.r) * e, a0.g + (b0.g - a0.g) * e, a0.b + (b0.b - a0.b) * e, a0.a + (b0.a - a0.a) * e);
		}
		float a = System.Convert.ToSingle(mValueFrom), b = System.Convert.ToSingle(mValueTo);
		return a + (b - a) * e;
	}

	void Send(string method, string targetKey, object value)
	{
		if (!mArgs.Contains(method)) return;
		GameObject receiver = mArgs.Contains(targetKey) ? (GameObject)mArgs[targetKey] : gameObject;
		if (receiver != null) receiver.SendMessage((string)mArgs[method], value, SendMessageOptions.DontRequireReceiver);
	}

	void Complete()
	{
		Hashtable args = mArgs;
		Dispose();
		mArgs = args;
		Send("oncomplete", "oncompletetarget", args.Contains("oncompleteparams") ? args["oncompleteparams"] : null);
		mArgs = null;
	}

	void Dispose()
	{
		tweens.Remove(mArgs);
		mArgs = null;
		isRunning = false;
		Destroy(this);
	}

	void OnDestroy()
	{
		s_live.Remove(this);
		if (mArgs != null) tweens.Remove(mArgs);
	}

	// ---- easing ----

	static float Ease(EaseType ease, float t)
	{
		switch (ease)
		{
			case EaseType.linear: case EaseType.punch: return t;
			// Spring here is the back curve eased out, not iTween's own spring curve, a sine wave
			// that overshoots and settles by a fading amount.
			case EaseType.spring: return Out(Back, t);
		}
		int kind = (int)ease;
		if (kind > (int)EaseType.spring) kind -= 2;    // bounce, back, elastic follow linear and spring
		System.Func<float, float> f;
		switch (kind / 3)
		{
			case 0: f = x => x * x; break;
			case 1: f = x => x * x * x; break;
			case 2: f = x => x * x * x * x; break;
			case 3: f = x => x * x * x * x * x; break;
			case 4: f = x => 1f - Mathf.Cos(x * Mathf.PI * 0.5f); break;
			case 5: f = x => x <= 0f ? 0f : Mathf.Pow(2f, 10f * (x - 1f)); break;
			case 6: f = x => 1f - Mathf.Sqrt(1f - x * x); break;
			case 7: f = x => 1f - BounceOut(1f - x); break;
			case 8: f = Back; break;
			default: f = x => x <= 0f || x >= 1f ? x : -Mathf.Pow(2f, 10f * (x - 1f)) * Mathf.Sin((x - 1.075f) * 2f * Mathf.PI / 0.3f); break;
		}
		switch (kind % 3)
		{
			case 0: return f(t);
			case 1: return Out(f, t);
			default: return t < 0.5f ? f(t * 2f) * 0.5f : 1f - f(2f - t * 2f) * 0.5f;
		}
	}

	static float Out(System.Func<float, float> f, float t) { return 1f - f(1f - t); }
	static float Back(float x) { return x * x * (2.70158f * x - 1.70158f); }

	static float BounceOut(float x)
	{
		if (x < 1f / 2.75f) return 7.5625f * x * x;
		if (x < 2f / 2.75f) { x -= 1.5f / 2.75f; return 7.5625f * x * x + 0.75f; }
		if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return 7.5625f * x * x + 0.9375f; }
		x -= 2.625f / 2.75f;
		return 7.5625f * x * x + 0.984375f;
	}
}
