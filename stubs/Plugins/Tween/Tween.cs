// Stand-in for DaikonForge Tween's Tween<T>: eases a float, Vector2 or Vector3 from a start to an end value over frames.
using System;
using UnityEngine;

namespace DaikonForge.Tween
{
	public class Tween<T> : TweenBase
	{
		private readonly UnityEngine.Object mTarget;
		private readonly Action<T> mSet;
		private readonly Func<T, T, float, T> mLerp;
		private T mStart, mEnd;
		private float mDuration = 1f;
		private Func<float, float> mEasing = TweenEasingFunctions.Linear;
		private float mTime;
		private bool mBackward;

		internal Tween(UnityEngine.Object target, Func<T> get, Action<T> set)
		{
			mTarget = target;
			mSet = set;
			mLerp = (Func<T, T, float, T>) Lerp();
			mStart = mEnd = get();
		}

		public Tween<T> SetStartValue(T value) { mStart = value; return this; }
		public Tween<T> SetEndValue(T value) { mEnd = value; return this; }
		public Tween<T> SetDuration(float seconds) { mDuration = seconds; return this; }
		public Tween<T> SetDelay(float seconds) { mDelay = seconds; return this; }
		public Tween<T> SetEasing(Func<float, float> easing) { mEasing = easing; return this; }
		public Tween<T> SetLoopType(TweenLoopType type) { LoopType = type; return this; }
		public Tween<T> SetLoopCount(int count) { mLoopCount = count; return this; }

		public new Tween<T> Play()
		{
			base.Play();
			return this;
		}

		public new Tween<T> OnCompleted(Action<TweenBase> callback)
		{
			base.OnCompleted(callback);
			return this;
		}

		public override void Rewind()
		{
			Begin();
			Apply(0);
		}

		protected override void Begin()
		{
			mTime = 0;
			mBackward = false;
		}

		protected override bool Advance(float dt)
		{
			if (mTarget == null)
			{
				Stop();
				return false;
			}
			mTime += dt;
			float t = mDuration > 0 ? Math.Min(1f, mTime / mDuration) : 1f;
			Apply(mBackward ? 1 - t : t);
			return t >= 1;
		}

		protected override void NextLoop()
		{
			mTime = 0;
			if (LoopType == TweenLoopType.Pingpong) mBackward = !mBackward;
		}

		private void Apply(float t)
		{
			mSet(mLerp(mStart, mEnd, mEasing(t)));
		}

		private static object Lerp()
		{
			if (typeof(T) == typeof(float)) return (Func<float, float, float, float>) ((a, b, t) => a + (b - a) * t);
			if (typeof(T) == typeof(Vector2)) return (Func<Vector2, Vector2, float, Vector2>) ((a, b, t) => a + (b - a) * t);
			if (typeof(T) == typeof(Vector3)) return (Func<Vector3, Vector3, float, Vector3>) ((a, b, t) => a + (b - a) * t);
			// Other types throw here when the tween is made; the real library also tweens types
			// such as Color and Quaternion.
			throw new NotSupportedException("Tween<" + typeof(T).Name + ">");
		}
	}
}
