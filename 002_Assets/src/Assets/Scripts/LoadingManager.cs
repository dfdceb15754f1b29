/*
 * Advances a progress bar by stage. Stage n sets the target to (n+1)/6 and never lowers it, so
 * login (3) gives 4/6 and done gives 1. Update moves the bar toward the target at one unit a
 * second.
 */
using UnityEngine;

public class LoadingManager : MonoBehaviour
{
	public enum ProgressState
	{
		startConnect,
		lobby26Connect,
		connect_info,
		login,
		session_state,
		done
	}

	[SerializeField]
	private dfProgressBar LoadingBar;

	private float mTarget = 0;

	public void StartProgress(ProgressState state)
	{
		mTarget = Mathf.Max(mTarget, ((int) state + 1) / (float) (ProgressState.done + 1));
	}

	void Update()
	{
		LoadingBar.Value = Mathf.MoveTowards(LoadingBar.Value, mTarget, Time.deltaTime);
	}
}
