// Stand-in for spine-unity (Esoteric Software, namespace Spine.Unity): SkeletonDataAsset (reads animation names and
// durations and the bones' setup pose from its skeleton JSON when it has one), SkeletonRenderer, SkeletonAnimation
// and SkeletonGraphic. Nothing is drawn. In Awake SkeletonAnimation sets its AnimationName (with loop) and
// SkeletonGraphic its startingAnimation (with startingLoop) on track 0; the state moves on in their Update.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class AtlasAsset : ScriptableObject
    {
        public TextAsset atlasFile;
        public Material[] materials;

        /// <summary>
        /// Empty in this stub; in spine-unity, Clear drops the atlas it has loaded so that the
        /// atlas is read again.
        /// </summary>
        public virtual void Clear()
        {
        }
    }

    public class SkeletonDataAsset : ScriptableObject
    {
        public AtlasAsset[] atlasAssets = new AtlasAsset[0];
        public float scale = 0.01f;
        public TextAsset skeletonJSON;
        public float defaultMix;
        private SkeletonData skeletonData;
        private AnimationStateData stateData;

        public void Clear()
        {
            skeletonData = null;
            stateData = null;
        }

        /// <summary>The skeleton data; built from skeletonJSON when that holds Spine JSON, else empty.</summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null)
            {
                // The quiet flag is ignored here. A missing or unreadable skeletonJSON gives an
                // empty SkeletonData, whereas spine-unity returns null and logs an error unless
                // quiet.
                skeletonData = ReadSkeletonData(skeletonJSON != null ? skeletonJSON.text : null, scale, name);
                stateData = null;
            }
            return skeletonData;
        }

        public AnimationStateData GetAnimationStateData()
        {
            if (stateData == null)
            {
                stateData = new AnimationStateData(GetSkeletonData(false));
                stateData.DefaultMix = defaultMix;
            }
            return stateData;
        }

        private static SkeletonData ReadSkeletonData(string json, float scale, string name)
        {
            SkeletonData data = new SkeletonData();
            data.name = name;
            if (string.IsNullOrEmpty(json))
            {
                return data;
            }
            JObject root;
            try
            {
                root = JObject.Parse(json);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return data;
            }
            JArray bones = root["bones"] as JArray;
            if (bones != null)
            {
                foreach (JToken b in bones)
                {
                    string boneName = (string)b["name"];
                    if (boneName == null)
                    {
                        continue;
                    }
                    string parentName = (string)b["parent"];
                    // A parent that is not found makes this a root bone here, whereas
                    // spine-unity's JSON reader throws for an unknown parent bone.
                    BoneData bd = new BoneData(boneName, parentName != null ? data.FindBone(parentName) : null);
                    bd.x = ((float?)b["x"] ?? 0f) * scale;
                    bd.y = ((float?)b["y"] ?? 0f) * scale;
                    bd.rotation = (float?)b["rotation"] ?? 0f;
                    bd.scaleX = (float?)b["scaleX"] ?? 1f;
                    bd.scaleY = (float?)b["scaleY"] ?? 1f;
                    data.bones.Add(bd);
                }
            }
            JObject animations = root["animations"] as JObject;
            if (animations != null)
            {
                foreach (JProperty p in animations.Properties())
                {
                    // Only each animation's name and last key time are read here, whereas
                    // spine-unity also builds its timelines. Slots, skins and atlas attachments
                    // are not read at all.
                    data.animations.Add(new Animation(p.Name, MaxTime(p.Value)));
                }
            }
            return data;
        }

        // An animation lasts until its last key: the largest "time" anywhere in it.
        private static float MaxTime(JToken token)
        {
            float max = 0f;
            JObject obj = token as JObject;
            if (obj != null)
            {
                foreach (JProperty p in obj.Properties())
                {
                    if (p.Name == "time" && (p.Value.Type == JTokenType.Float || p.Value.Type == JTokenType.Integer))
                    {
                        max = Math.Max(max, (float)p.Value);
                    }
                    else
                    {
                        max = Math.Max(max, MaxTime(p.Value));
                    }
                }
                return max;
            }
            JArray arr = token as JArray;
            if (arr != null)
            {
                foreach (JToken item in arr)
                {
                    max = Math.Max(max, MaxTime(item));
                }
            }
            return max;
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public delegate void SkeletonRendererDelegate(SkeletonRenderer skeletonRenderer);

        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public bool valid;
        [NonSerialized]
        public Skeleton skeleton;

        public event SkeletonRendererDelegate OnRebuild;

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public virtual void Awake()
        {
            Initialize(false);
        }

        public virtual void ClearState()
        {
            skeleton = null;
            valid = false;
        }

        /// <summary>Builds the skeleton from skeletonDataAsset (again when overwrite).</summary>
        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite)
            {
                return;
            }
            ClearState();
            if (skeletonDataAsset == null)
            {
                return;
            }
            SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
            if (data == null)
            {
                return;
            }
            valid = true;
            // initialSkinName is not applied here, whereas spine-unity sets that skin on the new
            // skeleton when it names one other than the default.
            skeleton = new Skeleton(data);
            if (OnRebuild != null)
            {
                OnRebuild(this);
            }
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        /// <summary>The animation state; set up by Initialize.</summary>
        public Spine.AnimationState state;
        public bool loop;
        public float timeScale = 1f;
        [SerializeField]
        private string _animationName;

        public Spine.AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        /// <summary>The animation playing on track 0; setting it starts that animation (null clears the track).</summary>
        public string AnimationName
        {
            get
            {
                if (!valid)
                {
                    return _animationName;
                }
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                if (_animationName == value && valid && state != null && state.GetCurrent(0) != null)
                {
                    return;
                }
                _animationName = value;
                if (!valid || state == null)
                {
                    return;
                }
                if (string.IsNullOrEmpty(value))
                {
                    state.ClearTrack(0);
                }
                else
                {
                    state.SetAnimation(0, value, loop);
                }
            }
        }

        public override void ClearState()
        {
            base.ClearState();
            state = null;
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite)
            {
                return;
            }
            base.Initialize(overwrite);
            if (!valid)
            {
                return;
            }
            state = new Spine.AnimationState(skeletonDataAsset.GetAnimationStateData());
            if (!string.IsNullOrEmpty(_animationName))
            {
                state.SetAnimation(0, _animationName, loop);
            }
        }

        public virtual void Update()
        {
            Update(Time.deltaTime);
        }

        public void Update(float deltaTime)
        {
            if (!valid || state == null)
            {
                return;
            }
            deltaTime *= timeScale;
            skeleton.Update(deltaTime);
            state.Update(deltaTime);
            // Unlike spine-unity, no UpdateLocal or UpdateWorld callbacks run here, and
            // UpdateWorldTransform is not called after Apply.
            state.Apply(skeleton);
        }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;
        public bool freeze;
        protected Skeleton skeleton;
        protected Spine.AnimationState state;

        public SkeletonDataAsset SkeletonDataAsset
        {
            get { return skeletonDataAsset; }
        }

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public Spine.AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        public bool IsValid
        {
            get { return skeleton != null; }
        }

        // As spine-unity: the skeleton is built (and startingAnimation set on track 0) when the object first wakes.
        protected override void Awake()
        {
            base.Awake();
            if (!IsValid)
            {
                Initialize(false);
            }
        }

        public void Clear()
        {
            skeleton = null;
            state = null;
        }

        public void Initialize(bool overwrite)
        {
            if (skeleton != null && !overwrite)
            {
                return;
            }
            Clear();
            if (skeletonDataAsset == null)
            {
                return;
            }
            SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
            if (data == null)
            {
                return;
            }
            skeleton = new Skeleton(data);
            state = new Spine.AnimationState(skeletonDataAsset.GetAnimationStateData());
            if (!string.IsNullOrEmpty(startingAnimation))
            {
                state.SetAnimation(0, startingAnimation, startingLoop);
            }
        }

        public virtual void Update()
        {
            if (freeze)
            {
                return;
            }
            Update(Time.deltaTime);
        }

        public void Update(float deltaTime)
        {
            if (skeleton == null || state == null)
            {
                return;
            }
            deltaTime *= timeScale;
            skeleton.Update(deltaTime);
            state.Update(deltaTime);
            // As in SkeletonAnimation here, world transforms are not updated after Apply and no
            // mesh is rebuilt, both of which spine-unity does.
            state.Apply(skeleton);
        }
    }
}
