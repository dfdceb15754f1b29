// Stand-in for UnityThreading's Dispatcher: a thread-safe queue of tasks that the main thread runs once a frame.
using System.Collections.Generic;

namespace UnityThreading
{
	public class Dispatcher
	{
		private readonly Queue<Task> mTasks = new Queue<Task>();

		public void Dispatch(Task task)
		{
			lock (mTasks) mTasks.Enqueue(task);
		}

		// Runs the tasks queued so far; those dispatched meanwhile wait for the next frame.
		internal void ProcessTasks()
		{
			Task[] tasks;
			lock (mTasks)
			{
				tasks = mTasks.ToArray();
				mTasks.Clear();
			}
			foreach (Task task in tasks) task.Run();
		}
	}
}
