// Stand-in for the Live2D Cubism 2 SDK for Unity framework (namespace live2d.framework): L2DMatrix44 (4x4 matrix,
// column-major as OpenGL), L2DMotionManager, L2DTargetPoint (face-follow smoothing), L2DPhysics (hair pendulums read
// from physics JSON) and L2DPose (part groups from pose JSON, one part shown per group).
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace live2d.framework
{
    public class L2DMatrix44
    {
        protected float[] tr = new float[16];

        public L2DMatrix44()
        {
            identity();
        }

        public void identity()
        {
            for (int i = 0; i < 16; i++)
            {
                tr[i] = (i % 5 == 0) ? 1f : 0f;
            }
        }

        public float[] getArray()
        {
            return tr;
        }

        public float[] getCopyMatrix()
        {
            return (float[])tr.Clone();
        }

        public void setMatrix(float[] tr)
        {
            if (tr == null || this.tr.Length != tr.Length)
            {
                return;
            }
            Array.Copy(tr, this.tr, 16);
        }

        public float getScaleX() { return tr[0]; }
        public float getScaleY() { return tr[5]; }

        public float transformX(float src) { return tr[0] * src + tr[12]; }
        public float transformY(float src) { return tr[5] * src + tr[13]; }
        public float invertTransformX(float src) { return (src - tr[12]) / tr[0]; }
        public float invertTransformY(float src) { return (src - tr[13]) / tr[5]; }

        /// <summary>dst = a * b (column-major 4x4); dst may be a or b.</summary>
        public static void mul(float[] a, float[] b, float[] dst)
        {
            float[] c = new float[16];
            for (int col = 0; col < 4; col++)
            {
                for (int row = 0; row < 4; row++)
                {
                    float sum = 0f;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += a[k * 4 + row] * b[col * 4 + k];
                    }
                    c[col * 4 + row] = sum;
                }
            }
            Array.Copy(c, dst, 16);
        }

        public void multTranslate(float shiftX, float shiftY)
        {
            multTranslate(shiftX, shiftY, 0f);
        }

        /// <summary>Applies a translation after the current transform.</summary>
        public void multTranslate(float shiftX, float shiftY, float shiftZ)
        {
            float[] m = { 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f, 0f, shiftX, shiftY, shiftZ, 1f };
            mul(m, tr, tr);
        }

        public void translate(float x, float y)
        {
            tr[12] = x;
            tr[13] = y;
        }

        public void translateX(float x)
        {
            tr[12] = x;
        }

        public void translateY(float y)
        {
            tr[13] = y;
        }

        public void multScale(float scaleX, float scaleY)
        {
            multScale(scaleX, scaleY, 1f);
        }

        /// <summary>Applies a scale after the current transform.</summary>
        public void multScale(float scaleX, float scaleY, float scaleZ)
        {
            float[] m = { scaleX, 0f, 0f, 0f, 0f, scaleY, 0f, 0f, 0f, 0f, scaleZ, 0f, 0f, 0f, 0f, 1f };
            mul(m, tr, tr);
        }

        public void scale(float scaleX, float scaleY)
        {
            tr[0] = scaleX;
            tr[5] = scaleY;
        }

        /// <summary>Applies a rotation of degrees about an axis (right-handed) after the current transform.</summary>
        public void multRotate(float degrees, Vector3 axis)
        {
            float len = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            if (len <= 0f)
            {
                return;
            }
            float x = axis.x / len;
            float y = axis.y / len;
            float z = axis.z / len;
            double rad = degrees * Math.PI / 180.0;
            float c = (float)Math.Cos(rad);
            float s = (float)Math.Sin(rad);
            float t = 1f - c;
            float[] m =
            {
                t * x * x + c,     t * x * y + s * z, t * x * z - s * y, 0f,
                t * x * y - s * z, t * y * y + c,     t * y * z + s * x, 0f,
                t * x * z + s * y, t * y * z - s * x, t * z * z + c,     0f,
                0f,                0f,                0f,                1f
            };
            mul(m, tr, tr);
        }
    }

    public class L2DMotionManager : MotionQueueManager
    {
        private int currentPriority;
        private int reservePriority;

        public int getCurrentPriority() { return currentPriority; }
        public int getReservePriority() { return reservePriority; }
        public void setReservePriority(int val) { reservePriority = val; }

        public bool reserveMotion(int priority)
        {
            if (priority <= reservePriority || priority <= currentPriority)
            {
                return false;
            }
            reservePriority = priority;
            return true;
        }

        public override bool updateParam(ALive2DModel model)
        {
            bool updated = base.updateParam(model);
            if (isFinished())
            {
                currentPriority = 0;
            }
            return updated;
        }

        public int startMotionPrio(AMotion motion, int priority)
        {
            if (priority == reservePriority)
            {
                reservePriority = 0;
            }
            currentPriority = priority;
            return startMotion(motion, false);
        }
    }

    /// <summary>Follows a target point (-1..1) with limited speed and acceleration, as a face turns toward a touch.</summary>
    public class L2DTargetPoint
    {
        public const int FRAME_RATE = 30;
        private float faceTargetX;
        private float faceTargetY;
        private float faceX;
        private float faceY;
        private float faceVX;
        private float faceVY;
        private long lastTimeSec;

        public void Set(float x, float y)
        {
            faceTargetX = x;
            faceTargetY = y;
        }

        public float getX() { return faceX; }
        public float getY() { return faceY; }

        public void update()
        {
            const float TIME_TO_MAX_SPEED = 0.15f;
            const float FACE_PARAM_MAX_V = 40f / 7.5f;
            const float MAX_V = FACE_PARAM_MAX_V / FRAME_RATE;
            long now = UtSystem.getUserTimeMSec();
            if (lastTimeSec == 0)
            {
                lastTimeSec = now == 0 ? 1 : now;
                return;
            }
            float deltaTimeWeight = (now - lastTimeSec) * FRAME_RATE / 1000f;
            lastTimeSec = now;
            const float FRAME_TO_MAX_SPEED = TIME_TO_MAX_SPEED * FRAME_RATE;
            float maxA = deltaTimeWeight * MAX_V / FRAME_TO_MAX_SPEED;
            float dx = faceTargetX - faceX;
            float dy = faceTargetY - faceY;
            if (dx == 0f && dy == 0f)
            {
                return;
            }
            float d = (float)Math.Sqrt(dx * dx + dy * dy);
            float vx = MAX_V * dx / d;
            float vy = MAX_V * dy / d;
            float ax = vx - faceVX;
            float ay = vy - faceVY;
            float a = (float)Math.Sqrt(ax * ax + ay * ay);
            if (a > maxA)
            {
                ax *= maxA / a;
                ay *= maxA / a;
            }
            faceVX += ax;
            faceVY += ay;
            // Slows down so it stops on the target: v^2 <= 2 * a * d.
            float maxV = 0.5f * ((float)Math.Sqrt(maxA * maxA + 16f * maxA * d - 8f * maxA * d) - maxA);
            float curV = (float)Math.Sqrt(faceVX * faceVX + faceVY * faceVY);
            if (curV > maxV && curV > 0f)
            {
                faceVX *= maxV / curV;
                faceVY *= maxV / curV;
            }
            faceX += faceVX;
            faceY += faceVY;
        }
    }

    /// <summary>Hair and cloth swing: each entry of the physics JSON is a pendulum driven by source parameters
    /// (x, y, angle) that writes its swing angle to target parameters.</summary>
    public class L2DPhysics
    {
        private sealed class Param
        {
            public string id;
            public string ptype;
            public float scale;
            public float weight;
        }

        private sealed class Hair
        {
            public float length = 0.2f;
            public float regist = 0.5f;
            public float mass = 0.1f;
            public readonly List<Param> srcs = new List<Param>();
            public readonly List<Param> targets = new List<Param>();
            public float baseX;
            public float baseY;
            public float baseAngle;
            public float lastBaseX;
            public float angle;
            public float angleV;
            public float angleA;
            public bool started;
        }

        private readonly List<Hair> hairs = new List<Hair>();
        private long lastTimeMSec = -1;

        public static L2DPhysics load(byte[] buf)
        {
            L2DPhysics physics = new L2DPhysics();
            if (buf == null)
            {
                return physics;
            }
            JObject root = JObject.Parse(Encoding.UTF8.GetString(buf).TrimStart('\uFEFF'));
            JArray list = root["physics_hair"] as JArray;
            if (list == null)
            {
                return physics;
            }
            foreach (JToken item in list)
            {
                Hair hair = new Hair();
                JToken setup = item["setup"];
                if (setup != null)
                {
                    hair.length = (float?)setup["length"] ?? hair.length;
                    hair.regist = (float?)setup["regist"] ?? hair.regist;
                    hair.mass = (float?)setup["mass"] ?? hair.mass;
                }
                ReadParams(item["src"] as JArray, hair.srcs);
                ReadParams(item["targets"] as JArray, hair.targets);
                physics.hairs.Add(hair);
            }
            return physics;
        }

        private static void ReadParams(JArray arr, List<Param> into)
        {
            if (arr == null)
            {
                return;
            }
            foreach (JToken p in arr)
            {
                into.Add(new Param
                {
                    id = (string)p["id"],
                    ptype = (string)p["ptype"] ?? "x",
                    scale = (float?)p["scale"] ?? 1f,
                    weight = (float?)p["weight"] ?? 1f
                });
            }
        }

        /// <summary>
        /// This stub's physics is a simplification. It swings one damped pendulum per entry, and
        /// each time step is capped at 0.1 s. The Cubism 2 SDK instead runs a PhysicsHair
        /// point-mass simulation from the Live2D core for each entry. Swings here therefore differ
        /// in shape and timing from the SDK's.
        /// </summary>
        public void updateParam(ALive2DModel model)
        {
            long now = UtSystem.getUserTimeMSec();
            float dt = lastTimeMSec < 0 ? 0f : Math.Min(0.1f, (now - lastTimeMSec) / 1000f);
            lastTimeMSec = now;
            foreach (Hair hair in hairs)
            {
                foreach (Param src in hair.srcs)
                {
                    float v = model.getParamFloat(src.id) * src.scale;
                    switch (src.ptype)
                    {
                        case "x":
                            hair.baseX = hair.baseX * (1f - src.weight) + v * src.weight;
                            break;
                        case "y":
                            hair.baseY = hair.baseY * (1f - src.weight) + v * src.weight;
                            break;
                        case "angle":
                            hair.baseAngle = hair.baseAngle * (1f - src.weight) + v * src.weight;
                            break;
                    }
                }
                if (!hair.started)
                {
                    hair.started = true;
                    hair.lastBaseX = hair.baseX;
                    hair.angle = hair.baseAngle;
                }
                if (dt > 0f)
                {
                    // Pendulum about the base: pulled back to the base angle, slowed by air, pushed by the
                    // base's sideways acceleration.
                    float baseVX = (hair.baseX - hair.lastBaseX) / dt;
                    hair.lastBaseX = hair.baseX;
                    float length = Math.Max(hair.length, 0.01f);
                    float restore = -9.8f / length * (float)Math.Sin((hair.angle - hair.baseAngle) * Math.PI / 180.0);
                    float damping = -hair.regist * hair.angleV / Math.Max(hair.mass, 0.01f) * 0.1f;
                    float push = -baseVX / length;
                    float accel = (restore + push) * 57.29578f * 0.05f + damping;
                    hair.angleA = accel;
                    hair.angleV += accel * dt;
                    hair.angle += hair.angleV * dt;
                }
                float swing = hair.angle - hair.baseAngle;
                foreach (Param target in hair.targets)
                {
                    float v;
                    switch (target.ptype)
                    {
                        case "angle_v":
                            v = hair.angleV;
                            break;
                        case "angle_a":
                            v = hair.angleA;
                            break;
                        default:
                            v = swing;
                            break;
                    }
                    model.setParamFloat(target.id, v * target.scale, target.weight);
                }
            }
        }
    }

    /// <summary>Part groups from the pose JSON: in each group one part is shown (the first whose VISIBLE:
    /// parameter is set, else the first), the others fade out within half a second; links follow their part.</summary>
    public class L2DPose
    {
        private sealed class Part
        {
            public string id;
            public readonly List<string> links = new List<string>();
        }

        private readonly List<List<Part>> groups = new List<List<Part>>();
        private long lastTimeMSec = -1;
        private bool initialized;
        private const float FadeSeconds = 0.5f;

        public static L2DPose load(byte[] buf)
        {
            L2DPose pose = new L2DPose();
            if (buf == null)
            {
                return pose;
            }
            JObject root = JObject.Parse(Encoding.UTF8.GetString(buf).TrimStart('\uFEFF'));
            JArray visible = root["parts_visible"] as JArray;
            if (visible == null)
            {
                return pose;
            }
            foreach (JToken g in visible)
            {
                JArray groupArr = g["group"] as JArray;
                if (groupArr == null)
                {
                    continue;
                }
                List<Part> group = new List<Part>();
                foreach (JToken p in groupArr)
                {
                    Part part = new Part { id = (string)p["id"] };
                    JArray links = p["link"] as JArray;
                    if (links != null)
                    {
                        foreach (JToken l in links)
                        {
                            part.links.Add((string)l);
                        }
                    }
                    group.Add(part);
                }
                pose.groups.Add(group);
            }
            return pose;
        }

        public void updateParam(ALive2DModel model)
        {
            long now = UtSystem.getUserTimeMSec();
            float dt = lastTimeMSec < 0 ? 0f : Math.Max(0f, (now - lastTimeMSec) / 1000f);
            lastTimeMSec = now;
            foreach (List<Part> group in groups)
            {
                if (group.Count == 0)
                {
                    continue;
                }
                int visible = -1;
                for (int i = 0; i < group.Count; i++)
                {
                    if (model.getParamFloat("VISIBLE:" + group[i].id) != 0f)
                    {
                        visible = i;
                        break;
                    }
                }
                if (visible < 0)
                {
                    visible = 0;
                    model.setParamFloat("VISIBLE:" + group[0].id, 1f);
                }
                for (int i = 0; i < group.Count; i++)
                {
                    float opacity;
                    if (!initialized)
                    {
                        opacity = i == visible ? 1f : 0f;
                    }
                    else
                    {
                        float cur = model.getPartsOpacity(group[i].id);
                        float step = FadeSeconds <= 0f ? 1f : dt / FadeSeconds;
                        // The shown part gains dt / 0.5 s of opacity, as in the SDK. Hidden parts
                        // here simply lose the same step each frame. The SDK instead works out
                        // each hidden part's opacity from the shown part's current opacity, so the
                        // fade-out curves differ.
                        opacity = i == visible ? Math.Min(1f, cur + step) : Math.Max(0f, cur - step);
                    }
                    model.setPartsOpacity(group[i].id, opacity);
                    foreach (string link in group[i].links)
                    {
                        model.setPartsOpacity(link, opacity);
                    }
                }
            }
            initialized = true;
        }
    }
}
