// Stand-in for UnityEngine.MonoBehaviour, coroutines and the yield instructions the scripts wait on.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken, mStarted;

		public Coroutine StartCoroutine(IEnumerator routine) { return StandInPlayer.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = StandInPlayer.Method(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object r = m.Invoke(this, value == null ? null : new object[] { value });
			return StandInPlayer.StartRoutine(this, (IEnumerator)r, methodName);
		}
		public void StopCoroutine(string methodName) { StandInPlayer.StopRoutines(this, methodName); }
		public void StopAllCoroutines() { StandInPlayer.StopRoutines(this, null); }

		public void Invoke(string methodName, float time) { StandInPlayer.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { StandInPlayer.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { StandInPlayer.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { StandInPlayer.CancelInvokes(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoutine;
		internal string mName;
		internal bool mDone;
		internal object mWait;
		internal int mFrame;
		internal float mUntil;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal string mScene;
		internal bool mAdditive;
		internal int mFrame;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation = true;
	}
}
