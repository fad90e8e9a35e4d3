// Stand-in for DOTween (Demigiant tweening library): Tween, the base of tweeners and sequences. A tween runs on
// the engine's player loop (see TweenManager): delay, then its duration, repeated by its loops, with its ease.
using System;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1f;
        public bool isBackwards;
        public object id;
        public string stringId;
        public int intId = -999;
        public object target;
        public UpdateType updateType = UpdateType.Normal;
        public bool isIndependentUpdate;
        public TweenCallback onPlay;
        public TweenCallback onPause;
        public TweenCallback onRewind;
        public TweenCallback onUpdate;
        public TweenCallback onStepComplete;
        public TweenCallback onComplete;
        public TweenCallback onKill;
        public TweenCallback<int> onWaypointChange;
        public float easeOvershootOrAmplitude = 1.70158f;
        public float easePeriod;

        internal TweenCallback onStart;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal float delay;
        internal bool isRelative;
        internal bool isFrom;
        internal bool isSpeedBased;
        internal bool autoKill = true;
        internal Ease easeType = Ease.OutQuad;
        internal EaseFunction customEase;

        internal bool active = true;
        internal bool isSequenced;
        internal Sequence sequenceParent;
        internal float sequencedPosition;
        internal float sequencedEndPosition;
        internal bool startupDone;
        internal bool playedOnce;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool delayComplete;
        internal float elapsedDelay;
        internal bool creationLocked;
        // Position on the whole timeline: completed loops * duration + position inside the current loop.
        internal float fullPosition;
        // Whether the Goto in progress fires callbacks (nested tweens and sequence callbacks follow it).
        internal bool callbacksOn;

        internal Tween()
        {
            easeType = DOTween.defaultEaseType;
            autoKill = DOTween.defaultAutoKill;
            loopType = DOTween.defaultLoopType;
        }

        /// <summary>Length of the whole tween (loops included) or -1 for infinite loops.</summary>
        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        internal int CompletedLoops
        {
            get
            {
                if (duration <= 0f)
                {
                    return isComplete ? Math.Max(loops, 0) : 0;
                }
                int n = (int)Math.Floor(fullPosition / duration);
                return loops >= 0 ? Math.Min(n, loops) : n;
            }
        }

        // Captures start values; false when the tween can't run (its target is gone).
        internal abstract bool Startup();

        // Applies the state for a position inside one loop.
        internal abstract void ApplyAt(int loopIndex, float positionInLoop, int previousLoopIndex, float previousPositionInLoop);

        internal virtual void OnRewound()
        {
        }

        internal float Ease01(float time)
        {
            if (customEase != null)
            {
                return customEase(time, duration, easeOvershootOrAmplitude, easePeriod);
            }
            Ease e = easeType == Ease.Unset ? DOTween.defaultEaseType : easeType;
            return EaseManager.Evaluate(e, time, duration, easeOvershootOrAmplitude, easePeriod);
        }

        internal bool TargetIsGone()
        {
            UnityEngine.Object uo = target as UnityEngine.Object;
            return !ReferenceEquals(uo, null) && uo == null;
        }

        internal void SafeCall(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            // Exceptions thrown by a callback are always caught here and logged as exceptions.
            // DOTween catches them only when its safe mode is on, and then logs a warning.
            try
            {
                callback();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }

        // Splits a timeline position into loop index and position in loop.
        internal void Split(float fullPos, out int loopIndex, out float positionInLoop)
        {
            if (duration <= 0f)
            {
                bool end = loops >= 0 && fullPos > 0f;
                loopIndex = end ? Math.Max(loops - 1, 0) : 0;
                // For a zero-length tween the position is a marker: 1 at the end, 0 at the start.
                positionInLoop = end ? 1f : 0f;
                return;
            }
            if (loops >= 0 && fullPos >= duration * loops)
            {
                loopIndex = Math.Max(loops - 1, 0);
                positionInLoop = duration;
                return;
            }
            loopIndex = (int)Math.Floor(fullPos / duration);
            positionInLoop = fullPos - loopIndex * duration;
        }

        /// <summary>Moves the tween to a timeline position, applying values and firing callbacks.
        /// Returns true when the tween reached its end moving forward.</summary>
        internal bool Goto(float toFullPos, bool fireCallbacks)
        {
            if (!active)
            {
                return false;
            }
            if (!startupDone)
            {
                startupDone = true;
                if (!Startup())
                {
                    DoKill(false);
                    return false;
                }
            }
            if (TargetIsGone())
            {
                DoKill(false);
                return false;
            }
            if (fireCallbacks && !playedOnce)
            {
                playedOnce = true;
                SafeCall(onStart);
            }

            if (toFullPos < 0f)
            {
                toFullPos = 0f;
            }
            bool reachedEnd;
            if (duration <= 0f)
            {
                // A zero-length tween is at its end as soon as it is moved forward at all.
                reachedEnd = loops >= 0 && toFullPos > 0f;
            }
            else
            {
                reachedEnd = loops >= 0 && toFullPos >= FullDuration;
                if (reachedEnd)
                {
                    toFullPos = FullDuration;
                }
            }

            int prevLoop;
            float prevPos;
            Split(fullPosition, out prevLoop, out prevPos);
            int newLoop;
            float newPos;
            Split(toFullPos, out newLoop, out newPos);
            bool wasComplete = isComplete;
            fullPosition = duration <= 0f ? (reachedEnd ? 1f : 0f) : toFullPos;

            callbacksOn = fireCallbacks;
            try
            {
                ApplyAt(newLoop, newPos, prevLoop, prevPos);
            }
            catch (Exception e)
            {
                // Like DOTween's safe mode: a tween whose target broke is killed.
                UnityEngine.Debug.LogWarning("DOTween: a tween was killed because its target threw: " + e.Message);
                DoKill(false);
                return false;
            }
            if (!active)
            {
                return false;
            }
            if (fireCallbacks)
            {
                SafeCall(onUpdate);
                int steps = newLoop - prevLoop + (reachedEnd && !wasComplete ? 1 : 0);
                if (prevLoop == newLoop && wasComplete)
                {
                    steps = 0;
                }
                // Unlike DOTween, this stub calls onStepComplete at most four times in one Goto,
                // which fires it once per completed loop with no cap. For example, a jump that
                // crosses ten loops of a short tween gives four calls here.
                for (int i = 0; i < steps && i < 4; i++)
                {
                    SafeCall(onStepComplete);
                }
            }
            isComplete = reachedEnd;
            if (reachedEnd && !wasComplete)
            {
                if (fireCallbacks)
                {
                    SafeCall(onComplete);
                }
                return true;
            }
            return false;
        }

        // One frame of time for a playing, top-level tween.
        internal void Advance(float dt)
        {
            if (!active || !isPlaying)
            {
                return;
            }
            dt *= timeScale;
            if (!delayComplete)
            {
                if (isBackwards)
                {
                    delayComplete = true;
                }
                else
                {
                    elapsedDelay += dt;
                    if (elapsedDelay < delay)
                    {
                        return;
                    }
                    dt = elapsedDelay - delay;
                    elapsedDelay = delay;
                    delayComplete = true;
                }
            }
            if (isBackwards)
            {
                if (!startupDone)
                {
                    isPlaying = false;
                    return;
                }
                float from = fullPosition;
                float to = from - dt;
                if (duration <= 0f)
                {
                    to = 0f;
                }
                Goto(Math.Max(to, 0f), true);
                if (to <= 0f && active)
                {
                    isComplete = false;
                    isPlaying = false;
                    // As DOTween: a backwards play that reaches the start completes a step, then rewinds.
                    if (from > 0f)
                    {
                        SafeCall(onStepComplete);
                    }
                    SafeCall(onRewind);
                }
                return;
            }
            bool ended = Goto(fullPosition + dt, true);
            if (ended && active)
            {
                isPlaying = false;
                if (autoKill)
                {
                    DoKill(false);
                }
            }
        }

        internal void DoKill(bool complete)
        {
            if (!active)
            {
                return;
            }
            if (complete && loops >= 0)
            {
                DoComplete();
            }
            if (!active)
            {
                return;
            }
            active = false;
            isPlaying = false;
            SafeCall(onKill);
            KillChildren();
        }

        internal virtual void KillChildren()
        {
        }

        internal void DoComplete()
        {
            if (!active || loops < 0 || isComplete)
            {
                return;
            }
            delayComplete = true;
            elapsedDelay = delay;
            isBackwards = false;
            Goto(duration <= 0f ? 1f : FullDuration, true);
            isPlaying = false;
            if (active && autoKill && !isSequenced)
            {
                DoKill(false);
            }
        }

        internal void DoRewind(bool includeDelay)
        {
            if (!active)
            {
                return;
            }
            isPlaying = false;
            if (startupDone && (fullPosition > 0f || isComplete))
            {
                isComplete = false;
                Goto(0f, false);
                isComplete = false;
                fullPosition = 0f;
                OnRewound();
                SafeCall(onRewind);
            }
            isComplete = false;
            if (includeDelay)
            {
                elapsedDelay = 0f;
                delayComplete = delay <= 0f;
            }
        }

        internal void DoRestart(bool includeDelay, float changeDelayTo)
        {
            if (!active)
            {
                return;
            }
            if (changeDelayTo >= 0f)
            {
                delay = changeDelayTo;
            }
            DoRewind(includeDelay);
            isBackwards = false;
            playedOnce = false;
            DoPlay();
        }

        internal void DoPlay()
        {
            if (!active || isSequenced)
            {
                return;
            }
            if (!isPlaying && !(isComplete && !isBackwards))
            {
                isPlaying = true;
                SafeCall(onPlay);
            }
            TweenManager.EnsureRunning();
        }

        internal void DoPause()
        {
            if (!active || isSequenced)
            {
                return;
            }
            if (isPlaying)
            {
                isPlaying = false;
                SafeCall(onPause);
            }
        }
    }

    /// <summary>A tween that animates one value.</summary>
    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }
}
