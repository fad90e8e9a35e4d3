using System.Collections.Generic;
using UnityEngine;

namespace Summoner
{
    /// <summary>
    /// Draws the Bezier curve whose control points are the Target transforms into the
    /// LineRenderer on the same object, in world space, and redraws it whenever a target moves.
    /// With begin, bend and end targets the line leaves begin towards the bend and arrives at end.
    /// </summary>
    [RequireComponent(typeof(LineRenderer))]
    public class BezierMaker : MonoBehaviour
    {
        /// <summary>
        /// Fewest and most line points used for one curve.
        /// </summary>
        private const int MinVertexCount = 8;
        private const int MaxVertexCount = 256;

        /// <summary>
        /// Control points of the curve, in order.
        /// </summary>
        public Transform[] Target;

        /// <summary>
        /// Smoothness: line points per world unit of the control polygon's length (the summed
        /// distances between neighbouring targets), kept within MinVertexCount..MaxVertexCount.
        /// </summary>
        public float SmoothSens = 1f;

        private LineRenderer _lineRenderer;
        private readonly List<Vector3> _controlPoints = new List<Vector3>();
        private float _drawnSmoothSens;

        private void Start()
        {
            Redraw();
        }

        private void LateUpdate()
        {
            if (HasChanged())
            {
                Redraw();
            }
        }

        /// <summary>
        /// Samples the curve again and hands the points to the LineRenderer. Missing targets are
        /// skipped; with fewer than two targets the line is emptied.
        /// </summary>
        public void Redraw()
        {
            if (_lineRenderer == null)
            {
                _lineRenderer = GetComponent<LineRenderer>();
                if (_lineRenderer == null)
                {
                    return;
                }
            }

            ReadTargets(_controlPoints);
            _drawnSmoothSens = SmoothSens;
            if (_controlPoints.Count < 2)
            {
                _lineRenderer.positionCount = 0;
                return;
            }

            float polygonLength = 0f;
            for (int i = 1; i < _controlPoints.Count; i++)
            {
                polygonLength += Vector3.Distance(_controlPoints[i - 1], _controlPoints[i]);
            }
            int count = Mathf.Clamp(Mathf.CeilToInt(polygonLength * SmoothSens) + 1, MinVertexCount, MaxVertexCount);

            Vector3[] linePoints = new Vector3[count];
            for (int i = 0; i < count; i++)
            {
                linePoints[i] = BezierCurve.GetPoint(_controlPoints, i / (float)(count - 1));
            }
            _lineRenderer.positionCount = count;
            _lineRenderer.SetPositions(linePoints);
        }

        private bool HasChanged()
        {
            if (_drawnSmoothSens != SmoothSens)
            {
                return true;
            }
            int index = 0;
            if (Target != null)
            {
                for (int i = 0; i < Target.Length; i++)
                {
                    if (Target[i] == null)
                    {
                        continue;
                    }
                    if (index >= _controlPoints.Count || _controlPoints[index] != Target[i].position)
                    {
                        return true;
                    }
                    index++;
                }
            }
            return index != _controlPoints.Count;
        }

        private void ReadTargets(List<Vector3> result)
        {
            result.Clear();
            if (Target == null)
            {
                return;
            }
            for (int i = 0; i < Target.Length; i++)
            {
                if (Target[i] != null)
                {
                    result.Add(Target[i].position);
                }
            }
        }
    }
}
