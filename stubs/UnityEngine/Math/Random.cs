// Stand-in for UnityEngine (Unity engine): Random, seeded xorshift128 generator with Unity's ranges.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Keeps one static xorshift128 state, seeded from clock ticks when the type loads or through
    /// InitState, seed or state, and every draw here advances that same state, from value and both
    /// Range overloads to the circle, sphere, rotation and HSV helpers, so each result depends on
    /// how many values earlier calls consumed.
    /// </summary>
    public sealed class Random
    {
        public struct State
        {
            public uint s0;
            public uint s1;
            public uint s2;
            public uint s3;
        }

        private static State s_State = Seeded((int)DateTime.Now.Ticks);

        private static State Seeded(int seed)
        {
            State s;
            unchecked
            {
                s.s0 = (uint)seed;
                s.s1 = s.s0 * 1812433253u + 1u;
                s.s2 = s.s1 * 1812433253u + 1u;
                s.s3 = s.s2 * 1812433253u + 1u;
            }
            return s;
        }

        private static uint NextUInt()
        {
            unchecked
            {
                uint t = s_State.s0 ^ (s_State.s0 << 11);
                s_State.s0 = s_State.s1;
                s_State.s1 = s_State.s2;
                s_State.s2 = s_State.s3;
                s_State.s3 = s_State.s3 ^ (s_State.s3 >> 19) ^ t ^ (t >> 8);
                return s_State.s3;
            }
        }

        public static void InitState(int seed) { s_State = Seeded(seed); }

        public static int seed
        {
            get { return (int)s_State.s0; }
            set { InitState(value); }
        }

        public static State state
        {
            get { return s_State; }
            set { s_State = value; }
        }

        // 0..1 inclusive
        public static float value { get { return (NextUInt() & 0x7FFFFFu) / 8388607f; } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        // min inclusive, max exclusive (returns min when max <= min + 0)
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (max < min)
            {
                long spanR = (long)min - max;
                return (int)(min - (long)(NextUInt() % (ulong)spanR));
            }
            long span = (long)max - min;
            return (int)(min + (long)(NextUInt() % (ulong)span));
        }

        public static float RandomRange(float min, float max) { return Range(min, max); }

        public static int RandomRange(int min, int max) { return Range(min, max); }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * Mathf.PI * 2f;
                float radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = value * Mathf.PI * 2f;
                float r = Mathf.Sqrt(Mathf.Max(0f, 1f - z * z));
                return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); }
        }

        public static Quaternion rotation
        {
            get
            {
                float u1 = value, u2 = value, u3 = value;
                float a = Mathf.Sqrt(1f - u1);
                float b = Mathf.Sqrt(u1);
                return new Quaternion(a * Mathf.Sin(2f * Mathf.PI * u2), a * Mathf.Cos(2f * Mathf.PI * u2), b * Mathf.Sin(2f * Mathf.PI * u3), b * Mathf.Cos(2f * Mathf.PI * u3));
            }
        }

        public static Quaternion rotationUniform { get { return rotation; } }

        public static Color ColorHSV() { return ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f); }
        public static Color ColorHSV(float hueMin, float hueMax) { return ColorHSV(hueMin, hueMax, 0f, 1f, 0f, 1f, 1f, 1f); }
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax) { return ColorHSV(hueMin, hueMax, saturationMin, saturationMax, 0f, 1f, 1f, 1f); }
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax) { return ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f); }

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, value);
            float s = Mathf.Lerp(saturationMin, saturationMax, value);
            float v = Mathf.Lerp(valueMin, valueMax, value);
            Color result = Color.HSVToRGB(h, s, v, true);
            result.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return result;
        }
    }
}
