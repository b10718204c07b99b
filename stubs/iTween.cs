// Stand-in for the iTween tweening library: tweens that run on their object over time, frame by frame, eased by
// their curve, calling their onupdate method by name with the current value; a tween ends with its object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every tween sits in one static list; the first Launch creates that list and hooks Run to
/// Engine.Tweens, and Run then advances each tween on every tick. Launching a tween of the same
/// kind on the same object drops the older one, but ValueTo tweens never replace each other.
/// </summary>
public class iTween
{
	public enum EaseType { linear, easeOutBack, easeOutExpo, easeInOutSine, easeOutCubic, easeInExpo, easeInBack, easeOutQuart, easeInOutBack }

	class Tween { public GameObject target; public string kind; public float time, elapsed; public EaseType ease; public Action<float> apply; }

	static List<Tween> tweens;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	static float F(Hashtable h, string key, float d) => h.ContainsKey(key) ? Convert.ToSingle(h[key]) : d;

	static void Launch(GameObject go, string kind, float time, EaseType ease, Action<float> apply)
	{
		if (tweens == null) { tweens = new List<Tween>(); Engine.Tweens += Run; }
		if (kind != "ValueTo") tweens.RemoveAll(t => ReferenceEquals(t.target, go) && t.kind == kind);
		tweens.Add(new Tween { target = go, kind = kind, time = time, ease = ease, apply = apply });
	}

	/// <summary>
	/// Only the keys this stub reads take effect, so iTween keys such as delay or oncomplete are
	/// ignored here, whereas iTween honors them.
	/// </summary>
	static void Launch(GameObject go, string kind, Hashtable h, Action<float> apply) =>
		Launch(go, kind, F(h, "time", 1f), h["easetype"] is EaseType e ? e : EaseType.easeOutExpo, apply);

	static void Run(float dt)
	{
		foreach (Tween t in tweens.ToList())
		{
			if (t.target == null) { tweens.Remove(t); continue; }
			if (!t.target.activeInHierarchy || !tweens.Contains(t)) continue;
			t.elapsed += dt;
			float p = t.time <= 0 ? 1 : Math.Min(1f, t.elapsed / t.time);
			if (p >= 1) tweens.Remove(t);
			Engine.Guard(() => t.apply(p >= 1 ? 1 : Ease(t.ease, p)));
		}
	}

	static float Ease(EaseType e, float p)
	{
		const float s = 1.70158f;
		switch (e)
		{
			case EaseType.easeOutBack: p -= 1; return p * p * ((s + 1) * p + s) + 1;
			case EaseType.easeOutExpo: return 1 - (float)Math.Pow(2, -10 * p);
			case EaseType.easeInOutSine: return -0.5f * ((float)Math.Cos(Math.PI * p) - 1);
			case EaseType.easeOutCubic: p -= 1; return p * p * p + 1;
			case EaseType.easeInExpo: return p == 0 ? 0 : (float)Math.Pow(2, 10 * (p - 1));
			case EaseType.easeInBack: return p * p * ((s + 1) * p - s);
			case EaseType.easeOutQuart: p -= 1; return 1 - p * p * p * p;
			case EaseType.easeInOutBack:
				const float b = s * 1.525f;
				p *= 2;
				if (p < 1) return 0.5f * (p * p * ((b + 1) * p - b));
				p -= 2; return 0.5f * (p * p * ((b + 1) * p + b) + 2);
			default: return p;
		}
	}

	public static void ValueTo(GameObject target, Hashtable h)
	{
		float from = F(h, "from", 0), to = F(h, "to", 0);
		string method = (string)h["onupdate"];
		Launch(target, "ValueTo", h, e => target.SendMessage(method, from + (to - from) * e));
	}

	public static void MoveTo(GameObject target, Hashtable h)
	{
		bool local = h["islocal"] is bool l && l;
		Transform tr = target.transform;
		Vector3 start = local ? tr.localPosition : tr.position;
		Vector3 end = h["position"] is Vector3 p ? p : new Vector3(F(h, "x", start.x), F(h, "y", start.y), F(h, "z", start.z));
		bool all = h.ContainsKey("position"), x = all || h.ContainsKey("x"), y = all || h.ContainsKey("y"), z = all || h.ContainsKey("z");
		Launch(target, "MoveTo", h, e =>
		{
			Vector3 v = Vector3.Lerp(start, end, e), cur = local ? tr.localPosition : tr.position;
			cur = new Vector3(x ? v.x : cur.x, y ? v.y : cur.y, z ? v.z : cur.z);
			if (local) tr.localPosition = cur; else tr.position = cur;
		});
	}

	public static void MoveBy(GameObject target, Hashtable h)
	{
		var amount = new Vector3(F(h, "x", 0), F(h, "y", 0), F(h, "z", 0));
		float last = 0;
		Launch(target, "MoveBy", h, e => { target.transform.Translate(amount * (e - last)); last = e; });
	}

	public static void ScaleTo(GameObject target, Hashtable h)
	{
		Vector3 start = target.transform.localScale, end = (Vector3)h["scale"];
		Launch(target, "ScaleTo", h, e => target.transform.localScale = Vector3.Lerp(start, end, e));
	}

	public static void RotateBy(GameObject target, Hashtable h)
	{
		var turns = new Vector3(F(h, "x", 0), F(h, "y", 0), F(h, "z", 0)) * 360f;
		float last = 0;
		Launch(target, "RotateBy", h, e => { target.transform.Rotate(turns * (e - last)); last = e; });
	}

	public static void ColorTo(GameObject target, Color color, float time)
	{
		var sprites = new List<(SpriteRenderer r, Color c)>();
		var graphics = new List<(Graphic g, Color c)>();
		Collect(target.transform, sprites, graphics);
		Launch(target, "ColorTo", time, EaseType.easeOutExpo, e =>
		{
			foreach (var (r, c) in sprites) r.color = Color.Lerp(c, color, e);
			foreach (var (g, c) in graphics) g.color = Color.Lerp(c, color, e);
		});
	}

	static void Collect(Transform t, List<(SpriteRenderer, Color)> sprites, List<(Graphic, Color)> graphics)
	{
		if (t.GetComponent<SpriteRenderer>() is SpriteRenderer r) sprites.Add((r, r.color));
		if (t.GetComponent<Graphic>() is Graphic g) graphics.Add((g, g.color));
		foreach (Transform c in t) Collect(c, sprites, graphics);
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Vector3 origin = target.transform.position;
		Launch(target, "ShakePosition", time, EaseType.linear, e => target.transform.position = e >= 1 ? origin
			: origin + new Vector3(UnityEngine.Random.Range(-amount.x, amount.x), UnityEngine.Random.Range(-amount.y, amount.y), 0) * (1 - e));
	}

	public static void Stop(GameObject target) { tweens?.RemoveAll(t => ReferenceEquals(t.target, target)); }
}
