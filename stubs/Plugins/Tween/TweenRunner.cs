// Stand-in for DaikonForge Tween's tween manager: one kept object whose Update runs every playing tween by Time.deltaTime.
using System.Collections.Generic;
using UnityEngine;

namespace DaikonForge.Tween
{
	internal class TweenRunner : MonoBehaviour
	{
		private static TweenRunner sInstance;
		private readonly List<TweenBase> mPlaying = new List<TweenBase>();

		internal static void Add(TweenBase tween)
		{
			if (sInstance == null)
			{
				GameObject go = new GameObject("TweenRunner");
				DontDestroyOnLoad(go);
				sInstance = go.AddComponent<TweenRunner>();
			}
			if (!sInstance.mPlaying.Contains(tween)) sInstance.mPlaying.Add(tween);
		}

		private void Update()
		{
			foreach (TweenBase tween in mPlaying.ToArray()) tween.Tick(Time.deltaTime);
			mPlaying.RemoveAll(tween => tween.State != TweenState.Playing);
		}
	}
}
