// Stand-in for UnityThreading's Task: a piece of work run once by the dispatcher, which others may wait for.
using System;
using System.Collections;
using System.Threading;
using UnityEngine;

namespace UnityThreading
{
	public abstract class Task
	{
		private readonly ManualResetEvent mEnded = new ManualResetEvent(false);

		public int Priority { get; set; }
		public bool IsEnding { get; private set; }
		public bool HasEnded { get; private set; }
		public bool IsSucceeded { get; private set; }

		protected abstract IEnumerator Do();

		public virtual object RawResult
		{
			get { return null; }
		}

		public void Wait()
		{
			mEnded.WaitOne();
		}

		public bool WaitForSeconds(float seconds)
		{
			return mEnded.WaitOne(TimeSpan.FromSeconds(seconds));
		}

		public virtual TResult Wait<TResult>()
		{
			Wait();
			return default(TResult);
		}

		public virtual TResult WaitForSeconds<TResult>(float seconds)
		{
			return WaitForSeconds(seconds, default(TResult));
		}

		public virtual TResult WaitForSeconds<TResult>(float seconds, TResult defaultReturnValue)
		{
			return WaitForSeconds(seconds) ? default(TResult) : defaultReturnValue;
		}

		internal void Run()
		{
			try
			{
				Do();
				IsSucceeded = true;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			IsEnding = true;
			HasEnded = true;
			mEnded.Set();
		}
	}
}
