using System.Collections.Generic;
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    /// <summary>
    /// Smoke left behind a moving object: while Emit is on, a SmokeTrailPoint is dropped each time
    /// the object has moved MinVertexDistance, drifts off at its own random speed and is dropped
    /// again after Lifetime seconds. Only the points are kept here; nothing draws them.
    /// </summary>
    public class SmokeTrail : MonoBehaviour
    {
        public bool Emit = true;

        /// <summary>
        /// Seconds a point lives.
        /// </summary>
        public float Lifetime = 1f;

        /// <summary>
        /// Distance the object moves before the next point is dropped.
        /// </summary>
        public float MinVertexDistance = 0.1f;

        /// <summary>
        /// Most points kept; the oldest goes first.
        /// </summary>
        public int MaxNumberOfPoints = 50;

        /// <summary>
        /// Largest drift speed of a point, in units per second.
        /// </summary>
        public float RandomForceScale = 1f;

        private readonly List<SmokeTrailPoint> _points = new List<SmokeTrailPoint>();
        private int _pointNumber;

        /// <summary>
        /// Removes every point, so the trail starts afresh from where the object is now, and sets
        /// Emit to emitState.
        /// </summary>
        public void ClearSystem(bool emitState)
        {
            _points.Clear();
            Emit = emitState;
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            for (int i = _points.Count - 1; i >= 0; i--)
            {
                _points[i].Update(deltaTime);
                if (_points[i].TimeActive() >= Lifetime)
                {
                    _points.RemoveAt(i);
                }
            }

            if (!Emit)
            {
                return;
            }

            Vector3 position = transform.position;
            SmokeTrailPoint last = _points.Count > 0 ? _points[_points.Count - 1] : null;
            if (last == null || Vector3.Distance(last.Position, position) >= MinVertexDistance)
            {
                AddPoint(position, last);
            }
        }

        private void AddPoint(Vector3 position, SmokeTrailPoint last)
        {
            SmokeTrailPoint point = new SmokeTrailPoint();
            point.Position = position;
            point.Forward = transform.forward;
            point.PointNumber = _pointNumber++;
            point.RandomVec = Random.insideUnitSphere * RandomForceScale;
            point.SetDistanceFromStart(last == null ? 0f : last.GetDistanceFromStart() + Vector3.Distance(last.Position, position));
            _points.Add(point);

            while (_points.Count > MaxNumberOfPoints && _points.Count > 0)
            {
                _points.RemoveAt(0);
            }
        }
    }
}
