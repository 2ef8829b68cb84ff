// Stand-in for DOTween's Ease and its easing functions (EaseManager), written for this project: Robert
// Penner's equations on normalized time, as DOTween uses them. Unset means DOTween's default, OutQuad.
using System;

namespace DG.Tweening
{
	public enum Ease
	{
		Unset,
		Linear,
		InSine,
		OutSine,
		InOutSine,
		InQuad,
		OutQuad,
		InOutQuad,
		InCubic,
		OutCubic,
		InOutCubic,
		InQuart,
		OutQuart,
		InOutQuart,
		InQuint,
		OutQuint,
		InOutQuint,
		InExpo,
		OutExpo,
		InOutExpo,
		InCirc,
		OutCirc,
		InOutCirc,
		InElastic,
		OutElastic,
		InOutElastic,
		InBack,
		OutBack,
		InOutBack,
		InBounce,
		OutBounce,
		InOutBounce,
	}

	internal static class EaseManager
	{
		/// <summary>
		/// Fixed at DOTween's default overshoot for the Back eases, whereas DOTween lets a tween
		/// choose its own through SetEase(ease, overshoot), which this stub lacks.
		/// </summary>
		private const float Overshoot = 1.70158f;
		private const float PiOver2 = (float)(Math.PI / 2);
		private const float TwoPi = (float)(Math.PI * 2);

		// t is the time elapsed in the loop divided by its duration, from 0 to 1
		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - (float)Math.Cos(t * PiOver2);
				case Ease.OutSine: return (float)Math.Sin(t * PiOver2);
				case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
				case Ease.InQuad: return t * t;
				case Ease.Unset:
				case Ease.OutQuad: return -t * (t - 2f);
				case Ease.InOutQuad: return InOut(t, 2);
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: return Out(t, 3);
				case Ease.InOutCubic: return InOut(t, 3);
				case Ease.InQuart: return (float)Math.Pow(t, 4);
				case Ease.OutQuart: return Out(t, 4);
				case Ease.InOutQuart: return InOut(t, 4);
				case Ease.InQuint: return (float)Math.Pow(t, 5);
				case Ease.OutQuint: return Out(t, 5);
				case Ease.InOutQuint: return InOut(t, 5);
				case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
				case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
				case Ease.InOutExpo:
					if (t <= 0f) return 0f;
					if (t >= 1f) return 1f;
					return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
				case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
				case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
				case Ease.InOutCirc:
					return t < 0.5f
						? 0.5f * (1f - (float)Math.Sqrt(1f - 4f * t * t))
						: 0.5f * ((float)Math.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f);
				case Ease.InElastic: return 1f - OutElastic(1f - t);
				case Ease.OutElastic: return OutElastic(t);
				case Ease.InOutElastic: return t < 0.5f ? 0.5f * (1f - OutElastic(1f - 2f * t)) : 0.5f * OutElastic(2f * t - 1f) + 0.5f;
				case Ease.InBack: return t * t * ((Overshoot + 1f) * t - Overshoot);
				case Ease.OutBack: t -= 1f; return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
				case Ease.InOutBack:
					float s = Overshoot * 1.525f;
					if (t < 0.5f)
					{
						float u = 2f * t;
						return 0.5f * (u * u * ((s + 1f) * u - s));
					}
					float v = 2f * t - 2f;
					return 0.5f * (v * v * ((s + 1f) * v + s) + 2f);
				case Ease.InBounce: return 1f - OutBounce(1f - t);
				case Ease.OutBounce: return OutBounce(t);
				case Ease.InOutBounce: return t < 0.5f ? 0.5f * (1f - OutBounce(1f - 2f * t)) : 0.5f * OutBounce(2f * t - 1f) + 0.5f;
				default: return t;
			}
		}

		private static float Out(float t, int power)
		{
			float sign = power % 2 == 0 ? -1f : 1f;
			return sign * ((float)Math.Pow(t - 1f, power) + sign);
		}

		private static float InOut(float t, int power)
		{
			if (t < 0.5f)
			{
				return 0.5f * (float)Math.Pow(2f * t, power);
			}
			return 1f - 0.5f * (float)Math.Pow(2f - 2f * t, power);
		}

		private static float OutElastic(float t)
		{
			if (t <= 0f) return 0f;
			if (t >= 1f) return 1f;
			// Elastic period is fixed here at 0.3 of normalized time, whereas DOTween lets a tween
			// set amplitude and period through SetEase(ease, amplitude, period).
			const float period = 0.3f;
			return (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - period / 4f) * TwoPi / period) + 1f;
		}

		private static float OutBounce(float t)
		{
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return 7.5625f * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return 7.5625f * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
	}
}
