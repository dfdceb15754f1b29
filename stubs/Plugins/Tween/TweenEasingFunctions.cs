// Stand-in for DaikonForge Tween's easing functions: progress 0..1 to eased progress (the Back ones overshoot).
using System;

namespace DaikonForge.Tween
{
	public static class TweenEasingFunctions
	{
		private const float Overshoot = 1.70158f;

		public static float Linear(float t) { return t; }
		public static float EaseInSine(float t) { return 1 - (float) Math.Cos(t * Math.PI / 2); }
		public static float EaseOutSine(float t) { return (float) Math.Sin(t * Math.PI / 2); }
		public static float EaseInOutSine(float t) { return (1 - (float) Math.Cos(t * Math.PI)) / 2; }
		public static float EaseOutCubic(float t) { return 1 - (1 - t) * (1 - t) * (1 - t); }
		public static float EaseOutExpo(float t) { return t >= 1 ? 1 : 1 - (float) Math.Pow(2, -10 * t); }
		public static float EaseInBack(float t) { return t * t * ((Overshoot + 1) * t - Overshoot); }
		public static float EaseOutBack(float t) { return 1 - EaseInBack(1 - t); }

		public static float EaseInOutBack(float t)
		{
			return t < 0.5f ? EaseInBack(t * 2) / 2 : 0.5f + EaseOutBack(t * 2 - 1) / 2;
		}

		public static float Bounce(float t)
		{
			if (t < 1 / 2.75f) return 7.5625f * t * t;
			if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
	}
}
