// Stand-in for UnityEngine (Unity engine): Gradient with colour and alpha keys, evaluated like Unity's blend mode.
using System;

namespace UnityEngine
{
    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        private GradientColorKey[] m_ColorKeys = new GradientColorKey[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        private GradientAlphaKey[] m_AlphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientMode mode { get; set; }

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])m_ColorKeys.Clone(); }
            set
            {
                m_ColorKeys = (GradientColorKey[])(value ?? new GradientColorKey[0]).Clone();
                Array.Sort(m_ColorKeys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
            set
            {
                m_AlphaKeys = (GradientAlphaKey[])(value ?? new GradientAlphaKey[0]).Clone();
                Array.Sort(m_AlphaKeys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        /// <summary>
        /// This stub accepts any number of keys, whereas Unity limits a gradient to eight colour
        /// keys and eight alpha keys.
        /// </summary>
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            Color c = EvaluateColor(time);
            c.a = EvaluateAlpha(time);
            return c;
        }

        private Color EvaluateColor(float time)
        {
            if (m_ColorKeys.Length == 0) return Color.white;
            if (time <= m_ColorKeys[0].time) return m_ColorKeys[0].color;
            for (int i = 1; i < m_ColorKeys.Length; i++)
            {
                GradientColorKey k1 = m_ColorKeys[i];
                if (time <= k1.time)
                {
                    GradientColorKey k0 = m_ColorKeys[i - 1];
                    if (mode == GradientMode.Fixed) return k1.color;
                    float span = k1.time - k0.time;
                    float t = span > 0f ? (time - k0.time) / span : 1f;
                    return Color.Lerp(k0.color, k1.color, t);
                }
            }
            return m_ColorKeys[m_ColorKeys.Length - 1].color;
        }

        private float EvaluateAlpha(float time)
        {
            if (m_AlphaKeys.Length == 0) return 1f;
            if (time <= m_AlphaKeys[0].time) return m_AlphaKeys[0].alpha;
            for (int i = 1; i < m_AlphaKeys.Length; i++)
            {
                GradientAlphaKey k1 = m_AlphaKeys[i];
                if (time <= k1.time)
                {
                    GradientAlphaKey k0 = m_AlphaKeys[i - 1];
                    if (mode == GradientMode.Fixed) return k1.alpha;
                    float span = k1.time - k0.time;
                    float t = span > 0f ? (time - k0.time) / span : 1f;
                    return Mathf.Lerp(k0.alpha, k1.alpha, t);
                }
            }
            return m_AlphaKeys[m_AlphaKeys.Length - 1].alpha;
        }
    }
}
