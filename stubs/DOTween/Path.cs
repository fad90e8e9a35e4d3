// Stand-in for DOTween (Demigiant tweening library): Path (a Linear or Catmull-Rom path through waypoints, walked at
// constant speed by length) and the plugin that moves a transform along it and turns it to look ahead.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        public PathType type;
        public int subdivisionsXSegment;
        public Vector3[] wps;
        public float length;
        // Points sampled along the whole path and the path length up to each.
        private Vector3[] samples;
        private float[] sampleLengths;

        public Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment)
        {
            this.type = type;
            this.subdivisionsXSegment = Math.Max(1, subdivisionsXSegment);
            wps = waypoints == null ? new Vector3[0] : (Vector3[])waypoints.Clone();
        }

        /// <summary>Builds the path from a start point followed by the waypoints.</summary>
        internal Path WithStart(Vector3 start)
        {
            Vector3[] all = new Vector3[wps.Length + 1];
            all[0] = start;
            Array.Copy(wps, 0, all, 1, wps.Length);
            Path p = new Path(type, all, subdivisionsXSegment);
            p.Build();
            return p;
        }

        internal Path Offset(Vector3 offset)
        {
            Vector3[] moved = new Vector3[wps.Length];
            for (int i = 0; i < wps.Length; i++)
            {
                moved[i] = wps[i] + offset;
            }
            return new Path(type, moved, subdivisionsXSegment);
        }

        private Vector3 SegmentPoint(int segment, float t)
        {
            Vector3 p1 = wps[segment];
            Vector3 p2 = wps[segment + 1];
            if (type == PathType.Linear)
            {
                return p1 + (p2 - p1) * t;
            }
            // The end control points are mirrored so the curve starts and ends on the first and last point.
            Vector3 p0 = segment > 0 ? wps[segment - 1] : p1 + (p1 - p2);
            Vector3 p3 = segment + 2 < wps.Length ? wps[segment + 2] : p2 + (p2 - p1);
            float t2 = t * t;
            float t3 = t2 * t;
            return 0.5f * ((2f * p1) + (-p0 + p2) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (-p0 + 3f * p1 - 3f * p2 + p3) * t3);
        }

        internal void Build()
        {
            List<Vector3> pts = new List<Vector3>();
            if (wps.Length == 0)
            {
                samples = new Vector3[0];
                sampleLengths = new float[0];
                length = 0f;
                return;
            }
            pts.Add(wps[0]);
            int steps = type == PathType.Linear ? 1 : subdivisionsXSegment * 10;
            for (int s = 0; s < wps.Length - 1; s++)
            {
                for (int i = 1; i <= steps; i++)
                {
                    pts.Add(SegmentPoint(s, (float)i / steps));
                }
            }
            samples = pts.ToArray();
            sampleLengths = new float[samples.Length];
            float len = 0f;
            for (int i = 1; i < samples.Length; i++)
            {
                len += (samples[i] - samples[i - 1]).magnitude;
                sampleLengths[i] = len;
            }
            length = len;
        }

        /// <summary>The point at a share (0..1) of the path's length.</summary>
        public Vector3 GetPoint(float perc)
        {
            if (samples == null)
            {
                Build();
            }
            if (samples.Length == 0)
            {
                return Vector3.zero;
            }
            if (samples.Length == 1 || length <= 0f)
            {
                return samples[0];
            }
            perc = Math.Max(0f, Math.Min(1f, perc));
            float at = perc * length;
            int lo = 0;
            int hi = sampleLengths.Length - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (sampleLengths[mid] < at) lo = mid;
                else hi = mid;
            }
            float segLen = sampleLengths[hi] - sampleLengths[lo];
            float k = segLen <= 0f ? 0f : (at - sampleLengths[lo]) / segLen;
            return samples[lo] + (samples[hi] - samples[lo]) * k;
        }
    }
}

namespace DG.Tweening.Plugins
{
    using DG.Tweening.Plugins.Core;
    using DG.Tweening.Plugins.Core.PathCore;

    public class PathPlugin : ABSTweenPlugin<Vector3, Path, PathOptions>
    {
        private const float MinLookAhead = 0.0001f;

        public override Path ConvertToStartValue(TweenerCore<Vector3, Path, PathOptions> t, Vector3 value)
        {
            // The path starts where the target is now.
            return t.endValue.WithStart(value);
        }
        public override Path Add(Path a, Path b) { return b; }
        public override void SetRelativeEndValue(TweenerCore<Vector3, Path, PathOptions> t)
        {
            Vector3 origin = t.startValue.wps.Length > 0 ? t.startValue.wps[0] : Vector3.zero;
            t.endValue = t.endValue.Offset(origin);
            t.startValue = t.endValue.WithStart(origin);
        }
        public override void SetChangeValue(TweenerCore<Vector3, Path, PathOptions> t)
        {
            t.changeValue = t.startValue;
        }
        public override float GetSpeedBasedDuration(TweenerCore<Vector3, Path, PathOptions> t, float unitsXSecond)
        {
            return unitsXSecond <= 0f ? 0f : t.changeValue.length / unitsXSecond;
        }
        /// <summary>
        /// This stub never reads mode, lockPositionAxis, lockRotationAxis or isClosedPath from
        /// PathOptions. A path is therefore never closed back to its start, no position or rotation
        /// axis is locked, and 2D path modes do not change the orientation. DOTween honours each of
        /// these options.
        /// </summary>
        public override void EvaluateAndApply(TweenerCore<Vector3, Path, PathOptions> t, float eased, int incrementalLoops)
        {
            Path path = t.changeValue;
            if (path == null)
            {
                return;
            }
            Vector3 pos = path.GetPoint(eased);
            t.setter(pos);

            Transform trans = t.plugOptions.target;
            if (trans == null)
            {
                return;
            }
            Vector3 up = t.plugOptions.up == Vector3.zero ? Vector3.up : t.plugOptions.up;
            Vector3 lookAt;
            switch (t.plugOptions.orientType)
            {
                case OrientType.ToPath:
                    {
                        float ahead = Math.Max(t.plugOptions.lookAhead, MinLookAhead);
                        float perc = eased + ahead;
                        if (perc > 1f)
                        {
                            // Past the end: look along the last stretch.
                            Vector3 before = path.GetPoint(Math.Max(0f, eased - ahead));
                            lookAt = pos + (pos - before);
                        }
                        else
                        {
                            lookAt = path.GetPoint(perc);
                        }
                        break;
                    }
                case OrientType.LookAtTransform:
                    if (t.plugOptions.lookAtTransform == null)
                    {
                        return;
                    }
                    lookAt = t.plugOptions.lookAtTransform.position;
                    break;
                case OrientType.LookAtPosition:
                    lookAt = t.plugOptions.lookAtPosition;
                    break;
                default:
                    return;
            }
            Vector3 dir = lookAt - trans.position;
            if (dir.sqrMagnitude < 1e-10f)
            {
                return;
            }
            Quaternion rot = Quaternion.LookRotation(dir, up);
            if (t.plugOptions.hasCustomForwardDirection)
            {
                rot = rot * Quaternion.Inverse(t.plugOptions.forward);
            }
            trans.rotation = rot;
        }
    }
}
