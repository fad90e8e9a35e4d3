namespace Summoner
{
    using System;
    using UnityEngine;

    // 비지어 미사일이 목표를 추적하는 용도로 사용.
    public class MissileTrackerData : IDisposable
    {
        private int _id;
        private string _curveJson;
        private Vector3 _startPos;
        private Transform _endTrans;
        private Vector3 _endPos;
        private float _duration;
        private float _timeTill;
        private JBezierData _curveData;

        private bool _run = false;

        private Action<int, float> onProcess;
        private Action<int> onCompleted;

        #region __Constructor__
        public MissileTrackerData()
        {
        }
        #endregion

        public void Init(int id, Vector3 startPos, Transform endTrans, string curveJson, float duration, Action<int, float> onProcess, Action<int> onCompleted)
        {
            _id = id;
            _startPos = startPos;
            _endTrans = endTrans;
            _curveJson = curveJson;
            _duration = duration;
            this.onProcess = onProcess;
            this.onCompleted = onCompleted;

            _timeTill = 0;
            // The curve is unpacked fresh from JSON on every Init, so a reused tracker starts from
            // the stored shape rather than the last fitted one.
            _curveData = JsonSerializer.UnpackJson<JBezierData>(_curveJson);
            // Snapshot of the target position; Update refits the curve only when the target has
            // moved away from it.
            _endPos = _endTrans.position;
            UpdateCurve();
            _run = true;
        }

        public void UpdateCurve()
        {
            // UpdateCurve edits the key points in place, so each call refits the already fitted
            // curve. This vector runs from the last key point back to the first, matching the
            // target-to-start vector below.
            Vector3 from = _curveData.KeyPoints[0].Position - _curveData.KeyPoints[_curveData.KeyPoints.Count - 1].Position;
            Vector3 to = _startPos - _endTrans.position;

            // DO NOT USE Vector3.RotateTowards() - to maintain the path's original shape
            Quaternion qab = Quaternion.FromToRotation(from, to);

            // transform keypoints using the rotation from a to b
            for (int i = 0; i < _curveData.KeyPoints.Count; i++)
            {
                // The rotation is about the world origin; the translation at the end undoes any
                // offset this causes.
                _curveData.KeyPoints[i].Position = qab * _curveData.KeyPoints[i].Position;
                _curveData.KeyPoints[i].LeftHandlePosition = qab * _curveData.KeyPoints[i].LeftHandlePosition;
                _curveData.KeyPoints[i].RightHandlePosition = qab * _curveData.KeyPoints[i].RightHandlePosition;
            }

            // Must be nonzero: if the first and last key points coincide, the ratio becomes
            // infinite or NaN.
            float oriDist = Vector3.Distance(_curveData.KeyPoints[0].Position, _curveData.KeyPoints[_curveData.KeyPoints.Count - 1].Position);
            float newDist = Vector3.Distance(_startPos, _endTrans.position);

            // calculate the ratio
            float ratio = newDist / oriDist;

            // Key point 0 is the anchor, so it and its handles are never scaled. Only horizontal
            // offsets are scaled and y is kept. For example, with ends 10 apart and the target now
            // 15 away, the ratio is 1.5 and a point 4 units out moves to 6 at the same height.
            for (int i = 1; i < _curveData.KeyPoints.Count; i++)
            {
                // increase the distance between the first point and the keypoint for the ratio
                Vector3 oriVector = (_curveData.KeyPoints[i].Position - _curveData.KeyPoints[0].Position);
                Vector3 normalPos = _curveData.KeyPoints[0].Position + oriVector * ratio;
                // maintain the height of the path's original shape
                normalPos.y = _curveData.KeyPoints[i].Position.y;
                _curveData.KeyPoints[i].Position = normalPos;

                // keypoint's left handle
                oriVector = (_curveData.KeyPoints[i].LeftHandlePosition - _curveData.KeyPoints[0].Position);
                normalPos = _curveData.KeyPoints[0].Position + oriVector * ratio;
                normalPos.y = _curveData.KeyPoints[i].LeftHandlePosition.y;
                _curveData.KeyPoints[i].LeftHandlePosition = normalPos;

                // keypoint's right handle
                oriVector = (_curveData.KeyPoints[i].RightHandlePosition - _curveData.KeyPoints[0].Position);
                normalPos = _curveData.KeyPoints[0].Position + oriVector * ratio;
                normalPos.y = _curveData.KeyPoints[i].RightHandlePosition.y;
                _curveData.KeyPoints[i].RightHandlePosition = normalPos;
            }

            {
                // set the position of the path to the start position
                Vector3 moveVector = _startPos - _curveData.KeyPoints[0].Position;

                // Runs last so that rotation and scaling are both measured before key point 0 is
                // pinned to the launch point.
                for (int i = 0; i < _curveData.KeyPoints.Count; i++)
                {
                    _curveData.KeyPoints[i].Position += moveVector;
                    _curveData.KeyPoints[i].LeftHandlePosition += moveVector;
                    _curveData.KeyPoints[i].RightHandlePosition += moveVector;
                }
            }
        }

        /// <summary>
        /// Gets the position of the path at the given percentage
        /// </summary>
        public Vector3 GetPoint(float process)
        {
            JBezierPoint startPoint;
            JBezierPoint endPoint;
            float timeRelativeToSegment;
            GetCubicSegment(process, out startPoint, out endPoint, out timeRelativeToSegment);
            return JBezierUtil.GetPointOnCubicCurve(timeRelativeToSegment, startPoint, endPoint);
        }

        /// <summary>
        ///  Gets the rotation of the path at the given percentage
        /// </summary>
        public Quaternion GetRotation(float process, Vector3 up)
        {
            JBezierPoint startPoint;
            JBezierPoint endPoint;
            float timeRelativeToSegment;
            GetCubicSegment(process, out startPoint, out endPoint, out timeRelativeToSegment);
            return JBezierUtil.GetRotationOnCubicCurve(timeRelativeToSegment, up, startPoint, endPoint);
        }

        /// <summary>
        /// Gets the tangent of the path at the given percentage
        /// </summary>
        public Vector3 GetTangent(float process)
        {
            JBezierPoint startPoint;
            JBezierPoint endPoint;
            float timeRelativeToSegment;
            GetCubicSegment(process, out startPoint, out endPoint, out timeRelativeToSegment);
            return JBezierUtil.GetTangentOnCubicCurve(timeRelativeToSegment, startPoint, endPoint);
        }

        /// <summary>
        /// Gets the binormal of the path at the given percentage
        /// </summary>
        public Vector3 GetBinormal(float process, Vector3 up)
        {
            JBezierPoint startPoint;
            JBezierPoint endPoint;
            float timeRelativeToSegment;
            GetCubicSegment(process, out startPoint, out endPoint, out timeRelativeToSegment);
            return JBezierUtil.GetBinormalOnCubicCurve(timeRelativeToSegment, up, startPoint, endPoint);
        }

        /// <summary>
        /// Gets the normal of the path at the given percentage
        /// </summary>
        public Vector3 GetNormal(float process, Vector3 up)
        {
            JBezierPoint startPoint;
            JBezierPoint endPoint;
            float timeRelativeToSegment;
            GetCubicSegment(process, out startPoint, out endPoint, out timeRelativeToSegment);
            return JBezierUtil.GetNormalOnCubicCurve(timeRelativeToSegment, up, startPoint, endPoint);
        }

        /// <summary>
        /// Gets the approximate arc-length of the path
        /// </summary>
        public float GetApproximateLength()
        {
            float length = 0.0f;

            // we don't want to evaluate really small segments as it can lead to NaN results (hence the +1)
            int resolution = _curveData.Sampling / (_curveData.KeyPoints.Count - 1) + 1;

            for (int i = 0; i < (_curveData.KeyPoints.Count - 1); i++)
            {
                length += JBezierUtil.GetApproximateLengthOfCubicCurve(_curveData.KeyPoints[i], _curveData.KeyPoints[i + 1], resolution);
            }

            return length;
        }

        /// <summary>
        /// Gets the start and end cubic segment at the given percentage and the percentage relative to this segment
        /// </summary>
        public void GetCubicSegment(float process, out JBezierPoint startPoint, out JBezierPoint endPoint, out float timeRelativeToSegment)
        {
            startPoint = null;
            endPoint = null;
            timeRelativeToSegment = 0;

            // Every call measures all segments twice, once for the total and once in the loop, so
            // each point query costs a full length pass.
            float segment = 0;
            float accumulatedSegments = 0;
            float approxLength = GetApproximateLength();

            // we don't want to evaluate really small segments as it can lead to NaN results (hence the +1)
            int resolution = _curveData.Sampling / (_curveData.KeyPoints.Count - 1) + 1;

            for (int i = 0; i < (_curveData.KeyPoints.Count - 1); i++)
            {
                // Each segment's share of the total length, so the shares sum to about 1 and
                // process is compared against arc length, not segment count.
                segment = JBezierUtil.GetApproximateLengthOfCubicCurve(_curveData.KeyPoints[i], _curveData.KeyPoints[i + 1], resolution) / approxLength;

                if ((segment + accumulatedSegments) > process)
                {
                    startPoint = _curveData.KeyPoints[i];
                    endPoint = _curveData.KeyPoints[i + 1];
                    break;
                }

                accumulatedSegments += segment;
            }

            // we've exceeded the last segment, which is wrong due to floating point errors
            if (endPoint == null)
            {
                // Reached when process is 1 or more. Removing the last share makes the local time
                // about 1, or above 1 when process exceeds 1.
                startPoint = _curveData.KeyPoints[_curveData.KeyPoints.Count - 2];
                endPoint = _curveData.KeyPoints[_curveData.KeyPoints.Count - 1];
                accumulatedSegments -= segment;
            }

            timeRelativeToSegment = (process - accumulatedSegments) / segment;
        }

        /// <summary>
        /// Used by the editor to visualize the Bezier Curve
        /// </summary>
        public void OnDrawGizmos()
        {
            if (_curveData == null)
                return;

            Vector3 start_position = GetPoint(0.0f);
            // Draws Sampling line pieces covering process 0 to 1.
            for (int i = 0; _curveData.Sampling > i; i++)
            {
                float process = (i + 1) / (float)_curveData.Sampling;
                Vector3 end_position = GetPoint(process);

                Gizmos.DrawLine(start_position, end_position);

                start_position = end_position;
            }
        }

        public void Start()
        {
        }

        public void Update()
        {
            if (_run == false)
                return;

            // A destroyed Transform compares equal to null in Unity, so losing the target ends the
            // flight early and still reports completion.
            if (_endTrans == null)
            {
                _run = false;
                onCompleted?.Invoke(_id);
                return;
            }

            // Unity's Vector3 inequality is approximate, so tiny jitter does not trigger a refit.
            if (_endPos != _endTrans.position)
            {
                _endPos = _endTrans.position;
                UpdateCurve();
            }

            // With a duration of zero, the first Update goes straight to completion.
            if (_timeTill < _duration)
            {
                _timeTill += TimeManager.DeltaTime;
                if(onProcess != null)
                {
                    // The time is advanced before this division, so the last running frame can
                    // report a ratio above 1. For example, 0.98 + 0.05 gives 1.03 for a duration
                    // of 1. The next frame then reports exactly 1 and completes.
                    float processRatio = _timeTill / _duration;
                    Vector3 curvePos = GetPoint(processRatio);
                    Vector3 tgt = GetTangent(processRatio);
                    onProcess(_id, processRatio);
                }
            }
            else
            {
                if (onProcess != null)
                    onProcess(_id, 1);
                _run = false;
                onCompleted?.Invoke(_id);
            }
        }

        public void End()
        {
            // If the tracker is still running, a later Update takes the null-target branch and
            // invokes onCompleted.
            _endTrans = null;
            _curveData.Dispose();
            _curveJson = string.Empty;
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            // The flag ensures End runs only once, even if Dispose is called again.
            if (!disposedValue)
            {
                if (disposing)
                {
                    End();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        #region Dispose
        private bool disposedValue = false;
        #endregion
    }
}
