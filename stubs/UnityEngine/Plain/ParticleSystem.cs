// Stand-in for UnityEngine (Unity engine): ParticleSystem and ParticleSystemRenderer. No particles are simulated: play
// state and module settings are kept, and a system counts as playing from Play until duration + start lifetime has passed
// (looping systems until stopped).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1,
        Custom = 2
    }

    public enum ParticleSystemScalingMode
    {
        Hierarchy = 0,
        Local = 1,
        Shape = 2
    }

    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }

    public enum ParticleSystemGradientMode
    {
        Color = 0,
        Gradient = 1,
        TwoColors = 2,
        TwoGradients = 3,
        RandomColor = 4
    }

    public enum ParticleSystemRenderMode
    {
        Billboard = 0,
        Stretch = 1,
        HorizontalBillboard = 2,
        VerticalBillboard = 3,
        Mesh = 4,
        None = 5
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
        public Mesh mesh { get; set; }
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
        public float cameraVelocityScale { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
        public float minParticleSize { get; set; }
        public float sortingFudge { get; set; }
        public Vector3 pivot { get; set; }
        public Material trailMaterial { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curve { get; set; }
            public AnimationCurve curveMin { get; set; }
            public AnimationCurve curveMax { get; set; }

            public MinMaxCurve(float constant) : this()
            {
                mode = ParticleSystemCurveMode.Constant;
                this.constant = constant;
                constantMax = constant;
                curveMultiplier = 1f;
            }

            public MinMaxCurve(float min, float max) : this()
            {
                mode = ParticleSystemCurveMode.TwoConstants;
                constantMin = min;
                constantMax = max;
                curveMultiplier = 1f;
            }

            public MinMaxCurve(float multiplier, AnimationCurve curve) : this()
            {
                mode = ParticleSystemCurveMode.Curve;
                curveMultiplier = multiplier;
                this.curve = curve;
            }

            public float Evaluate(float time)
            {
                switch (mode)
                {
                    case ParticleSystemCurveMode.Curve: return curve != null ? curve.Evaluate(time) * curveMultiplier : 0f;
                    case ParticleSystemCurveMode.TwoConstants: return Mathf.Lerp(constantMin, constantMax, 0.5f);
                    case ParticleSystemCurveMode.TwoCurves: return (curveMin != null && curveMax != null) ? Mathf.Lerp(curveMin.Evaluate(time), curveMax.Evaluate(time), 0.5f) * curveMultiplier : 0f;
                    default: return constant;
                }
            }

            // The largest value the curve gives (used for how long particles live).
            public float Max
            {
                get
                {
                    switch (mode)
                    {
                        case ParticleSystemCurveMode.TwoConstants: return Math.Max(constantMin, constantMax);
                        case ParticleSystemCurveMode.Curve: return MaxOf(curve) * curveMultiplier;
                        case ParticleSystemCurveMode.TwoCurves: return Math.Max(MaxOf(curveMin), MaxOf(curveMax)) * curveMultiplier;
                        default: return constant;
                    }
                }
            }

            private static float MaxOf(AnimationCurve c)
            {
                if (c == null || c.length == 0) return 0f;
                float m = float.MinValue;
                foreach (Keyframe k in c.keys) m = Math.Max(m, k.value);
                return m;
            }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color color { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradient { get; set; }
            public Gradient gradientMin { get; set; }
            public Gradient gradientMax { get; set; }

            public MinMaxGradient(Color color) : this()
            {
                mode = ParticleSystemGradientMode.Color;
                this.color = color;
                colorMax = color;
            }

            public MinMaxGradient(Color min, Color max) : this()
            {
                mode = ParticleSystemGradientMode.TwoColors;
                colorMin = min;
                colorMax = max;
            }

            public MinMaxGradient(Gradient gradient) : this()
            {
                mode = ParticleSystemGradientMode.Gradient;
                this.gradient = gradient;
            }

            public Color Evaluate(float time)
            {
                switch (mode)
                {
                    case ParticleSystemGradientMode.Gradient: return gradient != null ? gradient.Evaluate(time) : Color.white;
                    case ParticleSystemGradientMode.TwoColors: return Color.Lerp(colorMin, colorMax, 0.5f);
                    default: return color;
                }
            }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }

        public struct Burst
        {
            public float time { get; set; }
            public MinMaxCurve count { get; set; }
            public int cycleCount { get; set; }
            public float repeatInterval { get; set; }

            public Burst(float time, short count) : this()
            {
                this.time = time;
                this.count = count;
                cycleCount = 1;
            }
        }

        private sealed class Settings
        {
            public float duration = 5f;
            public bool loop = true;
            public bool prewarm;
            public MinMaxCurve startDelay = 0f;
            public MinMaxCurve startLifetime = 5f;
            public MinMaxCurve startSpeed = 5f;
            public MinMaxCurve startSize = 1f;
            public MinMaxCurve startRotation = 0f;
            public MinMaxGradient startColor = Color.white;
            public MinMaxCurve gravityModifier = 0f;
            public float simulationSpeed = 1f;
            public bool playOnAwake = true;
            public int maxParticles = 1000;
            public ParticleSystemScalingMode scalingMode = ParticleSystemScalingMode.Local;
            public ParticleSystemSimulationSpace simulationSpace = ParticleSystemSimulationSpace.Local;
            public bool useUnscaledTime;
            public bool emissionEnabled = true;
            public MinMaxCurve rateOverTime = 10f;
            public MinMaxCurve rateOverDistance = 0f;
            public List<Burst> bursts = new List<Burst>();
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            public MainModule(ParticleSystem system) { m_System = system; }

            private Settings m_S { get { return m_System.m_Settings; } }

            public float duration { get { return m_S.duration; } set { m_S.duration = value; } }
            public bool loop { get { return m_S.loop; } set { m_S.loop = value; } }
            public bool prewarm { get { return m_S.prewarm; } set { m_S.prewarm = value; } }
            public MinMaxCurve startDelay { get { return m_S.startDelay; } set { m_S.startDelay = value; } }
            public MinMaxCurve startLifetime { get { return m_S.startLifetime; } set { m_S.startLifetime = value; } }
            public MinMaxCurve startSpeed { get { return m_S.startSpeed; } set { m_S.startSpeed = value; } }
            public MinMaxCurve startSize { get { return m_S.startSize; } set { m_S.startSize = value; } }
            public MinMaxCurve startRotation { get { return m_S.startRotation; } set { m_S.startRotation = value; } }
            public MinMaxGradient startColor { get { return m_S.startColor; } set { m_S.startColor = value; } }
            public MinMaxCurve gravityModifier { get { return m_S.gravityModifier; } set { m_S.gravityModifier = value; } }
            public float simulationSpeed { get { return m_S.simulationSpeed; } set { m_S.simulationSpeed = value; } }
            public bool playOnAwake { get { return m_S.playOnAwake; } set { m_S.playOnAwake = value; } }
            public int maxParticles { get { return m_S.maxParticles; } set { m_S.maxParticles = value; } }
            public ParticleSystemScalingMode scalingMode { get { return m_S.scalingMode; } set { m_S.scalingMode = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return m_S.simulationSpace; } set { m_S.simulationSpace = value; } }
            public bool useUnscaledTime { get { return m_S.useUnscaledTime; } set { m_S.useUnscaledTime = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            public EmissionModule(ParticleSystem system) { m_System = system; }

            private Settings m_S { get { return m_System.m_Settings; } }

            public bool enabled { get { return m_S.emissionEnabled; } set { m_S.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return m_S.rateOverTime; } set { m_S.rateOverTime = value; } }
            public MinMaxCurve rateOverDistance { get { return m_S.rateOverDistance; } set { m_S.rateOverDistance = value; } }
            public int burstCount { get { return m_S.bursts.Count; } }

            public void SetBursts(Burst[] bursts)
            {
                m_S.bursts.Clear();
                if (bursts != null) m_S.bursts.AddRange(bursts);
            }

            public int GetBursts(Burst[] bursts)
            {
                int n = Math.Min(bursts.Length, m_S.bursts.Count);
                m_S.bursts.CopyTo(0, bursts, 0, n);
                return n;
            }
        }

        private readonly Settings m_Settings = new Settings();
        private bool m_Playing;
        private bool m_Paused;
        private bool m_Emitting;
        private float m_StartTime;
        private float m_PausedAt;
        private float m_StopTime;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public bool useAutoRandomSeed { get; set; } = true;
        public uint randomSeed { get; set; }

        private float Now { get { return m_Paused ? m_PausedAt : (m_Settings.useUnscaledTime ? Time.unscaledTime : Time.time); } }
        private float Lifetime { get { return Math.Max(0f, m_Settings.startLifetime.Max) + Math.Max(0f, m_Settings.startDelay.Max); } }

        public float time
        {
            get
            {
                if (!m_Playing) return 0f;
                float e = (Now - m_StartTime) * m_Settings.simulationSpeed;
                return m_Settings.loop && m_Settings.duration > 0f ? e % m_Settings.duration : Math.Min(e, m_Settings.duration);
            }
            set { m_StartTime = Now - value / Math.Max(0.0001f, m_Settings.simulationSpeed); }
        }

        public bool isEmitting
        {
            get
            {
                if (!m_Playing || !m_Emitting) return false;
                if (m_Settings.loop) return true;
                return (Now - m_StartTime) * m_Settings.simulationSpeed < m_Settings.duration;
            }
        }

        // Alive while emitting, and after stopping/finishing until the last particles have lived out.
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused) return false;
                float now = Now;
                if (m_Emitting)
                {
                    if (m_Settings.loop) return true;
                    return (now - m_StartTime) * m_Settings.simulationSpeed < m_Settings.duration + Lifetime;
                }
                return (now - m_StopTime) * m_Settings.simulationSpeed < Lifetime;
            }
        }

        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !isPlaying && !m_Paused; } }
        public bool IsAlive() { return IsAlive(true); }
        /// <summary>
        /// withChildren is ignored here, so only this system's own state counts; in Unity, passing
        /// true also counts child systems that are still alive.
        /// </summary>
        public bool IsAlive(bool withChildren) { return isPlaying || m_Paused; }

        /// <summary>
        /// Always 0 in this stub, as no particles exist; Unity returns the number of live
        /// particles.
        /// </summary>
        public int particleCount { get { return 0; } }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren || gameObject == null)
            {
                yield return this;
                yield break;
            }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) yield return p;
        }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) p.PlaySelf();
        }

        private void PlaySelf()
        {
            if (m_Paused)
            {
                m_StartTime += Time.time - m_PausedAt;
                m_Paused = false;
                return;
            }
            if (isEmitting) return;
            m_Playing = true;
            m_Emitting = true;
            m_StartTime = m_Settings.useUnscaledTime ? Time.unscaledTime : Time.time;
        }

        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                if (!p.m_Playing) continue;
                p.m_Paused = false;
                p.m_Emitting = false;
                p.m_StopTime = p.m_Settings.useUnscaledTime ? Time.unscaledTime : Time.time;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.m_Playing = false;
            }
        }

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                if (!p.m_Playing || p.m_Paused) continue;
                p.m_PausedAt = Time.time;
                p.m_Paused = true;
            }
        }

        // Removes the live particles; a playing system keeps emitting.
        public void Clear() { Clear(true); }

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                if (!p.m_Emitting) p.m_Playing = false;
            }
        }

        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p.m_Playing = true;
                p.m_Emitting = true;
                p.m_Paused = true;
                p.m_PausedAt = Time.time;
                p.m_StartTime = restart ? Time.time - t : p.m_StartTime - t;
            }
        }

        /// <summary>
        /// Does nothing in this stub; Unity emits count particles at once.
        /// </summary>
        public void Emit(int count)
        {
        }
    }
}
