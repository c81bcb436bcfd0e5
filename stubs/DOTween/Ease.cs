// Stand-in for DOTween (DG.Tweening.Ease and its easing curves): the eases the game names, plus the defaults (OutQuad for tweeners, Linear for sequences).
using System;

namespace DG.Tweening
{
	public enum Ease
	{
		Linear,
		InSine,
		OutSine,
		OutQuad,
		InCubic,
		OutCubic,
		InOutCubic,
		OutBack
	}

	static class Easing
	{
		public static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.InSine:
					return 1f - (float)Math.Cos(t * Math.PI / 2);
				case Ease.OutSine:
					return (float)Math.Sin(t * Math.PI / 2);
				case Ease.OutQuad:
					return -t * (t - 2f);
				case Ease.InCubic:
					return t * t * t;
				case Ease.OutCubic:
					t -= 1f;
					return t * t * t + 1f;
				case Ease.InOutCubic:
					t *= 2f;
					if (t < 1f)
						return 0.5f * t * t * t;
					t -= 2f;
					return 0.5f * (t * t * t + 2f);
				case Ease.OutBack:
					const float s = 1.70158f;
					t -= 1f;
					return t * t * ((s + 1f) * t + s) + 1f;
				default:
					return t;
			}
		}
	}
}
