// Stand-in for the Live2D Cubism 2 SDK for Unity (namespace live2d): motions. Live2DMotion reads the .mtn text
// format ($fps, $fadein, $fadeout, PARAM=v,v,... per frame) and plays it on a model's parameters with fades; a
// motion ends after its length unless it loops. MotionQueueManager runs started motions on the UtSystem clock.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace live2d
{
    public class MotionQueueEnt
    {
        internal AMotion motion;
        internal bool available = true;
        internal bool finished;
        internal bool started;
        internal long startTimeMSec = -1;
        internal long fadeInStartTimeMSec = -1;
        internal long endTimeMSec = -1;
        internal int no;
        private static int nextNo;

        public MotionQueueEnt()
        {
            no = nextNo++;
        }

        public bool isFinished()
        {
            return finished;
        }

        public void startFadeout(long fadeOutMsec)
        {
            long newEnd = UtSystem.getUserTimeMSec() + fadeOutMsec;
            if (endTimeMSec < 0 || newEnd < endTimeMSec)
            {
                endTimeMSec = newEnd;
            }
        }
    }

    public abstract class AMotion
    {
        protected int fadeInMsec = 1000;
        protected int fadeOutMsec = 1000;
        protected float weight = 1f;

        public void setFadeIn(int fadeInMsec) { this.fadeInMsec = fadeInMsec; }
        public void setFadeOut(int fadeOutMsec) { this.fadeOutMsec = fadeOutMsec; }
        public int getFadeIn() { return fadeInMsec; }
        public int getFadeOut() { return fadeOutMsec; }
        public void setWeight(float weight) { this.weight = weight; }
        public float getWeight() { return weight; }

        /// <summary>Length in ms, or -1 when it loops for ever.</summary>
        public virtual int getDurationMSec() { return -1; }

        public virtual int getLoopDurationMSec() { return -1; }

        /// <summary>Applies the motion for the entry's elapsed time, with its fade-in/out weight; marks the entry finished at its end.</summary>
        public void updateParam(ALive2DModel model, MotionQueueEnt entry)
        {
            if (!entry.available || entry.finished)
            {
                return;
            }
            long now = UtSystem.getUserTimeMSec();
            if (!entry.started)
            {
                entry.started = true;
                entry.startTimeMSec = now;
                entry.fadeInStartTimeMSec = now;
                int duration = getDurationMSec();
                if (entry.endTimeMSec < 0)
                {
                    entry.endTimeMSec = duration <= 0 ? -1 : entry.startTimeMSec + duration;
                }
            }
            float fadeWeight = weight;
            float fadeIn = fadeInMsec == 0 ? 1f : Easing((now - entry.fadeInStartTimeMSec) / (float)fadeInMsec);
            float fadeOut = (fadeOutMsec == 0 || entry.endTimeMSec < 0) ? 1f : Easing((entry.endTimeMSec - now) / (float)fadeOutMsec);
            fadeWeight = fadeWeight * fadeIn * fadeOut;
            updateParamExe(model, now, fadeWeight, entry);
            if (entry.endTimeMSec > 0 && entry.endTimeMSec <= now)
            {
                entry.finished = true;
            }
        }

        protected abstract void updateParamExe(ALive2DModel model, long timeMSec, float weight, MotionQueueEnt entry);

        // Sine ease of 0..1 (clamped), as the SDK uses for fades.
        protected static float Easing(float value)
        {
            if (value < 0f) return 0f;
            if (value > 1f) return 1f;
            return (float)(0.5 - 0.5 * Math.Cos(value * Math.PI));
        }
    }

    public class Live2DMotion : AMotion
    {
        private sealed class Curve
        {
            public string id;
            public bool isPartsVisible;
            public float[] values;
        }

        private readonly List<Curve> curves = new List<Curve>();
        private float srcFps = 30f;
        private int maxLength;
        private int loopDurationMSec;
        private bool loop;
        private float lastTime;

        public static Live2DMotion loadMotion(byte[] buf)
        {
            if (buf == null)
            {
                throw new ArgumentNullException("buf");
            }
            return loadMotion(Encoding.UTF8.GetString(buf));
        }

        public static Live2DMotion loadMotion(string text)
        {
            Live2DMotion motion = new Live2DMotion();
            foreach (string rawLine in text.Split('\n'))
            {
                string line = rawLine.Trim().TrimStart('\uFEFF');
                if (line.Length == 0 || line[0] == '#')
                {
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq <= 0)
                {
                    continue;
                }
                string key = line.Substring(0, eq).Trim();
                string value = line.Substring(eq + 1).Trim();
                if (key[0] == '$')
                {
                    float f;
                    if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                    {
                        continue;
                    }
                    switch (key)
                    {
                        case "$fps":
                            motion.srcFps = f > 0f ? f : 30f;
                            break;
                        case "$fadein":
                            motion.fadeInMsec = (int)f;
                            break;
                        case "$fadeout":
                            motion.fadeOutMsec = (int)f;
                            break;
                    }
                    continue;
                }
                List<float> values = new List<float>();
                foreach (string part in value.Split(','))
                {
                    float f;
                    if (float.TryParse(part.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                    {
                        values.Add(f);
                    }
                }
                if (values.Count == 0)
                {
                    continue;
                }
                Curve c = new Curve();
                c.isPartsVisible = key.StartsWith("PARTS_VISIBLE:", StringComparison.Ordinal) || key.StartsWith("VISIBLE:", StringComparison.Ordinal);
                c.id = c.isPartsVisible ? key.Substring(key.IndexOf(':') + 1) : key;
                c.values = values.ToArray();
                motion.curves.Add(c);
                motion.maxLength = Math.Max(motion.maxLength, c.values.Length);
            }
            motion.loopDurationMSec = (int)(motion.maxLength * 1000f / motion.srcFps);
            return motion;
        }

        public void setLoop(bool loop)
        {
            this.loop = loop;
        }

        public bool isLoop()
        {
            return loop;
        }

        public override int getDurationMSec()
        {
            return loop ? -1 : loopDurationMSec;
        }

        public override int getLoopDurationMSec()
        {
            return loopDurationMSec;
        }

        protected override void updateParamExe(ALive2DModel model, long timeMSec, float weight, MotionQueueEnt entry)
        {
            float frame = (timeMSec - entry.startTimeMSec) * srcFps / 1000f;
            if (loop && maxLength > 0)
            {
                frame %= maxLength;
            }
            lastTime = frame;
            foreach (Curve c in curves)
            {
                float v = Sample(c.values, frame);
                if (c.isPartsVisible)
                {
                    // Parts visibility is switched, not blended.
                    model.setParamFloat("VISIBLE:" + c.id, v, 1f);
                }
                else
                {
                    model.setParamFloat(c.id, v, weight);
                }
            }
        }

        private static float Sample(float[] values, float frame)
        {
            int n = values.Length;
            if (frame <= 0f || n == 1)
            {
                return values[0];
            }
            int i = (int)frame;
            if (i >= n - 1)
            {
                return values[n - 1];
            }
            float k = frame - i;
            return values[i] + (values[i + 1] - values[i]) * k;
        }
    }

    public class MotionQueueManager
    {
        protected readonly List<MotionQueueEnt> motions = new List<MotionQueueEnt>();

        /// <summary>Starts a motion; the ones playing fade out. Returns the entry's number.</summary>
        public virtual int startMotion(AMotion motion, bool isDelete)
        {
            if (motion == null)
            {
                return -1;
            }
            foreach (MotionQueueEnt ent in motions)
            {
                ent.startFadeout(ent.motion.getFadeOut());
            }
            MotionQueueEnt entry = new MotionQueueEnt();
            entry.motion = motion;
            motions.Add(entry);
            return entry.no;
        }

        /// <summary>Applies every live motion; true when any was applied.</summary>
        public virtual bool updateParam(ALive2DModel model)
        {
            bool updated = false;
            for (int i = 0; i < motions.Count; i++)
            {
                MotionQueueEnt ent = motions[i];
                ent.motion.updateParam(model, ent);
                updated = true;
                if (ent.isFinished())
                {
                    motions.RemoveAt(i);
                    i--;
                }
            }
            return updated;
        }

        public bool isFinished()
        {
            motions.RemoveAll(e => e.isFinished());
            return motions.Count == 0;
        }

        public bool isFinished(int motionQueueEntNo)
        {
            foreach (MotionQueueEnt ent in motions)
            {
                if (ent.no == motionQueueEntNo && !ent.isFinished())
                {
                    return false;
                }
            }
            return true;
        }

        public void stopAllMotions()
        {
            motions.Clear();
        }
    }

    /// <summary>Automatic blinking: open, close (100 ms), closed (50 ms), open again (150 ms), every few seconds.</summary>
    public class EyeBlinkMotion
    {
        private enum State { First, Interval, Closing, Closed, Opening }

        private long nextBlinkTime;
        private long stateStartTime;
        private State state = State.First;
        private readonly int blinkIntervalMsec = 4000;
        private readonly int closingMotionMsec = 100;
        private readonly int closedMotionMsec = 50;
        private readonly int openingMotionMsec = 150;
        private readonly string eyeIDL = "PARAM_EYE_L_OPEN";
        private readonly string eyeIDR = "PARAM_EYE_R_OPEN";
        private static readonly Random random = new Random();

        public long calcNextBlink()
        {
            return UtSystem.getUserTimeMSec() + (long)(random.NextDouble() * (2 * blinkIntervalMsec - 1));
        }

        /// <summary>
        /// The argument is ignored in this stub, so the blink interval stays at 4000 ms, unlike the
        /// Live2D SDK, whose setInterval sets the interval that calcNextBlink uses.
        /// </summary>
        public void setInterval(int blinkIntervalMsec)
        {
        }

        public void setParam(ALive2DModel model)
        {
            long time = UtSystem.getUserTimeMSec();
            float eyeParam;
            float t;
            switch (state)
            {
                case State.Closing:
                    t = (time - stateStartTime) / (float)closingMotionMsec;
                    if (t >= 1f)
                    {
                        t = 1f;
                        state = State.Closed;
                        stateStartTime = time;
                    }
                    eyeParam = 1f - t;
                    break;
                case State.Closed:
                    t = (time - stateStartTime) / (float)closedMotionMsec;
                    if (t >= 1f)
                    {
                        state = State.Opening;
                        stateStartTime = time;
                    }
                    eyeParam = 0f;
                    break;
                case State.Opening:
                    t = (time - stateStartTime) / (float)openingMotionMsec;
                    if (t >= 1f)
                    {
                        t = 1f;
                        state = State.Interval;
                        nextBlinkTime = calcNextBlink();
                    }
                    eyeParam = t;
                    break;
                case State.Interval:
                    if (nextBlinkTime < time)
                    {
                        state = State.Closing;
                        stateStartTime = time;
                    }
                    eyeParam = 1f;
                    break;
                default:
                    state = State.Interval;
                    nextBlinkTime = calcNextBlink();
                    eyeParam = 1f;
                    break;
            }
            model.setParamFloat(eyeIDL, eyeParam);
            model.setParamFloat(eyeIDR, eyeParam);
        }
    }
}
