// Stand-in for the Prime31 UIToolkit: sprite animations over game time, written from their
// callers here. A sprite's animations run in a small component added to its own GameObject, so
// they advance once a frame by Time.deltaTime and end with the sprite or its scene. A new
// animation of a property replaces the one running on it; the last step sets the exact target.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal sealed class UIAnimation
{
	internal string property;
	internal float duration, elapsed;
	internal Func<float, float> ease;
	internal Action<float> apply;
}

internal sealed class UIAnimationRunner : MonoBehaviour
{
	internal UISprite sprite;

	void Update()
	{
		if (sprite == null) return;
		foreach (UIAnimation a in sprite.animations.ToList())
		{
			if (!sprite.animations.Contains(a)) continue;
			a.elapsed += Time.deltaTime;
			bool done = a.elapsed >= a.duration;
			a.apply(done ? 1f : a.ease(a.elapsed / a.duration));
			if (done) sprite.animations.Remove(a);
		}
	}
}

public static class UIAnimationExtensions
{
	static Vector3 Lerp(Vector3 a, Vector3 b, float k) { return k == 1f ? b : a + (b - a) * k; }

	static void Start(UISprite s, string property, float duration, Func<float, float> ease, Action<float> apply)
	{
		s.animations.RemoveAll(a => a.property == property);
		if (!s.alive) return;
		s.animations.Add(new UIAnimation { property = property, duration = duration, ease = ease ?? Easing.Linear.easeIn, apply = apply });
		UIAnimationRunner r = s.gameObject.GetComponent<UIAnimationRunner>();
		if (r == null) { r = s.gameObject.AddComponent<UIAnimationRunner>(); r.sprite = s; }
	}

	public static void positionTo(this UISprite s, float duration, Vector3 target, Func<float, float> ease)
	{
		Vector3 from = s.position;
		Start(s, "position", duration, ease, k => s.position = Lerp(from, target, k));
	}
	public static void scaleTo(this UISprite s, float duration, Vector3 target, Func<float, float> ease)
	{
		Vector3 from = s.scale;
		Start(s, "scale", duration, ease, k => s.scale = Lerp(from, target, k));
	}
	public static void eulerAnglesTo(this UISprite s, float duration, Vector3 target, Func<float, float> ease)
	{
		Vector3 from = s.eulerAngles;
		Start(s, "eulerAngles", duration, ease, k => s.eulerAngles = Lerp(from, target, k));
	}
	/// <summary>Turns at once to from, then back to the present angles.</summary>
	public static void eulerAnglesFrom(this UISprite s, float duration, Vector3 from, Func<float, float> ease)
	{
		Vector3 target = s.eulerAngles;
		s.eulerAngles = from;
		Start(s, "eulerAngles", duration, ease, k => s.eulerAngles = Lerp(from, target, k));
	}
	public static void alphaFromTo(this UISprite s, float duration, float from, float to, Func<float, float> ease)
	{
		Color c = s.color;
		s.color = new Color(c.r, c.g, c.b, from);
		Start(s, "alpha", duration, ease, k => { Color x = s.color; s.color = new Color(x.r, x.g, x.b, k == 1f ? to : from + (to - from) * k); });
	}
}
