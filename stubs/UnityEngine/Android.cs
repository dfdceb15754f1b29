// Stand-in for the phone's Java layer (AndroidJavaObject/Class/Runnable): each call is logged; results are blank.
// The photo picker (the helper activity, started with an intent that names a callback) answers in a later frame, as a
// message from Java does. Where the environment's PHOTO names a picture file, the phone has a camera and that picture in
// its gallery: either pick answers "start", uploads the picture with the intent's session key to the company's server
// (the game server stand-in, through http_proxy) and answers the URL it gives ("error" if that fails).
// Without PHOTO: no camera, and the gallery answers "cancelled".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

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
			if (member == "hasSystemFeature" && typeof(T) == typeof(bool)) return (T)(object)(Photo() != null);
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

		// the company's server: the host of the game's server list
		const string UPLOAD_URL = "http://india.server.example/big/upload_photo.php?session=";

		static string Photo()
		{
			string path = Environment.GetEnvironmentVariable("PHOTO");
			return !string.IsNullOrEmpty(path) && File.Exists(path) ? path : null;
		}

		void AnswerPicker()
		{
			object target, method, session;
			if (!mExtras.TryGetValue("com.ixvirex.unity.photoupload.callback.object", out target) || !mExtras.TryGetValue("com.ixvirex.unity.photoupload.callback.method", out method)) return;
			string photo = Photo();
			if (photo == null)
			{
				SendToUnity(target, method, "cancelled");
				return;
			}
			SendToUnity(target, method, "start");
			mExtras.TryGetValue("com.ixvirex.photoupload.session", out session);
			byte[] picture = File.ReadAllBytes(photo);
			Task.Run(async () =>
			{
				string answer = "error";
				try
				{
					using (HttpResponseMessage r = await WWW.sClient.PostAsync(UPLOAD_URL + Uri.EscapeDataString(session + ""), new ByteArrayContent(picture)))
						if (r.IsSuccessStatusCode) answer = (await r.Content.ReadAsStringAsync()).Trim();
				}
				catch (Exception) { }
				SendToUnity(target, method, answer);
			});
		}

		static void SendToUnity(object target, object method, string message)
		{
			Log("UnitySendMessage", new object[] { target, method, message });
			StandInPlayer.SendFromJava(target.ToString(), method.ToString(), message);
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
