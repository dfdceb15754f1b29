// Stand-in for DaikonForge Tween's TweenGroup: plays its tweens one after another or all at once.
using System.Collections.Generic;

namespace DaikonForge.Tween
{
	public enum TweenGroupMode { Sequential, Concurrent }

	public class TweenGroup : TweenBase
	{
		private readonly List<TweenBase> mTweens = new List<TweenBase>();
		private TweenGroupMode mMode;
		private int mIndex;

		public TweenGroup SetMode(TweenGroupMode mode) { mMode = mode; return this; }
		public TweenGroup SetDelay(float seconds) { mDelay = seconds; return this; }
		public TweenGroup SetLoopType(TweenLoopType type) { LoopType = type; return this; }
		public TweenGroup SetAutoCleanup(bool cleanup) { AutoCleanup = cleanup; return this; }

		public TweenGroup AppendTween(params TweenBase[] tweens)
		{
			mTweens.AddRange(tweens);
			return this;
		}

		public void ClearTweens()
		{
			mTweens.Clear();
		}

		public override void Stop()
		{
			base.Stop();
			foreach (TweenBase tween in mTweens) tween.Stop();
		}

		public override void Rewind()
		{
			for (int i = mTweens.Count - 1; i >= 0; i--) mTweens[i].Rewind();
			mIndex = 0;
		}

		protected override void Begin()
		{
			mIndex = 0;
			if (mMode == TweenGroupMode.Concurrent)
			{
				foreach (TweenBase tween in mTweens) tween.Start();
			}
			else if (mTweens.Count > 0)
			{
				mTweens[0].Start();
			}
		}

		protected override bool Advance(float dt)
		{
			if (mMode == TweenGroupMode.Concurrent)
			{
				bool done = true;
				foreach (TweenBase tween in mTweens.ToArray())
				{
					tween.Tick(dt);
					if (tween.State == TweenState.Playing) done = false;
				}
				return done;
			}
			if (mIndex >= mTweens.Count) return true;
			TweenBase current = mTweens[mIndex];
			current.Tick(dt);
			if (current.State == TweenState.Playing) return false;
			if (++mIndex >= mTweens.Count) return true;
			mTweens[mIndex].Start();
			return false;
		}
	}
}
