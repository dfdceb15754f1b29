// Stand-in for DaikonForge Tween's TweenBase: delay, loops, state and the completed callback shared by every tween.
using System;

namespace DaikonForge.Tween
{
	public enum TweenState { Stopped, Playing }

	public enum TweenLoopType { None, Loop, Pingpong }

	public abstract class TweenBase
	{
		public string Name;
		public bool AutoCleanup;
		public TweenLoopType LoopType;
		protected int mLoopCount;
		protected float mDelay;
		private float mWait;
		private int mLoops;
		private Action<TweenBase> mCompleted;

		public TweenState State { get; private set; }

		public TweenBase Play()
		{
			Start();
			TweenRunner.Add(this);
			return this;
		}

		public virtual void Stop()
		{
			State = TweenState.Stopped;
		}

		public abstract void Rewind();

		public TweenBase OnCompleted(Action<TweenBase> callback)
		{
			mCompleted = callback;
			return this;
		}

		internal void Start()
		{
			State = TweenState.Playing;
			mWait = mDelay;
			mLoops = 0;
			Begin();
		}

		internal void Tick(float dt)
		{
			if (State != TweenState.Playing) return;
			if (mWait > 0)
			{
				mWait -= dt;
				if (mWait > 0) return;
				dt = -mWait;
			}
			if (!Advance(dt) || State != TweenState.Playing) return;
			mLoops++;
			if (LoopType != TweenLoopType.None && (mLoopCount <= 0 || mLoops < mLoopCount))
			{
				NextLoop();
				return;
			}
			State = TweenState.Stopped;
			if (mCompleted != null) mCompleted(this);
		}

		// Starts one pass; Advance runs it by dt seconds and says when the pass has ended.
		protected abstract void Begin();

		protected abstract bool Advance(float dt);

		protected virtual void NextLoop()
		{
			Begin();
		}
	}
}
