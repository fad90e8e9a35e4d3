// Stand-in for UnityEngine (Unity engine): legacy Animation (AnimationState, AnimationClip, AnimationEvent) and Animator
// (RuntimeAnimatorController, AnimatorStateInfo). Nothing is drawn. An Animation's clips (named, with a length, from a
// view file's "clips" or AddClip) play over frames as Unity's do: the player loop moves each playing state on after
// Update, fires the clip's events it passes and stops a clip that does not loop at its end; playAutomatically plays
// the default clip when the object becomes active. A clip played shows and hides the objects it names (the other way
// round when played backwards). The Animator keeps its parameters and a state clock, and fires the
// events of a played state's clip (its controller's clip of the state's name, as a view file's "clips" give them).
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
        /// <summary>
        /// Always false, and animatorStateInfo below is an empty struct, where Unity reports true
        /// and the firing state for events an Animator sends.
        /// </summary>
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
        /// <summary>
        /// Goes by length alone, where Unity calls a clip empty when it has no curves and no
        /// events.
        /// </summary>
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

        // The objects the clip switches on and off (its m_IsActive curves), by path from the animated object, as a
        // view file's "shows" and "hides" give them.
        internal string[] m_Shows = new string[0];
        internal string[] m_Hides = new string[0];

        // Played forwards the clip shows its shown objects and hides its hidden ones; backwards the other way round.
        internal void SetSides(Transform root, bool forwards)
        {
            foreach (string path in m_Shows) root.Find(path)?.gameObject.SetActive(forwards);
            foreach (string path in m_Hides) root.Find(path)?.gameObject.SetActive(!forwards);
        }

        /// <summary>
        /// Does nothing, where Unity poses the object as the clip stands at that time.
        /// </summary>
        public void SampleAnimation(GameObject go, float time)
        {
        }

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            // The curve itself is dropped and only its last key's time can lengthen the clip,
            // where Unity stores the curve; e.g. keys at 0 and 2.5 on a clip of length 1 make it
            // 2.5 long.
            if (curve != null && curve.length > 0) length = Math.Max(length, curve[curve.length - 1].time);
        }

        /// <summary>
        /// Does nothing, so length stays as it was, where Unity removes the clip's curves.
        /// </summary>
        public void ClearCurves()
        {
        }
    }

    public sealed class AnimationState
    {
        internal float m_Time;
        internal int m_StartFrame = -1;
        internal bool m_Fresh;
        private bool m_Enabled;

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
        public float speed { get; set; } = 1f;
        public float length { get { return clip != null ? clip.length : 0f; } }

        // A state switched on runs from the next frame's animation step.
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (value && !m_Enabled)
                {
                    m_StartFrame = Time.frameCount;
                    m_Fresh = true;
                }
                m_Enabled = value;
            }
        }

        // Seconds into the clip; moved on by speed x deltaTime each frame while enabled (a looping clip's time keeps growing).
        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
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
        // Every Animation made; the player loop steps the live ones once a frame (StepAll), after Update.
        private static readonly List<Animation> s_all = new List<Animation>();

        // What Unity keeps of the component (Instantiate copies these): the clips under their names, the default clip.
        [SerializeField] private List<AnimationClip> m_Clips = new List<AnimationClip>();
        [SerializeField] private List<string> m_Names = new List<string>();
        [SerializeField] private AnimationClip m_Clip;
        [SerializeField] private bool m_PlayAutomatically = true;
        [SerializeField] private WrapMode m_WrapMode;

        // This instance's play state (not copied by Instantiate): its states, made from the clips on first use, the
        // clips queued to play next, and whether it was active when last seen.
        private sealed class PlayState
        {
            internal readonly List<AnimationState> states = new List<AnimationState>();
            internal readonly List<string> queue = new List<string>();
            internal bool wasActive;
        }

        private PlayState m_Play;

        public Animation()
        {
            s_all.Add(this);
        }

        public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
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

        private List<AnimationState> States
        {
            get
            {
                if (m_Play == null)
                {
                    m_Play = new PlayState();
                    for (int i = 0; i < m_Clips.Count; i++) m_Play.states.Add(new AnimationState(m_Clips[i], m_Names[i]));
                }
                Sync();
                return m_Play.states;
            }
        }

        // As Unity does on enable and disable: an Animation that becomes active plays its default clip when
        // playAutomatically; one that becomes inactive stops.
        private void Sync()
        {
            bool active = m_gameObject != null && m_gameObject.IsLive && isActiveAndEnabled;
            if (active == m_Play.wasActive) return;
            m_Play.wasActive = active;
            if (!active)
            {
                Stop();
                m_Play.queue.Clear();
            }
            else if (m_PlayAutomatically && m_Clip != null)
            {
                Play(m_Clip.name);
            }
        }

        private AnimationState GetState(string name)
        {
            foreach (AnimationState s in States)
            {
                if (s.name == name) return s;
            }
            return null;
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in States)
                {
                    if (s.enabled) return true;
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = GetState(name);
            return s != null && s.enabled;
        }

        public bool Play() { return Play(PlayMode.StopSameLayer); }

        public bool Play(PlayMode mode)
        {
            if (m_Clip == null) return false;
            return Play(m_Clip.name, mode);
        }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        // Stops the others (same layer or all) and plays the state from its time; one already playing is not rewound.
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = GetState(animation);
            if (state == null) return false;
            foreach (AnimationState s in States)
            {
                if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) StopState(s);
            }
            state.enabled = true;
            state.weight = 1f;
            if (state.clip != null) state.clip.SetSides(m_gameObject.transform, state.speed >= 0f);
            return true;
        }

        /// <summary>
        /// Starts the clip at once at full weight with no fade, whatever fadeLength, where Unity
        /// fades it in over fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
        public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }

        // PlayNow plays at once; CompleteOthers plays once nothing else is playing.
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            AnimationState state = GetState(animation);
            if (state == null) return null;
            if (queue == QueueMode.PlayNow || !isPlaying)
            {
                Play(animation, mode);
            }
            else
            {
                m_Play.queue.Add(animation);
            }
            return state;
        }

        public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength) { return PlayQueued(animation); }

        public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
        public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }

        /// <summary>
        /// Sets the weight at once and leaves other states playing, ignoring fadeLength, where
        /// Unity fades the weight toward targetWeight over fadeLength seconds.
        /// </summary>
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState s = GetState(animation);
            if (s == null) return;
            s.enabled = true;
            s.weight = targetWeight;
        }

        public void Stop()
        {
            foreach (AnimationState s in States) StopState(s);
        }

        public void Stop(string name)
        {
            AnimationState s = GetState(name);
            if (s != null) StopState(s);
        }

        public void Rewind()
        {
            foreach (AnimationState s in States) s.time = 0f;
        }

        public void Rewind(string name)
        {
            AnimationState s = GetState(name);
            if (s != null) s.time = 0f;
        }

        /// <summary>
        /// Does nothing, where Unity applies the current state of every animation to the object.
        /// </summary>
        public void Sample()
        {
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            RemoveClip(newName);
            m_Clips.Add(clip);
            m_Names.Add(newName);
            States.Add(new AnimationState(clip, newName));
            if (m_Clip == null) m_Clip = clip;
        }

        /// <summary>
        /// The frame range and loop frame are ignored and the whole clip is added, where Unity adds
        /// a clip cut to those frames.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }

        public void RemoveClip(AnimationClip clip) { RemoveWhere(i => m_Clips[i] == clip); }
        public void RemoveClip(string clipName) { RemoveWhere(i => m_Names[i] == clipName); }

        private void RemoveWhere(Predicate<int> which)
        {
            List<AnimationState> states = States;
            for (int i = m_Clips.Count - 1; i >= 0; i--)
            {
                if (!which(i)) continue;
                m_Clips.RemoveAt(i);
                m_Names.RemoveAt(i);
                states.RemoveAt(i);
            }
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = GetState(name);
            return s != null ? s.clip : null;
        }

        public int GetClipCount() { return m_Clips.Count; }

        /// <summary>
        /// Does nothing, where Unity matches the playback speed of the layer's states.
        /// </summary>
        public void SyncLayer(int layer)
        {
        }

        public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }

        private static void StopState(AnimationState s)
        {
            s.enabled = false;
            s.time = 0f;
            s.weight = 0f;
        }

        internal override void OnDestroying()
        {
            s_all.Remove(this);
        }

        // One frame of every live Animation: enabled states move on by deltaTime x speed (not in the frame they
        // started), fire the clip's events they pass, and a clip that is not looping stops at its end (time back
        // to 0); then a queued clip starts when nothing plays.
        internal static void StepAll()
        {
            float dt = Time.deltaTime;
            foreach (Animation a in s_all.ToArray())
            {
                if (a.m_gameObject != null && a.m_gameObject.IsLive) a.Step(dt);
            }
        }

        private void Step(float dt)
        {
            foreach (AnimationState s in States.ToArray())
            {
                if (s.enabled && s.m_StartFrame != Time.frameCount && m_Play.wasActive) Advance(s, dt);
            }
            if (m_Play.queue.Count > 0 && m_Play.wasActive && !isPlaying)
            {
                string next = m_Play.queue[0];
                m_Play.queue.RemoveAt(0);
                Play(next);
            }
        }

        private void Advance(AnimationState s, float dt)
        {
            float length = s.length;
            float from = s.time;
            float to = from + dt * s.speed;
            WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : m_WrapMode;
            bool once = mode == WrapMode.Default || mode == WrapMode.Once;
            bool ends = once && (s.speed >= 0f ? to >= length : to <= 0f);
            if (ends || mode == WrapMode.ClampForever) to = Mathf.Clamp(to, 0f, length);
            bool fresh = s.m_Fresh;
            s.m_Fresh = false;
            s.time = to;
            if (s.clip != null) FireEvents(m_gameObject, s.clip, from, to, fresh, !once && mode != WrapMode.ClampForever);
            if (ends && s.enabled && s.time == to) StopState(s);
        }

        // Sends each event whose time lies between from and to (both ways; every cycle when looping) to the object.
        internal static void FireEvents(GameObject go, AnimationClip clip, float from, float to, bool fromStart, bool looping)
        {
            AnimationEvent[] events = clip.events;
            if (events.Length == 0) return;
            float lo = Math.Min(from, to), hi = Math.Max(from, to), length = clip.length;
            foreach (AnimationEvent e in events)
            {
                int first = looping && length > 0f ? (int)Math.Floor(lo / length) : 0;
                int last = looping && length > 0f ? (int)Math.Floor(hi / length) : 0;
                for (int k = first; k <= last; k++)
                {
                    float t = e.time + k * length;
                    bool inside = from <= to ? (t > from || (fromStart && t == from)) && t <= to : t < from && t >= to;
                    // The event's parameters are not passed (null goes as the argument), where
                    // Unity hands the receiver its float, int, string or object parameter or the
                    // AnimationEvent itself.
                    if (inside && Object.IsAlive(go)) go.SendMessage(e.functionName, null, e.messageOptions);
                }
            }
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
            public float eventTime = float.NaN;
        }

        // No state machine data: a state played here is taken to last this long.
        private const float DefaultStateLength = 1f;

        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        private readonly HashSet<int> m_Triggers = new HashSet<int>();
        private readonly Dictionary<int, LayerState> m_Layers = new Dictionary<int, LayerState>();

        // Every Animator made; the player loop steps the live ones once a frame (StepAll), after the Animations.
        private static readonly List<Animator> s_all = new List<Animator>();

        public Animator()
        {
            s_all.Add(this);
        }

        internal override void OnDestroying()
        {
            s_all.Remove(this);
        }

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
        /// <summary>
        /// Counts only the layers used so far by Play, the layer-weight calls or
        /// GetCurrentAnimatorStateInfo (at least 1), where Unity counts the controller's layers.
        /// </summary>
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
        /// <summary>
        /// dampTime and deltaTime are ignored and the value is set at once, where Unity moves it
        /// toward the value smoothed over dampTime.
        /// </summary>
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
                s.eventTime = float.NaN;
            }
        }

        // One frame of every live Animator: each layer's played state fires the events of its controller's clip of
        // the state's name that its time passed (up to the clip's end, or every cycle when the clip loops).
        internal static void StepAll()
        {
            foreach (Animator a in s_all.ToArray())
            {
                if (a.isActiveAndEnabled && a.m_gameObject.IsLive && a.runtimeAnimatorController != null) a.Step();
            }
        }

        private void Step()
        {
            foreach (LayerState s in new List<LayerState>(m_Layers.Values))
            {
                AnimationClip clip = Array.Find(runtimeAnimatorController.animationClips, c => c != null && StringToHash(c.name) == s.hash);
                if (clip == null) continue;
                float to = s.startNormalized * clip.length + (Time.time - s.startTime) * speed;
                if (!clip.isLooping) to = Mathf.Clamp(to, 0f, clip.length);
                bool fresh = float.IsNaN(s.eventTime);
                float from = fresh ? s.startNormalized * clip.length : s.eventTime;
                s.eventTime = to;
                Animation.FireEvents(m_gameObject, clip, from, to, fresh, clip.isLooping);
            }
        }

        /// <summary>
        /// Transition lengths are ignored: the state switches at once, where Unity blends into it
        /// over the given duration.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName, -1, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { Play(stateName, layer, normalizedTimeOffset); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) { Play(stateName, -1, float.NegativeInfinity); }

        /// <summary>
        /// fixedTime is treated as normalized time through the 1-second DefaultStateLength, so in
        /// Step a 2-second clip played at fixedTime 0.5 starts at 0.5 x 2 = 1 second, where Unity
        /// starts it at 0.5 seconds.
        /// </summary>
        public void PlayInFixedTime(string stateName, int layer, float fixedTime) { Play(stateName, layer, fixedTime / DefaultStateLength); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            LayerState s = Layer(layerIndex);
            float normalized = s.startNormalized + (Time.time - s.startTime) * speed / DefaultStateLength;
            // Length is always DefaultStateLength and loop false whatever the clip, and both name
            // hashes hold the state name's hash, where Unity's full path hash includes the layer
            // name; e.g. 0.5 seconds after Play at speed 1 this reports normalizedTime 0.5 even
            // for a 2-second clip, which Unity reports as 0.25.
            return new AnimatorStateInfo(s.hash, s.hash, DefaultStateLength, speed, normalized, false);
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

        public bool IsInTransition(int layerIndex) { return false; }

        public float GetLayerWeight(int layerIndex) { return Layer(layerIndex).weight; }
        public void SetLayerWeight(int layerIndex, float weight) { Layer(layerIndex).weight = weight; }
        /// <summary>
        /// Names are made from the index, where Unity returns the controller's layer names;
        /// GetLayerIndex reads back the same two forms.
        /// </summary>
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

        /// <summary>
        /// Does nothing, where Unity evaluates the Animator by deltaTime; events here only move
        /// with the player loop's StepAll.
        /// </summary>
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
