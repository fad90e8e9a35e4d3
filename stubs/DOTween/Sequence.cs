// Stand-in for DOTween (Demigiant tweening library): Sequence, a timeline of nested tweens, intervals and callbacks.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private sealed class SequenceCallback
        {
            public float position;
            public TweenCallback callback;
            public bool fired;
        }

        // Nested tweens and callbacks in insertion order.
        private readonly List<object> items = new List<object>();
        internal float lastTweenInsertTime;
        private bool firing;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal override bool Startup()
        {
            return true;
        }

        internal void DoInsert(float atPosition, Tween t)
        {
            if (creationLocked || t == null || !t.active || t.isSequenced || ReferenceEquals(t, this))
            {
                return;
            }
            atPosition += t.delay;
            lastTweenInsertTime = atPosition;
            t.isSequenced = true;
            t.creationLocked = true;
            t.sequenceParent = this;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            t.autoKill = false;
            t.delay = 0f;
            t.elapsedDelay = 0f;
            t.delayComplete = true;
            t.isSpeedBased = false;
            t.isPlaying = false;
            t.sequencedPosition = atPosition;
            t.sequencedEndPosition = atPosition + t.duration * t.loops;
            if (t.sequencedEndPosition > duration)
            {
                duration = t.sequencedEndPosition;
            }
            items.Add(t);
        }

        internal void DoInsertCallback(float atPosition, TweenCallback callback)
        {
            if (creationLocked)
            {
                return;
            }
            items.Add(new SequenceCallback { position = atPosition, callback = callback });
            if (atPosition > duration)
            {
                duration = atPosition;
            }
        }

        internal void DoPrependInterval(float interval)
        {
            if (creationLocked)
            {
                return;
            }
            foreach (object item in items)
            {
                Tween t = item as Tween;
                if (t != null)
                {
                    t.sequencedPosition += interval;
                    t.sequencedEndPosition += interval;
                }
                else
                {
                    ((SequenceCallback)item).position += interval;
                }
            }
            lastTweenInsertTime += interval;
            duration += interval;
        }

        internal void DoAppendInterval(float interval)
        {
            if (!creationLocked)
            {
                duration += interval;
            }
        }

        private float Local(int loopIndex, float positionInLoop)
        {
            float time = positionInLoop;
            if (loopType == LoopType.Yoyo && (loopIndex % 2) == 1)
            {
                time = duration - positionInLoop;
            }
            return Ease01(time) * duration;
        }

        internal override void ApplyAt(int loopIndex, float positionInLoop, int previousLoopIndex, float previousPositionInLoop)
        {
            creationLocked = true;
            firing = callbacksOn;
            if (duration <= 0f)
            {
                // Only callbacks (or zero-length tweens): all at 0, run when moved to the end marker.
                Move(0f, 0f, positionInLoop > 0f);
                return;
            }
            float prevLocal = Local(previousLoopIndex, previousPositionInLoop);
            float newLocal = Local(loopIndex, positionInLoop);
            if (loopIndex > previousLoopIndex)
            {
                float cur = prevLocal;
                for (int l = previousLoopIndex; l < loopIndex; l++)
                {
                    float end = Local(l, duration);
                    Move(cur, end, true);
                    float next = Local(l + 1, 0f);
                    if (next != end)
                    {
                        Move(end, next, next > end);
                    }
                    cur = next;
                }
                Move(cur, newLocal, newLocal >= cur);
                return;
            }
            Move(prevLocal, newLocal, newLocal >= prevLocal);
        }

        private void Move(float from, float to, bool forward)
        {
            if (forward)
            {
                for (int i = 0; i < items.Count && active; i++)
                {
                    SequenceCallback cb = items[i] as SequenceCallback;
                    if (cb != null)
                    {
                        if (!cb.fired && cb.position <= to)
                        {
                            cb.fired = true;
                            if (firing)
                            {
                                SafeCall(cb.callback);
                            }
                        }
                        continue;
                    }
                    Tween t = (Tween)items[i];
                    if (!t.active || to < t.sequencedPosition)
                    {
                        continue;
                    }
                    float childFull = t.duration * t.loops;
                    float local = to - t.sequencedPosition;
                    if (t.isComplete && local >= childFull)
                    {
                        continue;
                    }
                    t.Goto(t.duration <= 0f ? 1f : Math.Min(local, childFull), firing);
                }
                return;
            }
            for (int i = items.Count - 1; i >= 0 && active; i--)
            {
                SequenceCallback cb = items[i] as SequenceCallback;
                if (cb != null)
                {
                    if (cb.position >= to)
                    {
                        cb.fired = false;
                    }
                    continue;
                }
                Tween t = (Tween)items[i];
                if (!t.active || !t.startupDone)
                {
                    continue;
                }
                float local = to - t.sequencedPosition;
                if (local <= 0f && t.fullPosition <= 0f && !t.isComplete)
                {
                    continue;
                }
                float childFull = t.duration * t.loops;
                t.Goto(t.duration <= 0f ? 0f : Math.Max(0f, Math.Min(local, childFull)), false);
                if (local <= 0f)
                {
                    t.isComplete = false;
                }
            }
        }

        internal override void KillChildren()
        {
            foreach (object item in items)
            {
                Tween t = item as Tween;
                if (t != null)
                {
                    t.DoKill(false);
                }
            }
        }
    }
}
