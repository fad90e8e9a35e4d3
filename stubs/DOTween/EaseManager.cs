// Stand-in for DOTween (Demigiant tweening library): the ease curves (Robert Penner's equations, as DOTween uses them).
using System;

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        private const float PiOver2 = (float)(Math.PI * 0.5);
        private const float TwoPi = (float)(Math.PI * 2);

        /// <summary>Eased position (0 at start, 1 at the end; may overshoot) for time in 0..duration.</summary>
        public static float Evaluate(Ease easeType, float time, float duration, float overshootOrAmplitude, float period)
        {
            if (duration <= 0f)
            {
                return 1f;
            }
            float t;
            switch (easeType)
            {
                case Ease.Linear:
                    return time / duration;
                case Ease.InSine:
                    return -(float)Math.Cos(time / duration * PiOver2) + 1f;
                case Ease.OutSine:
                    return (float)Math.Sin(time / duration * PiOver2);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * time / duration) - 1f);
                case Ease.InQuad:
                    t = time / duration;
                    return t * t;
                case Ease.OutQuad:
                    t = time / duration;
                    return -t * (t - 2f);
                case Ease.InOutQuad:
                    t = time / (duration * 0.5f);
                    if (t < 1f)
                    {
                        return 0.5f * t * t;
                    }
                    t -= 1f;
                    return -0.5f * (t * (t - 2f) - 1f);
                case Ease.InCubic:
                    t = time / duration;
                    return t * t * t;
                case Ease.OutCubic:
                    t = time / duration - 1f;
                    return t * t * t + 1f;
                case Ease.InOutCubic:
                    t = time / (duration * 0.5f);
                    if (t < 1f)
                    {
                        return 0.5f * t * t * t;
                    }
                    t -= 2f;
                    return 0.5f * (t * t * t + 2f);
                case Ease.InQuart:
                    t = time / duration;
                    return t * t * t * t;
                case Ease.OutQuart:
                    t = time / duration - 1f;
                    return -(t * t * t * t - 1f);
                case Ease.InOutQuart:
                    t = time / (duration * 0.5f);
                    if (t < 1f)
                    {
                        return 0.5f * t * t * t * t;
                    }
                    t -= 2f;
                    return -0.5f * (t * t * t * t - 2f);
                case Ease.InQuint:
                    t = time / duration;
                    return t * t * t * t * t;
                case Ease.OutQuint:
                    t = time / duration - 1f;
                    return t * t * t * t * t + 1f;
                case Ease.InOutQuint:
                    t = time / (duration * 0.5f);
                    if (t < 1f)
                    {
                        return 0.5f * t * t * t * t * t;
                    }
                    t -= 2f;
                    return 0.5f * (t * t * t * t * t + 2f);
                case Ease.InExpo:
                    return time == 0f ? 0f : (float)Math.Pow(2, 10 * (time / duration - 1f));
                case Ease.OutExpo:
                    return time == duration ? 1f : -(float)Math.Pow(2, -10 * time / duration) + 1f;
                case Ease.InOutExpo:
                    if (time == 0f)
                    {
                        return 0f;
                    }
                    if (time == duration)
                    {
                        return 1f;
                    }
                    t = time / (duration * 0.5f);
                    if (t < 1f)
                    {
                        return 0.5f * (float)Math.Pow(2, 10 * (t - 1f));
                    }
                    t -= 1f;
                    return 0.5f * (-(float)Math.Pow(2, -10 * t) + 2f);
                case Ease.InCirc:
                    t = time / duration;
                    return -((float)Math.Sqrt(1f - t * t) - 1f);
                case Ease.OutCirc:
                    t = time / duration - 1f;
                    return (float)Math.Sqrt(1f - t * t);
                case Ease.InOutCirc:
                    t = time / (duration * 0.5f);
                    if (t < 1f)
                    {
                        return -0.5f * ((float)Math.Sqrt(1f - t * t) - 1f);
                    }
                    t -= 2f;
                    return 0.5f * ((float)Math.Sqrt(1f - t * t) + 1f);
                case Ease.InElastic:
                    return InElastic(time, duration, overshootOrAmplitude, period);
                case Ease.OutElastic:
                    return OutElastic(time, duration, overshootOrAmplitude, period);
                case Ease.InOutElastic:
                    return InOutElastic(time, duration, overshootOrAmplitude, period);
                case Ease.InBack:
                    t = time / duration;
                    return t * t * ((overshootOrAmplitude + 1f) * t - overshootOrAmplitude);
                case Ease.OutBack:
                    t = time / duration - 1f;
                    return t * t * ((overshootOrAmplitude + 1f) * t + overshootOrAmplitude) + 1f;
                case Ease.InOutBack:
                    {
                        float s = overshootOrAmplitude * 1.525f;
                        t = time / (duration * 0.5f);
                        if (t < 1f)
                        {
                            return 0.5f * (t * t * ((s + 1f) * t - s));
                        }
                        t -= 2f;
                        return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
                    }
                case Ease.InBounce:
                    return 1f - OutBounce(duration - time, duration);
                case Ease.OutBounce:
                    return OutBounce(time, duration);
                case Ease.InOutBounce:
                    if (time < duration * 0.5f)
                    {
                        return (1f - OutBounce(duration - time * 2f, duration)) * 0.5f;
                    }
                    return OutBounce(time * 2f - duration, duration) * 0.5f + 0.5f;
                case Ease.INTERNAL_Zero:
                    return 1f;
                // In DOTween, Flash, InFlash, OutFlash and InOutFlash have curves of their own:
                // the overshoot value sets the number of flashes and the period sets their decay.
                // This stub has none of these curves, so each of these eases moves like OutQuad
                // here.
                default:
                    // Flash eases and anything else fall back to the default curve, OutQuad.
                    t = time / duration;
                    return -t * (t - 2f);
            }
        }

        private static float OutBounce(float time, float duration)
        {
            float t = time / duration;
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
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

        private static float InElastic(float time, float duration, float amplitude, float period)
        {
            if (time == 0f)
            {
                return 0f;
            }
            float t = time / duration;
            if (t == 1f)
            {
                return 1f;
            }
            if (period == 0f)
            {
                period = duration * 0.3f;
            }
            float s;
            if (amplitude < 1f)
            {
                amplitude = 1f;
                s = period / 4f;
            }
            else
            {
                s = period / TwoPi * (float)Math.Asin(1f / amplitude);
            }
            t -= 1f;
            return -(amplitude * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t * duration - s) * TwoPi / period));
        }

        private static float OutElastic(float time, float duration, float amplitude, float period)
        {
            if (time == 0f)
            {
                return 0f;
            }
            float t = time / duration;
            if (t == 1f)
            {
                return 1f;
            }
            if (period == 0f)
            {
                period = duration * 0.3f;
            }
            float s;
            if (amplitude < 1f)
            {
                amplitude = 1f;
                s = period / 4f;
            }
            else
            {
                s = period / TwoPi * (float)Math.Asin(1f / amplitude);
            }
            return amplitude * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * duration - s) * TwoPi / period) + 1f;
        }

        private static float InOutElastic(float time, float duration, float amplitude, float period)
        {
            if (time == 0f)
            {
                return 0f;
            }
            float t = time / (duration * 0.5f);
            if (t == 2f)
            {
                return 1f;
            }
            if (period == 0f)
            {
                period = duration * (0.3f * 1.5f);
            }
            float s;
            if (amplitude < 1f)
            {
                amplitude = 1f;
                s = period / 4f;
            }
            else
            {
                s = period / TwoPi * (float)Math.Asin(1f / amplitude);
            }
            if (t < 1f)
            {
                t -= 1f;
                return -0.5f * (amplitude * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t * duration - s) * TwoPi / period));
            }
            t -= 1f;
            return amplitude * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * duration - s) * TwoPi / period) * 0.5f + 1f;
        }
    }
}
