// Stand-in for DaikonForge Tween's tween components: their paths are set in scenes that are not in the project, so they keep only what the code sets.
using UnityEngine;

namespace DaikonForge.Tween.Components
{
	public class TweenPlayableComponent : MonoBehaviour
	{
	}

	public class TweenObjectPath : TweenPlayableComponent
	{
		public TweenLoopType LoopType;

		public void Stop()
		{
		}
	}
}
