// Stand-in for DaikonForge Tween's TweenShake: shakes a position around its start value, fading out over its duration.
using System;
using UnityEngine;

namespace DaikonForge.Tween
{
	public class TweenShake : TweenBase
	{
		private Vector3 mStart;
		private float mDuration = 1f;
		private float mMagnitude = 0.1f;
		private float mSpeed = 10f;
		private float mTime;
		private Action<Vector3> mExecute;

		public static TweenShake Obtain()
		{
			return new TweenShake();
		}

		public TweenShake SetStartValue(Vector3 value) { mStart = value; return this; }
		public TweenShake SetDuration(float seconds) { mDuration = seconds; return this; }
		public TweenShake SetShakeMagnitude(float magnitude) { mMagnitude = magnitude; return this; }
		public TweenShake SetShakeSpeed(float speed) { mSpeed = speed; return this; }
		public TweenShake OnExecute(Action<Vector3> execute) { mExecute = execute; return this; }

		// Nothing in the game scales time, so every tween already runs independent of it.
		public TweenShake SetTimeScaleIndependent(bool independent) { return this; }

		public override void Rewind()
		{
			mTime = 0;
			Execute(mStart);
		}

		protected override void Begin()
		{
			mTime = 0;
		}

		protected override bool Advance(float dt)
		{
			mTime += dt;
			float t = mDuration > 0 ? Math.Min(1f, mTime / mDuration) : 1f;
			float angle = mTime * mSpeed;
			Vector3 offset = new Vector3((float) Math.Sin(angle * 1.3), (float) Math.Cos(angle * 1.7), 0);
			Execute(mStart + offset * (mMagnitude * (1 - t)));
			return t >= 1;
		}

		private void Execute(Vector3 value)
		{
			if (mExecute != null) mExecute(value);
		}
	}
}
