// Stand-in for DOTween (Demigiant tweening library): the DOTween entry class (defaults, To, Sequence, control of
// tweens by target or id).
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTween
    {
        public static readonly string Version = "1.2.000-standin";
        public static Ease defaultEaseType = Ease.OutQuad;
        public static float defaultEaseOvershootOrAmplitude = 1.70158f;
        public static float defaultEasePeriod;
        public static bool defaultAutoKill = true;
        public static LoopType defaultLoopType = LoopType.Restart;
        public static float timeScale = 1f;

        internal static T Register<T>(T t) where T : Tween
        {
            TweenManager.Add(t);
            return t;
        }

        internal static TweenerCore<T1, T2, TPlugOptions> ApplyTo<T1, T2, TPlugOptions>(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, ABSTweenPlugin<T1, T2, TPlugOptions> plugin) where TPlugOptions : struct
        {
            return Register(new TweenerCore<T1, T2, TPlugOptions>(getter, setter, endValue, duration, plugin));
        }

        public static Sequence Sequence()
        {
            return Register(new Sequence());
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return ApplyTo(getter, setter, endValue, duration, new FloatPlugin());
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return ApplyTo(getter, setter, endValue, duration, new IntPlugin());
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return ApplyTo(getter, setter, endValue, duration, new Vector2Plugin());
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return ApplyTo(getter, setter, endValue, duration, new Vector3Plugin());
        }

        public static TweenerCore<Vector4, Vector4, VectorOptions> To(DOGetter<Vector4> getter, DOSetter<Vector4> setter, Vector4 endValue, float duration)
        {
            return ApplyTo(getter, setter, endValue, duration, new Vector4Plugin());
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return ApplyTo(getter, setter, endValue, duration, new ColorPlugin());
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration)
        {
            return ApplyTo(getter, setter, endValue, duration, new QuaternionPlugin());
        }

        public static TweenerCore<string, string, StringOptions> To(DOGetter<string> getter, DOSetter<string> setter, string endValue, float duration)
        {
            return ApplyTo(getter, setter, endValue, duration, new StringPlugin());
        }

        private static bool Matches(Tween t, object targetOrId)
        {
            if (targetOrId == null)
            {
                return false;
            }
            return Equals(t.target, targetOrId) || Equals(t.id, targetOrId)
                || (t.stringId != null && Equals(t.stringId, targetOrId))
                || (targetOrId is int && t.intId == (int)targetOrId);
        }

        /// <summary>
        /// A null targetOrId matches every live tween here, so Play, Pause, Restart, Rewind,
        /// Complete and TogglePause called with null act on all tweens, whereas DOTween returns 0
        /// for these calls when targetOrId is null.
        /// </summary>
        private static int ForEach(object targetOrId, System.Func<Tween, bool> action)
        {
            int n = 0;
            foreach (Tween t in TweenManager.Alive())
            {
                if ((targetOrId == null || Matches(t, targetOrId)) && action(t))
                {
                    n++;
                }
            }
            return n;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null)
            {
                return 0;
            }
            return ForEach(targetOrId, t => { t.DoKill(complete); return true; });
        }

        public static int KillAll(bool complete = false)
        {
            return ForEach(null, t => { t.DoKill(complete); return true; });
        }

        public static int Play(object targetOrId)
        {
            return ForEach(targetOrId, t => { bool was = t.isPlaying; t.DoPlay(); return !was && t.isPlaying; });
        }

        public static int Pause(object targetOrId)
        {
            return ForEach(targetOrId, t => { bool was = t.isPlaying; t.DoPause(); return was; });
        }

        public static int Restart(object targetOrId, bool includeDelay = true, float changeDelayTo = -1f)
        {
            return ForEach(targetOrId, t => { t.DoRestart(includeDelay, changeDelayTo); return true; });
        }

        public static int Rewind(object targetOrId, bool includeDelay = true)
        {
            return ForEach(targetOrId, t => { t.DoRewind(includeDelay); return true; });
        }

        /// <summary>
        /// withCallbacks is ignored in this stub, and every matched tween is completed the same
        /// way; in DOTween it applies to Sequences only and decides whether their internal
        /// callbacks fire on completion.
        /// </summary>
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            return ForEach(targetOrId, t => { t.DoComplete(); return true; });
        }

        public static int PlayForward(object targetOrId)
        {
            return ForEach(targetOrId, t => { t.isBackwards = false; t.DoPlay(); return true; });
        }

        public static int PlayBackwards(object targetOrId)
        {
            return ForEach(targetOrId, t => { t.isBackwards = true; t.isComplete = false; t.DoPlay(); return true; });
        }

        public static int TogglePause(object targetOrId)
        {
            return ForEach(targetOrId, t => { if (t.isPlaying) t.DoPause(); else t.DoPlay(); return true; });
        }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            return ForEach(targetOrId, t => !alsoCheckIfIsPlaying || t.isPlaying) > 0;
        }

        public static int TotalPlayingTweens()
        {
            return ForEach(null, t => t.isPlaying);
        }

        public static List<Tween> TweensByTarget(object target, bool playingOnly = false)
        {
            List<Tween> list = new List<Tween>();
            ForEach(target, t => { if (!playingOnly || t.isPlaying) list.Add(t); return true; });
            return list.Count > 0 ? list : null;
        }
    }
}
