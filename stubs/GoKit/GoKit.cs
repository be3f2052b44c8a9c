// Stand-in for GoKit (the tween library is not here): Go.to runs eased tweens on the frame loop through a hidden driver object.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// This stub has only five ease types, whereas GoKit's GoEaseType has many more.
/// </summary>
public enum GoEaseType { Linear, BackIn, BackOut, BounceOut, ExpoOut }

public class GoTweenConfig
{
	internal enum Kind { Position, LocalPosition, Rotation, LocalRotation, Float }

	internal class Prop
	{
		public Kind kind;
		public Vector3 start, end;   // Float 用 x
		public bool relative;
		public string name;
	}

	internal readonly List<Prop> props = new List<Prop>();
	internal GoEaseType easeType = GoEaseType.Linear;
	internal float delay;
	internal Action<AbstractGoTween> complete;

	GoTweenConfig Add(Kind kind, Vector3 end, bool isRelative, string name = null)
	{
		props.Add(new Prop { kind = kind, end = end, relative = isRelative, name = name });
		return this;
	}

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false) { return Add(Kind.Position, endValue, isRelative); }
	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false) { return Add(Kind.LocalPosition, endValue, isRelative); }
	public GoTweenConfig rotation(Vector3 endValue, bool isRelative = false) { return Add(Kind.Rotation, endValue, isRelative); }
	internal GoTweenConfig localRotation(Vector3 endValue, bool isRelative = false) { return Add(Kind.LocalRotation, endValue, isRelative); }
	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false) { return Add(Kind.Float, new Vector3(endValue, 0, 0), isRelative, propertyName); }
	public GoTweenConfig setEaseType(GoEaseType easeType) { this.easeType = easeType; return this; }
	public GoTweenConfig setDelay(float seconds) { delay = seconds; return this; }
	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) { complete = onComplete; return this; }
}

public abstract class AbstractGoTween
{
	internal Action<AbstractGoTween> onCompleteHandler;

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) { onCompleteHandler = onComplete; }
}

public class GoTween : AbstractGoTween
{
	internal readonly object target;
	internal bool done;
	readonly float duration;
	readonly GoTweenConfig config;
	float elapsed;
	bool started;

	internal GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config ?? new GoTweenConfig();
		onCompleteHandler = this.config.complete;
	}

	internal void Step(float dt)
	{
		UnityEngine.Object obj = target as UnityEngine.Object;
		if (target is UnityEngine.Object && obj == null) { Go.Remove(this); return; }   // 目标已销毁
		elapsed += dt;
		if (elapsed < config.delay) return;
		if (!started)
		{
			started = true;
			foreach (GoTweenConfig.Prop p in config.props) p.start = Get(p);
		}
		float t = duration <= 0f ? 1f : Math.Min(1f, (elapsed - config.delay) / duration);
		float e = Ease(config.easeType, t);
		foreach (GoTweenConfig.Prop p in config.props)
		{
			Vector3 delta = p.relative ? p.end : p.end - p.start;
			if (!p.relative && (p.kind == GoTweenConfig.Kind.Rotation || p.kind == GoTweenConfig.Kind.LocalRotation))
				delta = new Vector3(Short(delta.x), Short(delta.y), Short(delta.z));
			Set(p, p.start + delta * e);
		}
		if (t < 1f) return;
		Go.Remove(this);
		if (onCompleteHandler != null) onCompleteHandler(this);
	}

	// 角度走近路
	static float Short(float d)
	{
		d %= 360f;
		return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
	}

	Transform Trans
	{
		get
		{
			if (target is GameObject) return ((GameObject)target).transform;
			return target is Component ? ((Component)target).transform : null;
		}
	}

	MemberInfo Member(string name)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		return (MemberInfo)target.GetType().GetProperty(name, flags) ?? target.GetType().GetField(name, flags);
	}

	Vector3 Get(GoTweenConfig.Prop p)
	{
		switch (p.kind)
		{
			case GoTweenConfig.Kind.Position: return Trans.position;
			case GoTweenConfig.Kind.LocalPosition: return Trans.localPosition;
			case GoTweenConfig.Kind.Rotation: return Trans.eulerAngles;
			case GoTweenConfig.Kind.LocalRotation: return Trans.localEulerAngles;
		}
		MemberInfo m = Member(p.name);
		object v = m is PropertyInfo ? ((PropertyInfo)m).GetValue(target) : ((FieldInfo)m).GetValue(target);
		return new Vector3(Convert.ToSingle(v), 0, 0);
	}

	void Set(GoTweenConfig.Prop p, Vector3 v)
	{
		switch (p.kind)
		{
			case GoTweenConfig.Kind.Position: Trans.position = v; return;
			case GoTweenConfig.Kind.LocalPosition: Trans.localPosition = v; return;
			case GoTweenConfig.Kind.Rotation: Trans.eulerAngles = v; return;
			case GoTweenConfig.Kind.LocalRotation: Trans.localEulerAngles = v; return;
		}
		MemberInfo m = Member(p.name);
		if (m is PropertyInfo) ((PropertyInfo)m).SetValue(target, v.x);
		else ((FieldInfo)m).SetValue(target, v.x);
	}

	static float Ease(GoEaseType type, float t)
	{
		const float s = 1.70158f;
		switch (type)
		{
			case GoEaseType.BackIn: return t * t * ((s + 1f) * t - s);
			case GoEaseType.BackOut: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
			case GoEaseType.ExpoOut: return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
			case GoEaseType.BounceOut:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
		}
		return t;
	}
}

public static class Go
{
	static readonly List<GoTween> tweens = new List<GoTween>();
	static GameObject driver;

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		if (driver == null)   // 首次使用，或被 Host.Reset 销毁后重建
		{
			tweens.Clear();
			driver = new GameObject("GoKit");
			driver.AddComponent<GoKitDriver>();
			UnityEngine.Object.DontDestroyOnLoad(driver);
		}
		GoTween tween = new GoTween(target, duration, config);
		tweens.Add(tween);
		return tween;
	}

	public static void killAllTweensWithTarget(object target)
	{
		foreach (GoTween t in tweens.ToArray()) if (t.target == target) Remove(t);
	}

	internal static void Remove(GoTween tween)
	{
		tween.done = true;
		tweens.Remove(tween);
	}

	internal static void Update(float dt)
	{
		foreach (GoTween t in tweens.ToArray()) if (!t.done) t.Step(dt);
	}
}

class GoKitDriver : MonoBehaviour
{
	void Update() { Go.Update(Time.deltaTime); }
}
