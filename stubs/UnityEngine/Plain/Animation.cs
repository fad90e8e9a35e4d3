// Stand-in for UnityEngine (Unity engine): legacy Animation (AnimationState, AnimationClip, AnimationEvent) and Animator
// (RuntimeAnimatorController, AnimatorStateInfo). Nothing is animated: play state, clock and parameters are kept, and a
// state's time runs with Time.time from Play.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public enum QueueMode
    {
        CompleteOthers = 0,
        PlayNow = 2
    }

    public enum AnimationBlendMode
    {
        Blend = 0,
        Additive = 1
    }

    public enum AnimationCullingType
    {
        AlwaysAnimate = 0,
        BasedOnRenderers = 1
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }

    public enum AnimatorUpdateMode
    {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2
    }

    public sealed class AnimationEvent
    {
        public AnimationEvent()
        {
            functionName = "";
            stringParameter = "";
            messageOptions = SendMessageOptions.RequireReceiver;
        }

        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public float time { get; set; }
        public SendMessageOptions messageOptions { get; set; }
        public bool isFiredByLegacy { get { return animationState != null; } }
        public bool isFiredByAnimator { get { return false; } }
        public AnimationState animationState { get; set; }
        public AnimatorStateInfo animatorStateInfo { get { return new AnimatorStateInfo(); } }
    }

    public sealed class AnimationClip : Object
    {
        private readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public AnimationClip()
        {
        }

        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        public bool empty { get { return length <= 0f; } }
        public bool isLooping { get { return wrapMode == WrapMode.Loop; } }
        public Bounds localBounds { get; set; }

        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set
            {
                m_Events.Clear();
                if (value != null) m_Events.AddRange(value);
            }
        }

        public void AddEvent(AnimationEvent evt)
        {
            if (evt != null) m_Events.Add(evt);
        }

        public void SampleAnimation(GameObject go, float time)
        {
        }

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            if (curve != null && curve.length > 0) length = Math.Max(length, curve[curve.length - 1].time);
        }

        public void ClearCurves()
        {
        }
    }

    public sealed class AnimationState
    {
        private float m_StartTime;
        private float m_PausedTime;
        private bool m_Enabled;
        private float m_Speed = 1f;

        public AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public int layer { get; set; }
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                if (value) m_StartTime = Time.time - m_PausedTime / SafeSpeed;
                else m_PausedTime = time;
                m_Enabled = value;
            }
        }

        private float SafeSpeed { get { return Math.Abs(m_Speed) > 1E-06f ? m_Speed : 1E-06f; } }

        public float speed
        {
            get { return m_Speed; }
            set
            {
                float t = time;
                m_Speed = value;
                time = t;
            }
        }

        // Time since Play (scaled by speed); paused states keep their time.
        public float time
        {
            get { return m_Enabled ? (Time.time - m_StartTime) * m_Speed : m_PausedTime; }
            set
            {
                m_PausedTime = value;
                m_StartTime = Time.time - value / SafeSpeed;
            }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        public float normalizedSpeed
        {
            get { return length > 0f ? speed / length : 0f; }
            set { speed = value * length; }
        }

        // As Unity's TrackedReference: a state used as a bool tells whether it exists.
        public static implicit operator bool(AnimationState exists)
        {
            return (object)exists != null;
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> m_States = new List<AnimationState>();
        private AnimationClip m_Clip;

        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public Bounds localBounds { get; set; }

        public AnimationClip clip
        {
            get { return m_Clip; }
            set
            {
                m_Clip = value;
                if (value != null && GetState(value.name) == null) AddClip(value, value.name);
            }
        }

        public AnimationState this[string name] { get { return GetState(name); } }

        private AnimationState GetState(string name)
        {
            foreach (AnimationState s in m_States)
            {
                if (s.name == name) return s;
            }
            return null;
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_States)
                {
                    if (IsRunning(s)) return true;
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = GetState(name);
            return s != null && IsRunning(s);
        }

        public bool Play() { return Play(PlayMode.StopSameLayer); }

        public bool Play(PlayMode mode)
        {
            if (m_Clip == null) return false;
            return Play(m_Clip.name, mode);
        }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = GetState(animation);
            if (state == null) return false;
            foreach (AnimationState s in m_States)
            {
                if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) StopState(s);
            }
            if (state.wrapMode == WrapMode.Default) state.wrapMode = wrapMode;
            StartState(state);
            return true;
        }

        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
        public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }

        // Queued clips start at once here (nothing runs the queue).
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            return Play(animation, mode) ? GetState(animation) : null;
        }

        public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength) { return PlayQueued(animation); }

        public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
        public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }

        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState s = GetState(animation);
            if (s == null) return;
            if (!s.enabled) StartState(s);
            s.weight = targetWeight;
        }

        public void Stop()
        {
            foreach (AnimationState s in m_States) StopState(s);
        }

        public void Stop(string name)
        {
            AnimationState s = GetState(name);
            if (s != null) StopState(s);
        }

        public void Rewind()
        {
            foreach (AnimationState s in m_States) s.time = 0f;
        }

        public void Rewind(string name)
        {
            AnimationState s = GetState(name);
            if (s != null) s.time = 0f;
        }

        public void Sample()
        {
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            RemoveClip(newName);
            m_States.Add(new AnimationState(clip, newName));
            if (m_Clip == null) m_Clip = clip;
        }

        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }

        public void RemoveClip(AnimationClip clip) { m_States.RemoveAll(s => s.clip == clip); }
        public void RemoveClip(string clipName) { m_States.RemoveAll(s => s.name == clipName); }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = GetState(name);
            return s != null ? s.clip : null;
        }

        public int GetClipCount() { return m_States.Count; }

        public void SyncLayer(int layer)
        {
        }

        public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }

        private static bool IsRunning(AnimationState s)
        {
            if (!s.enabled) return false;
            WrapMode mode = s.wrapMode;
            if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
            return s.time < s.length;
        }

        private static void StartState(AnimationState s)
        {
            s.enabled = true;
            s.time = 0f;
            s.weight = 1f;
        }

        private static void StopState(AnimationState s)
        {
            s.enabled = false;
            s.time = 0f;
            s.weight = 0f;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController()
        {
        }

        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        private int m_Name;
        private int m_Path;
        private int m_Tag;
        private float m_Length;
        private float m_Speed;
        private float m_NormalizedTime;
        private bool m_Loop;

        public AnimatorStateInfo(int shortNameHash, int fullPathHash, float length, float speed, float normalizedTime, bool loop)
        {
            m_Name = shortNameHash;
            m_Path = fullPathHash;
            m_Tag = 0;
            m_Length = length;
            m_Speed = speed;
            m_NormalizedTime = normalizedTime;
            m_Loop = loop;
        }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == m_Name || hash == m_Path;
        }

        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }

        public int fullPathHash { get { return m_Path; } }
        public int nameHash { get { return m_Path; } }
        public int shortNameHash { get { return m_Name; } }
        public int tagHash { get { return m_Tag; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public float speedMultiplier { get { return 1f; } }
        public bool loop { get { return m_Loop; } }
    }

    public class Animator : Behaviour
    {
        private class LayerState
        {
            public int hash = StringToHash("");
            public float startTime;
            public float startNormalized;
            public float weight;
        }

        // No state machine data: a state played here is taken to last this long.
        private const float DefaultStateLength = 1f;

        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        private readonly HashSet<int> m_Triggers = new HashSet<int>();
        private readonly Dictionary<int, LayerState> m_Layers = new Dictionary<int, LayerState>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool logWarnings { get; set; } = true;
        public bool fireEvents { get; set; } = true;
        public bool isInitialized { get { return runtimeAnimatorController != null; } }
        public bool hasBoundPlayables { get { return false; } }
        public int layerCount { get { return Math.Max(1, m_Layers.Count); } }
        public Vector3 deltaPosition { get { return Vector3.zero; } }
        public Quaternion deltaRotation { get { return Quaternion.identity; } }

        public static int StringToHash(string name)
        {
            // CRC32 of the name, as Unity hashes state and parameter names.
            if (name == null) return 0;
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return unchecked((int)(crc ^ 0xFFFFFFFFu));
        }

        public void SetFloat(string name, float value) { m_Floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_Floats[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }

        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }

        public float GetFloat(int id)
        {
            float v;
            return m_Floats.TryGetValue(id, out v) ? v : 0f;
        }

        public void SetInteger(string name, int value) { m_Ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_Ints[id] = value; }

        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }

        public int GetInteger(int id)
        {
            int v;
            return m_Ints.TryGetValue(id, out v) ? v : 0;
        }

        public void SetBool(string name, bool value) { m_Bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_Bools[id] = value; }

        public bool GetBool(string name) { return GetBool(StringToHash(name)); }

        public bool GetBool(int id)
        {
            bool v;
            return m_Bools.TryGetValue(id, out v) && v;
        }

        // Triggers stay set until reset (no state machine consumes them).
        public void SetTrigger(string name) { m_Triggers.Add(StringToHash(name)); }
        public void SetTrigger(int id) { m_Triggers.Add(id); }
        public void ResetTrigger(string name) { m_Triggers.Remove(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Triggers.Remove(id); }
        public bool IsTriggerSet(string name) { return m_Triggers.Contains(StringToHash(name)); }

        private LayerState Layer(int layer)
        {
            if (layer < 0) layer = 0;
            LayerState s;
            if (!m_Layers.TryGetValue(layer, out s))
            {
                s = new LayerState();
                s.weight = layer == 0 ? 1f : 0f;
                s.startTime = Time.time;
                m_Layers[layer] = s;
            }
            return s;
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName ?? ""), layer, normalizedTime); }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            LayerState s = Layer(layer);
            bool restart = s.hash != stateNameHash || !float.IsNegativeInfinity(normalizedTime);
            s.hash = stateNameHash;
            if (restart)
            {
                s.startTime = Time.time;
                s.startNormalized = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            }
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName, -1, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { Play(stateName, layer, normalizedTimeOffset); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) { Play(stateName, -1, float.NegativeInfinity); }

        public void PlayInFixedTime(string stateName, int layer, float fixedTime) { Play(stateName, layer, fixedTime / DefaultStateLength); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            LayerState s = Layer(layerIndex);
            float normalized = s.startNormalized + (Time.time - s.startTime) * speed / DefaultStateLength;
            return new AnimatorStateInfo(s.hash, s.hash, DefaultStateLength, speed, normalized, false);
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

        public bool IsInTransition(int layerIndex) { return false; }

        public float GetLayerWeight(int layerIndex) { return Layer(layerIndex).weight; }
        public void SetLayerWeight(int layerIndex, float weight) { Layer(layerIndex).weight = weight; }
        public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex; }

        public int GetLayerIndex(string layerName)
        {
            if (layerName == "Base Layer") return 0;
            if (layerName != null && layerName.StartsWith("Layer ") && int.TryParse(layerName.Substring(6), out int i)) return i;
            return -1;
        }

        public void Rebind()
        {
            m_Layers.Clear();
        }

        public void Update(float deltaTime)
        {
        }

        public void StopPlayback()
        {
        }

        public void StartPlayback()
        {
        }
    }
}
