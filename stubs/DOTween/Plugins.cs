// Stand-in for DOTween (Demigiant tweening library): value plugins (float, Vector2/3/4, Color, rotation, string,
// shake points) that interpolate a tweener's value and hand it to its setter.
using System;
using System.Text;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Core
{
    public class FloatPlugin : ABSTweenPlugin<float, float, FloatOptions>
    {
        public override float ConvertToStartValue(TweenerCore<float, float, FloatOptions> t, float value) { return value; }
        public override float Add(float a, float b) { return a + b; }
        public override void SetChangeValue(TweenerCore<float, float, FloatOptions> t) { t.changeValue = t.endValue - t.startValue; }
        public override float GetSpeedBasedDuration(TweenerCore<float, float, FloatOptions> t, float unitsXSecond)
        {
            return unitsXSecond <= 0f ? 0f : Math.Abs(t.changeValue) / unitsXSecond;
        }
        public override void EvaluateAndApply(TweenerCore<float, float, FloatOptions> t, float eased, int incrementalLoops)
        {
            float v = t.startValue + t.changeValue * (eased + incrementalLoops);
            t.setter(t.plugOptions.snapping ? (float)Math.Round(v) : v);
        }
    }

    public class IntPlugin : ABSTweenPlugin<int, int, NoOptions>
    {
        public override int ConvertToStartValue(TweenerCore<int, int, NoOptions> t, int value) { return value; }
        public override int Add(int a, int b) { return a + b; }
        public override void SetChangeValue(TweenerCore<int, int, NoOptions> t) { t.changeValue = t.endValue - t.startValue; }
        public override float GetSpeedBasedDuration(TweenerCore<int, int, NoOptions> t, float unitsXSecond)
        {
            return unitsXSecond <= 0f ? 0f : Math.Abs(t.changeValue) / unitsXSecond;
        }
        public override void EvaluateAndApply(TweenerCore<int, int, NoOptions> t, float eased, int incrementalLoops)
        {
            t.setter((int)Math.Round(t.startValue + t.changeValue * (eased + incrementalLoops)));
        }
    }

    public class Vector2Plugin : ABSTweenPlugin<Vector2, Vector2, VectorOptions>
    {
        public override Vector2 ConvertToStartValue(TweenerCore<Vector2, Vector2, VectorOptions> t, Vector2 value) { return value; }
        public override Vector2 Add(Vector2 a, Vector2 b) { return a + b; }
        public override void SetChangeValue(TweenerCore<Vector2, Vector2, VectorOptions> t)
        {
            Vector2 c = t.endValue - t.startValue;
            AxisConstraint ax = t.plugOptions.axisConstraint;
            if (ax == AxisConstraint.X) c.y = 0f;
            else if (ax == AxisConstraint.Y) c.x = 0f;
            t.changeValue = c;
        }
        public override float GetSpeedBasedDuration(TweenerCore<Vector2, Vector2, VectorOptions> t, float unitsXSecond)
        {
            return unitsXSecond <= 0f ? 0f : t.changeValue.magnitude / unitsXSecond;
        }
        public override void EvaluateAndApply(TweenerCore<Vector2, Vector2, VectorOptions> t, float eased, int incrementalLoops)
        {
            Vector2 v = t.startValue + t.changeValue * (eased + incrementalLoops);
            AxisConstraint ax = t.plugOptions.axisConstraint;
            if (ax != AxisConstraint.None)
            {
                Vector2 cur = t.getter();
                if (ax == AxisConstraint.X) cur.x = v.x;
                else cur.y = v.y;
                v = cur;
            }
            if (t.plugOptions.snapping)
            {
                v = new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y));
            }
            t.setter(v);
        }
    }

    public class Vector3Plugin : ABSTweenPlugin<Vector3, Vector3, VectorOptions>
    {
        public override Vector3 ConvertToStartValue(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 value) { return value; }
        public override Vector3 Add(Vector3 a, Vector3 b) { return a + b; }
        public override void SetChangeValue(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
            Vector3 c = t.endValue - t.startValue;
            switch (t.plugOptions.axisConstraint)
            {
                case AxisConstraint.X: c = new Vector3(c.x, 0f, 0f); break;
                case AxisConstraint.Y: c = new Vector3(0f, c.y, 0f); break;
                case AxisConstraint.Z: c = new Vector3(0f, 0f, c.z); break;
            }
            t.changeValue = c;
        }
        public override float GetSpeedBasedDuration(TweenerCore<Vector3, Vector3, VectorOptions> t, float unitsXSecond)
        {
            return unitsXSecond <= 0f ? 0f : t.changeValue.magnitude / unitsXSecond;
        }
        public override void EvaluateAndApply(TweenerCore<Vector3, Vector3, VectorOptions> t, float eased, int incrementalLoops)
        {
            Vector3 v = t.startValue + t.changeValue * (eased + incrementalLoops);
            AxisConstraint ax = t.plugOptions.axisConstraint;
            if (ax != AxisConstraint.None)
            {
                // Only the constrained axis is driven; the others keep what the target has now.
                Vector3 cur = t.getter();
                if (ax == AxisConstraint.X) cur.x = v.x;
                else if (ax == AxisConstraint.Y) cur.y = v.y;
                else if (ax == AxisConstraint.Z) cur.z = v.z;
                v = cur;
            }
            if (t.plugOptions.snapping)
            {
                v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
            }
            t.setter(v);
        }
    }

    public class Vector4Plugin : ABSTweenPlugin<Vector4, Vector4, VectorOptions>
    {
        public override Vector4 ConvertToStartValue(TweenerCore<Vector4, Vector4, VectorOptions> t, Vector4 value) { return value; }
        public override Vector4 Add(Vector4 a, Vector4 b) { return a + b; }
        public override void SetChangeValue(TweenerCore<Vector4, Vector4, VectorOptions> t) { t.changeValue = t.endValue - t.startValue; }
        public override float GetSpeedBasedDuration(TweenerCore<Vector4, Vector4, VectorOptions> t, float unitsXSecond)
        {
            return unitsXSecond <= 0f ? 0f : t.changeValue.magnitude / unitsXSecond;
        }
        /// <summary>
        /// This stub ignores axisConstraint and snapping, so all four components are always driven
        /// and never rounded. DOTween honours both options for Vector4 tweens.
        /// </summary>
        public override void EvaluateAndApply(TweenerCore<Vector4, Vector4, VectorOptions> t, float eased, int incrementalLoops)
        {
            t.setter(t.startValue + t.changeValue * (eased + incrementalLoops));
        }
    }

    public class ColorPlugin : ABSTweenPlugin<Color, Color, ColorOptions>
    {
        public override Color ConvertToStartValue(TweenerCore<Color, Color, ColorOptions> t, Color value) { return value; }
        public override Color Add(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
        public override void SetChangeValue(TweenerCore<Color, Color, ColorOptions> t)
        {
            t.changeValue = new Color(t.endValue.r - t.startValue.r, t.endValue.g - t.startValue.g, t.endValue.b - t.startValue.b, t.endValue.a - t.startValue.a);
        }
        public override float GetSpeedBasedDuration(TweenerCore<Color, Color, ColorOptions> t, float unitsXSecond)
        {
            Color c = t.changeValue;
            float len = (float)Math.Sqrt(c.r * c.r + c.g * c.g + c.b * c.b + c.a * c.a);
            return unitsXSecond <= 0f ? 0f : len / unitsXSecond;
        }
        public override void EvaluateAndApply(TweenerCore<Color, Color, ColorOptions> t, float eased, int incrementalLoops)
        {
            float k = eased + incrementalLoops;
            Color s = t.startValue;
            Color c = t.changeValue;
            if (t.plugOptions.alphaOnly)
            {
                // A fade drives only the alpha; the colour keeps what the target has now.
                Color cur = t.getter();
                cur.a = s.a + c.a * k;
                t.setter(cur);
                return;
            }
            t.setter(new Color(s.r + c.r * k, s.g + c.g * k, s.b + c.b * k, s.a + c.a * k));
        }
    }

    /// <summary>Rotation tweens: the value is a Quaternion, the interpolation is done on euler angles.</summary>
    public class QuaternionPlugin : ABSTweenPlugin<Quaternion, Vector3, QuaternionOptions>
    {
        public override Vector3 ConvertToStartValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, Quaternion value) { return value.eulerAngles; }
        public override Vector3 Add(Vector3 a, Vector3 b) { return a + b; }
        public override void SetRelativeEndValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t)
        {
            t.endValue = t.startValue + t.endValue;
        }
        public override void SetChangeValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t)
        {
            Vector3 c = t.endValue - t.startValue;
            if (t.plugOptions.rotateMode == RotateMode.Fast && !t.isRelative)
            {
                // Takes the shortest way round on each axis.
                c = new Vector3(Shortest(c.x), Shortest(c.y), Shortest(c.z));
            }
            t.changeValue = c;
        }
        private static float Shortest(float delta)
        {
            delta %= 360f;
            if (delta > 180f) delta -= 360f;
            else if (delta < -180f) delta += 360f;
            return delta;
        }
        public override float GetSpeedBasedDuration(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, float unitsXSecond)
        {
            return unitsXSecond <= 0f ? 0f : t.changeValue.magnitude / unitsXSecond;
        }
        /// <summary>
        /// In this stub, WorldAxisAdd and LocalAxisAdd get the same plain euler interpolation as
        /// FastBeyond360. DOTween instead adds those rotations about the world or the local axes.
        /// </summary>
        public override void EvaluateAndApply(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, float eased, int incrementalLoops)
        {
            Vector3 e = t.startValue + t.changeValue * (eased + incrementalLoops);
            t.setter(Quaternion.Euler(e));
        }
    }

    /// <summary>Text typed in: the end text is revealed character by character.</summary>
    public class StringPlugin : ABSTweenPlugin<string, string, StringOptions>
    {
        public override string ConvertToStartValue(TweenerCore<string, string, StringOptions> t, string value) { return value ?? string.Empty; }
        public override string Add(string a, string b) { return (a ?? string.Empty) + (b ?? string.Empty); }
        public override void SetChangeValue(TweenerCore<string, string, StringOptions> t) { t.changeValue = t.endValue; }
        public override float GetSpeedBasedDuration(TweenerCore<string, string, StringOptions> t, float unitsXSecond)
        {
            int len = t.changeValue == null ? 0 : t.changeValue.Length;
            return unitsXSecond <= 0f ? 0f : len / unitsXSecond;
        }
        /// <summary>
        /// This stub never reads scrambleMode or scrambledChars, so text that is not yet revealed
        /// is never scrambled. DOTween fills it with random characters from the chosen set.
        /// </summary>
        public override void EvaluateAndApply(TweenerCore<string, string, StringOptions> t, float eased, int incrementalLoops)
        {
            string start = t.startValue ?? string.Empty;
            string end = t.endValue ?? string.Empty;
            float k = Math.Max(0f, Math.Min(1f, eased));
            // Characters of the end text replace those of the start text from the left.
            int shown = (int)Math.Round(end.Length * k);
            if (t.plugOptions.richTextEnabled)
            {
                t.setter(RichPrefix(end, shown));
                return;
            }
            string value = end.Substring(0, shown);
            if (k < 1f && start.Length > shown)
            {
                value += start.Substring(shown);
            }
            t.setter(value);
        }

        // The first visible characters of a rich text, tags kept whole.
        private static string RichPrefix(string text, int visible)
        {
            StringBuilder sb = new StringBuilder();
            int count = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '<')
                {
                    int close = text.IndexOf('>', i);
                    if (close > i)
                    {
                        sb.Append(text, i, close - i + 1);
                        i = close;
                        continue;
                    }
                }
                if (count >= visible)
                {
                    continue;
                }
                sb.Append(c);
                count++;
            }
            return sb.ToString();
        }
    }

    /// <summary>Shakes: the value runs through a list of points (offsets already applied), each for its share of time.</summary>
    public class Vector3ArrayPlugin : ABSTweenPlugin<Vector3, Vector3[], Vector3ArrayOptions>
    {
        public override Vector3[] ConvertToStartValue(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t, Vector3 value)
        {
            int n = t.endValue == null ? 0 : t.endValue.Length;
            Vector3[] start = new Vector3[n];
            for (int i = 0; i < n; i++)
            {
                start[i] = i == 0 ? value : t.endValue[i - 1];
            }
            return start;
        }
        public override Vector3[] Add(Vector3[] a, Vector3[] b)
        {
            Vector3[] r = new Vector3[b.Length];
            for (int i = 0; i < b.Length; i++)
            {
                r[i] = (a != null && a.Length > 0 ? a[0] : Vector3.zero) + b[i];
            }
            return r;
        }
        public override void SetRelativeEndValue(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t)
        {
            Vector3 origin = t.startValue.Length > 0 ? t.startValue[0] : Vector3.zero;
            for (int i = 0; i < t.endValue.Length; i++)
            {
                t.endValue[i] = origin + t.endValue[i];
            }
            t.startValue = ConvertToStartValue(t, origin);
        }
        public override void SetChangeValue(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t)
        {
            int n = t.endValue.Length;
            t.changeValue = new Vector3[n];
            for (int i = 0; i < n; i++)
            {
                t.changeValue[i] = t.endValue[i] - t.startValue[i];
            }
        }
        public override float GetSpeedBasedDuration(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t, float unitsXSecond)
        {
            float len = 0f;
            for (int i = 0; i < t.changeValue.Length; i++)
            {
                len += t.changeValue[i].magnitude;
            }
            return unitsXSecond <= 0f ? 0f : len / unitsXSecond;
        }
        /// <summary>
        /// This stub never reads the snapping option, so shake positions are never rounded to whole
        /// numbers. DOTween rounds them when snapping is on.
        /// </summary>
        public override void EvaluateAndApply(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t, float eased, int incrementalLoops)
        {
            int n = t.endValue.Length;
            if (n == 0)
            {
                return;
            }
            float[] durations = t.plugOptions.durations;
            float total = 0f;
            for (int i = 0; i < n; i++)
            {
                total += durations != null && i < durations.Length ? durations[i] : 1f;
            }
            float at = Math.Max(0f, Math.Min(1f, eased)) * total;
            float acc = 0f;
            for (int i = 0; i < n; i++)
            {
                float d = durations != null && i < durations.Length ? durations[i] : 1f;
                if (at <= acc + d || i == n - 1)
                {
                    float k = d <= 0f ? 1f : Math.Min(1f, (at - acc) / d);
                    Vector3 v = t.startValue[i] + t.changeValue[i] * k;
                    AxisConstraint ax = t.plugOptions.axisConstraint;
                    if (ax != AxisConstraint.None)
                    {
                        Vector3 cur = t.getter();
                        if (ax == AxisConstraint.X) cur.x = v.x;
                        else if (ax == AxisConstraint.Y) cur.y = v.y;
                        else if (ax == AxisConstraint.Z) cur.z = v.z;
                        v = cur;
                    }
                    t.setter(v);
                    return;
                }
                acc += d;
            }
        }
    }
}
