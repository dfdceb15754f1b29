// Stand-in for the Unity player itself: the scenes and resources the start registers, object lifecycle and messages,
// coroutines and invokes, the frame loop and its console.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class StandInPlayer
	{
		class BuildContext
		{
			public bool Prefab;
			public List<GameObject> Objects = new List<GameObject>();
			public List<MonoBehaviour> Added = new List<MonoBehaviour>();
		}

		class Invocation
		{
			public MonoBehaviour Owner;
			public string Name;
			public float Time, Repeat;
		}

		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
		static readonly List<string> sSceneOrder = new List<string>();
		static readonly Dictionary<string, Func<Object>> sResources = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();
		static readonly Dictionary<string, KeyValuePair<string, Action<string>>> sCommands = new Dictionary<string, KeyValuePair<string, Action<string>>>();
		static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> sMethods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();

		static readonly List<GameObject> sObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> sRoutines = new List<Coroutine>();
		static readonly List<Invocation> sInvokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> sDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<AsyncOperation> sLoads = new List<AsyncOperation>();
		static readonly List<BuildContext> sBuilds = new List<BuildContext>();
		static readonly ConcurrentQueue<string[]> sFromJava = new ConcurrentQueue<string[]>();
		static bool sEndPhase, sQuitSent;
		static double sNextFrame;
		internal static bool sQuit;
		internal static string sLevel = "";
		internal static int sLevelIndex;

		// ---- what the start registers ----

		public static void RegisterScene(string name, Action build)
		{
			if (!sScenes.ContainsKey(name)) sSceneOrder.Add(name);
			sScenes[name] = build;
		}

		public static void RegisterResource(string path, Func<Object> build) { sResources[path] = build; }

		/// <summary>A console command: name is its first word; the whole text (e.g. "click NAME") shows in the usage line.</summary>
		public static void AddCommand(string name, Action<string> handler)
		{
			sCommands[name.Split(' ')[0]] = new KeyValuePair<string, Action<string>>(name, handler);
		}

		public static void PressKey(KeyCode key) { Input.sPending.Add(key); }
		public static void SetMouse(Vector3 position) { Input.sMouse = position; }
		public static void SetMouseButton(int button, bool down) { Input.sNextButtons[button] = down; }

		/// <summary>Loads a scene now, as a non-additive load does (for the start's first scene).</summary>
		public static void LoadScene(string name) { Load(name, false); }

		/// <summary>UnitySendMessage from the phone's Java side (any thread): the object of that name gets it at the next frame.</summary>
		internal static void SendFromJava(string objectName, string method, string arg)
		{
			sFromJava.Enqueue(new[] { objectName, method, arg });
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in sBehaviours.ToArray())
				if (mb.mAwoken && !mb.mDestroyed) Send(mb, "OnApplicationPause", paused);
		}

		// ---- the loop and the console ----

		public static void Run(TextReader input)
		{
			var lines = new ConcurrentQueue<string>();
			var reader = new Thread(() =>
			{
				string l;
				while ((l = input.ReadLine()) != null) lines.Enqueue(l);
				lines.Enqueue(null);
			});
			reader.IsBackground = true;
			reader.Start();
			while (!sQuit)
			{
				string line;
				while (!sQuit && lines.TryDequeue(out line))
				{
					if (line == null) sQuit = true;
					else Execute(line);
				}
				if (!sQuit) Step();
			}
			SendQuit();
		}

		public static void Execute(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) return;
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			double seconds;
			KeyCode key;
			KeyValuePair<string, Action<string>> command;
			if (cmd == "quit") Application.Quit();
			else if (cmd == "wait" && double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
			{
				double end = Time.sClock.Elapsed.TotalSeconds + seconds;
				while (!sQuit && Time.sClock.Elapsed.TotalSeconds < end) Step();
			}
			else if (cmd == "key" && Enum.TryParse(rest, true, out key) && Enum.IsDefined(typeof(KeyCode), key) && !char.IsDigit(rest[0])) PressKey(key);
			else if (sCommands.TryGetValue(cmd, out command))
			{
				try { command.Value(rest); }
				catch (Exception e) { Debug.LogException(e); }
			}
			else
			{
				var names = new List<string> { "key KEYCODE", "wait SECONDS", "quit" };
				foreach (var c in sCommands.Values) names.Add(c.Key);
				Console.WriteLine("usage: " + string.Join(" | ", names));
			}
		}

		static void Step()
		{
			double wait = sNextFrame - Time.sClock.Elapsed.TotalSeconds;
			if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
			Frame();
			sNextFrame = Math.Max(sNextFrame, Time.sClock.Elapsed.TotalSeconds - 0.1) + 1.0 / 30;
		}

		/// <summary>One frame: messages from Java, Start, FixedUpdate, Update, invokes, coroutines, Start of the scripts made meanwhile, LateUpdate, cameras (OnPostRender), end of frame, destroys.</summary>
		public static void Frame()
		{
			Time.Advance();
			Input.NextFrame();
			string[] message;
			for (int n = sFromJava.Count; n > 0 && sFromJava.TryDequeue(out message); n--)
			{
				GameObject target = Find(message[0]);
				if (target != null) target.SendMessage(message[1], message[2]);
			}
			foreach (AsyncOperation op in sLoads.ToArray())
			{
				if (op.mFrame >= Time.frameCount) continue;
				op.progress = 0.9f;
				if (!op.allowSceneActivation) continue;
				sLoads.Remove(op);
				Load(op.mScene, op.mAdditive);
				op.progress = 1f;
				op.isDone = true;
			}
			MonoBehaviour[] all = sBehaviours.ToArray();
			StartAll(all);
			// FixedUpdate runs exactly once per frame here, just before Update, while Unity runs
			// it on its own fixed timestep, so zero or several times in one frame.
			SendAll(all, "FixedUpdate");
			SendAll(all, "Update");
			RunInvokes();
			StepRoutines(false);
			StartAll(sBehaviours.ToArray());
			SendAll(all, "LateUpdate");
			foreach (MonoBehaviour mb in all)
				if (mb.mStarted && Live(mb) && Method(mb.GetType(), "OnPostRender", 0) != null && mb.camera != null && mb.camera.enabled)
					mb.camera.Render(() => Send(mb, "OnPostRender"));
			StepRoutines(true);
			foreach (var p in sDestroy.ToArray())
				if (p.Value <= Time.time)
				{
					sDestroy.Remove(p);
					DestroyNow(p.Key);
				}
		}

		/// <summary>Ends the run's objects (OnApplicationQuit, then OnDisable/OnDestroy) and clears scenes, time, input and invokes; registrations stay.</summary>
		public static void Reset()
		{
			SendQuit();
			foreach (GameObject go in sObjects.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			sObjects.Clear();
			sBehaviours.Clear();
			sRoutines.Clear();
			sInvokes.Clear();
			sDestroy.Clear();
			sLoads.Clear();
			sLoaded.Clear();
			sBuilds.Clear();
			sFromJava.Clear();
			sLevel = "";
			sLevelIndex = 0;
			sQuit = sQuitSent = false;
			sNextFrame = 0;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
		}

		static void SendQuit()
		{
			if (sQuitSent) return;
			sQuitSent = true;
			foreach (MonoBehaviour mb in sBehaviours.ToArray())
				if (mb.mAwoken && !mb.mDestroyed) Send(mb, "OnApplicationQuit");
		}

		// ---- messages ----

		static bool Live(MonoBehaviour mb) { return !mb.mDestroyed && mb.mAwoken && mb.mEnabled && mb.gameObject.activeInHierarchy; }

		static void StartAll(MonoBehaviour[] all)
		{
			foreach (MonoBehaviour mb in all)
				if (!mb.mStarted && Live(mb))
				{
					mb.mStarted = true;
					IEnumerator r = Send(mb, "Start") as IEnumerator;
					if (r != null) StartRoutine(mb, r, "Start");
				}
		}

		static void SendAll(MonoBehaviour[] all, string message)
		{
			foreach (MonoBehaviour mb in all)
				if (mb.mStarted && Live(mb)) Send(mb, message);
		}

		internal static MethodInfo Method(Type type, string name, int argc)
		{
			var key = Tuple.Create(type, name, argc);
			MethodInfo found;
			if (sMethods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
					if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition) { found = m; break; }
			sMethods[key] = found;
			return found;
		}

		internal static object Send(MonoBehaviour mb, string message, params object[] args)
		{
			MethodInfo m = Method(mb.GetType(), message, args.Length);
			if (m == null) return null;
			try { return m.Invoke(mb, args.Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return null;
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.mAwoken)
			{
				mb.mAwoken = true;
				Send(mb, "Awake");
			}
			if (mb.mEnabled && !mb.mDestroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
		}

		internal static void Created(GameObject go)
		{
			if (sBuilds.Count > 0)
			{
				BuildContext b = sBuilds[sBuilds.Count - 1];
				b.Objects.Add(go);
				go.mPrefab = b.Prefab;
			}
			if (!go.mPrefab) sObjects.Add(go);
		}

		internal static void Added(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || c.gameObject.mPrefab) return;
			sBehaviours.Add(mb);
			if (sBuilds.Count > 0) sBuilds[sBuilds.Count - 1].Added.Add(mb);
			else if (c.gameObject.activeInHierarchy) Wake(mb);
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (go.mPrefab) return;
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.mDestroyed) continue;
				if (active && (mb.mAwoken || sBuilds.Count == 0)) Wake(mb);
				else if (!active && mb.mAwoken)
				{
					if (mb.mEnabled) Send(mb, "OnDisable");
					StopRoutines(mb, null);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.mAwoken || mb.mDestroyed || !mb.gameObject.activeInHierarchy) return;
			Send(mb, mb.mEnabled ? "OnEnable" : "OnDisable");
		}

		// ---- the tree ----

		internal static List<GameObject> Tree(GameObject root)
		{
			var list = new List<GameObject> { root };
			for (int i = 0; i < list.Count; i++)
				foreach (Transform t in list[i].transform.mChildren) list.Add(t.gameObject);
			return list;
		}

		internal static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				bool rootOnly = name.StartsWith("/");
				string path = name.TrimStart('/');
				int i = path.IndexOf('/');
				string first = i < 0 ? path : path.Substring(0, i);
				foreach (GameObject go in sObjects.ToArray())
				{
					if (go.name != first || go.mDestroyed || (rootOnly && go.transform.parent != null)) continue;
					Transform t = i < 0 ? go.transform : go.transform.Find(path.Substring(i + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in sObjects)
				if (go.name == name && !go.mDestroyed && go.activeInHierarchy) return go;
			return null;
		}

		// ---- scenes and resources ----

		internal static AsyncOperation LoadAsync(string name, bool additive)
		{
			var op = new AsyncOperation { mScene = name, mAdditive = additive, mFrame = Time.frameCount };
			sLoads.Add(op);
			return op;
		}

		static void Load(string name, bool additive)
		{
			Action build;
			if (!sScenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded: no scene of that name is registered");
				return;
			}
			if (!additive)
				foreach (GameObject go in sObjects.ToArray())
					if (go.transform.parent == null && !go.mKeep) DestroyNow(go);
			sLevel = name;
			sLevelIndex = sSceneOrder.IndexOf(name);
			Build(build, false);
		}

		static BuildContext Build(Action build, bool prefab)
		{
			var b = new BuildContext { Prefab = prefab };
			sBuilds.Add(b);
			try
			{
				build();
				FillPlaceholders(b);
			}
			finally { sBuilds.Remove(b); }
			Finish(b);
			return b;
		}

		static void Finish(BuildContext b)
		{
			if (sBuilds.Count > 0)
			{
				BuildContext outer = sBuilds[sBuilds.Count - 1];
				outer.Objects.AddRange(b.Objects);
				outer.Added.AddRange(b.Added);
				return;
			}
			foreach (MonoBehaviour mb in b.Added)
				if (!mb.mDestroyed && !mb.mAwoken && mb.gameObject.activeInHierarchy) Wake(mb);
		}

		internal static Object LoadResource(string path)
		{
			Object o;
			if (sLoaded.TryGetValue(path, out o)) return o;
			Func<Object> f;
			if (!sResources.TryGetValue(path, out f))
			{
				// Unity's Resources.Load returns null for an unknown path without logging
				// anything; this also logs a warning.
				Debug.LogWarning("Resources.Load: nothing registered at '" + path + "'");
				return null;
			}
			var b = new BuildContext { Prefab = true };
			sBuilds.Add(b);
			try
			{
				o = f();
				FillPlaceholders(b);
			}
			finally { sBuilds.Remove(b); }
			if (o != null && string.IsNullOrEmpty(o.name)) o.name = path.Substring(path.LastIndexOf('/') + 1);
			sLoaded[path] = o;
			return o;
		}

		static bool IsGame(Type t) { return t.Assembly.FullName.StartsWith("Assembly-CSharp,"); }

		// The placeholder rule: a null public or [SerializeField] reference of a game component gets the built
		// set's component of that type (game types), else a blank child named after the field.
		static void FillPlaceholders(BuildContext b)
		{
			var work = new List<Component>();
			foreach (GameObject go in b.Objects) work.AddRange(go.mComponents);
			for (int i = 0; i < work.Count; i++)
			{
				Component c = work[i];
				for (Type t = c.GetType(); t != null && IsGame(t); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(Declared))
					{
						Type ft = f.FieldType;
						if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
						if (!typeof(Object).IsAssignableFrom(ft) || f.GetValue(c) != null) continue;
						// Unity leaves an unassigned reference like this null; here it is filled
						// with a found component or a new placeholder, so a script that tests such
						// a field for null sees an object.
						Object v = null;
						if (typeof(Component).IsAssignableFrom(ft) && IsGame(ft))
							foreach (GameObject go in b.Objects)
								if (v == null && !go.mDestroyed) v = go.GetComponent(ft);
						if (v == null) v = Placeholder(c, f.Name, ft, work);
						if (v != null) f.SetValue(c, v);
					}
			}
		}

		static Object Placeholder(Component owner, string name, Type type, List<Component> work)
		{
			if (type.IsAbstract) return null;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var go = new GameObject(name);
				go.transform.parent = owner.transform;
				if (type == typeof(GameObject)) return go;
				Component c = go.AddComponent(type);
				work.Add(c);
				return c;
			}
			try
			{
				var o = (Object)Activator.CreateInstance(type, true);
				o.name = name;
				return o;
			}
			catch (MissingMethodException) { return null; }
		}

		// ---- Instantiate and Destroy ----

		internal static Object Clone(Object original, Vector3? position)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if (src == null && original is Component) src = ((Component)original).gameObject;
			if (src == null)
			{
				var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var b = new BuildContext { Prefab = sBuilds.Count > 0 && sBuilds[sBuilds.Count - 1].Prefab };
			var map = new Dictionary<Object, Object>();
			var added = new List<Component>();
			sBuilds.Add(b);
			try
			{
				foreach (GameObject g in Tree(src))
				{
					var n = new GameObject(g == src ? g.name + "(Clone)" : g.name);
					n.mActive = g.mActive;
					map[g] = n;
					map[g.transform] = n.transform;
					if (g != src) n.transform.parent = (Transform)map[g.transform.parent];
					foreach (Component c in g.mComponents)
					{
						if (c is Transform || c.mDestroyed) continue;
						var nc = (Component)Activator.CreateInstance(c.GetType(), true);
						nc.mGameObject = n;
						n.mComponents.Add(nc);
						map[c] = nc;
						added.Add(nc);
					}
				}
				foreach (var kv in map)
				{
					Transform t = kv.Key as Transform;
					if (t != null)
					{
						var nt = (Transform)kv.Value;
						nt.localPosition = t == src.transform ? (position ?? t.position) : t.localPosition;
						nt.localRotation = t == src.transform ? t.rotation : t.localRotation;
						nt.localScale = t.localScale;
					}
					else if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
				}
				foreach (Component c in added) Added(c);
			}
			finally { sBuilds.Remove(b); }
			Finish(b);
			return map[original];
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			var behaviour = from as Behaviour;
			if (behaviour != null) ((Behaviour)to).mEnabled = behaviour.mEnabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (IsGame(t) && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					f.SetValue(to, MapValue(f.GetValue(from), map));
				}
		}

		static object MapValue(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			Object mapped;
			if (o != null) return map.TryGetValue(o, out mapped) ? mapped : o;
			Array a = v as Array;
			if (a != null)
			{
				a = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(MapValue(a.GetValue(i), map), i);
				return a;
			}
			if (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in (IList)v) list.Add(MapValue(item, map));
				return list;
			}
			// Any other reference value, such as an instance of a plain serializable class, is
			// given to the clone as the same shared instance, while Unity's Instantiate gives the
			// clone its own copy of serialized data of that kind.
			return v;
		}

		internal static void DestroyLater(Object o, float t)
		{
			if (o) sDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t));
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			GameObject go = o as GameObject;
			Component comp = o as Component;
			// Destroying a Transform destroys its whole GameObject here, while Unity does not
			// allow destroying a Transform and logs an error instead.
			if (comp is Transform) go = comp.gameObject;
			if (go != null)
			{
				List<GameObject> tree = Tree(go);
				foreach (GameObject g in tree)
					foreach (Component c in g.mComponents.ToArray()) Goodbye(c);
				foreach (GameObject g in tree)
				{
					g.mDestroyed = true;
					foreach (Component c in g.mComponents) c.mDestroyed = true;
					sObjects.Remove(g);
				}
				if (go.transform.parent != null) go.transform.parent.mChildren.Remove(go.transform);
			}
			else if (comp != null)
			{
				Goodbye(comp);
				comp.mDestroyed = true;
				comp.gameObject.mComponents.Remove(comp);
			}
			else o.mDestroyed = true;
		}

		static void Goodbye(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.mDestroyed) return;
			sBehaviours.Remove(mb);
			if (!mb.mAwoken) return;
			if (mb.mEnabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
			Send(mb, "OnDestroy");
		}

		// ---- coroutines and invokes ----

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var co = new Coroutine { mOwner = owner, mRoutine = routine, mName = name };
			if (routine == null || !owner.gameObject.activeInHierarchy)
			{
				if (routine != null) Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.mDone = true;
				return co;
			}
			sRoutines.Add(co);
			StepRoutine(co);
			return co;
		}

		static void StepRoutine(Coroutine co)
		{
			bool more;
			try { more = co.mRoutine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || co.mDone)
			{
				co.mDone = true;
				sRoutines.Remove(co);
				return;
			}
			object w = co.mRoutine.Current;
			co.mWait = w;
			co.mFrame = Time.frameCount + (w is WaitForEndOfFrame && sEndPhase ? 1 : 0);
			if (w is WaitForSeconds) co.mUntil = Time.time + ((WaitForSeconds)w).mSeconds;
		}

		static bool Ready(Coroutine co, bool endPhase)
		{
			object w = co.mWait;
			if (w is WaitForEndOfFrame) return endPhase && Time.frameCount >= co.mFrame;
			if (endPhase) return false;
			if (w is Coroutine) return ((Coroutine)w).mDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is WaitForSeconds) return Time.time >= co.mUntil && Time.frameCount > co.mFrame;
			return Time.frameCount > co.mFrame;
		}

		static void StepRoutines(bool endPhase)
		{
			sEndPhase = endPhase;
			foreach (Coroutine co in sRoutines.ToArray())
			{
				if (co.mDone) continue;
				if (co.mOwner.mDestroyed || !co.mOwner.gameObject.activeInHierarchy) StopRoutine(co);
				else if (Ready(co, endPhase)) StepRoutine(co);
			}
			sEndPhase = false;
		}

		static void StopRoutine(Coroutine co)
		{
			co.mDone = true;
			sRoutines.Remove(co);
		}

		internal static void StopRoutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in sRoutines.ToArray())
				if (co.mOwner == owner && (name == null || co.mName == name)) StopRoutine(co);
		}

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
		{
			sInvokes.Add(new Invocation { Owner = owner, Name = name, Time = Time.time + time, Repeat = repeat });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string name)
		{
			sInvokes.RemoveAll(i => i.Owner == owner && (name == null || i.Name == name));
		}

		static void RunInvokes()
		{
			foreach (Invocation i in sInvokes.ToArray())
			{
				for (int n = 0; n < 100 && sInvokes.Contains(i) && i.Time <= Time.time; n++)
				{
					if (i.Owner.mDestroyed) { sInvokes.Remove(i); break; }
					if (i.Repeat < 0) sInvokes.Remove(i);
					i.Time += Math.Max(i.Repeat, 0f);
					MethodInfo m = Method(i.Owner.GetType(), i.Name, 0);
					if (m == null) Debug.LogError("Trying to Invoke method: " + i.Owner.GetType().Name + "." + i.Name + " couldn't be called.");
					else Send(i.Owner, i.Name);
					if (i.Repeat <= 0) break;
				}
			}
		}
	}
}
