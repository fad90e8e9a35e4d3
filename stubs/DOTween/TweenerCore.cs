// Stand-in for DOTween (Demigiant tweening library): TweenerCore<T1,T2,TPlugOptions>, the tweener that moves one
// value through a getter/setter, and the plugins that know how each kind of value (float, vectors, color,
// rotation, text, path, shake) is interpolated.
using System;
using DG.Tweening.Plugins.Core;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener, IFromTweener where TPlugOptions : struct
    {
        public T2 startValue;
        public T2 endValue;
        public T2 changeValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        internal ABSTweenPlugin<T1, T2, TPlugOptions> tweenPlugin;
        // Set by From(): the start value was applied at once and the end value captured then.
        internal bool fromApplied;
        internal float speed;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, ABSTweenPlugin<T1, T2, TPlugOptions> plugin)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.speed = duration;
            this.tweenPlugin = plugin;
            plugin.Reset(this);
        }

        internal override bool Startup()
        {
            if (TargetIsGone())
            {
                return false;
            }
            if (!fromApplied)
            {
                startValue = tweenPlugin.ConvertToStartValue(this, getter());
                if (isRelative)
                {
                    tweenPlugin.SetRelativeEndValue(this);
                }
                tweenPlugin.SetChangeValue(this);
            }
            if (isSpeedBased)
            {
                duration = tweenPlugin.GetSpeedBasedDuration(this, speed);
            }
            return true;
        }

        internal override void ApplyAt(int loopIndex, float positionInLoop, int previousLoopIndex, float previousPositionInLoop)
        {
            float time = positionInLoop;
            if (loopType == LoopType.Yoyo && (loopIndex % 2) == 1)
            {
                time = duration <= 0f ? 1f - positionInLoop : duration - positionInLoop;
            }
            float eased = duration <= 0f ? time : Ease01(time);
            int incremental = loopType == LoopType.Incremental ? loopIndex : 0;
            tweenPlugin.EvaluateAndApply(this, eased, incremental);
        }

        /// <summary>Makes the tween run from the given value to the current one; the value is applied at once.</summary>
        internal void SetFrom(T2 fromValue, bool relative)
        {
            T2 current = tweenPlugin.ConvertToStartValue(this, getter());
            endValue = current;
            startValue = relative ? tweenPlugin.Add(current, fromValue) : fromValue;
            tweenPlugin.SetChangeValue(this);
            fromApplied = true;
            isFrom = true;
            tweenPlugin.EvaluateAndApply(this, 0f, 0);
        }

        void IFromTweener.ApplyFrom(bool relative)
        {
            SetFrom(endValue, relative);
        }

        /// <summary>
        /// This stub only replaces the values and leaves the position where it was, unlike DOTween,
        /// which also rewinds the tween (without pausing it) when the end value changes.
        /// </summary>
        public TweenerCore<T1, T2, TPlugOptions> ChangeEndValue(T2 newEndValue, bool snapStartValue = false)
        {
            endValue = newEndValue;
            if (startupDone)
            {
                if (snapStartValue)
                {
                    startValue = tweenPlugin.ConvertToStartValue(this, getter());
                }
                tweenPlugin.SetChangeValue(this);
            }
            return this;
        }

        /// <summary>
        /// This stub neither rewinds the tween nor takes a new duration, unlike DOTween's
        /// ChangeStartValue, which rewinds and accepts an optional new duration.
        /// </summary>
        public TweenerCore<T1, T2, TPlugOptions> ChangeStartValue(T2 newStartValue)
        {
            startValue = newStartValue;
            fromApplied = true;
            tweenPlugin.SetChangeValue(this);
            return this;
        }
    }
}

namespace DG.Tweening.Plugins.Core
{
    using DG.Tweening.Core;

    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        public virtual void Reset(TweenerCore<T1, T2, TPlugOptions> t)
        {
        }

        public abstract T2 ConvertToStartValue(TweenerCore<T1, T2, TPlugOptions> t, T1 value);

        public abstract T2 Add(T2 a, T2 b);

        public virtual void SetRelativeEndValue(TweenerCore<T1, T2, TPlugOptions> t)
        {
            t.endValue = Add(t.startValue, t.endValue);
        }

        public abstract void SetChangeValue(TweenerCore<T1, T2, TPlugOptions> t);

        public abstract float GetSpeedBasedDuration(TweenerCore<T1, T2, TPlugOptions> t, float unitsXSecond);

        /// <summary>Sets the value for an eased position (0..1, may overshoot) after the given incremental loops.</summary>
        public abstract void EvaluateAndApply(TweenerCore<T1, T2, TPlugOptions> t, float eased, int incrementalLoops);
    }
}
