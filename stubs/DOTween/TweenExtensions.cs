// Stand-in for DOTween (Demigiant tweening library): settings (SetEase, SetLoops, OnComplete, Append, ...) and
// control (Kill, Play, Restart, ...) extension methods on tweens.
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        private static bool Editable(Tween t)
        {
            return t != null && t.active && !t.creationLocked;
        }

        public static T SetAutoKill<T>(this T t) where T : Tween
        {
            return SetAutoKill(t, true);
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (Editable(t)) t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetId<T>(this T t, object objectId) where T : Tween
        {
            if (t != null && t.active) t.id = objectId;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null && t.active) t.target = target;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (Editable(t))
            {
                t.loops = loops < -1 ? -1 : (loops == 0 ? 1 : loops);
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (Editable(t))
            {
                t.loops = loops < -1 ? -1 : (loops == 0 ? 1 : loops);
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active)
            {
                t.easeType = ease;
                t.customEase = null;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            if (t != null && t.active)
            {
                t.easeType = ease;
                t.easeOvershootOrAmplitude = overshoot;
                t.customEase = null;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (t != null && t.active)
            {
                t.easeType = ease;
                t.easeOvershootOrAmplitude = amplitude;
                t.easePeriod = period;
                t.customEase = null;
            }
            return t;
        }

        public static T SetEase<T>(this T t, EaseFunction customEase) where T : Tween
        {
            if (t != null && t.active && customEase != null)
            {
                t.easeType = Ease.INTERNAL_Custom;
                t.customEase = customEase;
            }
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            return SetRelative(t, true);
        }

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            if (Editable(t) && !t.isFrom) t.isRelative = isRelative;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (Editable(t))
            {
                t.delay = delay;
                t.delayComplete = delay <= 0f;
            }
            return t;
        }

        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            return SetSpeedBased(t, true);
        }

        public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween
        {
            if (Editable(t) && !t.startupDone) t.isSpeedBased = isSpeedBased;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.active) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            if (t != null && t.active)
            {
                t.updateType = updateType;
                t.isIndependentUpdate = isIndependentUpdate;
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onStart = action;
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onPlay = action;
            return t;
        }

        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onPause = action;
            return t;
        }

        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onRewind = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onUpdate = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onStepComplete = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onKill = action;
            return t;
        }

        /// <summary>Runs the tween from the given end value back to the current one (applied at once).</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            return From(t, false);
        }

        public static T From<T>(this T t, bool isRelative) where T : Tweener
        {
            if (Editable(t) && !t.startupDone)
            {
                IFromTweener f = t as IFromTweener;
                if (f != null)
                {
                    f.ApplyFrom(isRelative);
                }
                t.isRelative = false;
            }
            return t;
        }

        // Sequences.
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.active) s.DoInsert(s.duration, t);
            return s;
        }

        public static Sequence Prepend(this Sequence s, Tween t)
        {
            if (s != null && s.active && t != null && t.active && !t.isSequenced && !s.creationLocked)
            {
                float length = t.delay + t.duration * (t.loops < 0 ? 1 : t.loops);
                s.DoPrependInterval(length);
                s.DoInsert(0f, t);
            }
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && s.active) s.DoInsert(s.lastTweenInsertTime, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null && s.active) s.DoInsert(atPosition, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null && s.active) s.DoAppendInterval(interval);
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            if (s != null && s.active) s.DoPrependInterval(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.active && callback != null) s.DoInsertCallback(s.duration, callback);
            return s;
        }

        public static Sequence PrependCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.active && callback != null) s.DoInsertCallback(0f, callback);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            if (s != null && s.active && callback != null) s.DoInsertCallback(atPosition, callback);
            return s;
        }

        // Options.
        public static Tweener SetOptions(this TweenerCore<Color, Color, ColorOptions> t, bool alphaOnly)
        {
            if (Editable(t)) t.plugOptions.alphaOnly = alphaOnly;
            return t;
        }

        public static Tweener SetOptions(this TweenerCore<Vector3, Vector3, VectorOptions> t, bool snapping)
        {
            if (Editable(t)) t.plugOptions.snapping = snapping;
            return t;
        }

        public static Tweener SetOptions(this TweenerCore<Vector2, Vector2, VectorOptions> t, bool snapping)
        {
            if (Editable(t)) t.plugOptions.snapping = snapping;
            return t;
        }

        public static Tweener SetOptions(this TweenerCore<float, float, FloatOptions> t, bool snapping)
        {
            if (Editable(t)) t.plugOptions.snapping = snapping;
            return t;
        }

        /// <summary>Turns the path's target to look ahead along the path.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> SetLookAt(this TweenerCore<Vector3, Path, PathOptions> t, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
        {
            if (t == null || !t.active)
            {
                return t;
            }
            t.plugOptions.orientType = OrientType.ToPath;
            t.plugOptions.lookAhead = lookAhead < 0.0001f ? 0.0001f : lookAhead;
            SetOrientation(t, forwardDirection, up);
            return t;
        }

        /// <summary>Turns the path's target to look at a fixed position.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> SetLookAt(this TweenerCore<Vector3, Path, PathOptions> t, Vector3 lookAtPosition, Vector3? forwardDirection = null, Vector3? up = null)
        {
            if (t == null || !t.active)
            {
                return t;
            }
            t.plugOptions.orientType = OrientType.LookAtPosition;
            t.plugOptions.lookAtPosition = lookAtPosition;
            SetOrientation(t, forwardDirection, up);
            return t;
        }

        /// <summary>Turns the path's target to look at a transform.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> SetLookAt(this TweenerCore<Vector3, Path, PathOptions> t, Transform lookAtTransform, Vector3? forwardDirection = null, Vector3? up = null)
        {
            if (t == null || !t.active)
            {
                return t;
            }
            t.plugOptions.orientType = OrientType.LookAtTransform;
            t.plugOptions.lookAtTransform = lookAtTransform;
            SetOrientation(t, forwardDirection, up);
            return t;
        }

        private static void SetOrientation(TweenerCore<Vector3, Path, PathOptions> t, Vector3? forwardDirection, Vector3? up)
        {
            t.plugOptions.up = up ?? Vector3.up;
            if (forwardDirection != null && forwardDirection.Value != Vector3.forward && forwardDirection.Value != Vector3.zero)
            {
                t.plugOptions.hasCustomForwardDirection = true;
                t.plugOptions.forward = Quaternion.LookRotation(forwardDirection.Value, t.plugOptions.up);
            }
            else
            {
                t.plugOptions.hasCustomForwardDirection = false;
            }
        }
    }

    /// <summary>Tweeners that can be turned into From tweens.</summary>
    internal interface IFromTweener
    {
        void ApplyFrom(bool relative);
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.isSequenced)
            {
                return;
            }
            t.DoKill(complete);
        }

        public static void Complete(this Tween t)
        {
            Complete(t, false);
        }

        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t == null || !t.active || t.isSequenced)
            {
                return;
            }
            // The withCallbacks argument is ignored in this stub, unlike DOTween, where true makes
            // a sequence also fire its internal callbacks while completing.
            t.DoComplete();
        }

        public static T Play<T>(this T t) where T : Tween
        {
            // This stub calls DoPlay on any non-null tween without checking active or isSequenced,
            // whereas DOTween only logs a warning and leaves an inactive or nested tween alone.
            if (t != null) t.DoPlay();
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            // Like Play here, this calls DoPause on any non-null tween, with none of the active or
            // nested checks DOTween makes before pausing.
            if (t != null) t.DoPause();
            return t;
        }

        public static void TogglePause(this Tween t)
        {
            if (t == null || !t.active) return;
            if (t.isPlaying) t.DoPause();
            else t.DoPlay();
        }

        public static void PlayForward(this Tween t)
        {
            if (t == null || !t.active || t.isSequenced) return;
            t.isBackwards = false;
            t.DoPlay();
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t == null || !t.active || t.isSequenced) return;
            t.isBackwards = true;
            t.DoPlay();
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t == null || t.isSequenced) return;
            t.DoRestart(includeDelay, changeDelayTo);
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || t.isSequenced) return;
            t.DoRewind(includeDelay);
        }

        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null || !t.active || t.isSequenced) return;
            t.delayComplete = true;
            t.Goto(to, false);
            if (andPlay) t.DoPlay();
            else t.DoPause();
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.active && t.isComplete;
        }

        public static bool IsBackwards(this Tween t)
        {
            return t != null && t.isBackwards;
        }

        public static bool IsInitialized(this Tween t)
        {
            return t != null && t.active && t.startupDone;
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0f;
            if (!includeLoops) return t.duration;
            return t.loops < 0 ? float.PositiveInfinity : t.duration * t.loops;
        }

        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0f;
            if (t.duration <= 0f) return 0f;
            if (includeLoops) return t.fullPosition;
            int loop;
            float pos;
            t.Split(t.fullPosition, out loop, out pos);
            return pos;
        }

        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            float d = Duration(t, includeLoops);
            if (d <= 0f || float.IsInfinity(d)) return t != null && t.isComplete ? 1f : 0f;
            return Elapsed(t, includeLoops) / d;
        }

        public static int CompletedLoops(this Tween t)
        {
            return t == null || !t.active ? 0 : t.CompletedLoops;
        }

        public static int Loops(this Tween t)
        {
            return t == null || !t.active ? 0 : t.loops;
        }

        public static float Delay(this Tween t)
        {
            return t == null || !t.active ? 0f : t.delay;
        }
    }
}
