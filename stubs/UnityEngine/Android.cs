// Stand-in for the phone's Java layer (AndroidJavaObject/Class/Runnable): each call is logged; results are blank.
// The photo picker, started with an intent that names a callback, answers "cancelled": this phone has no photos.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		protected string mClass;
		readonly Dictionary<string, object> mExtras = new Dictionary<string, object>();

		internal AndroidJavaObject() { }
		public AndroidJavaObject(string className, params object[] args)
		{
			mClass = className;
			Log("new " + className, args);
		}

		static void Log(string what, object[] args)
		{
			string list = args == null ? "" : "(" + string.Join(", ", args.Select(a => a == null ? "null" : a is string ? "\"" + a + "\"" : a.ToString())) + ")";
			Console.WriteLine("[Android] " + what + list);
		}

		public override string ToString() { return mClass; }

		// What this machine can answer; else the type's blank value (an object result is a new stand-in object).
		static T Answer<T>(string className, string member)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject { mClass = className + "." + member };
			if (typeof(T) == typeof(string)) return (T)(object)string.Empty;
			if (member == "availMem" && typeof(T) == typeof(long)) return (T)(object)AvailableMemory();
			return default(T);
		}

		static long AvailableMemory()
		{
			if (File.Exists("/proc/meminfo"))
				foreach (string line in File.ReadAllLines("/proc/meminfo"))
					if (line.StartsWith("MemAvailable:")) return long.Parse(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)[1]) * 1024;
			return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
		}

		public void Call(string methodName, params object[] args)
		{
			Log(mClass + "." + methodName, args);
			if (methodName == "runOnUiThread" && args.Length > 0 && args[0] is AndroidJavaRunnable) ((AndroidJavaRunnable)args[0])();
			if (methodName == "startActivity" && args.Length > 0 && args[0] is AndroidJavaObject) ((AndroidJavaObject)args[0]).AnswerPicker();
		}

		void AnswerPicker()
		{
			object target, method;
			if (!mExtras.TryGetValue("com.ixvirex.unity.photoupload.callback.object", out target) || !mExtras.TryGetValue("com.ixvirex.unity.photoupload.callback.method", out method)) return;
			GameObject go = GameObject.Find(target.ToString());
			if (go != null) go.SendMessage(method.ToString(), "cancelled");
		}
		public T Call<T>(string methodName, params object[] args)
		{
			Log(mClass + "." + methodName, args);
			if (methodName == "putExtra" && args.Length == 2) mExtras[args[0].ToString()] = args[1];
			return Answer<T>(mClass, methodName);
		}
		public void CallStatic(string methodName, params object[] args) { Log(mClass + "." + methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args)
		{
			Log(mClass + "." + methodName, args);
			return Answer<T>(mClass, methodName);
		}
		public T Get<T>(string fieldName)
		{
			Log(mClass + "." + fieldName, null);
			return Answer<T>(mClass, fieldName);
		}
		public T GetStatic<T>(string fieldName)
		{
			Log(mClass + "." + fieldName, null);
			return Answer<T>(mClass, fieldName);
		}
		public void Set<T>(string fieldName, T value) { Log(mClass + "." + fieldName + " =", new object[] { value }); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { mClass = className; }
	}
}
