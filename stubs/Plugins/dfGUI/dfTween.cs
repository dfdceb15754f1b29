// Stand-in for dfGUI's own tweens (dfTweenVector3, dfTweenGroup) and its pan gesture.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum dfTweenState { Stopped, Paused, Playing }

public delegate void TweenNotification(dfTweenPlayableBase sender);

public abstract class dfTweenPlayableBase : MonoBehaviour
{
	public abstract void Play();
	public abstract void Stop();
}

/// <summary>Moves the Vector3 (or Vector2) property or field TargetMember of TargetComponent from StartValue to
/// EndValue over Length seconds, linearly, frame by frame.</summary>
public class dfTweenVector3 : dfTweenPlayableBase
{
	public Component TargetComponent;
	public string TargetMember;
	public Vector3 StartValue;
	public Vector3 EndValue;
	public float Length = 1f;
	[NonSerialized] float mTime;
	[NonSerialized] dfTweenState mState;

	public event TweenNotification TweenCompleted;

	public dfTweenState State { get { return mState; } }

	public override void Play()
	{
		mTime = 0;
		mState = dfTweenState.Playing;
		SetValue(StartValue);
	}

	public override void Stop() { mState = dfTweenState.Stopped; }

	void Update()
	{
		if (mState != dfTweenState.Playing) return;
		mTime += Time.deltaTime;
		float t = Length <= 0 ? 1 : Mathf.Clamp01(mTime / Length);
		SetValue(StartValue + (EndValue - StartValue) * t);
		if (t < 1) return;
		mState = dfTweenState.Stopped;
		if (TweenCompleted != null) TweenCompleted(this);
	}

	void SetValue(Vector3 v)
	{
		if (TargetComponent == null || string.IsNullOrEmpty(TargetMember)) return;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		Type type = TargetComponent.GetType();
		PropertyInfo p = type.GetProperty(TargetMember, flags);
		FieldInfo f = p == null ? type.GetField(TargetMember, flags) : null;
		Type t = p != null ? p.PropertyType : f != null ? f.FieldType : null;
		object value = t == typeof(Vector2) ? (object)(Vector2)v : v;
		if (p != null) p.SetValue(TargetComponent, value, null);
		else if (f != null) f.SetValue(TargetComponent, value);
	}
}

public class dfTweenGroup : MonoBehaviour
{
	public List<dfTweenPlayableBase> Tweens = new List<dfTweenPlayableBase>();
}

public delegate void dfGestureEventHandler<T>(T gesture);

/// <summary>The console's drag raises its events (phase 0 start, 1 move, 2 end) at screen positions.</summary>
public class dfPanGesture : MonoBehaviour
{
	public Vector2 CurrentPosition { get; set; }

	public event dfGestureEventHandler<dfPanGesture> PanGestureStart, PanGestureMove, PanGestureEnd;

	internal void Raise(int phase, Vector2 position)
	{
		CurrentPosition = position;
		dfGestureEventHandler<dfPanGesture> h = phase == 0 ? PanGestureStart : phase == 1 ? PanGestureMove : PanGestureEnd;
		if (h != null) h(this);
	}
}
