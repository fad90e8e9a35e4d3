using UnityEngine;

namespace Summoner
{
    /// <summary>
    /// Front for the LineRenderer on the same object: the material, colour gradient, width curve
    /// and points given here are passed straight to it. The LineRenderer is added if missing.
    /// </summary>
    [RequireComponent(typeof(LineRenderer))]
    public class LineRendererUtil : MonoBehaviour
    {
        private LineRenderer _lineRenderer;

        private LineRenderer Line
        {
            get
            {
                if (_lineRenderer == null)
                {
                    _lineRenderer = GetComponent<LineRenderer>();
                }
                if (_lineRenderer == null)
                {
                    _lineRenderer = gameObject.AddComponent<LineRenderer>();
                }
                return _lineRenderer;
            }
        }

        public Material Material
        {
            get { return Line.sharedMaterial; }
            set { Line.sharedMaterial = value; }
        }

        /// <summary>
        /// Colour along the line, from its first point (0) to its last (1).
        /// </summary>
        public Gradient Gradient
        {
            get { return Line.colorGradient; }
            set { Line.colorGradient = value; }
        }

        /// <summary>
        /// Width along the line, from its first point (0) to its last (1).
        /// </summary>
        public AnimationCurve WidthCurve
        {
            get { return Line.widthCurve; }
            set { Line.widthCurve = value; }
        }

        /// <summary>
        /// Sets how many points the line has; points already set keep their positions.
        /// </summary>
        public void SetVertexCount(int count)
        {
            Line.positionCount = count;
        }

        /// <summary>
        /// Moves point index (0 to the vertex count - 1) to position.
        /// </summary>
        public void SetPosition(int index, Vector3 position)
        {
            Line.SetPosition(index, position);
        }
    }
}
