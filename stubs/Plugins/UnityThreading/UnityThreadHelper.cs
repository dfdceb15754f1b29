// Stand-in for UnityThreading's UnityThreadHelper: tasks dispatched from any thread run on the main thread in the next frame.
using UnityEngine;
using UnityThreading;

public class UnityThreadHelper : MonoBehaviour
{
	private static UnityThreadHelper sInstance;
	private static readonly Dispatcher sDispatcher = new Dispatcher();

	public static Dispatcher Dispatcher
	{
		get { return sDispatcher; }
	}

	// Call it on the main thread before dispatching: it makes the kept object whose Update runs the tasks.
	public static void EnsureHelper()
	{
		if (sInstance != null) return;
		GameObject go = new GameObject("UnityThreadHelper");
		DontDestroyOnLoad(go);
		sInstance = go.AddComponent<UnityThreadHelper>();
	}

	private void Update()
	{
		sDispatcher.ProcessTasks();
	}
}
