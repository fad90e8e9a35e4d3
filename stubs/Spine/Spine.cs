// Stand-in for the Spine runtime (Esoteric Software, namespace Spine): skeleton data (animations with their
// durations, bones in setup pose), Skeleton, Bone, AnimationState and TrackEntry. Nothing is drawn; an animation set
// on a track runs its duration on AnimationState.Update and raises Complete (each cycle when looping), and End when
// it is replaced or cleared.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        private readonly string name;
        private float duration;

        public Animation(string name, float duration)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            this.name = name;
            this.duration = duration;
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>Length in seconds.</summary>
        public float Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class BoneData
    {
        public string name;
        public BoneData parent;
        public float x;
        public float y;
        public float rotation;
        public float scaleX = 1f;
        public float scaleY = 1f;

        public BoneData(string name, BoneData parent)
        {
            this.name = name;
            this.parent = parent;
        }

        public string Name
        {
            get { return name; }
        }
    }

    public class SkeletonData
    {
        public string name;
        public List<BoneData> bones = new List<BoneData>();
        public List<Animation> animations = new List<Animation>();

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public List<BoneData> Bones
        {
            get { return bones; }
        }

        public List<Animation> Animations
        {
            get { return animations; }
        }

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null)
            {
                throw new ArgumentNullException("animationName");
            }
            foreach (Animation a in animations)
            {
                if (a.Name == animationName)
                {
                    return a;
                }
            }
            return null;
        }

        public BoneData FindBone(string boneName)
        {
            // Nothing rejects a null name here, so a null name matches a bone whose name is null
            // or gives null; the Spine runtime throws ArgumentNullException.
            foreach (BoneData b in bones)
            {
                if (b.name == boneName)
                {
                    return b;
                }
            }
            return null;
        }
    }

    public class Bone
    {
        public BoneData data;
        public Skeleton skeleton;
        public Bone parent;
        public float x;
        public float y;
        public float rotation;
        public float scaleX;
        public float scaleY;
        // World transform (2x2 matrix a b / c d and translation), as the runtime computes it.
        public float a = 1f;
        public float b;
        public float c;
        public float d = 1f;
        public float worldX;
        public float worldY;

        public Bone(BoneData data, Skeleton skeleton, Bone parent)
        {
            // A null skeleton is accepted, giving a root bone scale 1 at the origin, and null data
            // fails in SetToSetupPose with a NullReferenceException; the Spine runtime throws
            // ArgumentNullException for either.
            this.data = data;
            this.skeleton = skeleton;
            this.parent = parent;
            SetToSetupPose();
        }

        public BoneData Data { get { return data; } }
        public Bone Parent { get { return parent; } }
        public float X { get { return x; } set { x = value; } }
        public float Y { get { return y; } set { y = value; } }
        public float Rotation { get { return rotation; } set { rotation = value; } }
        public float ScaleX { get { return scaleX; } set { scaleX = value; } }
        public float ScaleY { get { return scaleY; } set { scaleY = value; } }
        public float WorldX { get { return worldX; } }
        public float WorldY { get { return worldY; } }

        public void SetToSetupPose()
        {
            x = data.x;
            y = data.y;
            rotation = data.rotation;
            scaleX = data.scaleX;
            scaleY = data.scaleY;
        }

        public void UpdateWorldTransform()
        {
            double rad = rotation * Math.PI / 180.0;
            float cos = (float)Math.Cos(rad);
            float sin = (float)Math.Sin(rad);
            float la = cos * scaleX;
            float lb = -sin * scaleY;
            float lc = sin * scaleX;
            float ld = cos * scaleY;
            if (parent == null)
            {
                float sx = skeleton != null ? skeleton.scaleX : 1f;
                float sy = skeleton != null ? skeleton.scaleY : 1f;
                a = la * sx;
                b = lb * sx;
                c = lc * sy;
                d = ld * sy;
                worldX = x * sx + (skeleton != null ? skeleton.x : 0f);
                worldY = y * sy + (skeleton != null ? skeleton.y : 0f);
                return;
            }
            a = parent.a * la + parent.b * lc;
            b = parent.a * lb + parent.b * ld;
            c = parent.c * la + parent.d * lc;
            d = parent.c * lb + parent.d * ld;
            worldX = parent.a * x + parent.b * y + parent.worldX;
            worldY = parent.c * x + parent.d * y + parent.worldY;
        }
    }

    public class Skeleton
    {
        public SkeletonData data;
        public List<Bone> bones = new List<Bone>();
        public float x;
        public float y;
        public float scaleX = 1f;
        public float scaleY = 1f;
        public float time;

        public Skeleton(SkeletonData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            this.data = data;
            Dictionary<BoneData, Bone> made = new Dictionary<BoneData, Bone>();
            foreach (BoneData bd in data.bones)
            {
                Bone parent = null;
                if (bd.parent != null)
                {
                    made.TryGetValue(bd.parent, out parent);
                }
                Bone bone = new Bone(bd, this, parent);
                made[bd] = bone;
                bones.Add(bone);
            }
            UpdateWorldTransform();
        }

        public SkeletonData Data { get { return data; } }
        public List<Bone> Bones { get { return bones; } }
        public Bone RootBone { get { return bones.Count > 0 ? bones[0] : null; } }
        public float X { get { return x; } set { x = value; } }
        public float Y { get { return y; } set { y = value; } }
        public float ScaleX { get { return scaleX; } set { scaleX = value; } }
        public float ScaleY { get { return scaleY; } set { scaleY = value; } }

        public Bone FindBone(string boneName)
        {
            if (boneName == null)
            {
                throw new ArgumentNullException("boneName");
            }
            foreach (Bone bone in bones)
            {
                if (bone.data.name == boneName)
                {
                    return bone;
                }
            }
            return null;
        }

        /// <summary>Bones are kept parents first, so one pass updates every bone after its parent.</summary>
        public void UpdateWorldTransform()
        {
            foreach (Bone bone in bones)
            {
                bone.UpdateWorldTransform();
            }
        }

        public void SetToSetupPose()
        {
            // Only bones are reset, as there are no slots here; the Spine runtime resets slots as
            // well.
            SetBonesToSetupPose();
        }

        public void SetBonesToSetupPose()
        {
            foreach (Bone bone in bones)
            {
                bone.SetToSetupPose();
            }
        }

        public void Update(float delta)
        {
            time += delta;
        }
    }

    public class AnimationStateData
    {
        public SkeletonData skeletonData;
        public float defaultMix;

        public AnimationStateData(SkeletonData skeletonData)
        {
            if (skeletonData == null)
            {
                throw new ArgumentNullException("skeletonData");
            }
            this.skeletonData = skeletonData;
        }

        public SkeletonData SkeletonData
        {
            get { return skeletonData; }
        }

        public float DefaultMix
        {
            get { return defaultMix; }
            set { defaultMix = value; }
        }
    }

    public class TrackEntry
    {
        internal AnimationState state;
        internal int trackIndex;
        internal Animation animation;
        internal bool loop;
        internal float delay;
        internal float trackTime;
        internal float timeScale = 1f;
        internal int completedCycles;
        internal TrackEntry next;
        internal bool ended;

        public event AnimationState.TrackEntryDelegate Start;
        public event AnimationState.TrackEntryDelegate Interrupt;
        public event AnimationState.TrackEntryDelegate End;
        public event AnimationState.TrackEntryDelegate Dispose;
        public event AnimationState.TrackEntryDelegate Complete;

        public int TrackIndex { get { return trackIndex; } }
        public Animation Animation { get { return animation; } }
        public bool Loop { get { return loop; } set { loop = value; } }
        public float Delay { get { return delay; } set { delay = value; } }
        public float TrackTime { get { return trackTime; } set { trackTime = value; } }
        public float TimeScale { get { return timeScale; } set { timeScale = value; } }
        public TrackEntry Next { get { return next; } }
        /// <summary>
        /// Fixed at 0 with no setter, and AnimationEnd is always the duration; the Spine runtime
        /// lets both be set.
        /// </summary>
        public float AnimationStart { get { return 0f; } }
        public float AnimationEnd { get { return animation.Duration; } }

        public float AnimationTime
        {
            get
            {
                float duration = animation.Duration;
                if (loop && duration > 0f)
                {
                    return trackTime % duration;
                }
                return Math.Min(trackTime, duration);
            }
        }

        /// <summary>True once a non-looping animation has played its whole length.</summary>
        public bool IsComplete
        {
            get { return trackTime >= animation.Duration; }
        }

        internal void OnStart() { if (Start != null) Start(this); }
        internal void OnInterrupt() { if (Interrupt != null) Interrupt(this); }
        internal void OnEnd() { if (End != null) End(this); }
        internal void OnDispose() { if (Dispose != null) Dispose(this); }
        internal void OnComplete() { if (Complete != null) Complete(this); }

        public override string ToString()
        {
            return animation == null ? "<none>" : animation.Name;
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        /// <summary>Used when a name is set that the skeleton data does not know.</summary>
        public const float DefaultDuration = 1f;

        private readonly AnimationStateData data;
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();
        private float timeScale = 1f;

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate Interrupt;
        public event TrackEntryDelegate End;
        public event TrackEntryDelegate Dispose;
        public event TrackEntryDelegate Complete;

        public AnimationState(AnimationStateData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            this.data = data;
        }

        public AnimationStateData Data { get { return data; } }

        public float TimeScale
        {
            get { return timeScale; }
            set { timeScale = value; }
        }

        public List<TrackEntry> Tracks { get { return tracks; } }

        private Animation Resolve(string animationName)
        {
            if (animationName == null)
            {
                throw new ArgumentNullException("animationName");
            }
            Animation animation = data.skeletonData.FindAnimation(animationName);
            // An unknown name gets a new animation of DefaultDuration seconds, so it still starts,
            // completes and ends; the Spine runtime throws ArgumentException instead.
            return animation ?? new Animation(animationName, DefaultDuration);
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetAnimation(trackIndex, Resolve(animationName), loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null)
            {
                throw new ArgumentNullException("animation");
            }
            TrackEntry entry = NewEntry(trackIndex, animation, loop);
            // The old entry ends at once with no mixing, since DefaultMix is never read, and
            // entries queued behind it get no Dispose; the Spine runtime mixes it out and disposes
            // its queue.
            SetCurrent(trackIndex, entry, true);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            return AddAnimation(trackIndex, Resolve(animationName), loop, delay);
        }

        public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
        {
            if (animation == null)
            {
                throw new ArgumentNullException("animation");
            }
            TrackEntry last = GetCurrent(trackIndex);
            TrackEntry entry = NewEntry(trackIndex, animation, loop);
            if (last == null)
            {
                entry.delay = Math.Max(0f, delay);
                SetCurrent(trackIndex, entry, true);
                return entry;
            }
            while (last.next != null)
            {
                last = last.next;
            }
            last.next = entry;
            // Example: last lasts 2 s and delay is -0.5, so the wait is 1.5 s, counted down by
            // Update only while this entry is the current entry's next, whatever the current track
            // time; the Spine runtime sets the delay on the previous entry's track time, up to its
            // current cycle's end when looping, less the mix duration.
            if (delay <= 0f)
            {
                // Starts when the previous one ends (a loop: after its current cycle).
                float duration = last.animation.Duration;
                delay = Math.Max(0f, duration + delay);
            }
            entry.delay = delay;
            return entry;
        }

        private TrackEntry NewEntry(int trackIndex, Animation animation, bool loop)
        {
            return new TrackEntry { state = this, trackIndex = trackIndex, animation = animation, loop = loop };
        }

        private void SetCurrent(int index, TrackEntry entry, bool interrupt)
        {
            while (tracks.Count <= index)
            {
                tracks.Add(null);
            }
            TrackEntry from = tracks[index];
            tracks[index] = entry;
            if (from != null)
            {
                if (interrupt)
                {
                    from.OnInterrupt();
                    if (Interrupt != null) Interrupt(from);
                }
                EndEntry(from);
            }
            entry.OnStart();
            if (Start != null) Start(entry);
        }

        private void EndEntry(TrackEntry entry)
        {
            if (entry.ended)
            {
                return;
            }
            entry.ended = true;
            entry.OnEnd();
            if (End != null) End(entry);
            entry.OnDispose();
            if (Dispose != null) Dispose(entry);
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                ClearTrack(i);
            }
            tracks.Clear();
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null)
            {
                return;
            }
            tracks[trackIndex] = null;
            EndEntry(current);
            for (TrackEntry queued = current.next; queued != null; queued = queued.next)
            {
                queued.OnDispose();
                if (Dispose != null) Dispose(queued);
            }
        }

        /// <summary>Moves every track on by delta seconds, raising Complete at the end of each cycle
        /// and switching to queued entries when their delay has passed.</summary>
        public void Update(float delta)
        {
            delta *= timeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null)
                {
                    continue;
                }
                float step = delta * current.timeScale;
                if (current.delay > 0f)
                {
                    current.delay -= step;
                    if (current.delay > 0f)
                    {
                        continue;
                    }
                    step = -current.delay;
                    current.delay = 0f;
                }
                current.trackTime += step;

                TrackEntry next = current.next;
                if (next != null)
                {
                    next.delay -= step;
                    if (next.delay <= 0f)
                    {
                        float over = -next.delay;
                        next.delay = 0f;
                        RaiseCompletes(current);
                        if (i >= tracks.Count || tracks[i] != current)
                        {
                            continue;
                        }
                        current.next = null;
                        // Passing false skips Interrupt, so the outgoing entry raises only End and
                        // Dispose; the Spine runtime raises Interrupt here too.
                        SetCurrent(i, next, false);
                        next.trackTime = over;
                        continue;
                    }
                }
                RaiseCompletes(current);
            }
        }

        private void RaiseCompletes(TrackEntry entry)
        {
            float duration = entry.animation.Duration;
            int cycles;
            if (duration <= 0f)
            {
                cycles = entry.loop ? entry.completedCycles + 1 : 1;
            }
            else
            {
                cycles = (int)Math.Floor(entry.trackTime / duration);
                if (!entry.loop)
                {
                    cycles = Math.Min(cycles, 1);
                }
            }
            while (entry.completedCycles < cycles && !entry.ended)
            {
                entry.completedCycles++;
                entry.OnComplete();
                if (Complete != null) Complete(entry);
            }
        }

        /// <summary>Poses the skeleton (a stand-in holds the setup pose).</summary>
        public bool Apply(Skeleton skeleton)
        {
            // Applies nothing and only reports whether a skeleton was given; the Spine runtime
            // poses the skeleton from its tracks, returns whether any track applied and throws
            // ArgumentNullException on null.
            return skeleton != null;
        }
    }
}
